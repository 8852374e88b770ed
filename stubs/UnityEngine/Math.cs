// Stand-in for the engine's math types (Vector2, Vector3, Quaternion, Color, Mathf, Random) and
// Unity.Mathematics.math: the members the scripts call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        internal float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta || distance == 0 ? target : current + toTarget / distance * maxDistanceDelta;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    /// <summary>
    /// A rotation kept as Euler angles in degrees.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        internal Quaternion(Vector3 eulerAngles)
        {
            this.eulerAngles = eulerAngles;
        }

        public static Quaternion identity => new Quaternion(Vector3.zero);

        public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion(axis.normalized * angle);

        /// <summary>
        /// Turns a point in the engine's order, about z, then x, then y; back undoes the turn.
        /// </summary>
        internal Vector3 Turn(Vector3 point, bool back = false)
        {
            Vector3 angles = back ? eulerAngles * -1 : eulerAngles;
            return back ? AboutZ(AboutX(AboutY(point, angles.y), angles.x), angles.z) : AboutY(AboutX(AboutZ(point, angles.z), angles.x), angles.y);
        }

        private static Vector3 AboutX(Vector3 point, float degrees)
        {
            (float cos, float sin) = CosSin(degrees);
            return new Vector3(point.x, cos * point.y - sin * point.z, sin * point.y + cos * point.z);
        }

        private static Vector3 AboutY(Vector3 point, float degrees)
        {
            (float cos, float sin) = CosSin(degrees);
            return new Vector3(cos * point.x + sin * point.z, point.y, cos * point.z - sin * point.x);
        }

        private static Vector3 AboutZ(Vector3 point, float degrees)
        {
            (float cos, float sin) = CosSin(degrees);
            return new Vector3(cos * point.x - sin * point.y, sin * point.x + cos * point.y, point.z);
        }

        private static (float, float) CosSin(float degrees)
        {
            double radians = degrees * Math.PI / 180;
            return ((float)Math.Cos(radians), (float)Math.Sin(radians));
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
        public static float Log10(float f) => (float)Math.Log10(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public static class Random
    {
        internal static System.Random Source = new System.Random();

        /// <summary>
        /// From min included to max excluded.
        /// </summary>
        public static int Range(int min, int max) => Source.Next(min, max);
    }
}

namespace Unity.Mathematics
{
#pragma warning disable CS8981 // the library's own lower-case name
    public static class math
    {
        public static float abs(float x) => System.Math.Abs(x);
    }
}
