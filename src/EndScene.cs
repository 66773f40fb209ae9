using UnityEngine;
using UnityEngine.UI;

public class EndScene : MonoBehaviour
{
    public float time;              //Tracks time in the current level
    public int timeForEnd;          //The time at which the level will finish 
    public float warningBuffer;     //The value at which warning lights will trigger before the end of the level
    float timeRemaining;            //Calculates the time remaining in the level

    private bool unsaved = true;    //Used to only save high scores once at the end

    public float breaks;            //The value by which the ship will slow down by

    public GameObject machine;      //Used to store the axis about which the ship will be rotating
    public Text timer;              //Stores the level timer
    public GameObject explosion;    //Stores the explosion asset for destruction

    float timeSinceStart;           //Checks how long the level has been running for

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {
        float lastTimeRemaining = timeRemaining;
        //Increments the time the game has been running for
        time += Time.deltaTime;
        //Checks if any ending should trigger
        Ending();
        //Calculates the time left in the level
        timeRemaining = timeForEnd - time;
        //Displays the time remaining if there is any
        if (timeRemaining > 0)
            timer.text = timeRemaining.ToString("F0");
        // lastTimeRemaining is read before the update, so the lock sound plays only on the frame
        // the remaining time crosses 3 seconds, e.g. 3.02 to 2.99. A level that starts with 3
        // seconds or less never plays it.
        if (lastTimeRemaining > 3f && timeRemaining <= 3f)
            AudioPlayer.instance.PlayEffect("SystemLock");
	}

    //Triggers events when the level is coming to it's end
    void Ending()
    {
        if (time >= timeForEnd - warningBuffer && time < timeForEnd)
        {
        }
        // This runs every frame after the end. StopFiring only sets a flag, and unsaved keeps the
        // high-score save to a single call.
        if (time >= timeForEnd)
        {
            ObjectSpawner.instance.StopFiring();
            timeSinceStart += Time.deltaTime;

            if (unsaved)
            {
                Player.instance.SaveHighScores();
                unsaved = false;
            }
        }
    }
}
