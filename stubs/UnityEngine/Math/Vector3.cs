// Stand-in for UnityEngine (Unity 4): Vector3 (left-handed: x right, y up, z forward).
using System.Globalization;

namespace UnityEngine {

public struct Vector3 {
	const float Epsilon = 1e-5f;

	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

	public float this[int index] {
		get { return index == 0 ? x : index == 1 ? y : index == 2 ? z : throw new System.IndexOutOfRangeException("Invalid Vector3 index!"); }
		set { if (index == 0) x = value; else if (index == 1) y = value; else if (index == 2) z = value; else throw new System.IndexOutOfRangeException("Invalid Vector3 index!"); }
	}

	public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
	public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
	public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
	public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
	public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
	public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
	public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
	public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }

	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
	/// <summary>Unit vector of the same direction, or zero for a (near) zero vector.</summary>
	public Vector3 normalized { get { return Normalize(this); } }
	public void Normalize() { this = Normalize(this); }

	public static Vector3 Normalize(Vector3 value)
	{
		float m = value.magnitude;
		return m > Epsilon ? value / m : zero;
	}

	public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	/// <summary>Cross product; Cross(up, forward) == right in Unity's left-handed frame.</summary>
	public static Vector3 Cross(Vector3 a, Vector3 b)
	{
		return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}
	public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
	public static float SqrMagnitude(Vector3 a) { return a.sqrMagnitude; }
	public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
	public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }

	/// <summary>Angle in degrees (0..180) between two directions.</summary>
	public static float Angle(Vector3 from, Vector3 to)
	{
		float c = Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f);
		return Mathf.Acos(c) * Mathf.Rad2Deg;
	}

	/// <summary>Projection of vector onto the line of onNormal (zero if onNormal is zero).</summary>
	public static Vector3 Project(Vector3 vector, Vector3 onNormal)
	{
		float n = Dot(onNormal, onNormal);
		return n < Epsilon * Epsilon ? zero : onNormal * (Dot(vector, onNormal) / n);
	}

	/// <summary>Normalizes normal, then makes tangent a unit vector perpendicular to it.</summary>
	public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
	{
		normal = normal.sqrMagnitude > Epsilon * Epsilon ? normal.normalized : right;
		tangent = Normalize(tangent - Project(tangent, normal));
		if (tangent == zero) tangent = Normalize(Cross(normal, Mathf.Abs(normal.y) < 0.9f ? up : right));
	}

	/// <summary>Linear interpolation with t clamped to [0, 1].</summary>
	public static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		t = Mathf.Clamp01(t);
		return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
	}

	/// <summary>Turns from towards to by the fraction t (clamped) of the angle between them; the length is interpolated linearly.</summary>
	public static Vector3 Slerp(Vector3 from, Vector3 to, float t)
	{
		t = Mathf.Clamp01(t);
		float ma = from.magnitude, mb = to.magnitude;
		if (ma < Epsilon || mb < Epsilon) return Lerp(from, to, t);
		Vector3 da = from / ma, db = to / mb;
		float angle = Angle(da, db);
		if (angle < 1e-3f) return Lerp(from, to, t);
		Vector3 axis = Cross(da, db);
		// Opposite vectors turn about an axis at right angles to from: the vertical for a horizontal from.
		if (axis.sqrMagnitude < 1e-10f) axis = Mathf.Abs(da.y) < 0.9f ? Cross(da, Cross(up, da)) : Cross(da, right);
		return Quaternion.AngleAxis(angle * t, axis) * da * (ma + (mb - ma) * t);
	}

	/// <summary>Moves current towards target by at most maxDistanceDelta.</summary>
	public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
	{
		Vector3 d = target - current;
		float m = d.magnitude;
		return (m <= maxDistanceDelta || m == 0f) ? target : current + d / m * maxDistanceDelta;
	}

	public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
	{
		return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
	}

	/// <summary>Vector form of Mathf.SmoothDamp: the change is capped at maxSpeed * smoothTime in length; never overshoots.</summary>
	public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
	{
		smoothTime = Mathf.Max(0.0001f, smoothTime);
		float omega = 2f / smoothTime;
		float k = omega * deltaTime;
		float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
		Vector3 offset = current - target;
		float maxOffset = maxSpeed * smoothTime;
		if (offset.sqrMagnitude > maxOffset * maxOffset) offset = offset.normalized * maxOffset;
		Vector3 goal = current - offset;
		Vector3 step = (currentVelocity + omega * offset) * deltaTime;
		currentVelocity = (currentVelocity - omega * step) * decay;
		Vector3 result = goal + (offset + step) * decay;
		if (Dot(target - current, result - target) > 0f) {
			result = target;
			currentVelocity = zero;
		}
		return result;
	}

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	/// <summary>Approximate equality, as in Unity: the difference is shorter than 1e-5.</summary>
	public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.999999e-11f; }
	public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

	public override string ToString()
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}
}

}
