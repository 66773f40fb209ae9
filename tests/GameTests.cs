/*
 * Drives the example's game scene through the Play base, which steps 60 frames a second and
 * records each new flying object with its start position and time. The tests cover the menu, the
 * lift intro, the spawning stages, batting and scoring, high scores, the timer, sounds and the
 * version notes. Each test starts with a fresh scene and a PlayerPrefs file of its own. A test
 * that builds a new scene with Scene.Game() keeps that file, so saved values carry over into the
 * new scene. Waits are rounded to whole frames: 1/60 is one frame and 0.1 is six.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// The point from which each shot's target offset is measured in the ring check below.
    /// </summary>
    static readonly Vector3 player = new Vector3(0, 1.5f, 0);

    [Fact]
    public void StartButtonHidesTheMenuAndStartsLevel0ThenFiring()
    {
        Press("Start");
        Assert.False(scene.menu.activeSelf);
        // One frame after the press is enough for the level, the paddle and the controller to be
        // active.
        Wait(1 / 60f);
        Assert.True(scene.level0.activeSelf && scene.paddle.activeSelf && scene.controller.activeSelf);
        Wait(4.1f);
        // CommenceFiring after 1 s, then the first SpawnInfo's delay of 2 to 3 s.
        Assert.InRange(spawned[0].time, 3, 4.1f);
    }

    [Fact]
    public void TriggerDoesNothingUnlessItPointsAtAButton()
    {
        // The trigger is pulled only once the hand is above the buttons, and it stays held when
        // the hand goes back to the Start position turned 180 in its second angle. So no frame has
        // the trigger held while the hand is aimed at a button.
        Do("hand -0.5 1.5 0", "wait 0.1", "hand 0 1.9 0", "trigger 1", "wait 0.1", "hand -0.5 1.5 0 0 180 0", "wait 0.1");
        Assert.True(scene.menu.activeSelf);
        Assert.False(scene.level0.activeSelf || scene.elevator.transform.position.y > -10);
    }

    [Fact]
    public void ElevatorButtonRunsTheLiftIntro()
    {
        Press("Elevator");
        // After 1 s the lift sits just above 0, and 1.6 s later the roof and doors are in place
        // and the level is on, but no Spawner shot from y 3 has come yet.
        Wait(1);
        Assert.InRange(scene.elevator.transform.position.y, 0, 0.2f);
        Wait(1.6f);
        Assert.Equal("(0.00, 7.00, -3.00)", scene.roof.transform.position.ToString());
        Assert.Equal("(-1.00, 2.00, 0.00)", scene.doors[0].transform.position.ToString());
        Assert.True(!scene.menu.activeSelf && scene.level0.activeSelf);
        Assert.DoesNotContain(spawned, s => s.from.y == 3);
        // Another 4.6 s, 7.2 s in all, lets the roof and doors hide and the lift drop again.
        Wait(4.6f);
        Assert.False(scene.roof.activeSelf || scene.doors[0].activeSelf || scene.doors[1].activeSelf);
        Assert.True(scene.elevator.transform.position.y <= -10);
        // The Spawner, at y 3, fires as soon as the walls are down, once for the held trigger.
        Assert.Single(spawned, s => s.from.y == 3);
    }

    [Fact]
    public void ConfigurationSpawnsOnRingsByGoalSideAndWrapsToTheStagesFirstEntry()
    {
        Press("Start");
        while (spawned.Count < 3)
            Wait(1 / 60f);
        // By the third spawn the switch has happened: the animator flag is set, and the left goal,
        // purple at the first shot, is now yellow, with the part materials named to match.
        Assert.True(scene.objectSpawner.LevelAnim.GetBool("IsOpposite"));
        Assert.Equal(GoalArea.GoalColour.Yellow, scene.leftGoal.colour);
        Assert.Equal("Yellow", scene.leftGoal.parts[0].GetComponent<Renderer>().material.name);
        Assert.Equal("Purple", scene.rightGoal.parts[0].GetComponent<Renderer>().material.name);
        while (spawned.Count < 4)
            Wait(1 / 60f);
        // Half-axes (x, y) of three ellipses round the player. A target offset passes if x²/a² +
        // y²/b² is within 0.01 of 1 for one of them; for example, an offset of (0.25, 0) gives 1 -
        // 1 = 0 on the first ring.
        var rings = new[] { (0.25f, 0.25f), (0.75f, 0.5f), (1.5f, 1f) };
        var shots = spawned.Take(4).Select(s => (s.fly, offset: s.fly.targetPosition - player)).ToList();
        foreach (var (fly, offset) in shots)
        {
            // An exact float match with the first stage's speed.
            Assert.Equal(0.2f, fly.minSpeed);
            Assert.Contains(rings, r => Math.Abs(offset.x * offset.x / (r.Item1 * r.Item1) + offset.y * offset.y / (r.Item2 * r.Item2) - 1) < 0.01f);
        }
        // Entries 0 (left side, left goal's colour), 1 (right side, right goal's colour), then the
        // switch, then entry 0 again, now in the swapped colour.
        Assert.Equal(new[] { -1, 1, -1, 1 }, shots.Select(s => Math.Sign(s.offset.x)));
        Assert.Equal(new[] { GoalArea.GoalColour.Purple, GoalArea.GoalColour.Yellow, GoalArea.GoalColour.Yellow, GoalArea.GoalColour.Purple }, shots.Select(s => s.fly.myColour));
    }

    [Fact]
    public void StagesAdvanceToTheEndGameAndSpaceStartsAgain()
    {
        Press("Start");
        Wait(40);
        // After 40 s the newest shot carries the last stage's speed of 0.3, and the End flag is
        // set.
        Assert.Equal(0.3f, spawned.Last().fly.minSpeed);
        Assert.True(scene.objectSpawner.LevelAnim.GetBool("End"));
        int before = spawned.Count;
        // Press and release both come before the next frame. Release leaves the pressed set alone,
        // so GetKeyDown still reports space in that frame.
        Do("press space", "release space");
        Wait(3.1f);
        // The first shot after the restart is back at the first stage's speed of 0.2.
        Assert.Equal(0.2f, spawned[before].fly.minSpeed);
    }

    [Fact]
    public void SpawnerBalancesColoursAtItsRate()
    {
        Press("Elevator");
        Wait(37);
        var shots = spawned.Where(s => s.from.y == 3).ToList();
        var colours = shots.Select(s => s.fly.myColour).ToList();
        for (int i = 0; i < colours.Count; i++)
        {
            // Counts the yellows among up to five earlier colours. For i = 7 this takes colours 2
            // to 6; for i = 3, Skip(-2) starts at 0 and Take(3) gives colours 0 to 2. With fewer
            // than 2 yellows the shot must be yellow, so the first two shots are always yellow;
            // with more than 3 it must be purple.
            int yellow = colours.Skip(i - 5).Take(Math.Min(i, 5)).Count(c => c == GoalArea.GoalColour.Yellow);
            if (yellow < 2)
                Assert.Equal(GoalArea.GoalColour.Yellow, colours[i]);
            if (yellow > 3)
                Assert.Equal(GoalArea.GoalColour.Purple, colours[i]);
        }
        // Gaps of 2 to 4 s, with 0.02 of slack because times are recorded whole frames apart.
        for (int i = 1; i < shots.Count; i++)
            Assert.InRange(shots[i].time - shots[i - 1].time, 2, 4.02f);
        // Many goals speed the rate up, down to the 0.3 floor; a restart leaves no spawn pending.
        scene.player.goalsScored = 200;
        // Stopping and then starting makes the raised goal count take effect at once. The later
        // gaps of 0.6 to 1.22 s are the 2 to 4 s range scaled by 0.3, plus frame slack.
        scene.spawner.StopFiring();
        scene.spawner.StartFiring();
        int before = shots.Count;
        Wait(10);
        shots = spawned.Where(s => s.from.y == 3).Skip(before).ToList();
        for (int i = 1; i < shots.Count; i++)
            Assert.InRange(shots[i].time - shots[i - 1].time, 0.6f, 1.22f);
    }

    [Fact]
    public void AHitObjectScoresInItsGoalAndAMissCostsAPointAndTheStreak()
    {
        Press("Start");
        Score(true);
        // One correct goal leaves goalsScored at 2 and the streak at 1.
        Assert.Equal(2, scene.player.goalsScored);
        Assert.Equal("1 GOAL\nSTREAK!!!", scene.player.score.text);
        // With the hand lowered, the next object flies past unhit. The loop ends when it is
        // destroyed, because a destroyed Object converts to false.
        var miss = Next();
        while (miss)
            Wait(1 / 60f);
        Assert.Equal(1, scene.player.goalsScored);
        Assert.Equal("0 GOAL\nSTREAK!!!", scene.player.score.text);
        // Sounds are logged one per line as "[sound] name", so neighbouring lines show their
        // order.
        Assert.Contains("[sound] Hit\n[sound] GoalCorrect", log.ToString());
        Assert.Contains("[sound] Miss\n[sound] GoalIncorrect", log.ToString());
    }

    [Fact]
    public void TheWrongGoalLosesTheStreakAndTwoPointsOnlyInAdjustMode()
    {
        Press("Start");
        Score(true);
        Score(false);
        // Outside Adjust mode the wrong goal resets only the streak. In Adjust mode the wrong goal
        // takes back the right goal's gain, so the count again ends at 2.
        Assert.Equal(2, scene.player.goalsScored);
        Assert.Equal("0 GOAL\nSTREAK!!!", scene.player.score.text);
        scene.spawner.mode = Spawner.SpeedMode.Adjust;
        Score(true);
        Score(false);
        Assert.Equal(2, scene.player.goalsScored);
    }

    [Fact]
    public void BatFollowsTheHandAndAimsByItsPitchAndSwing()
    {
        Press("Start");
        Hand(new Vector3(0, 1, 1));
        Wait(0.5f);
        Hand(new Vector3(1.5f, 1, 1));
        Wait(1 / 60f);
        // The bat trails the hand by 0.1 a frame: one frame gives 0.1, and fifteen reach the full
        // 1.5.
        Assert.Equal(0.1f, scene.bat.transform.position.x, 3);
        Wait(14 / 60f);
        Assert.Equal(1.5f, scene.bat.transform.position.x, 3);
        var bat = scene.bat.GetComponent<Collider>();
        Hand(new Vector3(1.5f, 1, 1), 60);
        Wait(1 / 60f);
        // Pitched to 60 the bat's collider is off; pitched to -40 it is on again.
        Assert.False(bat.enabled);
        Hand(new Vector3(1.5f, 1, 1), -40);
        Wait(1 / 60f);
        Assert.True(bat.enabled);

        var low = Bat(f => 1, 30);
        // The aim point depends on side and pitch together. Pitch 30 aims low on the right but
        // high on the left, -30 aims low on the left, and pitch 0 aims at the right goal's middle.
        Assert.Equal(scene.rightGoal.lowLoc, low.targetPosition);
        var from = low.transform.position;
        Wait(1 / 60f);
        // The swing's force triples the stage speed of 0.2.
        Assert.Equal(0.6f, Vector3.Distance(from, low.transform.position), 3);
        Assert.Equal(scene.leftGoal.highLoc, Bat(f => -1, 30).targetPosition);
        Assert.Equal(scene.leftGoal.lowLoc, Bat(f => -1, -30).targetPosition);
        Assert.Equal(scene.rightGoal.midLoc, Bat(f => 1).targetPosition);
    }

    [Fact]
    public void HitWithNoGoalOnThatSideLosesTheBat()
    {
        // Turning the right goal's direction upward leaves FindGoal nothing for the right side.
        // Batting right then logs the error, and the destroyed paddle compares equal to null.
        scene.rightGoal.direction = new Vector2(0, 1);
        Press("Start");
        Bat(f => 1);
        Assert.Contains("Error: NO GOAL FOUND.", log.ToString());
        Assert.True(scene.paddle == null);
    }

    [Fact]
    public void GoalsRegisterAtTheLevelsStartAndPickTheirLocations()
    {
        Wait(0.1f);
        // Before Start no goal has registered for the left side.
        Assert.Null(scene.player.FindGoal(new Vector2(-1, 0)));
        Press("Start");
        Wait(0.1f);
        Assert.Same(scene.leftGoal, scene.player.FindGoal(new Vector2(-1, 0)));
        Assert.Same(scene.rightGoal, scene.player.FindGoal(new Vector2(1, 0)));
        var goal = scene.leftGoal;
        Assert.Equal(goal.highLoc, goal.PickLocation(GoalArea.Direction.High));
        Assert.Equal(goal.midLoc, goal.PickLocation(GoalArea.Direction.Mid));
        Assert.Equal(goal.lowLoc, goal.PickLocation(GoalArea.Direction.Low));
        Assert.Contains(goal.PickLocation(GoalArea.Direction.Random), goal.hitPoints);
        Assert.Equal(Vector3.zero, goal.PickLocation(GoalArea.Direction.Undefined));
    }

    [Fact]
    public void BestStreakIsSavedOnceAtTheLevelsEndAndShownAtTheNextStart()
    {
        File.WriteAllText(prefs, "HighScore=0");
        Press("Start");
        Score(true);
        Wait(62);
        // The level's streak of 1 is placed before the saved 0. A second save would have added
        // another value to the list.
        Assert.Equal("HighScore=1,0", File.ReadAllText(prefs).Trim());
        scene = Scene.Game();
        Wait(1 / 60f);
        // The new scene reads the same file and shows the list one value per line under its
        // heading.
        Assert.Equal("HIGH SCORES:\n\n1\n0", scene.player.highScoreText.text);
    }

    /// <summary>
    /// Streaks are kept highest first, comma-separated, ten at most. A 7 goes before a 5, and an
    /// empty save yields just the streak. A 1 pushes out the trailing 0, while a 0 only ties the
    /// last value and leaves the list as it was.
    /// </summary>
    [Theory]
    [InlineData("5", 7, "7,5")]
    [InlineData("", 3, "3")]
    [InlineData("9,8,7,6,5,4,3,2,1,0", 1, "9,8,7,6,5,4,3,2,1,1")]
    [InlineData("9,8,7,6,5,4,3,2,1,0", 0, "9,8,7,6,5,4,3,2,1,0")]
    public void HighScoresKeepTheTenBestStreaks(string saved, int streak, string expected)
    {
        PlayerPrefs.SetString("HighScore", saved);
        Wait(1 / 60f);
        for (int i = 0; i < streak; i++)
            scene.player.Scored(2);
        scene.player.SaveHighScores();
        Assert.Equal(expected, PlayerPrefs.GetString("HighScore"));
    }

    [Fact]
    public void TimerCountsDownThenStopsFiringAndSavesOnce()
    {
        Press("Start");
        Wait(10);
        // A reading of 50 after 10 s shows the timer counting down from 60. The next 52 s take it
        // past zero.
        Assert.Equal("50", scene.endScene.timer.text);
        Wait(52);
        Assert.Single(log.ToString().Split('\n'), l => l == "[sound] SystemLock");
        Assert.True(scene.objectSpawner.stopSpawning);
        // A streak of 0 is saved exactly once; a second save would read "0,0".
        Assert.Equal("HighScore=0", File.ReadAllText(prefs).Trim());
    }

    [Fact]
    public void SoundsPlayInTurnAndFade()
    {
        // MusicVolume is static and survives a new scene, so it is set back to 1 at the end for
        // later tests.
        AudioPlayer.MusicVolume = 0.4f;
        Wait(1 / 60f);
        var audio = scene.audio;
        Assert.Equal(0.4f, audio.music.volume);
        foreach (var name in new[] { "Hit", "Miss", "Swap", "Move", "Nope" })
            audio.PlayEffect(name);
        // After five requests the effect players hold Move, Miss and Swap in that order, and the
        // unknown Nope only logs a warning.
        Assert.Equal(new[] { "Move", "Miss", "Swap" }, audio.effects.Select(e => e.clip.name));
        Assert.InRange(audio.effects[0].pitch, 1.2f, 1.5f);
        Assert.Contains("Warning: No clip is assigned the string Nope.", log.ToString());
        audio.ChangeMusicState(false);
        audio.ChangeAmbientState(false);
        Wait(0.6f);
        // Faded out, the music drops to 0 while the ambient sound rests at 0.05.
        Assert.Equal((0f, 0.05f), (audio.music.volume, audio.ambient.volume));
        audio.ChangeMusicState(true);
        Wait(0.6f);
        Assert.Equal(0.4f, audio.music.volume);
        // Turned on again during a fade, the volume jumps to the level and stays there.
        audio.ChangeMusicState(false);
        audio.ChangeAmbientState(true);
        Wait(0.1f);
        audio.ChangeMusicState(true);
        audio.ChangeAmbientState(false);
        Wait(0.6f);
        Assert.Equal((0.4f, 0.05f), (audio.music.volume, audio.ambient.volume));
        scene = Scene.Game();
        Wait(1 / 60f);
        // A new scene reads the static MusicVolume of 0.4.
        Assert.Equal(0.4f, scene.audio.music.volume);
        AudioPlayer.MusicVolume = 1;
    }

    [Fact]
    public void MenuShowsTheVersionAndItsPatchNotes()
    {
        Do("wait 0.02", "show");
        // "show" logs each text field as "  text: " followed by its value, with newlines written
        // as \n.
        Assert.Contains("  text: Version: 1.0\n", log.ToString());
        var notes = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "1.0.txt"));
        Assert.Contains("  text: " + notes.Replace("\n", "\\n") + "\n", log.ToString());
        // Version 1.10.2 takes the notes for 1.10.
        var settings = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "ProjectSettings.asset");
        var tenNotes = Path.Combine(AppContext.BaseDirectory, "Resources", "1.10.txt");
        var saved = File.ReadAllText(settings);
        // Application.version rereads the settings file on each use, so the finally block restores
        // it and deletes the extra notes for the tests that follow.
        try
        {
            File.WriteAllText(settings, saved.Replace("bundleVersion: 1.0", "bundleVersion: 1.10.2"));
            File.WriteAllText(tenNotes, "Notes 1.10");
            scene = Scene.Game();
            Do("wait 0.02", "show");
            Assert.Contains("  text: Notes 1.10\n", log.ToString());
        }
        finally
        {
            File.WriteAllText(settings, saved);
            File.Delete(tenNotes);
        }
    }
}
