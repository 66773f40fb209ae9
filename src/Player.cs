/*
 * Keeps the player's goals, streak and saved high scores. GoalArea objects register through
 * NewGoal, and Paddle picks one by direction with FindGoal; SwapGoals toggles each goal between
 * yellow and purple. Scored and LoseStreak update the streak and its on-screen text and play
 * sounds through AudioPlayer, while highestStreak holds the best streak of the session. High
 * scores are kept as a comma-separated string in PlayerPrefs, read in Start and written back
 * highest-first by SaveHighScores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    public static Player instance;

    public Vector3 position;
    public int goalsScored;
    int streak;
    public Text score;
    FlyingObject closest;
    private int highestStreak;
    List<int> records;
    private int numScores = 10;
    public Text highScoreText;

    List<FlyingObject> waiting = new List<FlyingObject>();

    List<GoalArea> currentGoals = new List<GoalArea>();


	// Use this for initialization
	void Awake () {
        // A second Player destroys its own GameObject; Destroy is deferred, so position is still
        // set on it below.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        position = transform.position;
	}

    private void Start()
    {
        records = new List<int>();
        string hs = PlayerPrefs.GetString("HighScore");
        // With no saved string, records stays empty and the display is not refreshed.
        if (string.IsNullOrEmpty(hs))
        {
            return;
        }
        string[] scores = hs.Split(',');
        for (int i = 0; i < scores.Length; i++)
        {
            // int.Parse throws on any entry that is not an integer.
            records.Add(int.Parse(scores[i]));
        }
        HighScores();
    }

    void HighScores()
    {
        if (highScoreText)
        {
            highScoreText.text = "HIGH SCORES:\n";
            foreach (int score in records)
            {
                highScoreText.text += "\n" + score.ToString();
            }
        }
    }
	
    /// <summary>
    /// Moves the oldest waiting object into closest, or leaves closest null when none are waiting.
    /// </summary>
    private void NextObject()
    {
        closest = null;
        if (waiting.Count > 0)
        {
            closest = waiting[0];
            waiting.RemoveAt(0);
        }
    }

    /// <summary>
    /// The first object in range becomes closest, and later ones queue in arrival order.
    /// </summary>
    public void EnteredRange(FlyingObject inRange)
    {
        print("In range.");
        if (closest == null)
        {
            closest = inRange;
        }
        else
        {
            waiting.Add(inRange);
        }
    }

    public void NewGoal(GoalArea toAdd)
    {
        currentGoals.Add(toAdd);
    }

    public GoalArea FindGoal(Vector2 direction)
    {
        for (int i = 0; i < currentGoals.Count; i++)
        {
            // Returns the first registered goal whose direction exactly equals the argument, or
            // null when none does.
            if (currentGoals[i].direction == direction)
            {
                return currentGoals[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A positive add extends the streak, while zero or negative only changes the score, which is
    /// floored at 0: goalsScored 2 with add -5 gives 0. The text shows the streak, not the score.
    /// </summary>
    public void Scored(int add)
    {
        goalsScored += add;
        if (add > 0)
        {
            streak++;
            AudioPlayer.instance.PlayEffect("GoalCorrect");
        }
        if (streak > highestStreak)
        {
            highestStreak = streak;
        }
        if (goalsScored < 0)
        {
            goalsScored = 0;
        }
        score.text = string.Format("{0} GOAL\nSTREAK!!!", streak);
    }

    public void LoseStreak()
    {
        // The sound depends on the streak being lost: under 5 plays GoalIncorrect, and 5 or more
        // plays StreakLost.
        if (streak < 5)
        {
            AudioPlayer.instance.PlayEffect("GoalIncorrect");
        }
        else {
            AudioPlayer.instance.PlayEffect("StreakLost");
        }
        streak = 0;
        score.text = string.Format("{0} GOAL\nSTREAK!!!", streak);
    }

    public void SaveHighScores()
    {
        int lowestScore = int.MaxValue;
        // A list with 1 to 9 entries gets the session's best streak appended. A full list swaps
        // out its lowest entry only if it is beaten: lowest 3 with highestStreak 4 replaces one 3
        // with 4. An empty list just takes the streak.
        if (records.Count != 0 && records.Count < numScores)
        {
            records.Add(highestStreak);
        }
        else if (records.Count != 0)
        {
            foreach (int score in records)
            {
                if (score < lowestScore)
                {
                    lowestScore = score;
                }
            }

            if (highestStreak > lowestScore)
            {
                records.Remove(lowestScore);
                records.Add(highestStreak);
            }
        }
        else {
            records.Add(highestStreak);
        }

        // Sort then Reverse gives descending order, so records[0] is the best score; every branch
        // above leaves the list with at least one entry, so the index is valid.
        records.Sort();
        records.Reverse();
        string toSave = records[0].ToString();
        for (int i = 1; i < records.Count; i++)
        {
            toSave += "," + records[i].ToString();
        }
        PlayerPrefs.SetString("HighScore", toSave);

        HighScores();
    }

    public void SwapGoals()
    {
        AudioPlayer.instance.PlayEffect("Swap");
        foreach (GoalArea goal in currentGoals)
        {
            // Yellow becomes Purple, and every other colour, including undefined, becomes Yellow.
            if (goal.colour == GoalArea.GoalColour.Yellow)
            {
                goal.ChangeColour(GoalArea.GoalColour.Purple);
            }
            else {
                goal.ChangeColour(GoalArea.GoalColour.Yellow);
            }
        }
    }
}
