// Stand-in for the Unity player's frame loop and screen, host side: runs the scene's scripts one
// frame of 1/60 s at a time, and prints the screen as text. Fixed-step physics, rendering and
// script execution order settings are left out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class FrameLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame;

        // Runs one frame.
        public static void Step()
        {
            frame++;
            Time.deltaTime = 1f / 60;
            Time.time = frame / 60f;
            var live = Behaviours();
            foreach (var b in live.Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            foreach (var b in live.Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            Triggers();
            foreach (var b in Behaviours().Where(b => b.enabled && b.started))
                Call(b, "Update", null);
            // A call cancelled, or a coroutine stopped, earlier in this frame does not run.
            foreach (var invoke in invokes.Where(i => i.due <= Time.time).ToList())
            {
                if (invokes.Remove(invoke) && invoke.owner)
                    Call(invoke.owner, invoke.method, null);
            }
            foreach (var routine in routines.ToList().Where(routines.Contains))
            {
                // A coroutine stops when its GameObject goes inactive.
                if (!routine.owner || !routine.owner.gameObject.activeInHierarchy)
                    routines.Remove(routine);
                else if (routine.frame < frame && Time.time >= routine.until && !Advance(routine))
                    routines.Remove(routine);
            }
            foreach (var b in Behaviours().Where(b => b.enabled && b.started))
                Call(b, "LateUpdate", null);
            foreach (var obj in destroyQueue.ToList())
                Kill(obj);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        // Runs the frames that fit in the given seconds.
        public static void Run(float seconds)
        {
            for (int i = (int)MathF.Round(seconds * 60); i > 0; i--)
                Step();
        }

        // Ends the scene: every object is destroyed, and time and input start again.
        public static void Clear()
        {
            foreach (var obj in objects.ToList())
                Kill(obj);
            invokes.Clear();
            destroyQueue.Clear();
            routines.Clear();
            touching.Clear();
            frame = 0;
            Time.time = 0;
            Input.EndFrame();
        }

        // The active objects' components of a type, for the host.
        public static List<T> Find<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        // The screen: each active object with its position, the text of its Texts and the floats of
        // its renderer's material.
        public static string Show()
        {
            var screen = new StringBuilder();
            foreach (var o in objects.Where(o => o.activeInHierarchy))
            {
                screen.AppendLine(o.name + " " + o.transform.position);
                foreach (var text in o.components.OfType<UI.Text>())
                    screen.AppendLine("  text: " + text.text.Replace("\n", "\\n"));
                foreach (var material in o.components.OfType<Renderer>().Select(r => r.material).Where(m => m))
                    screen.AppendLine("  material: " + material.name + string.Concat(material.floats.Select(f => " " + Shader.PropertyName(f.Key) + "=" + f.Value)));
            }
            return screen.ToString();
        }

        static List<MonoBehaviour> Behaviours() => Find<MonoBehaviour>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Coroutine { owner = owner, body = body };
            if (Advance(routine))
                routines.Add(routine);
            return routine;
        }

        // Runs a coroutine to its next yield: null waits for the next frame, WaitForSeconds for its time.
        static bool Advance(Coroutine routine)
        {
            if (!routine.body.MoveNext())
                return false;
            routine.frame = frame;
            routine.until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }

        // Two active, enabled colliders whose boxes begin to overlap tell their own GameObjects.
        static void Triggers()
        {
            var colliders = Find<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (!a.Overlaps(b))
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    Message(a.gameObject, "OnTriggerEnter", b);
                    Message(b.gameObject, "OnTriggerEnter", a);
                }
            touching = now;
        }

        internal static void Message(GameObject target, string method, object value)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
                Call(b, method, value);
        }

        // Calls a script's method by name, private too, as the engine does; an exception is printed
        // and the frame goes on.
        static void Call(MonoBehaviour behaviour, string name, object value)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            if (!(obj is GameObject gameObject))
                return;
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (var child in gameObject.transform.children.ToList())
                Kill(child.gameObject);
            foreach (var c in gameObject.components)
                c.destroyed = true;
            objects.Remove(gameObject);
        }
    }

    // A running coroutine, as StartCoroutine hands it out.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal int frame;
        internal float until;
    }
}
