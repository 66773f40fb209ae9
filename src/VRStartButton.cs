/*
 * Lets the VR controller press UI buttons. Each frame it raycasts 100 units along the controller's
 * forward direction. When the index trigger goes from released to pressed while the ray hits a
 * collider tagged Button, it invokes that object's Button onClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class VRStartButton : MonoBehaviour {
    public GameObject controller;
    private bool triggerWasPressed;

    private void Update()
    {
        bool triggerButtonPressed = OVRInput.Get(OVRInput.Axis1D.PrimaryIndexTrigger, OVRInput.Controller.Active) > 0;

        if (Physics.Raycast(controller.transform.position, controller.transform.forward, out RaycastHit hit, 100f))
        {
            if (hit.collider.tag == "Button")
            {
                if (triggerButtonPressed && !triggerWasPressed)
                {
                    hit.collider.gameObject.GetComponent<Button>().onClick.Invoke();
                }
            }
        }
        // Storing this frame's state makes a held trigger fire only once.
        triggerWasPressed = triggerButtonPressed;
    }
}
