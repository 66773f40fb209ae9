// Stand-in for Unity's maths types (UnityEngine.dll), which no registry serves: the members that the
// game's scripts call, computed for real with System.Numerics. Swizzles, matrices, Color's other
// members and the rest of Unity's maths are left out.
using System;
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);

        // Unity counts two vectors equal when they differ by less than about 1e-5.
        public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    /// <summary>
    /// Unlike Unity's Vector3, this stub defines no == or != operator, so the comparison within
    /// about 1e-5 that Vector2 has here does not exist for Vector3.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);

        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 Num => new N.Vector3(x, y, z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.Num + b.Num);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.Num - b.Num);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.Num * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.Num / d);

        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.Num, b.Num);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance <= maxDistanceDelta || distance == 0)
                return target;
            return current + (target - current) * (maxDistanceDelta / distance);
        }

        // Degrees between two vectors; 0 when either is (nearly) zero, as Unity gives.
        public static float Angle(Vector3 from, Vector3 to)
        {
            float length = from.Num.Length() * to.Num.Length();
            if (length < 1e-15f)
                return 0;
            return MathF.Acos(Math.Clamp(N.Vector3.Dot(from.Num, to.Num) / length, -1, 1)) * 180 / MathF.PI;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        N.Quaternion q;

        Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        // a * b turns by b first, then by a.
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => new Vector3(N.Vector3.Transform(point.Num, rotation.q));

        public static Quaternion Inverse(Quaternion rotation) => new Quaternion(N.Quaternion.Inverse(rotation.q));

        // Unity's order: Z first, then X, then Y, in degrees.
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));

        // Each angle in [0, 360), read back in Unity's Z, X, Y order.
        public Vector3 eulerAngles
        {
            get
            {
                var forward = this * new Vector3(0, 0, 1);
                var right = this * new Vector3(1, 0, 0);
                var up = this * new Vector3(0, 1, 0);
                float x = MathF.Asin(Math.Clamp(-forward.y, -1, 1));
                float y = MathF.Atan2(forward.x, forward.z);
                float z = MathF.Atan2(right.y, up.y);
                return new Vector3(Wrap(x / Deg), Wrap(y / Deg), Wrap(z / Deg));
            }
        }

        internal static Quaternion Random(System.Random random)
        {
            // A uniform rotation: a normalised 4D Gaussian sample.
            double G() => Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
            return new Quaternion(N.Quaternion.Normalize(new N.Quaternion((float)G(), (float)G(), (float)G(), (float)G())));
        }

        const float Deg = MathF.PI / 180;

        static float Wrap(float degrees) => (degrees % 360 + 360) % 360;
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (MathF.Abs(target - current) <= maxDelta)
                return target;
            return current + MathF.Sign(target - current) * maxDelta;
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        // Both ends included.
        public static float value => random.Next(0x1000001) / (float)0x1000000;
        public static float Range(float min, float max) => min + value * (max - min);
        // The max excluded.
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
        public static Quaternion rotationUniform => Quaternion.Random(random);
    }

    public struct Color
    {
        public float r, g, b, a;

        /// <summary>
        /// This constructor is private here, so scripts can only get yellow and blue. Unity's Color
        /// has public three- and four-float constructors.
        /// </summary>
        Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }

        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color blue => new Color(0, 0, 1);
    }
}
