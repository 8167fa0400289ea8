// A stand-in for Unity's UnityEngine, not the engine: vectors, rotations, colours, Mathf, Random
// and Debug, with only the members that the game's scripts call.
using System;
using System.Globalization;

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

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Lerp(0f, 1f, t);
            return a + (b - a) * t;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static Vector3 Unscale(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    /// <summary>A unit quaternion; Euler angles turn about z, then x, then y, as in Unity.</summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Each angle reads back within 0 to 360 degrees.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                var pitch = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1.0, 1.0));
                var yaw = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                var roll = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
            set => this = Euler(value);
        }

        public static Quaternion Euler(Vector3 euler) => About(0f, 1f, 0f, euler.y) * About(1f, 0f, 0f, euler.x) * About(0f, 0f, 1f, euler.z);

        /// <summary>
        /// A zero forward gives NaN here, because its y is divided by a magnitude of 0. Unity
        /// instead logs that the viewing vector is zero and returns the identity.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var pitch = -Math.Asin(forward.y / forward.magnitude);
            var yaw = Math.Atan2(forward.x, forward.z);
            return Euler(new Vector3(Degrees(pitch), Degrees(yaw), 0f));
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var turned = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
            return new Vector3(turned.x, turned.y, turned.z);
        }

        private static Quaternion About(float ax, float ay, float az, float degrees)
        {
            var half = degrees * Math.PI / 360.0;
            var sin = (float)Math.Sin(half);
            return new Quaternion(ax * sin, ay * sin, az * sin, (float)Math.Cos(half));
        }

        private static float Degrees(double radians)
        {
            var degrees = (float)(radians * 180.0 / Math.PI) % 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        /// <summary>
        /// At a difference of exactly 180 degrees this stub heads to a - 180, while Unity's
        /// LerpAngle heads to a + 180. Other differences wrap the same way: b - a = -200 gives (340
        /// % 360) - 180 = 160.
        /// </summary>
        public static float LerpAngle(float a, float b, float t) => Lerp(a, a + ((b - a) % 360f + 540f) % 360f - 180f, t);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so unlike Unity's float Range this stub never returns
        /// maxInclusive itself.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);

        public static Vector2 insideUnitCircle
        {
            get
            {
                var angle = random.NextDouble() * 2 * Math.PI;
                var radius = (float)Math.Sqrt(random.NextDouble());
                return new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle));
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(Convert.ToString(message, CultureInfo.InvariantCulture));
        }
    }
}
