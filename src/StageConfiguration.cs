using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StageConfiguration
{
    /// <summary>
    /// Speed is copied into each FlyingObject's minSpeed, which the object moves by every frame.
    /// </summary>
    [Header("Stage Speed")]
    public float Speed; // The speed of the stage in $x$ quadrants per second

    /// <summary>
    /// The stage lasts a random time between these bounds, in seconds of Time.time.
    /// </summary>
    [Header("Stage Duration")]
    public float MinDuration = 45f; // The minimum duration for the stage in seconds
    public float MaxDuration = 60f; // The maximum duration for the stage in seconds

    [Header("Spawning Config")]
    public List<SpawnInfo> SpawnInfos = new List<SpawnInfo>(); // A list containing all the spawning configurations possible within the stage
}
