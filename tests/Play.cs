using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static instances, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the example's game scene with a PlayerPrefs file of its own, and drives it by the
// player's input, noting each flying object as it appears.
public abstract class Play : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    protected readonly string prefs = Path.GetTempFileName();
    protected readonly List<(FlyingObject fly, Vector3 from, float time)> spawned = new List<(FlyingObject, Vector3, float)>();
    protected Scene scene;

    protected Play()
    {
        Console.SetOut(log);
        PlayerPrefs.path = prefs;
        scene = Scene.Game();
    }

    public void Dispose() => File.Delete(prefs);

    protected void Do(params string[] lines)
    {
        foreach (var line in lines)
            scene.Do(line);
    }

    // Points the controller at a menu button, holds the trigger for six frames, then lowers the hand
    // out of the objects' way.
    protected void Press(string button) => Do(button == "Start" ? "hand -0.5 1.5 0" : "hand 0.5 1.5 0", "trigger 1", "wait 0.1", "trigger 0", "hand 0 -5 0");

    protected void Wait(float seconds)
    {
        for (int i = (int)MathF.Round(seconds * 60); i > 0; i--)
        {
            FrameLoop.Step();
            foreach (var fly in FrameLoop.Find<FlyingObject>().Where(f => !spawned.Any(s => s.fly == f)))
                spawned.Add((fly, fly.transform.position, Time.time));
        }
    }

    protected void Hand(Vector3 at, float pitch = 0) => Do(FormattableString.Invariant($"hand {at.x} {at.y} {at.z} {pitch} 0 0"));

    // The next object flying at the player, once there is one.
    protected FlyingObject Next()
    {
        while (!spawned.Any(s => s.fly && !s.fly.toGoal))
            Wait(1 / 60f);
        return spawned.Select(s => s.fly).Where(f => f && !f.toGoal).OrderBy(f => f.transform.position.z).First();
    }

    // The side of the goal of the object's colour: -1 left, 1 right.
    protected int Own(FlyingObject fly) => fly.myColour == scene.leftGoal.colour ? -1 : 1;

    // Holds the bat in the path of the next object, and swings it toward one side in the frame
    // before the object reaches it; returns once the object is hit or gone.
    protected FlyingObject Bat(Func<FlyingObject, int> side, float pitch = 0)
    {
        var next = Next();
        var at = next.targetPosition + new Vector3(0, 0, 1);
        Hand(at, pitch);
        float z = next.transform.position.z, step = 0;
        while (next && z - step - at.z >= 0.3f)
        {
            Wait(1 / 60f);
            step = next ? z - next.transform.position.z : 0;
            z -= step;
        }
        Hand(at - new Vector3(0.3f * side(next), 0, 0), pitch);
        Wait(1 / 60f);
        Hand(at, pitch);
        for (int i = 0; i < 10 && next && !next.toGoal; i++)
            Wait(1 / 60f);
        return next;
    }

    // Bats the next object into its own goal, or the other one, lowers the hand and waits until the
    // object lands.
    protected void Score(bool own)
    {
        var hit = Bat(f => own ? Own(f) : -Own(f));
        Do("hand 0 -5 0");
        while (hit)
            Wait(1 / 60f);
    }
}
