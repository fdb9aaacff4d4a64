// Stand-in for Unity's value types and static services (vectors, Mathf, Random, Time, Input,
// Debug, Application, LayerMask, attributes). It is not Unity: it holds only what is called.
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

        public Vector2 normalized
        {
            get
            {
                float length = Distance(this, new Vector2(0f, 0f));
                return length > 1e-5f ? this * (1f / length) : new Vector2(0f, 0f);
            }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }

        /// <summary>
        /// Moves current toward target as a critically damped spring with rate 2 / smoothTime,
        /// advanced by Time.deltaTime; currentVelocity carries the spring's speed between calls.
        /// </summary>
        public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 currentVelocity, float smoothTime)
        {
            // Unity raises smoothTime to at least 0.0001 and caps speed at maxSpeed. This stub
            // divides by smoothTime as given, so 0 gives an infinite rate.
            float rate = 2f / smoothTime;
            float step = Time.deltaTime;
            // Unity approximates this exponential with a polynomial and snaps to the target when a
            // step would pass it. This stub uses the exact exponential and has no such check.
            float decay = (float)System.Math.Exp(-rate * step);
            Vector2 offset = current - target;
            Vector2 drift = currentVelocity + offset * rate;
            currentVelocity = (currentVelocity - drift * (rate * step)) * decay;
            return target + (offset + drift * step) * decay;
        }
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

        public static Vector3 down => new Vector3(0f, -1f, 0f);

        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp01(t);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float Max(float a, float b) => a > b ? a : b;
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>
        /// Both ends can come up.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * source.Next(0x1000001) / 0x1000000;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? source.Next(minInclusive, maxExclusive) : minInclusive;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Input
    {
        /// <summary>
        /// Screen pixels, set by the host.
        /// </summary>
        public static Vector3 mousePosition;
    }

    /// <summary>
    /// Writes to the console, as Unity's log would.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);

        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => System.Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// The host listens here and stops.
        /// </summary>
        public static event System.Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The layer names by number, declared by the project, as its Tags and Layers settings do.
        /// </summary>
        public static readonly string[] layerNames = new string[32];

        public static int NameToLayer(string layerName) => System.Array.IndexOf(layerNames, layerName);
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : System.Attribute
    {
    }
}
