// Stand-in for the Unity engine: the math types (Vector2, Vector3, Quaternion, Mathf, Color, Color32,
// Rect, Random) with Unity's formulas: degrees, Euler order Z-X-Y, left-handed LookRotation.
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2 (float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero { get { return new Vector2(0, 0); } }
	public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	/// <summary>
	/// Vector2 equality here is exact, field by field; Unity's Vector2 == counts vectors as equal
	/// when their difference is under a small tolerance, as Vector3 == does below.
	/// </summary>
	public static bool operator == (Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
	public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }
	public override bool Equals (object o) { return o is Vector2 v && this == v; }
	public override int GetHashCode () { return x.GetHashCode() ^ y.GetHashCode() << 2; }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return (float) Math.Sqrt(sqrMagnitude); } }
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public void Normalize () { this = normalized; }
	public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator - (Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator * (float d, Vector3 a) { return a * d; }
	public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
	public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
	public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
	public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
	public static float Angle (Vector3 a, Vector3 b) {
		// A zero vector yields 90 degrees here, because normalized turns it to zero and the
		// clamped dot to 0; Unity's Angle returns 0 when either vector is near zero.
		return (float) Math.Acos(Mathf.Clamp(Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;
	}
	public static Vector3 MoveTowards (Vector3 a, Vector3 b, float maxDelta) {
		Vector3 d = b - a;
		float m = d.magnitude;
		return m <= maxDelta || m == 0 ? b : a + d / m * maxDelta;
	}
	public override bool Equals (object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
	public override int GetHashCode () { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
	public override string ToString () { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	public static Quaternion operator * (Quaternion a, Quaternion b) {
		return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static Vector3 operator * (Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}

	public static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
	public static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

	public static Quaternion AngleAxis (float angle, Vector3 axis) {
		double h = angle * Mathf.Deg2Rad / 2;
		Vector3 n = axis.normalized * (float) Math.Sin(h);
		return new Quaternion(n.x, n.y, n.z, (float) Math.Cos(h));
	}

	// Rotates about Z, then X, then Y.
	public static Quaternion Euler (float x, float y, float z) {
		return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	}
	public static Quaternion Euler (Vector3 e) { return Euler(e.x, e.y, e.z); }

	public Vector3 eulerAngles {
		get {
			float sx = Mathf.Clamp(2 * (w * x - y * z), -1, 1);
			float ex, ey, ez = 0;
			if (Math.Abs(sx) > 0.99999f) {
				ex = 90 * Math.Sign(sx);
				ey = (float) Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)) * Mathf.Rad2Deg;
			} else {
				ex = (float) Math.Asin(sx) * Mathf.Rad2Deg;
				ey = (float) Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
				ez = (float) Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg;
			}
			return new Vector3(Mathf.Repeat(ex, 360), Mathf.Repeat(ey, 360), Mathf.Repeat(ez, 360));
		}
	}

	public static Quaternion LookRotation (Vector3 forward, Vector3 up) {
		Vector3 f = forward.normalized;
		if (f == Vector3.zero) return identity;
		Vector3 r = Vector3.Cross(up, f).normalized;
		if (r == Vector3.zero) r = Vector3.Cross(Vector3.forward, f).normalized;
		Vector3 u = Vector3.Cross(f, r);
		float tr = r.x + u.y + f.z;
		if (tr > 0) {
			float s = (float) Math.Sqrt(tr + 1) * 2;
			return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
		}
		if (r.x > u.y && r.x > f.z) {
			float s = (float) Math.Sqrt(1 + r.x - u.y - f.z) * 2;
			return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
		}
		if (u.y > f.z) {
			float s = (float) Math.Sqrt(1 + u.y - r.x - f.z) * 2;
			return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
		}
		float q = (float) Math.Sqrt(1 + f.z - r.x - u.y) * 2;
		return new Quaternion((f.x + r.z) / q, (f.y + u.z) / q, q / 4, (r.y - u.x) / q);
	}
	public static Quaternion LookRotation (Vector3 forward) { return LookRotation(forward, Vector3.up); }

	public static float Angle (Quaternion a, Quaternion b) {
		float d = Math.Min(Math.Abs(Dot(a, b)), 1);
		return d > 0.999999f ? 0 : (float) Math.Acos(d) * 2 * Mathf.Rad2Deg;
	}

	public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t);
		float d = Dot(a, b);
		if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
		float wa = 1 - t, wb = t;
		if (d < 0.9995f) {
			double th = Math.Acos(d), s = Math.Sin(th);
			wa = (float) (Math.Sin((1 - t) * th) / s);
			wb = (float) (Math.Sin(t * th) / s);
		}
		Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		float m = (float) Math.Sqrt(Dot(q, q));
		return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}
}

public static class Mathf {
	public const float Rad2Deg = 57.29578f, Deg2Rad = 0.0174532924f;
	public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
	public static int Clamp (int v, int min, int max) { return v < min ? min : v > max ? max : v; }
	public static float Clamp01 (float v) { return Clamp(v, 0, 1); }
	public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	public static float Abs (float v) { return Math.Abs(v); }
	public static float Atan2 (float y, float x) { return (float) Math.Atan2(y, x); }
	public static float Repeat (float t, float length) { return Clamp(t - (float) Math.Floor(t / length) * length, 0, length); }
}

public struct Color {
	public float r, g, b, a;
	public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color black { get { return new Color(0, 0, 0, 1); } }
	public static Color white { get { return new Color(1, 1, 1, 1); } }
	public static Color red { get { return new Color(1, 0, 0, 1); } }
	public static Color clear { get { return new Color(0, 0, 0, 0); } }
	public static Color Lerp (Color a, Color b, float t) {
		t = Mathf.Clamp01(t);
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
	/// <summary>
	/// Colors compare exactly here; Unity's Color == compares them as Vector4 values within a small
	/// tolerance.
	/// </summary>
	public static bool operator == (Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
	public static bool operator != (Color a, Color b) { return !(a == b); }
	public override bool Equals (object o) { return o is Color c && this == c; }
	public override int GetHashCode () { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
}

public struct Color32 {
	public byte r, g, b, a;
	public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static implicit operator Color (Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
}

public struct Rect {
	public float x, y, width, height;
	public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public bool Contains (Vector3 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
}

public static class Random {
	static readonly System.Random rng = new System.Random();
	public static int Range (int min, int max) { return max > min ? rng.Next(min, max) : min; }
	/// <summary>
	/// The result stays below max, as NextDouble is under 1; Unity's float Range can return max as
	/// well, both ends being inclusive.
	/// </summary>
	public static float Range (float min, float max) { return min + (float) rng.NextDouble() * (max - min); }
}
}
