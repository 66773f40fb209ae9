using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The progress fields are not saved with the asset, and everything using this asset shares the
/// same progress.
/// </summary>
[CreateAssetMenu(fileName = "SpawnConfig", menuName = "Spawning/Configuration", order = 1)]
public class SpawnConfiguration : ScriptableObject
{
    [System.NonSerialized]
    private int CurrentStage = 0;

    [System.NonSerialized]
    private int CurrentSpawnInfo;

    [System.NonSerialized]
    private float StageEndTime;

    public enum SpawnColour { LeftGoalColour, RightGoalColour }

    /// <summary>
    /// The ring sizes are the half-width and half-height of an ellipse around the player.
    /// </summary>
    [Header("Ring Distances")]
    public float Ring0Width = 0.25f;
    public float Ring0Height = 0.25f;
    public float Ring1Width = 0.75f;
    public float Ring1Height = 0.50f;
    public float Ring2Width = 1.50f;
    public float Ring2Height = 1.00f;

    [Header("Stages")]
    public List<StageConfiguration> Stages = new List<StageConfiguration>();

    /// <summary>
    /// Call this before the first NextSpawnInfo. A CurrentSpawnInfo of -1 marks a fresh start.
    /// </summary>
    public void Reset()
    {
        CurrentStage = 0;
        CurrentSpawnInfo = -1;
        StageEndTime = 0f;
    }

    // Goes to the next SpawnInfo
    public void NextSpawnInfo()
    {
        // With no stages nothing advances, and the getters will throw.
        if (Stages.Count == 0)
        {
            Debug.LogError("No stages have been setup");
            return;
        }

        var _CurrentStage = Stages[CurrentStage];
        

        // Selecting some random stage within a range, meaning spawnconfigs aren't always static cross runs
        if (CurrentSpawnInfo < 0)
        {
            // On a fresh start this sets the stage timer, so the check below fails and the
            // increment moves the index from -1 to 0.
            StageEndTime = Random.Range(_CurrentStage.MinDuration, _CurrentStage.MaxDuration) + Time.time;
        }

        // If we've reached the stage we should go to the next stage
        if(Time.time > StageEndTime)
        {
            // Goto next stage
            if(CurrentStage < Stages.Count - 1)
            {
                // The last stage repeats with a fresh timer, starting again at its first
                // SpawnInfo.
                CurrentStage++;
            }

            // Reset timer
            _CurrentStage = Stages[CurrentStage];
            // E.g. durations of 45–60 at a Time.time of 100 end the stage between 145 and 160.
            StageEndTime = Random.Range(_CurrentStage.MinDuration, _CurrentStage.MaxDuration) + Time.time;
            CurrentSpawnInfo = 0;
        }
        else
        {
            // Go to the next spawn info, wrapping around to the beginning of a stage
            CurrentSpawnInfo++;
            if(CurrentSpawnInfo >= _CurrentStage.SpawnInfos.Count)
            {
                // With 4 entries, stepping past index 3 gives 4 % 4 = 0. An empty SpawnInfos
                // list throws here on the modulo by zero.
                CurrentSpawnInfo = CurrentSpawnInfo % _CurrentStage.SpawnInfos.Count;
            }
        }
    }

    // Some helper methods

    // Gets the current spawn info
    private SpawnInfo GetCurrentSpawnInfo()
    {
        // Valid only after NextSpawnInfo has run since Reset.
        return Stages[CurrentStage].SpawnInfos[CurrentSpawnInfo];
    }

    // Returns the width of a given ring
    private float GetWidthForRing(int ring)
    {
        // Any ring other than 0 or 1 uses ring 2's size.
        return (ring == 0) ? Ring0Width : (ring == 1) ? Ring1Width : Ring2Width;
    }

    // Returns the height of a given ring
    private float GetHeightForRing(int ring)
    {
        return (ring == 0) ? Ring0Height : (ring == 1) ? Ring1Height : Ring2Height;
    }

    // Retrieve methods

    // Gets the current spawn info object from within a data structure
    public float GetCurrentSpawn_Delay()
    {
        var si = GetCurrentSpawnInfo();
        // Float Random.Range includes both ends, so MaxDelay itself can come up.
        return Random.Range(si.MinDelay, si.MaxDelay);
    }

    // Returns the type of the current spawn
    public SpawnInfo.SpawnType GetCurrentSpawn_Type()
    {
        return GetCurrentSpawnInfo().Type;
    }

    // Returns the colour of the current spawn
    public SpawnColour GetCurrentSpawn_Colour()
    {
        // SwitchGoals and EndGame carry no colour, and left is returned for them.
        var si = GetCurrentSpawnInfo();

        // Patch for switch and end game
        if (si.Type == SpawnInfo.SpawnType.SwitchGoals || si.Type == SpawnInfo.SpawnType.EndGame)
            return SpawnColour.LeftGoalColour;

        // Normal spawn
        List<SpawnColour> colours = new List<SpawnColour>();
        if (si.UseLeftGoalColour)
            colours.Add(SpawnColour.LeftGoalColour);

        if (si.UseRightGoalColour)
            colours.Add(SpawnColour.RightGoalColour);

        if (colours.Count == 0)
        {
            Debug.LogError("No goal colours were set for a spawn info. Defaulting to left goal colour.");
            return SpawnColour.LeftGoalColour;
        }

        // Int Random.Range excludes the max, so each listed colour has an equal chance.
        return colours[Random.Range(0, colours.Count)];
    }

    // Returns the speed of the current spawn
    public float GetCurrentSpawn_Speed()
    {
        var si = GetCurrentSpawnInfo();

        // Patch for switch and end game
        if (si.Type == SpawnInfo.SpawnType.SwitchGoals || si.Type == SpawnInfo.SpawnType.EndGame)
            return 0f;

        // Every Normal spawn in a stage shares the stage speed.
        return Stages[CurrentStage].Speed;
    }

    // Returns the target location of the current spawn
    public Vector2 GetCurrentSpawn_TargetLocation()
    {
        var si = GetCurrentSpawnInfo();

        // Patch for switch and end game
        if (si.Type == SpawnInfo.SpawnType.SwitchGoals || si.Type == SpawnInfo.SpawnType.EndGame)
            return Vector2.zero;

        // Normal spawn
        // Determines the quadrant
        List<int> potentialRings = new List<int>();
        // The ring and the quadrant are picked independently, each enabled option being equally
        // likely.
        if (si.Ring0)
            potentialRings.Add(0);
        if (si.Ring1)
            potentialRings.Add(1);
        if (si.Ring2)
            potentialRings.Add(2);

        // Looking for a ring
        List<float> potentialAngles = new List<float>();
        // Angles run clockwise from straight up: 0–90 is top right and 90–180 is bottom right.
        if (si.TopLeft)
            potentialAngles.Add(Random.Range(270f, 360f));
        if (si.TopRight)
            potentialAngles.Add(Random.Range(000f, 090f));
        if (si.BottomRight)
            potentialAngles.Add(Random.Range(090f, 180f));
        if (si.BottomLeft)
            potentialAngles.Add(Random.Range(180f, 270f));

        // Handling for no potentials
        if (potentialRings.Count == 0 || potentialAngles.Count == 0)
        {
            Debug.LogError("No potential rings or no potential angles were setup. Using player centre as target");
            return Vector2.zero;
        }

        // Calculating the target ring distance
        int ring = potentialRings[Random.Range(0, potentialRings.Count)];
        // Ring 1 at 90 degrees gives (0.75 × sin 90°, 0.50 × cos 90°) = (0.75, 0), straight right
        // of the player.
        float width = GetWidthForRing(ring);
        float height = GetHeightForRing(ring);

        // Calculating the target angle
        float angle = potentialAngles[Random.Range(0, potentialAngles.Count)];

        // Create a new position relative to the player
        var targetPos = new Vector2(width * Mathf.Sin(Mathf.PI / 180f * angle), height * Mathf.Cos(Mathf.PI / 180f * angle));
        Debug.Log(targetPos + " ..... " + angle);

        return targetPos;
    }
}
