/*
 * Drives spawning from a SpawnConfiguration through a self-rescheduling Invoke chain.
 * CommenceFiring resets the config and schedules OnSpawn. Each OnSpawn acts on the current spawn
 * entry, then advances the config and schedules itself again after that entry's delay, unless
 * StopFiring has set stopSpawning. Normal entries instantiate a prefab aimed at an offset from the
 * player. SwitchGoals entries swap the player's goals and toggle the level animation, and any
 * other type fires the End trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectSpawner : MonoBehaviour
{
    private static ObjectSpawner _instance = null;
    public static ObjectSpawner instance
    {
        get
        {
            return _instance;
        }
    }

    [Header("Spawn Configuration")]
    public SpawnConfiguration spawnConfig;
    public GameObject[] purpleObjects, yellowObjects;
    public Animator LevelAnim;

    [System.NonSerialized,HideInInspector]
    public bool stopSpawning = false;
    [System.NonSerialized,HideInInspector]
    public bool goalsSwapped = false;

    // Used for Awake()
    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start ()
    {
		
	}
	
    // Messy temporary upate for developing the spawn configuration
	void Update ()
    {
        // Each press cancels the running Invoke chain and starts the config again.
        if (Input.GetKeyDown("space"))
        {
            CommenceFiring();
        }
	}

    // Start firing objects off towards the player
    public void CommenceFiring()
    {
        spawnConfig.Reset();
        spawnConfig.NextSpawnInfo();
        // Cancelling before scheduling keeps a repeated call from running two OnSpawn chains side
        // by side.
        CancelInvoke("OnSpawn");
        Invoke("OnSpawn", spawnConfig.GetCurrentSpawn_Delay());
    }

    // Stop continuing firing off objects
    public void StopFiring()
    {
        stopSpawning = true;
    }

    // Called when we choose to spawn an object in
    private void OnSpawn()
    {
        SpawnInfo.SpawnType spawnType = spawnConfig.GetCurrentSpawn_Type();
        if(spawnType == SpawnInfo.SpawnType.Normal)
        {
            SpawnConfiguration.SpawnColour colour = spawnConfig.GetCurrentSpawn_Colour();
            Vector2 location = spawnConfig.GetCurrentSpawn_TargetLocation();
            GameObject toSpawn = null;
            // While goalsSwapped is set, the left colour takes a yellow prefab and the right
            // colour a purple one, the reverse of the unswapped mapping.
            if (colour == SpawnConfiguration.SpawnColour.LeftGoalColour && !goalsSwapped)
                toSpawn = purpleObjects[Random.Range(0, purpleObjects.Length)];
            else if (colour == SpawnConfiguration.SpawnColour.RightGoalColour && !goalsSwapped)
                toSpawn = yellowObjects[Random.Range(0, yellowObjects.Length)];
            else if (colour == SpawnConfiguration.SpawnColour.LeftGoalColour && goalsSwapped)
                toSpawn = yellowObjects[Random.Range(0, yellowObjects.Length)];
            else if (colour == SpawnConfiguration.SpawnColour.RightGoalColour && goalsSwapped)
                toSpawn = purpleObjects[Random.Range(0, purpleObjects.Length)];

            if (toSpawn)
            {
                FlyingObject fo = Instantiate(toSpawn, transform.position, Quaternion.identity).GetComponent<FlyingObject>();
                // Set right after Instantiate, before FlyingObject's Start runs and copies
                // minSpeed into its speed.
                fo.minSpeed = spawnConfig.GetCurrentSpawn_Speed();
                // The config gives an x/y offset from the player's position at spawn time, e.g.
                // (0.75, 0) targets a point 0.75 units to the player's right.
                fo.targetPosition = Player.instance.transform.position + new Vector3(location.x, location.y, 0.0f);
                Debug.Log(fo.targetPosition);
            } else
            {
                Debug.LogError("Failed to select a suitable prefab");
            }
            LevelAnim.ResetTrigger("ShipSwitch");
        }
        else if (spawnType == SpawnInfo.SpawnType.SwitchGoals)
        {
            Player.instance.SwapGoals();
            // This flag is what flips the colour-to-prefab mapping for every later Normal spawn.
            goalsSwapped = !goalsSwapped;

            if (!LevelAnim.GetBool("IsOpposite"))
            {
                LevelAnim.SetBool("IsOpposite", true);
            }
            else
            {
                LevelAnim.SetBool("IsOpposite", false);
            }

            LevelAnim.SetTrigger("ShipSwitch");
        }
        else
        {
            LevelAnim.SetTrigger("End");
        }

        // After StopFiring the entry already scheduled still runs, but no further OnSpawn is
        // queued.
        if (!stopSpawning)
        {
            spawnConfig.NextSpawnInfo();
            Invoke("OnSpawn", spawnConfig.GetCurrentSpawn_Delay());
        }
    }
}
