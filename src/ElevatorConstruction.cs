using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Intro sequence in which each step starts the next: walls rise, the roof slides on and the doors
/// close. Then the menu unloads and level 0 spawns. After 2 seconds the doors open, the roof and
/// walls retract, and Spawner starts firing.
/// </summary>
public class ElevatorConstruction : MonoBehaviour
{
    [Tooltip("Make sure all walls of the elevator are assigned here so that it can load in.")]
    public GameObject[] walls;
    [Tooltip("Roof must be assigned here.")]
    public GameObject roof;
    [Tooltip("Elevator doors must be assigned here.")]
    public GameObject[] doors;

    /// <summary>
    /// Indices into doors and the door position arrays, so doors needs at least two entries.
    /// </summary>
    private readonly int LEFT = 0;
    private readonly int RIGHT = 1;

    /// <summary>
    /// Steps are units per second, scaled by Time.deltaTime.
    /// </summary>
    private float wallStep = 10.0f;
    private float roofStep = 5.0f;
    private float doorStep = 5.0f;

    /// <summary>
    /// Positions are world space and assigned directly to the transforms.
    /// </summary>
    private Vector3 roofOff = new Vector3(0.0f, 7.0f, -9.0f);
    private Vector3 roofOn = new Vector3(0.0f, 7.0f, -3.0f);
    private Vector3[] doorOpen = { new Vector3(-2.5f, 2.0f, 0f), new Vector3(2.5f, 2.0f, 0f) };
    private Vector3[] doorClosed = { new Vector3(-1.0f, 2.0f, 0f), new Vector3(1.0f, 2.0f, 0f) };

    // Use this for initialization
    void Start ()
    {
		
	}

    // Begins loading the elevator at the beginning of the game.
    public void LoadElevator()
    {
        roof.SetActive(false);
        doors[LEFT].SetActive(false);
        doors[RIGHT].SetActive(false);
        StartCoroutine(MoveWallsUp());
    }

    // Moves the four sides of the elevator up to meet the roof.
    private IEnumerator MoveWallsUp()
    {
        // The walls rise until y reaches 0 with no snap. They can pass 0 by one frame's step,
        // about 0.17 at 60 fps.
        while (transform.position.y < 0.0f)
        {
            transform.Translate(new Vector3(0.0f, (wallStep * Time.deltaTime), 0.0f));
            yield return null;
        }
        SetRoof();
    }

    // Calls all the functions necessary to move the roof down to meet the elevator walls.
    private void SetRoof()
    {
        // The roof is placed at roofOff before it is activated, so it never shows at a stale
        // position.
        roof.transform.position = roofOff;
        roof.SetActive(true);
        StartCoroutine(MoveRoofOn());
    }

    // Moves the roof down over the top of the walls.
    private IEnumerator MoveRoofOn()
    {
        while (Vector3.Distance(roof.transform.position, roofOn) > 0.025f)
        {
            // Translate uses the roof's local axes by default, while roofOff and roofOn differ
            // only in world Z.
            roof.transform.Translate(new Vector3(0.0f, (roofStep * Time.deltaTime), 0.0f));

            // The roof snaps when within 0.025, so the loop condition is met exactly on the next
            // check.
            if (Vector3.Distance(roof.transform.position, roofOn) < 0.025f)
            {
                roof.transform.position = roofOn;
            }
            yield return null;
        }
        SetDoors();
    }

    // Performs the actions necessary to set up the doors.
    private void SetDoors()
    {
        doors[LEFT].transform.position = doorOpen[LEFT];
        doors[RIGHT].transform.position = doorOpen[RIGHT];

        doors[LEFT].SetActive(true);
        doors[RIGHT].SetActive(true);

        StartCoroutine(CloseDoor());
    }

    //Makes the doors close.
    private IEnumerator CloseDoor()
    {
        // Only the left door is measured. The right one mirrors it and is snapped with it. Going
        // from x ±2.5 to ±1 at 5 units per second takes 0.3 seconds.
        while(Vector3.Distance(doors[LEFT].transform.position, doorClosed[LEFT]) > 0.025f)
        {
            doors[LEFT].transform.Translate(new Vector3((doorStep * Time.deltaTime), 0.0f, 0.0f));
            doors[RIGHT].transform.Translate(new Vector3(-(doorStep * Time.deltaTime), 0.0f, 0.0f));
            if (Vector3.Distance(doors[LEFT].transform.position, doorClosed[LEFT]) < 0.025f)
            {
                doors[LEFT].transform.position = doorClosed[LEFT];
                doors[RIGHT].transform.position = doorClosed[RIGHT];
            }
            yield return null;
        }
        // The menu is unloaded and level 0 spawned while the doors are shut.
        LevelProgression.instance.UnloadMenu();
        LevelProgression.instance.SpawnLevel0();
        // "WaitForOpen" is looked up by name.
        Invoke("WaitForOpen", 2.0f);
    }

    // Calls all the functions required to open the doors again.
    private void WaitForOpen()
    {
        StartCoroutine(OpenDoors());
    }

    // Makes the doors open.
    private IEnumerator OpenDoors()
    {
        // The loop exits within 0.02 of open, and the 0.025 snap sets the distance to 0.
        while(Vector3.Distance(doors[LEFT].transform.position, doorOpen[LEFT]) > 0.02f)
        {
            doors[LEFT].transform.Translate(new Vector3(-(doorStep * Time.deltaTime), 0.0f, 0.0f));
            doors[RIGHT].transform.Translate(new Vector3((doorStep * Time.deltaTime), 0.0f, 0.0f));
            if (Vector3.Distance(doors[LEFT].transform.position, doorOpen[LEFT]) < 0.025f)
            {
                doors[LEFT].transform.position = doorOpen[LEFT];
                doors[RIGHT].transform.position = doorOpen[RIGHT];
            }
            yield return null;
        }
        RemoveRoof();
    }

    // Performs the actions necessary to roll the roof back up to it's starting position.
    private void RemoveRoof()
    {
        // The doors are hidden once open, so only the roof and walls remain to retract.
        doors[LEFT].SetActive(false);
        doors[RIGHT].SetActive(false);
        StartCoroutine(OpenRoof());
    }

    // Rolls the roof back up to the top of the elevator.
    private IEnumerator OpenRoof()
    {
        while (Vector3.Distance(roof.transform.position, roofOff) > 0.025f)
        {
            roof.transform.Translate(new Vector3(0.0f, -(roofStep * Time.deltaTime), 0.0f));

            if (Vector3.Distance(roof.transform.position, roofOff) < 0.025f)
            {
                roof.transform.position = roofOff;
            }
            yield return null;
        }
        RemoveWalls();
    }

    // Calls the functions to make the walls move back down.
    private void RemoveWalls()
    {
        roof.SetActive(false);
        StartCoroutine(OpenWalls());
    }

    // Makes the sides of the elevator move back down.
    private IEnumerator OpenWalls()
    {
        // The walls sink until y reaches -10, passing it by up to one step.
        while (transform.position.y > -10.0f)
        {
            transform.Translate(new Vector3(0.0f, -(wallStep * Time.deltaTime), 0.0f));
            yield return null;
        }
        Spawner.instance.StartFiring();
    }
}
