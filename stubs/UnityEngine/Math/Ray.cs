// Stand-in for UnityEngine (Unity 4): Ray, an origin and a unit direction.
namespace UnityEngine {

public struct Ray {
	Vector3 mOrigin;
	Vector3 mDirection;

	/// <summary>The direction is normalized.</summary>
	public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }

	public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
	public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

	/// <summary>The point distance units along the ray.</summary>
	public Vector3 GetPoint(float distance) { return mOrigin + mDirection * distance; }

	public override string ToString() { return "Origin: " + mOrigin + ", Dir: " + mDirection; }
}

}
