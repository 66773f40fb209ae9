/*
 * Marks a goal region that struck objects are sent toward. On Start it registers itself with the
 * Player singleton, so Paddle can look it up by its direction vector. PickLocation turns an aim
 * choice into a target point: one of three fixed positions, or a random entry from hitPoints.
 * ChangeColour stores the new colour and gives each assigned part the matching material, but only
 * for purple and yellow.
 */
using UnityEngine;

public class GoalArea : MonoBehaviour
{
    public enum GoalColour
    {
        undefined,
        Yellow,
        Purple,
        Colour3,
        Colour4
    }
    public enum Direction
    {
        Undefined,
        High,
        Mid,
        Low,
        Random
    }
    /// <summary>
    /// Player.FindGoal matches this with exact Vector2 equality, and Paddle only asks for (-1,0) or
    /// (1,0), so a goal set to any other value is never picked by a hit.
    /// </summary>
    [Tooltip("This should be a normalized direction with only 1, -1 and 0 possible on it's axes.")]
    public Vector2 direction;
    [Tooltip("The colour of the goal, and the objects that need to hit it.")]
    public GoalColour colour;
    [Tooltip("To make some variety, set some different positions the object can fly at within the goal.")]
    public Vector3[] hitPoints;
    [Tooltip("All the coloured parts of the goal need to be assigned here so they can have their colour changed.")]
    public GameObject[] parts;
    [Tooltip("Assign the correct material for these colours here.")]
    public Material purple;
    [Tooltip("Assign the correct material for these colours here.")]
    public Material yellow;

    public Vector3 highLoc;
    public Vector3 midLoc;
    public Vector3 lowLoc;

	// Use this for initialization
	void Start ()
    {
        // Player.instance is assigned in Player.Awake, which runs before Start for objects loaded
        // with the scene.
        Player.instance.NewGoal(this);		
	}

    public Vector3 RandomPosition()
    {
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to
        // Length-1 can be returned; an empty array gives an out-of-range index.
        return hitPoints[Random.Range(0, hitPoints.Length)];
    }

    public Vector3 PickLocation(Direction aim)
    {
        switch (aim) {
            case GoalArea.Direction.High:
                return highLoc;
            case GoalArea.Direction.Mid:
                return midLoc;
            case GoalArea.Direction.Low:
                return lowLoc;
            case GoalArea.Direction.Random:
                return RandomPosition();
            // Undefined, or any value not listed, resolves to the world origin.
            default:
                return Vector3.zero;
        }
    }

    public void ChangeColour(GoalColour changeTo)
    {
        Debug.LogWarning(string.Format("Changing goal colour from {0} to {1}.", colour, changeTo));
        colour = changeTo;
        foreach (GameObject part in parts)
        {
            // Only Purple and Yellow have materials here; any other colour still updates the field
            // but leaves each part's material as it was.
            switch (changeTo)
            {
                case GoalColour.Purple:
                    part.GetComponent<Renderer>().material = purple;
                    break;
                case GoalColour.Yellow:
                    part.GetComponent<Renderer>().material = yellow;
                    break;
            }
        }
    }
}
