// A plain stand-in for the Unity engine: values, time, input, settings and the plain components.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Vector2 {
	public float x, y;

	public Vector2 (float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2 ();
	public void Normalize () { Vector3 v = this; v.Normalize (); this = v; }
	public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
	public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
	public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
}

public struct Vector3 {
	public float x, y, z;

	public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3 ();
	public static Vector3 one => new Vector3 (1, 1, 1);
	public static Vector3 forward => new Vector3 (0, 0, 1);
	public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
	public void Normalize () => this = magnitude > 1E-05f ? this / magnitude : zero;
	public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
	{
		Vector3 d = target - current;
		return d.magnitude <= maxDistanceDelta ? target : current + d / d.magnitude * maxDistanceDelta;
	}
	public static Vector3 Reflect (Vector3 inDirection, Vector3 inNormal) => inDirection - inNormal * (2 * (inDirection.x * inNormal.x + inDirection.y * inNormal.y + inDirection.z * inNormal.z));
	public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
	public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
	public static bool operator == (Vector3 a, Vector3 b) => (a - b).magnitude < 1E-05f;
	public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals (object other) => other is Vector3 v && this == v;
	/// <summary>
	/// A fixed hash of 0, unlike Unity, which hashes the components.
	/// </summary>
	public override int GetHashCode () => 0;
	/// <summary>
	/// Prints x and y only; Unity's text also carries z.
	/// </summary>
	public override string ToString () => string.Format ("({0:F1}, {1:F1})", x, y);
}

// Turns in the plane only, as the game's do: the angle about the z axis.
public struct Quaternion {
	public float angle;

	public static Quaternion identity => new Quaternion ();
	public static Quaternion AngleAxis (float angle, Vector3 axis) => new Quaternion { angle = axis.z < 0 ? -angle : angle };
	public static Quaternion Lerp (Quaternion a, Quaternion b, float t) => new Quaternion { angle = a.angle + (((b.angle - a.angle) % 360 + 540) % 360 - 180) * Mathf.Clamp01 (t) };
}

public static class Mathf {
	public const float Rad2Deg = 57.29578f;
	public static float Round (float f) => (float)Math.Round (f);
	public static int RoundToInt (float f) => (int)Math.Round (f);
	public static float Atan2 (float y, float x) => (float)Math.Atan2 (y, x);
	public static float Abs (float f) => Math.Abs (f);
	public static int Abs (int value) => Math.Abs (value);
	public static int Clamp (int value, int min, int max) => Math.Clamp (value, min, max);
	public static float Clamp01 (float value) => Math.Clamp (value, 0, 1);
}

public struct Color {
	public float r, g, b, a;

	public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color black => new Color (0, 0, 0);
	public static implicit operator Color32 (Color c) => new Color32 (Byte (c.r), Byte (c.g), Byte (c.b), Byte (c.a));
	private static byte Byte (float f) => (byte)Math.Round (Mathf.Clamp01 (f) * 255);
}

public struct Color32 {
	public byte r, g, b, a;

	public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static implicit operator Color (Color32 c) => new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public static class Random {
	private static System.Random random = new ();
	public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
}

public static class Time {
	public static float time, deltaTime = 0.02f;
}

public static class Debug {
	public static void Log (object message) => Console.WriteLine (message);
	public static void LogError (object message) => Console.Error.WriteLine (message);
}

public static class Application {
	public static string dataPath = AppContext.BaseDirectory;
}

public static class PlayerPrefs {
	private static Dictionary<string, int> values = new ();
	/// <summary>
	/// Values live only in memory for this run; Unity's PlayerPrefs are saved between runs.
	/// </summary>
	public static bool HasKey (string key) => values.ContainsKey (key);
	public static void SetInt (string key, int value) => values [key] = value;
	public static int GetInt (string key) => values.GetValueOrDefault (key);
}

// Set by a test; a button is down for one frame.
public static class Input {
	public static Vector3 mousePosition;
	public static Dictionary<string, float> axes = new ();
	public static HashSet<string> buttonsDown = new ();
	public static float GetAxis (string axisName) => axes.GetValueOrDefault (axisName);
	public static bool GetButtonDown (string buttonName) => buttonsDown.Contains (buttonName);
}

public struct LayerMask {
	private static List<string> names = new () { "Default" };
	private int value;

	public static implicit operator int (LayerMask mask) => mask.value;
	public static implicit operator LayerMask (int value) => new LayerMask { value = value };
	/// <summary>
	/// An unknown name is added and given the next number; Unity gives -1 for a layer that is not
	/// defined.
	/// </summary>
	public static int NameToLayer (string layerName)
	{
		if (!names.Contains (layerName)) {
			names.Add (layerName);
		}
		return names.IndexOf (layerName);
	}
}

public class Camera : Component {
	public Color backgroundColor;
	public static Camera main => (Camera)FindObjectOfType (typeof(Camera));
	/// <summary>
	/// Returns the world point unchanged; Unity turns it into pixel coordinates on the screen.
	/// </summary>
	public Vector3 WorldToScreenPoint (Vector3 position) => position;
}

// No editor here, so nothing is drawn.
public static class Gizmos {
	public static Color color;
	public static void DrawCube (Vector3 center, Vector3 size) { }
	public static void DrawLine (Vector3 from, Vector3 to) { }
}

public class AudioSource : Component {
	public float volume = 1;
	public bool isPlaying;
	/// <summary>
	/// isPlaying stays true once set, while Unity's turns false when the clip ends.
	/// </summary>
	public void Play () => isPlaying = true;
}

public class SpriteRenderer : Component {
	public Color color = new Color (1, 1, 1);
}
