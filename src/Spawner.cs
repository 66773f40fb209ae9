/*
 * Spawns coloured projectiles at this object's position on a self-rescheduling Invoke timer.
 * StartFiring sets the firing flag and spawns once. Each SpawnObject records the spawned colour in
 * a five-slot ring, recomputes a rate multiplier from the speed mode, clamps it to 0.3..1.2 and
 * schedules the next spawn. RandomObject uses that ring to keep yellow and purple balanced, and
 * StopFiring clears the flag and cancels the pending call.
 */
using UnityEngine;
using System.Linq;

public class Spawner : MonoBehaviour {
    public static Spawner instance;

    [Tooltip("Add all objects to this array that will be thrown at the player.\n\nMAKE SURE THEY HAVE COLLIDERS AND FlyingObject.cs COMPONENTS.")]
    public GameObject[] projectile;
    [Tooltip("Min and max time in seconds between spawns.")]
    public float spawnRateMin;
    [Tooltip("Min and max time in seconds between spawns.")]
    public float spawnRateMax;
    [Tooltip("The X and Y variance in each direction where the objects can spawn.")]
    public float spawnVarX = 1f;
    [Tooltip("The X and Y variance in each direction where the objects can spawn.")]
    public float spawnVarY = 1f;
    [Tooltip("Coloured objects should gp into their correct lists.")]
    public GameObject[] purpleObjects;
    [Tooltip("Coloured objects should gp into their correct lists.")]
    public GameObject[] yellowObjects;
    /// <summary>
    /// Ring of the last five spawned colours; slots start as undefined, which RandomObject does not
    /// count as yellow.
    /// </summary>
    GoalArea.GoalColour[] lastColour = new GoalArea.GoalColour[5];
    FlyingObject lastObject;
    Vector3 lastDir;
    int colourIndex = 0;

    [System.Serializable]
    public enum SpeedMode
    {
        Time,
        Score,
        Adjust
    }
    [Tooltip("Time will speed up over time and only increase.\n\n" +
        "Score will speed up as the player hits more goals.\n\n" +
        "Adjust will do the same as score, but missed goals will lower the speed back down.")]
    [SerializeField]
    public SpeedMode mode;

    float baseRate = 1f;

    readonly float minRate = 0.3f;
    readonly float maxRate = 1.2f;

    float adjustPer = 0.0065f;

    bool firing;

	// Use this for initialization
	void Start () {
        instance = this;
        projectile = projectile.Where(x => x != null).ToArray();
	}

    void SpawnObject()
    {
        // Returning here without rescheduling ends the spawn loop.
        if (!firing)
        {
            return;
        }
        lastObject = Instantiate(RandomObject(), transform.position, Quaternion.identity).GetComponent<FlyingObject>();
        lastColour[colourIndex] = lastObject.myColour;
        colourIndex++;
        if (colourIndex > 4)
        {
            colourIndex = 0;
        }

        // Time mode lowers the multiplier by adjustPer on every spawn, while Score and Adjust
        // derive it from the total score: 20 goals gives 1 - 0.0065 * 20 = 0.87. A smaller
        // multiplier means shorter gaps between spawns.
        switch (mode)
        {
            case SpeedMode.Time:
                baseRate -= adjustPer;
                break;
            case SpeedMode.Score:
                baseRate = 1 - (adjustPer * Player.instance.goalsScored);
                break;
            case SpeedMode.Adjust:
                baseRate = 1 - (adjustPer * Player.instance.goalsScored);
                break;
        }
        // The clamp keeps the gap between 0.3 and 1.2 times the random base; in Score mode the 0.3
        // floor is reached at 108 goals, since 1 - 0.0065 * 108 is just under 0.3.
        baseRate = Mathf.Clamp(baseRate, minRate, maxRate);

        // The float overload of Random.Range can return either bound.
        Invoke("SpawnObject", Random.Range(spawnRateMin, spawnRateMax) * baseRate);
    }

    public void StartFiring()
    {
        firing = true;
        SpawnObject();
    }

    public void StopFiring()
    {
        firing = false;
        CancelInvoke("SpawnObject");
    }

    public GameObject RandomObject()
    {
        // Counts yellow among the last five spawns: 4 or 5 forces purple, 0 or 1 forces yellow,
        // and 2 or 3 picks either colour with about even odds.
        int myYellow = 0;
        foreach (GoalArea.GoalColour colour in lastColour)
        {
            if (colour == GoalArea.GoalColour.Yellow)
            {
                myYellow++;
            }
        }
        if (myYellow > 3)
        {
            return purpleObjects[Random.Range(0, purpleObjects.Count())];
        }
        else if (myYellow < 2)
        {
            return yellowObjects[Random.Range(0, yellowObjects.Count())];
        }
        else {
            if (Random.value > 0.5f)
            {
                return yellowObjects[Random.Range(0, yellowObjects.Count())];
            }
            else {
                return purpleObjects[Random.Range(0, purpleObjects.Count())];
            }
        }
    }

    public Vector3 RandomDestination()
    {
        return Vector3.zero;
    }
}
