// Stand-in for the Unity engine (not Unity): Vector3, Quaternion, Mathf, Random, Color and Rect,
// with Unity's conventions (Euler angles applied Z, X, then Y).
using System;

namespace UnityEngine;

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);
	public static Vector3 left => new Vector3(-1, 0, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public float this[int i] => i == 0 ? x : i == 1 ? y : z;
	public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-6f ? this / magnitude : zero;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public override string ToString() => FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = 2 * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}

	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		float half = angle * Mathf.Deg2Rad / 2;
		Vector3 a = axis.normalized * MathF.Sin(half);
		return new Quaternion(a.x, a.y, a.z, MathF.Cos(half));
	}

	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

	/// <summary>
	/// Angles come out between -180 and 180 here, e.g. -90 for mainbase's x, whereas Unity's
	/// eulerAngles gives 0 to 360, so 270.
	/// </summary>
	public Vector3 eulerAngles => new Vector3(
		MathF.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1)),
		MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)),
		MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))) * Mathf.Rad2Deg;

	/// <summary>Forward along f, with no roll.</summary>
	public static Quaternion LookRotation(Vector3 f) => Euler(-MathF.Asin(Math.Clamp(f.normalized.y, -1, 1)) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);

	public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
	{
		t = Mathf.Lerp(0, 1, t);
		float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
		Quaternion q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
		float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
	}
}

public static class Mathf {
	public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
	public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
}

public static class Random {
	static readonly System.Random random = new System.Random();
	/// <summary>An int from min up to, but not including, max.</summary>
	public static int Range(int min, int max) => random.Next(min, max);
	/// <summary>
	/// Excludes max here, since NextDouble stays below 1; Unity's float Range can return max.
	/// </summary>
	public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new Color(1, 1, 1, 1);
	public static Color black => new Color(0, 0, 0, 1);
	public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}
