// Stand-in of the Unity engine's math types: only the members the project calls, computed for real.
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero { get { return new Vector2(0, 0); } }
	public float sqrMagnitude { get { return x * x + y * y; } }
	public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
	public Vector3 normalized {
		get {
			float m = magnitude;
			return m > 1e-5f ? this / m : zero;
		}
	}
	public void Scale(Vector3 s) { x *= s.x; y *= s.y; z *= s.z; }
	public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	public static Vector3 Cross(Vector3 a, Vector3 b) {
		return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}
	public static float Angle(Vector3 from, Vector3 to) {
		return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
	}
	public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
	public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator *(float d, Vector3 a) { return a * d; }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Vector4 {
	public float x, y, z, w;
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		Vector3 n = axis.normalized;
		float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
		return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
	}

	/// <summary>
	/// Turns z degrees around z, then x around x, then y around y.
	/// </summary>
	public static Quaternion Euler(float x, float y, float z) {
		return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	}
	public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

	public Vector3 eulerAngles {
		get {
			Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, this, Vector3.one);
			float sx = Mathf.Clamp(-m.m12, -1f, 1f);
			float ex = (float)Math.Asin(sx), ey, ez;
			if (Math.Abs(sx) < 0.99999f) {
				ey = (float)Math.Atan2(m.m02, m.m22);
				ez = (float)Math.Atan2(m.m10, m.m11);
			} else {
				ey = (float)Math.Atan2(-m.m20, m.m00);
				ez = 0;
			}
			return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
		}
	}
	static float Wrap(float a) {
		a %= 360f;
		return a < 0 ? a + 360f : a;
	}

	public static Quaternion Inverse(Quaternion q) {
		float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
		return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z);
		Vector3 t = Vector3.Cross(u, v) * 2f;
		return v + t * q.w + Vector3.Cross(u, t);
	}

	/// <summary>
	/// Taking the absolute value of the dot product makes q and -q equal here, unlike Unity, which
	/// compares the signed dot product, so there a quaternion and its negation are unequal.
	/// </summary>
	public static bool operator ==(Quaternion a, Quaternion b) {
		return Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.999999f;
	}
	public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
	public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
}

/// <summary>
/// Column vectors: this[index] counts down the columns, so this[4] is m01.
/// </summary>
public struct Matrix4x4 {
	public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

	public float this[int row, int column] {
		get { return this[row + column * 4]; }
		set { this[row + column * 4] = value; }
	}

	public float this[int index] {
		get {
			switch (index) {
			case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
			case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
			case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
			case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
			default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}
		set {
			switch (index) {
			case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
			case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
			case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
			case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
			default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}
	}

	public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
		Vector3 cx = q * new Vector3(s.x, 0, 0), cy = q * new Vector3(0, s.y, 0), cz = q * new Vector3(0, 0, s.z);
		Matrix4x4 m = new Matrix4x4();
		m.m00 = cx.x; m.m10 = cx.y; m.m20 = cx.z;
		m.m01 = cy.x; m.m11 = cy.y; m.m21 = cy.z;
		m.m02 = cz.x; m.m12 = cz.y; m.m22 = cz.z;
		m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z; m.m33 = 1;
		return m;
	}

	public static Matrix4x4 Scale(Vector3 s) { return TRS(Vector3.zero, Quaternion.identity, s); }

	public static Matrix4x4 Perspective(float fov, float aspect, float near, float far) {
		float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
		Matrix4x4 m = new Matrix4x4();
		m.m00 = f / aspect;
		m.m11 = f;
		m.m22 = (far + near) / (near - far);
		m.m23 = 2f * far * near / (near - far);
		m.m32 = -1;
		return m;
	}

	public Vector3 MultiplyPoint(Vector3 v) {
		Vector3 r = MultiplyPoint3x4(v);
		float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
		return r / w;
	}

	public Vector3 MultiplyPoint3x4(Vector3 v) {
		return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z + m03,
			m10 * v.x + m11 * v.y + m12 * v.z + m13,
			m20 * v.x + m21 * v.y + m22 * v.z + m23);
	}

	public Vector3 MultiplyVector(Vector3 v) {
		return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
	}

	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
		Matrix4x4 m = new Matrix4x4();
		for (int r = 0; r < 4; r++)
			for (int c = 0; c < 4; c++) {
				float s = 0;
				for (int k = 0; k < 4; k++) s += a[r, k] * b[k, c];
				m[r, c] = s;
			}
		return m;
	}

	public Matrix4x4 inverse {
		get {
			// Gauss-Jordan elimination with partial pivoting, in double precision.
			double[,] a = new double[4, 8];
			for (int r = 0; r < 4; r++) {
				for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
				a[r, r + 4] = 1;
			}
			for (int c = 0; c < 4; c++) {
				int p = c;
				for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
				if (Math.Abs(a[p, c]) < 1e-12) return new Matrix4x4();
				for (int k = 0; k < 8; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
				double d = a[c, c];
				for (int k = 0; k < 8; k++) a[c, k] /= d;
				for (int r = 0; r < 4; r++) {
					if (r == c) continue;
					double f = a[r, c];
					for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
				}
			}
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++) m[r, c] = (float)a[r, c + 4];
			return m;
		}
	}

	/// <summary>
	/// Compares all sixteen entries exactly, unlike Unity, whose equality compares columns within a
	/// small tolerance; a change only by rounding counts as unequal here but as equal in Unity, so
	/// TransformationHolder's check whether its matrix changed fires more often here.
	/// </summary>
	public static bool operator ==(Matrix4x4 a, Matrix4x4 b) {
		for (int i = 0; i < 16; i++) if (a[i] != b[i]) return false;
		return true;
	}
	public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1f) {}
	public static Color red { get { return new Color(1, 0, 0); } }
	public static Color green { get { return new Color(0, 1, 0); } }
	public static Color blue { get { return new Color(0, 0, 1); } }
	public static Color white { get { return new Color(1, 1, 1); } }
	public static Color black { get { return new Color(0, 0, 0); } }
	public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

[Serializable]
public class RectOffset {
	public int top, bottom;
}

public struct Bounds {
	public Vector3 center, extents;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
	public Vector3 min { get { return center - extents; } }
	public Vector3 max { get { return center + extents; } }
	void SetMinMax(Vector3 min, Vector3 max) {
		extents = (max - min) * 0.5f;
		center = min + extents;
	}
	public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
	public void Encapsulate(Bounds b) {
		Encapsulate(b.min);
		Encapsulate(b.max);
	}
	public void Expand(float amount) { extents += new Vector3(amount, amount, amount) * 0.5f; }
	public bool Intersects(Bounds b) {
		return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
	}
}

public struct Ray {
	Vector3 m_Origin, m_Direction;
	public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
	public Vector3 origin { get { return m_Origin; } }
	public Vector3 direction { get { return m_Direction; } }
	public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
}

public struct Plane {
	Vector3 m_Normal;
	float m_Distance;
	public Plane(Vector3 inNormal, Vector3 inPoint) {
		m_Normal = inNormal.normalized;
		m_Distance = -Vector3.Dot(m_Normal, inPoint);
	}
	/// <summary>
	/// False where the ray runs parallel to the plane or the plane lies behind its origin.
	/// </summary>
	public bool Raycast(Ray ray, out float enter) {
		float vdot = Vector3.Dot(ray.direction, m_Normal);
		float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
		if (Mathf.Approximately(vdot, 0f)) {
			enter = 0;
			return false;
		}
		enter = ndot / vdot;
		return enter > 0;
	}
}

public struct LayerMask {
	int m_Mask;
	public int value { get { return m_Mask; } set { m_Mask = value; } }
	public static implicit operator LayerMask(int value) { LayerMask m = new LayerMask(); m.m_Mask = value; return m; }
}

public static class Mathf {
	public const float PI = (float)Math.PI;
	public const float Deg2Rad = PI / 180f;
	public const float Rad2Deg = 180f / PI;
	public static float Abs(float f) { return Math.Abs(f); }
	public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Floor(float f) { return (float)Math.Floor(f); }
	public static float Min(float a, float b) { return a < b ? a : b; }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
	public static bool Approximately(float a, float b) {
		return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
	}
}

/// <summary>
/// One seeded generator (xorshift), so a run repeats; seed reads and sets its whole state.
/// </summary>
public static class Random {
	/// <summary>
	/// The whole generator state is this one 32-bit word, unlike Unity's generator, which keeps a
	/// 128-bit xorshift state, so a given seed gives other numbers here than in Unity.
	/// </summary>
	static uint state = 12345;
	public static int seed {
		get { return (int)state; }
		set { state = value == 0 ? 1u : (uint)value; }
	}
	static uint Next() {
		state ^= state << 13;
		state ^= state >> 17;
		state ^= state << 5;
		return state;
	}
	/// <summary>
	/// Divides the top 24 bits by 2^24, so the largest value is 16777215/16777216 and 1 is never
	/// returned, unlike Unity, whose Random.value includes 1.
	/// </summary>
	public static float value { get { return (Next() >> 8) / 16777216f; } }
	public static int Range(int min, int max) { return max <= min ? min : min + (int)(Next() % (uint)(max - min)); }
}
}
