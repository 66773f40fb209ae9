// Does the engine's part for the game's scripts: builds in code the scene that a Unity scene would
// hold, with each field set as the Inspector would set it, then runs frames of 1/60 s on the input
// read from standard input, one line at a time (the words are in the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Holds the built scene's key objects. Do reads only hand and factory, and where a builder leaves
/// one of those null, its commands fall through to the unknown-input reply.
/// </summary>
public class Scene
{
    public GameObject hand, menu, paddle, bat, controller, elevator, roof, level0;
    public GameObject[] doors;
    public Player player;
    public GoalArea leftGoal, rightGoal;
    public AudioPlayer audio;
    public EndScene endScene;
    public ObjectSpawner objectSpawner;
    public Spawner spawner;
    public Renderer wheel;
    public MaterialFactory factory;
    /// <summary>
    /// Holds the last material that the get command returned for each name. A repeated get uses it
    /// to tell whether the factory returned the same instance, and dispose uses it to report on
    /// every material handed out.
    /// </summary>
    readonly Dictionary<string, Material> got = new Dictionary<string, Material>();

    public static void Main(string[] args)
    {
        // This is set before any scene is built, so every script uses the prefs file that sits
        // beside the program.
        PlayerPrefs.path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        string mode = args.Length > 0 ? args[0] : "";
        // The first argument picks the scene: "wheel" or "postfx". Anything else, or no argument,
        // gives the game.
        var scene = mode == "wheel" ? Wheel() : mode == "postfx" ? PostFX() : Game();
        string line;
        // Each line is one command, until standard input ends. Frames only pass on wait, and one
        // passes on dispose, so nothing moves between other commands. A malformed line throws out
        // of Do and ends the program.
        while ((line = Console.ReadLine()) != null)
            scene.Do(line);
    }

    // The game: the menu, the lift, the bat in the player's hand and level 0.
    public static Scene Game()
    {
        // Each builder starts by clearing the frame loop, which destroys every object and resets
        // time and input.
        FrameLoop.Clear();
        // This must come before Shader.Find("Standard") below. Find gives null for a shader that
        // is not included, and the Material constructor reads the shader's name.
        Shader.Include("Standard");
        var s = new Scene();

        var sound = Make("AudioPlayer", Vector3.zero);
        var audio = s.audio = sound.AddComponent<AudioPlayer>();
        audio.music = sound.AddComponent<AudioSource>();
        audio.music.clip = new AudioClip { name = "Music" };
        audio.ambient = sound.AddComponent<AudioSource>();
        audio.ambient.clip = new AudioClip { name = "Ambient" };
        audio.effects = new[] { sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>() };
        foreach (var name in new[] { "Move", "Hit", "Miss", "GoalCorrect", "GoalIncorrect", "StreakLost", "Swap", "SystemLock" })
            audio.sfxList.Add(new AudioPlayer.AudioContainer { name = name, clip = new AudioClip { name = name } });

        // The player is placed before the prefabs are made, because Prefab copies its position as
        // the flying objects' target.
        var player = Make("Player", new Vector3(0, 1.5f, 0));
        s.player = player.AddComponent<Player>();
        s.player.score = Label("Score", new Vector3(-1, 2.5f, 3), player);
        s.player.highScoreText = Label("HighScores", new Vector3(1, 2.5f, 3), player);

        // The menu faces the player; its board stops the pointer between the buttons.
        s.menu = Make("Menu", new Vector3(0, 1.5f, 3.1f));
        // The board spans x -1 to 1, y 0.75 to 2.25 and z 3.075 to 3.125. The button boxes reach
        // only from z 2.975 to 3.025, so a ray from the front meets a button before the board, and
        // the nearest hit wins.
        Box(s.menu, new Vector3(2, 1.5f, 0.05f));
        Label("Version", new Vector3(-0.8f, 2.1f, 3), s.menu).gameObject.AddComponent<VersionDisplay>();
        Label("Notes", new Vector3(0.4f, 2.1f, 3), s.menu).gameObject.AddComponent<NotesDisplay>();
        var start = MenuButton("Start", new Vector3(-0.5f, 1.5f, 3), s.menu);
        // The MenuManger lives on the start button itself, and its StartButton runs on click.
        start.onClick.AddListener(start.gameObject.AddComponent<MenuManger>().StartButton);
        var lift = MenuButton("Elevator", new Vector3(0.5f, 1.5f, 3), s.menu);

        // The controller's pose is the hand's; the bat and the controller model appear at level 0.
        s.hand = Make("Hand", new Vector3(0, 1.2f, 0.3f));
        // VRStartButton gets the same object that the hand command moves.
        s.menu.AddComponent<VRStartButton>().controller = s.hand;
        // The controller and the paddle are inactive children of the hand. FrameLoop skips objects
        // that are not active in the hierarchy, so none of their scripts or colliders run. This
        // also covers the bat, which sits under the paddle.
        s.controller = Make("Controller", s.hand.transform.position, s.hand, false);
        s.paddle = Make("Paddle", s.hand.transform.position, s.hand, false);
        var paddle = s.paddle.AddComponent<Paddle>();
        paddle.me = s.paddle.AddComponent<Rigidbody>();
        s.bat = Make("Bat", s.hand.transform.position, s.paddle);
        paddle.theBat = s.bat.AddComponent<Rigidbody>();
        Box(s.bat, new Vector3(0.5f, 0.5f, 0.3f));
        // The Paddle sits on the bat's parent. Trigger messages go only to the GameObject that
        // owns the collider, so without the forwarder the Paddle would never get the bat's
        // OnTriggerEnter.
        s.bat.AddComponent<TriggerForwarder>().beh = paddle;

        // The lift's walls rise from under the floor; the roof's local up is world +Z.
        s.elevator = Make("Lift", new Vector3(0, -10, 0));
        var construction = s.elevator.AddComponent<ElevatorConstruction>();
        construction.walls = new[] { Make("WallLeft", new Vector3(-3, -7.5f, 0), s.elevator), Make("WallRight", new Vector3(3, -7.5f, 0), s.elevator),
            Make("WallBack", new Vector3(0, -7.5f, -3), s.elevator), Make("WallFront", new Vector3(0, -7.5f, 3), s.elevator) };
        s.roof = Make("Roof", new Vector3(0, 7, -9), null, false);
        s.roof.transform.rotation = Quaternion.Euler(90, 0, 0);
        s.doors = new[] { Make("DoorLeft", new Vector3(-2.5f, 2, 0), null, false), Make("DoorRight", new Vector3(2.5f, 2, 0), null, false) };
        construction.roof = s.roof;
        construction.doors = s.doors;
        lift.onClick.AddListener(construction.LoadElevator);

        // Prefabs are kept under an inactive holder, as assets are.
        var prefabs = Make("Prefabs", Vector3.zero, null, false);
        var purpleObject = Prefab("PurpleObject", GoalArea.GoalColour.Purple, prefabs, player);
        var yellowObject = Prefab("YellowObject", GoalArea.GoalColour.Yellow, prefabs, player);

        s.level0 = Make("Level0", Vector3.zero, null, false);
        // The initializer runs after the constructor, which names a material after its shader.
        // These materials are therefore named Purple and Yellow rather than Standard.
        var purple = new Material(Shader.Find("Standard")) { name = "Purple" };
        var yellow = new Material(Shader.Find("Standard")) { name = "Yellow" };
        // The purple goal is given side -1 and the yellow goal side 1. Both goals receive both
        // materials.
        s.leftGoal = Goal("LeftGoal", -1, GoalArea.GoalColour.Purple, purple, yellow, s.level0);
        s.rightGoal = Goal("RightGoal", 1, GoalArea.GoalColour.Yellow, purple, yellow, s.level0);
        var end = s.endScene = Label("EndScene", new Vector3(0, 3, 3), s.level0).gameObject.AddComponent<EndScene>();
        end.timer = end.GetComponent<Text>();
        end.timeForEnd = 60;
        end.warningBuffer = 10;
        var launcher = Make("ObjectSpawner", new Vector3(0, 1.5f, 20), s.level0);
        s.objectSpawner = launcher.AddComponent<ObjectSpawner>();
        // SpawnConfig.json is read from beside the program, and a missing or invalid file throws
        // and stops the build. IncludeFields lets public fields be filled, which System.Text.Json
        // skips by default, and enum values may be written as names.
        s.objectSpawner.spawnConfig = JsonSerializer.Deserialize<SpawnConfiguration>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SpawnConfig.json")),
            new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } });
        s.objectSpawner.LevelAnim = launcher.AddComponent<Animator>();
        s.objectSpawner.purpleObjects = new[] { purpleObject };
        s.objectSpawner.yellowObjects = new[] { yellowObject };
        s.spawner = Make("Spawner", new Vector3(0, 3, 20), s.level0).AddComponent<Spawner>();
        s.spawner.projectile = new[] { purpleObject, yellowObject };
        s.spawner.purpleObjects = new[] { purpleObject };
        s.spawner.yellowObjects = new[] { yellowObject };
        s.spawner.spawnRateMin = 2;
        s.spawner.spawnRateMax = 4;
        s.spawner.mode = Spawner.SpeedMode.Score;

        // LevelProgression sits on an active root object. Its bat field gets the paddle object,
        // which is the parent of the bat's collider.
        var progression = Make("Game", Vector3.zero).AddComponent<LevelProgression>();
        progression.elevator = s.elevator;
        progression.menu = s.menu;
        progression.level0 = s.level0;
        progression.bat = s.paddle;
        progression.controller = s.controller;
        return s;
    }

    // The post-processing kit's wheel: the up and down keys spin it.
    public static Scene Wheel()
    {
        FrameLoop.Clear();
        // The shader is included before Find below, which would otherwise give null.
        Shader.Include("Hidden/Post FX/Motion Vectors");
        var s = new Scene();
        var wheel = Make("Wheel", new Vector3(0, 1, 3));
        wheel.AddComponent<Rigidbody>();
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 10;
        // The motion-vector renderer is a separate root object at the wheel's position. s.wheel
        // keeps this renderer, not the wheel itself.
        s.wheel = controller.motionVectorRenderer = Make("MotionVectors", new Vector3(0, 1, 3)).AddComponent<Renderer>();
        s.wheel.material = new Material(Shader.Find("Hidden/Post FX/Motion Vectors"));
        return s;
    }

    // The post-processing kit's material cache.
    public static Scene PostFX()
    {
        FrameLoop.Clear();
        // This scene has no objects, only the material factory that the get and dispose commands
        // drive.
        return new Scene { factory = new MaterialFactory() };
    }

    public void Do(string line)
    {
        // Runs of spaces count as one separator. A blank line yields no words and is ignored.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers are read in the invariant culture, so 0.5 parses the same in every locale. A
        // missing word or a bad number throws, and Main does not catch it.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.Length == 0 ? "" : w[0])
        {
            case "": break;
            case "hand" when hand != null:
                hand.transform.position = new Vector3(F(1), F(2), F(3));
                // Rotation is set only when all three angles are given. "hand 0 1.2 0.3 0 90 0"
                // has seven words and also turns the hand. "hand 0 1.2 0.3" only moves it.
                if (w.Length > 6)
                    hand.transform.rotation = Quaternion.Euler(F(4), F(5), F(6));
                break;
            case "trigger": OVRInput.Set(OVRInput.Axis1D.PrimaryIndexTrigger, F(1)); break;
            case "press": Input.Press(w[1]); break;
            case "release": Input.Release(w[1]); break;
            // The frame count is seconds × 60, rounded. "wait 0.5" runs 30 frames, and "wait
            // 0.005" runs none.
            case "wait": FrameLoop.Run(F(1)); break;
            case "show": Console.Write(FrameLoop.Show()); break;
            case "include": Shader.Include(w[1]); break;
            case "get" when factory != null:
                try
                {
                    var material = factory.Get(w[1]);
                    // The result is compared by reference with the previous result for the same
                    // name. The first get of a name therefore always reports a new instance.
                    Console.WriteLine(material.name + (got.TryGetValue(w[1], out var last) && ReferenceEquals(last, material) ? " (the same instance)" : " (a new instance)"));
                    got[w[1]] = material;
                }
                catch (ArgumentException e)
                {
                    // Only ArgumentException is reported here. Any other exception from Get ends
                    // the program.
                    Console.WriteLine("ArgumentException: " + e.Message);
                }
                break;
            case "dispose" when factory != null:
                factory.Dispose();
                // Step ends by destroying whatever is in FrameLoop's destroy queue. Running one
                // frame lets any destruction that Dispose queued take effect before the materials
                // are tested.
                FrameLoop.Step();
                foreach (var pair in got)
                    Console.WriteLine(pair.Value.name + (pair.Value ? " kept" : " destroyed"));
                break;
            // Do also lands here for hand, get or dispose when the scene lacks the object they
            // need.
            default: Console.WriteLine("Unknown input: " + line); break;
        }
    }

    /// <summary>
    /// The world position is set first, then the parent, and the active state last. With no parent,
    /// the object stays at the root.
    /// </summary>
    static GameObject Make(string name, Vector3 position, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.position = position;
        if (parent != null)
            made.transform.parent = parent.transform;
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// Adds a box of that size, centred on the object along world axes. Rays can then hit the
    /// object, and it takes part in trigger checks.
    /// </summary>
    static void Box(GameObject owner, Vector3 size) => owner.AddComponent<Collider>().size = size;

    static Text Label(string name, Vector3 position, GameObject parent) => Make(name, position, parent).AddComponent<Text>();

    static Button MenuButton(string name, Vector3 position, GameObject menu)
    {
        var made = Make(name, position, menu);
        made.tag = "Button";
        Box(made, new Vector3(0.4f, 0.2f, 0.05f));
        return made.AddComponent<Button>();
    }

    static GameObject Prefab(string name, GoalArea.GoalColour colour, GameObject holder, GameObject player)
    {
        var made = Make(name, Vector3.zero, holder);
        var flying = made.AddComponent<FlyingObject>();
        flying.myColour = colour;
        flying.minSpeed = 0.1f;
        // Vector3 is a struct, so this copies the player's position at build time, (0, 1.5, 0).
        // Later moves of the player do not change it.
        flying.targetPosition = player.transform.position;
        Box(made, new Vector3(0.3f, 0.3f, 0.3f));
        return made;
    }

    static GoalArea Goal(string name, int side, GoalArea.GoalColour colour, Material purple, Material yellow, GameObject level)
    {
        // Side -1 gives x -5 and side 1 gives x 5. The high, middle and low points are at y 2.5,
        // 1.5 and 0.5, and the hit points at y 2 and 1. All of them are at that x and z 2.
        float x = 5 * side;
        var goal = Make(name, new Vector3(x, 1.5f, 2), level).AddComponent<GoalArea>();
        goal.direction = new Vector2(side, 0);
        goal.colour = colour;
        goal.purple = purple;
        goal.yellow = yellow;
        goal.highLoc = new Vector3(x, 2.5f, 2);
        goal.midLoc = new Vector3(x, 1.5f, 2);
        goal.lowLoc = new Vector3(x, 0.5f, 2);
        goal.hitPoints = new[] { new Vector3(x, 2, 2), new Vector3(x, 1, 2) };
        // The frame sits 0.2 further along z, shows the goal's colour and is the goal's only part.
        var frame = Make(name + "Frame", new Vector3(x, 1.5f, 2.2f), goal.gameObject);
        frame.AddComponent<Renderer>().material = colour == GoalArea.GoalColour.Purple ? purple : yellow;
        goal.parts = new[] { frame };
        return goal;
    }
}
