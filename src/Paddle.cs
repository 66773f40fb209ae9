/*
 * Moves the bat toward a smoothed copy of this object's position and sends flying objects it
 * touches toward a goal. Each Update writes the position into a 15-slot ring buffer and moves the
 * bat rigidbody to the buffer's average. It derives a force from the angle between the newest
 * sample and the one five frames back, and enables the collider only within a band of bat pitch.
 * LateUpdate keeps the previous bat pose for the velocity estimate in the trigger handler. On a
 * hit, the paddle's side relative to its average picks a goal through Player, and the bat's pitch
 * picks high, mid or low.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Paddle : MonoBehaviour {
    //Stores a circular buffer of remembered objects.
    private int index;
    private List<Vector3> averagePos = new List<Vector3>();
    //The max number of frames to remember.
    int maxCount = 15;
    //The amount of frames back that it checks to compare movement.
    int forceFrames = 5;

    public Rigidbody theBat;
    public Rigidbody me;
    float force;
    public Vector3 cachePos;
    public Vector3 prevPos;
    public Quaternion cacheRot;
    public Quaternion prevRot;
    private Collider paddleCol;

    // Use this for initialization
    void Start () {
        // Filling every slot with the start position gives a steady average and a valid look-back
        // slot before fifteen frames have passed.
        for (int i = 0; i < maxCount; i++)
        {
            averagePos.Add(transform.position);
        }
        paddleCol = GetComponentInChildren<Collider>();
	}
	
	// Update is called once per frame
	void Update () {
        averagePos[index] = transform.position;
        float dist = 0f;
        // Wraps the look-back index: with index 2, 2 - 5 = -3 becomes 15 - 3 = 12, the slot
        // written five frames earlier.
        int checkIndex = index - forceFrames;
        if (checkIndex < 0)
        {
            checkIndex = maxCount + checkIndex;
        }

        // Vector3.Angle treats both positions as directions from the world origin, so dist is an
        // angle in degrees rather than a distance.
        dist = Vector3.Angle(averagePos[index], averagePos[checkIndex]);

        // Clamped to 0.1..3, so a still paddle still gives a small force and a fast swing is
        // capped; this is the value passed to HitByPlayer.
        force = Mathf.Clamp(dist, 0.1f, 3f);

        //Increments the index so the next frame will be one up.
        index++;
        if (index == maxCount)
        {
            index = 0;
        }

        Vector3 averageLocation = new Vector3();
        foreach (Vector3 v3 in averagePos)
        {
            averageLocation += v3;
        }
        // Dividing by maxCount instead of a live count is valid because Start filled all 15 slots.
        averageLocation /= maxCount;
        theBat.MovePosition(averageLocation);

        float flip = theBat.transform.rotation.eulerAngles.x;
        // eulerAngles.x is reported in 0..360, so this band covers pitches from about -50 to +50
        // degrees; outside it the collider is off and touches are not detected.
        if ((flip > 310 && flip <= 360) || (flip >= 0 && flip < 50))
        {
            paddleCol.enabled = true;
        }
        else {
            paddleCol.enabled = false;
        }
    }

    private void LateUpdate()
    {
        // Moving the cached pose into prev before refreshing it keeps prevPos and prevRot one
        // LateUpdate behind cachePos and cacheRot.
        prevPos = cachePos;
        prevRot = cacheRot;
        cachePos = theBat.position;
        cacheRot = theBat.rotation;
    }

    private void OnTriggerEnter(Collider other)
    {
        FlyingObject fly = other.gameObject.GetComponent<FlyingObject>();
        if (fly != null)
        {
            // Objects already heading to a goal are ignored, so a second contact does not redirect
            // them.
            if (!fly.toGoal)
            {
                #region GetForce
                // Calculate the total velocity of this object.
                Vector3 velocity = (theBat.position - prevPos) / Time.deltaTime;

                // rotationDelta is the rotation the bat has made since prevRot; it is applied to
                // the object's world position, which rotates about the world origin.
                Quaternion rotationDelta = theBat.rotation * Quaternion.Inverse(prevRot);
                Vector3 positionAfterRotation = rotationDelta * fly.gameObject.transform.position;
                Vector3 surfaceVelocity = (positionAfterRotation - fly.gameObject.transform.position) / Time.deltaTime;
                Debug.DrawRay(fly.transform.position, velocity, Color.yellow, 1f);
                Debug.DrawRay(fly.transform.position, surfaceVelocity, Color.blue, 1f);
                #endregion

                Vector3 averageLocation = new Vector3();
                foreach (Vector3 v3 in averagePos)
                {
                    averageLocation += v3;
                }
                averageLocation /= maxCount;

                // Compares the current x with the buffered average: a paddle moving toward
                // negative x gives -1, and otherwise (including no movement) it gives 1, which
                // chooses the goal side.
                float direction = (transform.position.x - averageLocation.x);
                direction = direction < 0 ? -1 : 1;

                //Call the FlyingObject script on the struck object to let it know what to do.
                if (fly.TellGoal(Player.instance.FindGoal(new Vector2(direction, 0f))))
                {
                    //Finds the location the ball should travel to.
                    float flip = theBat.transform.rotation.eulerAngles.x;
                    // Same lookup as the argument passed to TellGoal just above.
                    GoalArea myGoal = Player.instance.FindGoal(new Vector2(direction, 0f));
                    Vector3 destination;
                    GoalArea.Direction aim;
                    // Pitch bands are mirrored by side. From 310 up to 340 aims Low on the -1 side
                    // and High on the +1 side, above 20 up to 310 does the reverse, and the rest
                    // (340 to 360 and 0 to 20) aims Mid. For example, flip 330 with direction 1
                    // gives High.
                    if (direction == -1)
                    {
                        if (flip >= 310 && flip < 340)
                        {
                            aim = GoalArea.Direction.Low;
                        }
                        else if (flip > 20 && flip < 310)
                        {
                            aim = GoalArea.Direction.High;
                        }
                        else {
                            aim = GoalArea.Direction.Mid;
                        }
                    }
                    else {
                        if (flip >= 310 && flip < 340)
                        {
                            aim = GoalArea.Direction.High;
                        }
                        else if (flip > 20 && flip < 310)
                        {
                            aim = GoalArea.Direction.Low;
                        }
                        else {
                            aim = GoalArea.Direction.Mid;
                        }
                    }
                        destination = myGoal.PickLocation(aim);
                    
                    fly.HitByPlayer(destination, force);
                }
                else {
                    Debug.LogError("NO GOAL FOUND.");
                    // This destroys the paddle's own GameObject, not the struck object.
                    Destroy(gameObject);
                }
            }
        }
    }

    IEnumerator RecordOld(Vector3 pos)
    {
        yield return new WaitForSeconds(0.5f);
    }
}
