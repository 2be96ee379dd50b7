// Plain stand-in for the game engine: not the engine. Value types and small static helpers.
using System;
using System.Globalization;

namespace UnityEngine {

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public override string ToString() { return "(" + Mathf.Show(x) + ", " + Mathf.Show(y) + ")"; }
}

public struct Vector3
{
    public float x, y, z;
    public static readonly Vector3 zero = new Vector3(0, 0, 0);
    public static readonly Vector3 one = new Vector3(1, 1, 1);
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
    public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override bool Equals(object o) { return o is Vector3 && (Vector3)o == this; }
    public override int GetHashCode() { return ToString().GetHashCode(); }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
    public override string ToString() { return "(" + Mathf.Show(x) + ", " + Mathf.Show(y) + ", " + Mathf.Show(z) + ")"; }
}

// 只存欧拉角, 不做旋转运算
public struct Quaternion
{
    public Vector3 eulerAngles;
    public static readonly Quaternion identity = new Quaternion();
    public static Quaternion Euler(Vector3 e) { Quaternion q = new Quaternion(); q.eulerAngles = e; return q; }
    public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
    public override string ToString() { return "euler" + eulerAngles; }
}

public struct Color32
{
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public override string ToString() { return "#" + r.ToString("x2") + g.ToString("x2") + b.ToString("x2") + a.ToString("x2"); }
}

public struct Bounds
{
    public Vector3 center, size;
}

public static class Mathf
{
    public static float Abs(float f) { return Math.Abs(f); }
    public static int Abs(int i) { return Math.Abs(i); }
    public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
    public static float Min(float a, float b) { return Math.Min(a, b); }
    public static float Max(float a, float b) { return Math.Max(a, b); }
    internal static string Show(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
}

public static class Random
{
    private static System.Random rnd = new System.Random();
    public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }
    /// <summary>
    /// The result never reaches max, unlike Unity, where the float Range includes max.
    /// </summary>
    public static float Range(float min, float max) { return min + (float)rnd.NextDouble() * (max - min); }
}

public static class Time
{
    /// <summary>
    /// Moves only when Engine.Step adds its seconds, not with real time as in Unity.
    /// </summary>
    public static float time { get; internal set; }
}

public static class Screen
{
    public static int width = 1024, height = 768;
    /// <summary>
    /// Sizes change at once and nothing is resized, unlike Unity, which applies the change after
    /// the current frame.
    /// </summary>
    public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute { }

public class MissingReferenceException : Exception
{
    public MissingReferenceException(string name) : base("The object " + name + " has been destroyed.") { }
}

public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }

}
