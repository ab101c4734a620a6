// Stand-in for the engine: the plain value types and helpers the scripts call, not the engine.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>The rotation whose forward (z) axis points along forward, with y kept up.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            if (f.sqrMagnitude == 0) return identity;
            var r = Vector3.Cross(Vector3.up, f).normalized;
            if (r.sqrMagnitude == 0) r = new Vector3(1, 0, 0);
            var u = Vector3.Cross(f, r);
            // Rotation matrix with columns r, u, f, turned into a quaternion.
            float trace = r.x + u.y + f.z;
            if (trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var qv = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(qv, v) * 2;
            return v + t * q.w + Vector3.Cross(qv, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color black => new Color(0, 0, 0);
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;

        public void Encapsulate(Bounds b)
        {
            Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
            lo = new Vector3(Math.Min(lo.x, blo.x), Math.Min(lo.y, blo.y), Math.Min(lo.z, blo.z));
            hi = new Vector3(Math.Max(hi.x, bhi.x), Math.Max(hi.y, bhi.y), Math.Max(hi.z, bhi.z));
            center = (lo + hi) / 2;
            size = hi - lo;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        /// <summary>
        /// Draws come from System.Random rather than Unity's own generator, so a given seed yields
        /// a different sequence than it would in Unity.
        /// </summary>
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        /// <summary>max is included.</summary>
        public static float Range(float min, float max) => min + (float)(rng.Next(1 << 24 | 1) / (double)(1 << 24) * (max - min));
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// time and frameCount are internal fields here, set by Engine's loop, whereas Unity
        /// exposes Time.time and Time.frameCount as public read-only properties.
        /// </summary>
        internal static float time;
        internal static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class Header : Attribute
    {
        /// <summary>
        /// The header text is ignored here, unlike Unity's HeaderAttribute, which keeps it in a
        /// public header field.
        /// </summary>
        public Header(string header) { }
    }
}
