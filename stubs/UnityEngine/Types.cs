// Stand-in for the Unity engine: values, input, time, prefs and logging, with only the members that
// the game's scripts and the example call.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    /// <summary>Kept as Euler angles in degrees; eulerAngles reads them back in 0..360, as Unity does.</summary>
    public struct Quaternion
    {
        Vector3 euler;
        /// <summary>
        /// default here is the zero rotation, while a default Unity Quaternion is all zeros and is
        /// not the identity.
        /// </summary>
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new() { euler = new Vector3(x, y, z) };
        public Vector3 eulerAngles => new(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public enum Space { World, Self }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new(1, 0, 0);
        public static Color green => new(0, 1, 0);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { };

        public Color Evaluate(float time)
        {
            time = Math.Clamp(time, 0, 1);
            int next = Array.FindIndex(colorKeys, k => k.time >= time);
            if (next <= 0) return colorKeys[next < 0 ? colorKeys.Length - 1 : 0].color;
            GradientColorKey from = colorKeys[next - 1], to = colorKeys[next];
            float f = (time - from.time) / (to.time - from.time);
            Color a = from.color, b = to.color;
            return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
        }
    }

    public static class Random
    {
        /// <summary>
        /// Always seeded with 1, so every run repeats the same numbers; Unity seeds its generator
        /// differently each run.
        /// </summary>
        static System.Random generator = new(1);
        internal static void Seed() => generator = new System.Random(1);
        /// <summary>An int from min up to max, the max left out.</summary>
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at one host step, whereas in Unity it varies with each frame's length.
        /// </summary>
        public static float deltaTime => Host.Step;
    }

    /// <summary>
    /// Only five keys, and their numeric values differ from Unity's KeyCode.
    /// </summary>
    public enum KeyCode { A, D, P, S, W }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new();
        public static bool GetKey(KeyCode key) => Host.Keys.Contains(key);
        /// <summary>True only in the first frame that the key is down.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Jumps straight to -1, 0 or 1, whereas Unity's GetAxis eases toward these values as its
        /// input settings direct.
        /// </summary>
        public static float GetAxis(string axisName) =>
            axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : Axis(KeyCode.W, KeyCode.S);
        static float Axis(KeyCode positive, KeyCode negative) => (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
    }

    /// <summary>Kept for the life of the process; a key never set reads 0.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new();
        public static int GetInt(string key) => prefs.GetValueOrDefault(key) is int value ? value : 0;
        public static float GetFloat(string key) => prefs.GetValueOrDefault(key) is float value ? value : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }
}
