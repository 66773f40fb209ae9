/*
 * Switches from the start menu to the first level. LoadLevel0 hides the menu and starts a
 * coroutine that waits one frame, then activates the level, bat and controller. One second later,
 * through Invoke, it tells ObjectSpawner to start firing. The static instance is assigned in
 * Start, so other scripts can only use it after that has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelProgression : MonoBehaviour {
    public static LevelProgression instance;

    [Tooltip("Assign these to the parent objects so that the level progression can happen smoothly.")]
    public GameObject elevator;
    [Tooltip("Assign these to the parent objects so that the level progression can happen smoothly.")]
    public GameObject menu;
    [Tooltip("Assign these to the parent objects so that the level progression can happen smoothly.")]
    public GameObject level0;
    [Tooltip("Assign these to the parent objects so that the level progression can happen smoothly.")]
    public GameObject level1;
    [Tooltip("This should be assigned to the bat the player uses to control.")]
    public GameObject bat;
    public GameObject controller;

    /// <summary>
    /// Cleared by FadeMenu and never set back to true.
    /// </summary>
    bool menuOn = true;

	// Use this for initialization
	void Start () {
        instance = this;
	}

    public void UnloadMenu()
    {
        menu.SetActive(false);
    }

    public void LoadLevel0()
    {
        StartCoroutine(FadeMenu());
        menu.SetActive(false);
    }

    public void SpawnLevel0()
    {
        level0.SetActive(true);
        bat.SetActive(true);
        controller.SetActive(true);
        // Invoke finds the method by its name string, so this string must match StartNow exactly.
        Invoke("StartNow", 1f);
    }

    IEnumerator FadeMenu()
    {
        // The body runs only while menuOn is true, so the first call yields exactly one frame
        // before spawning; a later call finds it false and spawns in the same frame.
        while (menuOn)
        {
            menuOn = false;
            yield return null;
        }
        SpawnLevel0();
    }

    void StartNow()
    {
        ObjectSpawner.instance.CommenceFiring();
    }
}
