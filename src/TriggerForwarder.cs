/*
 * Relays trigger entries to the OnTriggerEnter handlers on beh's GameObject.
 */
using UnityEngine;

public class TriggerForwarder : MonoBehaviour
{
    public MonoBehaviour beh;

    private void OnTriggerEnter(Collider other)
    {
        beh.SendMessage("OnTriggerEnter", other);
    }
}
