// Stand-in for UnityEngine (Unity 4): Bounds, an axis-aligned box given by center and size.
namespace UnityEngine {

public struct Bounds {
	Vector3 mCenter;
	Vector3 mExtents;

	public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }

	public Vector3 center { get { return mCenter; } set { mCenter = value; } }
	public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
	/// <summary>Half the size.</summary>
	public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
	public Vector3 min { get { return mCenter - mExtents; } set { SetMinMax(value, max); } }
	public Vector3 max { get { return mCenter + mExtents; } set { SetMinMax(min, value); } }

	public void SetMinMax(Vector3 min, Vector3 max)
	{
		mExtents = (max - min) * 0.5f;
		mCenter = min + mExtents;
	}

	/// <summary>True if the point is inside or on the box.</summary>
	public bool Contains(Vector3 point)
	{
		Vector3 lo = min, hi = max;
		return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
	}

	/// <summary>True if the boxes overlap or touch.</summary>
	public bool Intersects(Bounds other)
	{
		Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
		return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
	}

	/// <summary>Grows the box to include the point.</summary>
	public void Expand(Vector3 amount) { extents += amount * 0.5f; }
	public Vector3 ClosestPoint(Vector3 point) { return Vector3.Max(min, Vector3.Min(max, point)); }
	public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
	/// <summary>Grows the box to include the other box.</summary>
	public void Encapsulate(Bounds other) { SetMinMax(Vector3.Min(min, other.min), Vector3.Max(max, other.max)); }

	/// <summary>Squared distance from the point to the box (0 inside).</summary>
	public float SqrDistance(Vector3 point)
	{
		Vector3 d = point - Vector3.Max(min, Vector3.Min(point, max));
		return d.sqrMagnitude;
	}

	/// <summary>
	/// Does the ray (as a half-line) hit the box? distance is where it enters the box, along the ray's unit direction;
	/// negative if the origin is inside the box.
	/// </summary>
	public bool IntersectRay(Ray ray, out float distance)
	{
		float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
		Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
		for (int i = 0; i < 3; i++) {
			float oi = i == 0 ? o.x : (i == 1 ? o.y : o.z), di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
			float l = i == 0 ? lo.x : (i == 1 ? lo.y : lo.z), h = i == 0 ? hi.x : (i == 1 ? hi.y : hi.z);
			if (di == 0f) {
				if (oi < l || oi > h) { distance = 0f; return false; }
				continue;
			}
			float t1 = (l - oi) / di, t2 = (h - oi) / di;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			if (t1 > tMin) tMin = t1;
			if (t2 < tMax) tMax = t2;
		}
		distance = tMin;
		return tMin <= tMax && tMax >= 0f;
	}
	public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }

	public override string ToString() { return "Center: " + mCenter + ", Extents: " + mExtents; }
}

}
