using UnityEngine;

//Stores the flying target and keeps track of the goal it is heading to as well as how it is being handled.
public class FlyingObject : MonoBehaviour
{
    /// <summary>
    /// Units moved per frame, not scaled by Time.deltaTime.
    /// </summary>
    private float speed;
    [Tooltip("Min and max speed at which the object can move towards the player/goal at.")]
    public float minSpeed = 0.2f, maxSpeed = 1f;

    public Vector3 targetPosition;
    private GoalArea.GoalColour goal;
    public bool toGoal;
    [Tooltip("Set the colour of the object here.\n\nTHIS IS REQUIRED TO WORK.")]
    public GoalArea.GoalColour myColour;
    GoalArea headingTo;

    // Use this for initialization
    void Start()
    {
        Setup();
    }

    // Starting the object with a random rotation and grab it's speed properties.
    void Setup()
    {
        speed = minSpeed;
        transform.rotation = Random.rotationUniform;
    }

    // Update is called once per frame
    void Update()
    {
        //This allows us to smoothly transition to a target.
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed);
        // Checks if the target has hit the player and isn't heading to a goal.
        if(!toGoal && Vector3.Distance(transform.position, targetPosition) <= speed)
        {
            // Reaching the target without a hit means the object got to the player, costing 1
            // point and the streak.
            AudioPlayer.instance.PlayEffect("Miss");
            Player.instance.Scored(-1);
            Player.instance.LoseStreak();
        }
        // Checks if the target has hit the goal it was heading towards and that it's correctly coloured.
        if (toGoal && Vector3.Distance(transform.position, targetPosition) <= speed)
        {
            // headingTo must have been set through TellGoal before the object reaches a goal. A
            // matching goal scores 2. A wrong goal costs 2 only in Adjust mode, and the streak is
            // lost either way.
            if(headingTo.colour == myColour)
            {
                Player.instance.Scored(2);
            } else if (Spawner.instance.mode == Spawner.SpeedMode.Adjust)
            {
                Player.instance.LoseStreak();

                Player.instance.Scored(-2);
            }
            else
            {
                Player.instance.LoseStreak();
            }
        }
        // Arrival means within one step. SetActive(false) hides the object at once, since Destroy
        // only takes effect at the end of the frame.
        if (Vector3.Distance(transform.position, targetPosition) <= speed)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    // Called when the object is reset from the spawner.
    void Reset()
    {
        // Unity also calls a MonoBehaviour's Reset in the editor when the component is added or
        // reset.
        toGoal = false;
        Setup();
    }


    // Called to tell the object that it has been hit by the player. This changes it's target towards a goal.
    public void HitByPlayer(Vector3 newGoal, float magnitude)
    {
        // Only the first hit counts, and later hits are ignored.
        if (toGoal) { return; }
        AudioPlayer.instance.PlayEffect("Hit");
        toGoal = true;
        targetPosition = newGoal;
        // E.g. a speed of 0.2 hit with magnitude 3 moves 0.6 per frame toward the goal.
        speed *= magnitude;
    }

    // This is called on Spawner.cs from spawn() when the object knows what goal it will be heading to. It pulls the Goalcolour from the goal upon declaration.
    public bool TellGoal(GoalArea goal)
    {
        // A null goal is rejected, and headingTo keeps its previous value.
        if (goal == null) { return false; }
        headingTo = goal;
        return true;
    }

    // Called from the spawner to reset and activate the object.
    public void FireObject()
    {
        Reset();
        gameObject.SetActive(true);
    }
}
