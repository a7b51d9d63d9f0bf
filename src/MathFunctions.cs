using UnityEngine;

[System.Serializable]
public class MathFunctions : MonoBehaviour {	
	
	/// <summary>
	/// Truncates to the given number of decimals, e.g. 3.149 at 2 gives 3.14; a negative precision
	/// is treated as positive.
	/// </summary>
	public static float ToPrecisionCut(float x, int precision)
	{
		if(precision < 0)
			precision = Mathf.Abs(precision);
		
		// The factor is 10^precision as int, so large precisions overflow.
		int factor = (int)Mathf.Pow(10, precision);
		
		// Cut the value
		return (Mathf.Floor(x * factor) / factor);
	}
	
	public static float ToPrecisionRound(float x, int precision)
	{
		if(precision < 0)
			precision = Mathf.Abs(precision);
		
		int factor = (int)Mathf.Pow(10, precision);
		
		// Round the value
		return (Mathf.Round(x * factor) / factor);
	}
	
	// Given two vectors(position) calculates the distance between them, Vectors are three dimensional
	public static float DistanceBetween(Vector3 aSrc, Vector3 aDst)
	{
		Vector3 distanceBetween = (aSrc - aDst);
		return (distanceBetween.magnitude);
	}
	
	// Given two vectors(position) calculates the distance between them, Vectors are two dimensional(usually X and Z horizontal plane)
	public static float DistanceXZBetween(Vector3 aSrc, Vector3 aDst)
	{
		Vector3 distanceBetween = (aSrc - aDst);
		distanceBetween.y = 0;
		return (distanceBetween.magnitude);
	}
	
	// Given two vectors(position) and a distance that act as a radius of a circle or sphere, determines if the second vector is with in the area of that circle or sphere
	public static bool WithinDistance(Vector3 aSrc, Vector3 aDst, float aDistance)
	{
		Vector3 distanceBetween = (aDst - aSrc);
		// Comparing squared values skips the square root; e.g. distance 3 against radius 4 tests 9
		// < 16.
		float squaredDistance = Vector3.Dot(distanceBetween, distanceBetween);
		// Strict test: a point exactly on the radius counts as outside.
		return 	squaredDistance < (aDistance * aDistance) ? true : false;
	}
	
	// Same as WithinDistance but only checks the XZ horizontal plane 
	public static bool WithinDistanceXZ(Vector3 aSrc, Vector3 aDst, float aDistance)
	{
		Vector3 distanceBetween = (aDst - aSrc);		// XZ
		distanceBetween.y = 0;							// XZ
		float squaredDistance = Vector3.Dot(distanceBetween, distanceBetween);
		return 	squaredDistance < (aDistance * aDistance) ? true : false;
	}
	
	public static bool WithinDistance2D(Vector2 aSrc, Vector2 aDst, float aDistance)
	{
		Vector2 distBetween = (aDst - aSrc);
		float squaredDist = Vector2.Dot(distBetween, distBetween);
		
		return squaredDist < (aDistance * aDistance) ? true : false;
	}
	
	// Determines is a point is inside a rectangule using 2 vectors as vertex reference
	public static bool IsInside2D(Vector2 p, Vector2 t1, Vector2 t2)
	{
		// Bounds are inclusive and t1 must be the minimum corner and t2 the maximum, or nothing is
		// inside.
		return ((p.x >= t1.x && p.x <= t2.x) && (p.y >= t1.y && p.y <= t2.y)) ? true : false;
	}
	
	// Obtiene el vector p0_projection proyectado (perpendicularmente) sobre p0_w0_w1
	public static Vector3 ProjectPointOntoVector(Vector3 p0, Vector3 w0, Vector3 w1)
	{
		// Gives the foot of the perpendicular from p0 onto the line through w0 and w1.
		return(Vector3.Project(p0 - w0, w1 - w0) + w0);
	}
	
	// Project a point onto a direction in three-space
	public static Vector3 ProjectPointOntoDirection(Vector3 p0, Vector3 w0, Vector3 vectorDirection)
	{
		Vector3 w1 = w0 + vectorDirection;
		return(Vector3.Project(p0 - w0, w1 - w0) + w0);
	}
	
	// Interpolate between two directions at a constant speed according to the angle between them (used for npc character rotating)
	public static Vector3 ConstantSlerp(Vector3 from, Vector3 to, float angle)
	{
	    // Steps at most angle degrees; e.g. 10 toward a 40-degree gap gives t = 0.25, and the step
	    // is clamped to 1 so it does not overshoot.
	    float value = Mathf.Min(1, angle / Vector3.Angle(from, to));	

	    return (Vector3.Slerp(from, to, value));
	}
	
	// Proycta un vector sobre un plano dada su normal
	public static Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal)
	{
		return(v - Vector3.Project(v, normal));
	}
	
	// Easing in  a 1D variable. Since Lerp is great at easing out, i was curious of how to make an easing in but the optimum way
	// i found to do it is lerping and then increasing the val variable depending of how far is the value from the start position
	// and the destination position (this is not really elegant but works :P). In conclusion, I call this function once per loop
	// until the value acquires the desired destination	
	public static float EaseIn(float from, float dest, ref float val, float duration)
	{	
		// The result uses val as given; the increment below goes back to the caller for the next
		// call.
		float result = from + (dest - from) * val;
		
		// Custom mathematical magic
		float lerpFactor = (2 * val + (1 - val * 2) * 0.5f);
		val += (Time.deltaTime * (Mathf.Abs(dest - from)/duration) * lerpFactor);
	
		return result;
	}
	
	// Same as EaseIn but reversed
	public static float EaseOut(float from, float dest, ref float val, float duration)
	{		
		float result = from + (dest - from) * val;
		
		// lerpFactor goes from 1.5 at val 0 to 0.5 at val 1, the reverse of EaseIn.
		float lerpFactor = (2 - 2 * val + (val * 2 - 1) * 0.5f);
		val += (Time.deltaTime * (Mathf.Abs(dest - from)/duration) * lerpFactor); 
	
		return result;
	}
	
	
	public virtual void Main () {}
}
