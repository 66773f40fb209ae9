// Stand-in for Unity's physics, rendering, animation and sound components (UnityEngine.dll): box
// colliders on world axes, a rigidbody that keeps its angular velocity, materials that keep their
// floats, animator parameters, and sources that print the clip they play. Physics simulation,
// rotated or scaled colliders, drawing, animation clips and audio output are left out.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        // For the host: the box, its centre offset from the transform and its size, on world axes.
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        Vector3 Min => transform.position + center - size / 2;
        Vector3 Max => transform.position + center + size / 2;

        internal bool Overlaps(Collider other) =>
            Min.x < other.Max.x && other.Min.x < Max.x && Min.y < other.Max.y && other.Min.y < Max.y && Min.z < other.Max.z && other.Min.z < Max.z;

        // The distance along a unit ray to where it enters the box, or null where it misses or
        // starts inside.
        internal float? Entry(Vector3 origin, Vector3 direction)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] min = { Min.x, Min.y, Min.z }, max = { Max.x, Max.y, Max.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return null;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : null;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        // The nearest active, enabled collider that the ray crosses within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = maxDistance;
            direction /= Vector3.Distance(direction, Vector3.zero);
            foreach (var collider in FrameLoop.Find<Collider>().Where(c => c.enabled))
            {
                float? distance = collider.Entry(origin, direction);
                if (distance <= nearest)
                {
                    nearest = distance.Value;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public enum ForceMode { Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public float maxAngularVelocity { get; set; } = 7;
        public Vector3 angularVelocity { get; set; }

        public void MovePosition(Vector3 position) => transform.position = position;

        // Acceleration: the torque, turned by the body's rotation, times the frame's time, with the
        // angular velocity capped at maxAngularVelocity.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            var velocity = angularVelocity + rotation * torque * Time.deltaTime;
            float speed = Vector3.Distance(velocity, Vector3.zero);
            angularVelocity = speed > maxAngularVelocity ? velocity * (maxAngularVelocity / speed) : velocity;
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> included = new Dictionary<string, Shader>();
        static readonly List<string> properties = new List<string>();

        Shader() { }

        // For the host: the build includes this shader.
        public static void Include(string name) => included[name] = new Shader { name = name };

        // null for a shader that the build does not include.
        public static Shader Find(string name) => included.TryGetValue(name, out var shader) ? shader : null;

        // One stable id per property name.
        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name))
                properties.Add(name);
            return properties.IndexOf(name);
        }

        internal static string PropertyName(int id) => properties[id];
    }

    public class Material : Object
    {
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader) { name = shader.name; }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        // For the host.
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var value) ? value : 0;
    }

    // Triggers are kept as bools, so GetBool reads a trigger back too.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public AudioClip clip { get; set; }

        // The speaker: one line naming the clip.
        public void Play() => Console.WriteLine("[sound] " + clip.name);
    }
}
