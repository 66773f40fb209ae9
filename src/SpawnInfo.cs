using UnityEngine;

[System.Serializable]
public class SpawnInfo
{
    public enum SpawnType { Normal, SwitchGoals, EndGame }

    [Header("Spawn Type")]
    public SpawnType Type;
    /// <summary>
    /// Seconds waited, picked between MinDelay and MaxDelay, before this entry's spawn fires.
    /// </summary>
    public float MinDelay;
    public float MaxDelay = 5f;

    /// <summary>
    /// A Normal spawn needs at least one quadrant and one ring, or it targets the player's centre.
    /// </summary>
    [Header("Quadrant Configuration")]
    public bool TopLeft;
    public bool TopRight;
    public bool BottomLeft;
    public bool BottomRight;

    [Header("Ring Configuration")]
    public bool Ring0; // The center ring
    public bool Ring1; // The middle ring
    public bool Ring2; // The outer ring

    /// <summary>
    /// With neither colour set, the left goal colour is used. With both set, each is equally
    /// likely.
    /// </summary>
    [Header("Colour Configuration")]
    public bool UseLeftGoalColour; // The colour of the left goal
    public bool UseRightGoalColour; // The colour of the right goal
}
