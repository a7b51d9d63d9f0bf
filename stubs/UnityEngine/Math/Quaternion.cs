// Stand-in for UnityEngine (Unity 4): Quaternion, rotations in Unity's left-handed frame (x right, y up, z forward).
using System.Globalization;

namespace UnityEngine {

/// <summary>
/// A rotation (x, y, z) = axis * sin(angle / 2), w = cos(angle / 2). a * b applies b first, then a.
/// Euler angles are degrees applied Z, then X, then Y (q = qy * qx * qz); a positive angle turns clockwise
/// when looking along the axis, so AngleAxis(90, up) * forward == right.
/// </summary>
public struct Quaternion {
	public float x;
	public float y;
	public float z;
	public float w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

	public static Quaternion operator *(Quaternion a, Quaternion b)
	{
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	/// <summary>Rotates v (through the rotation matrix of q, so the all-zero quaternion leaves v as it is).</summary>
	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
		float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
		float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
		return new Vector3(
			(1f - 2f * (yy + zz)) * v.x + 2f * (xy - wz) * v.y + 2f * (xz + wy) * v.z,
			2f * (xy + wz) * v.x + (1f - 2f * (xx + zz)) * v.y + 2f * (yz - wx) * v.z,
			2f * (xz - wy) * v.x + 2f * (yz + wx) * v.y + (1f - 2f * (xx + yy)) * v.z);
	}

	public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

	/// <summary>Angle in degrees (0..180) of the rotation that takes a to b.</summary>
	public static float Angle(Quaternion a, Quaternion b)
	{
		float d = Mathf.Min(Mathf.Abs(Dot(a, b)), 1f);
		return d > 0.999999f ? 0f : 2f * Mathf.Acos(d) * Mathf.Rad2Deg;
	}

	/// <summary>The inverse of a unit rotation (its conjugate).</summary>
	public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		axis = axis.normalized;
		if (axis.sqrMagnitude == 0f) return identity;
		float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(h));
	}

	public static Quaternion Euler(float x, float y, float z)
	{
		return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	}
	public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

	/// <summary>Degrees, each in [0, 360); Euler(q.eulerAngles) gives q back (or -q, the same rotation).</summary>
	public Vector3 eulerAngles {
		get {
			// Rotation matrix entries needed: with R = Ry * Rx * Rz, m12 = -sin(ax), m02/m22 give ay, m10/m11 give az.
			float m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y), m12 = 2f * (y * z - w * x);
			float cosX = Mathf.Sqrt(m02 * m02 + m22 * m22);
			float ax = Mathf.Atan2(-m12, cosX), ay, az;
			if (cosX > 1e-4f) {
				ay = Mathf.Atan2(m02, m22);
				az = Mathf.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
			} else {
				// Looking straight up or down: only ay -/+ az is defined, put it all in ay.
				float m00 = 1f - 2f * (y * y + z * z), m01 = 2f * (x * y - w * z);
				ay = m12 < 0f ? Mathf.Atan2(m01, m00) : Mathf.Atan2(-m01, m00);
				az = 0f;
			}
			return new Vector3(Wrap360(ax * Mathf.Rad2Deg), Wrap360(ay * Mathf.Rad2Deg), Wrap360(az * Mathf.Rad2Deg));
		}
		set { this = Euler(value); }
	}

	static float Wrap360(float a)
	{
		a %= 360f;
		if (a < 0f) a += 360f;
		return a >= 360f ? 0f : a;
	}

	/// <summary>Rotation whose +Z points along forward and whose +Y lies in the plane of forward and up; identity for a zero forward.</summary>
	public static Quaternion LookRotation(Vector3 forward, Vector3 up)
	{
		Vector3 f = forward.normalized;
		if (f.sqrMagnitude == 0f) return identity;
		Vector3 r = Vector3.Cross(up, f).normalized;
		if (r.sqrMagnitude == 0f) return FromToRotation(Vector3.forward, f);
		return FromBasis(r, Vector3.Cross(f, r), f);
	}
	public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
	public void SetLookRotation(Vector3 view) { this = LookRotation(view, Vector3.up); }
	public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }

	/// <summary>The shortest rotation turning direction from onto direction to.</summary>
	public static Quaternion FromToRotation(Vector3 from, Vector3 to)
	{
		Vector3 a = from.normalized, b = to.normalized;
		if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f) return identity;
		float d = Vector3.Dot(a, b);
		if (d < -0.999999f) {
			Vector3 axis = Vector3.Cross(a, Mathf.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up);
			return AngleAxis(180f, axis);
		}
		Vector3 c = Vector3.Cross(a, b);
		return Normalized(new Quaternion(c.x, c.y, c.z, 1f + d));
	}

	/// <summary>Spherical interpolation along the shorter arc, t clamped to [0, 1].</summary>
	public static Quaternion Slerp(Quaternion from, Quaternion to, float t) { return SlerpUnclamped(from, to, Mathf.Clamp01(t)); }

	/// <summary>Turns from towards to by at most maxDegreesDelta.</summary>
	public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
	{
		float angle = Angle(from, to);
		if (angle == 0f) return to;
		return SlerpUnclamped(from, to, Mathf.Min(1f, maxDegreesDelta / angle));
	}

	static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
	{
		float d = Dot(a, b);
		if (d < 0f) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
		float wa, wb;
		if (d > 0.9995f) { wa = 1f - t; wb = t; }
		else {
			float th = Mathf.Acos(d), s = Mathf.Sin(th);
			wa = Mathf.Sin((1f - t) * th) / s;
			wb = Mathf.Sin(t * th) / s;
		}
		return Normalized(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
	}

	static Quaternion Normalized(Quaternion q)
	{
		float m = Mathf.Sqrt(Dot(q, q));
		return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	/// <summary>Rotation whose matrix has the columns r, u, f (an orthonormal, left-handed basis).</summary>
	internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
	{
		float m00 = r.x, m10 = r.y, m20 = r.z, m01 = u.x, m11 = u.y, m21 = u.z, m02 = f.x, m12 = f.y, m22 = f.z;
		float tr = m00 + m11 + m22, s;
		Quaternion q;
		if (tr > 0f) {
			s = Mathf.Sqrt(tr + 1f) * 2f;
			q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
		} else if (m00 > m11 && m00 > m22) {
			s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
			q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
		} else if (m11 > m22) {
			s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
			q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
		} else {
			s = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
			q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}
		return Normalized(q);
	}

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}
}

}
