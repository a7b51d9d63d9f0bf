// Stand-in for UnityEngine (Unity 4): Mathf, the float maths helpers.
using System;

namespace UnityEngine {

/// <summary>
/// Unlike Unity's Mathf, this stub has no Epsilon, NegativeInfinity, Ceil, Sign, Exp, Log,
/// Approximately, MoveTowards, Repeat, PingPong or LerpAngle, and no Min or Max overloads taking a
/// params array.
/// </summary>
public static class Mathf {
	public const float PI = (float)Math.PI;
	public const float Infinity = float.PositiveInfinity;
	public const float Deg2Rad = PI / 180f;
	public const float Rad2Deg = 180f / PI;

	public static float Abs(float f) { return Math.Abs(f); }
	public static int Abs(int i) { return Math.Abs(i); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Cos(float f) { return (float)Math.Cos(f); }
	public static float Tan(float f) { return (float)Math.Tan(f); }
	public static float Asin(float f) { return (float)Math.Asin(f); }
	public static float Acos(float f) { return (float)Math.Acos(f); }
	public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	public static float Floor(float f) { return (float)Math.Floor(f); }
	/// <summary>Halves round to the even neighbour, as in Unity.</summary>
	public static float Round(float f) { return (float)Math.Round(f); }
	public static float Min(float a, float b) { return a < b ? a : b; }
	public static int Min(int a, int b) { return a < b ? a : b; }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static int Max(int a, int b) { return a > b ? a : b; }
	public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
	public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
	public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
	/// <summary>Linear interpolation with t clamped to [0, 1].</summary>
	public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }

	public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
	{
		return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
	}

	/// <summary>
	/// Critically damped spring towards target (reaches it in roughly smoothTime seconds); the change per call is
	/// capped at maxSpeed * smoothTime, and the result never overshoots the target.
	/// </summary>
	public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
	{
		smoothTime = Max(0.0001f, smoothTime);
		float omega = 2f / smoothTime;
		float k = omega * deltaTime;
		float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);	// approximates exp(-k)
		float offset = Clamp(current - target, -maxSpeed * smoothTime, maxSpeed * smoothTime);
		float goal = current - offset;
		float step = (currentVelocity + omega * offset) * deltaTime;
		currentVelocity = (currentVelocity - omega * step) * decay;
		float result = goal + (offset + step) * decay;
		if ((target - current > 0f) == (result > target)) {
			result = target;
			currentVelocity = 0f;
		}
		return result;
	}
}

}
