// Stand-in for Unity's engine services (UnityEngine.dll): the log, frame time, keyboard, stored
// preferences, the game's version and Resources text assets. Other asset types, the registry and
// the rest of Application are left out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // The player's log: one printed line each.
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        // Lines are drawn only in the editor's scene view, so nothing is drawn here.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { UpArrow = 273, DownArrow = 274 }

    // Keys by name (KeyCode names, and "space"); the host presses and releases them.
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> pressed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(string name) => pressed.Contains(name);

        public static void Press(string key)
        {
            held.Add(key);
            pressed.Add(key);
        }

        public static void Release(string key) => held.Remove(key);

        internal static void EndFrame() => pressed.Clear();
    }

    // Kept as key=value lines in a text file, so that they last from one run to the next.
    public static class PlayerPrefs
    {
        // For the host: where the file is.
        public static string path = "PlayerPrefs.txt";

        public static string GetString(string key) => Load().TryGetValue(key, out var value) ? value : "";

        public static void SetString(string key, string value)
        {
            var all = Load();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }

        static Dictionary<string, string> Load() => !File.Exists(path) ? new Dictionary<string, string>()
            : File.ReadAllLines(path).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
    }

    public static class Application
    {
        // bundleVersion in ProjectSettings/ProjectSettings.asset, shipped beside the build.
        public static string version => File.ReadLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "ProjectSettings.asset"))
            .Select(l => l.Trim()).First(l => l.StartsWith("bundleVersion:")).Substring("bundleVersion:".Length).Trim();
    }

    public class TextAsset : Object
    {
        public string text { get; }

        internal TextAsset(string text) { this.text = text; }

        public override string ToString() => text;
    }

    // Text assets from the Resources folder shipped beside the build; null when there is none.
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var folder = Path.GetDirectoryName(full);
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = path };
        }
    }
}
