// Stand-in for NGUI (2.x): UITweener, TweenColor, TweenScale - tweens over real time that apply their value each frame.
using System;
using UnityEngine;

/// <summary>
/// Runs a factor between 0 and 1 over <see cref="duration"/> seconds of real time (the time scale is
/// ignored, so tweens run while the game is paused) and applies the eased value each frame. An
/// enabled tweener plays forward from its current factor; on reaching the end it disables itself and
/// sends <see cref="callWhenFinished"/> to <see cref="eventReceiver"/>.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	/// <summary>Easing curves. Any other value (the code casts 6) eases linearly.</summary>
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float factor;
	bool forward = true;
	internal RealClock clock;

	/// <summary>Enables the tweener and runs it from its current factor toward 1 (forward) or 0.</summary>
	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	/// <summary>Puts the factor back at the start of the last played direction and applies it.</summary>
	public void Reset()
	{
		factor = forward ? 0f : 1f;
		Sample();
	}

	internal override void EngineTick(float dt)
	{
		if (!enabled)
			return;
		float step = duration > 0f ? clock.Delta() / duration : 1f;
		factor += forward ? step : -step;
		if (forward ? factor < 1f : factor > 0f)
		{
			Sample();
			return;
		}
		factor = forward ? 1f : 0f;
		Sample();
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
	}

	void Sample()
	{
		float t = Math.Clamp(factor, 0f, 1f);
		switch (method)
		{
			case Method.EaseIn: t = 1f - MathF.Cos(t * MathF.PI * 0.5f); break;
			case Method.EaseOut: t = MathF.Sin(t * MathF.PI * 0.5f); break;
			case Method.EaseInOut: t = 0.5f - 0.5f * MathF.Cos(t * MathF.PI); break;
			case Method.BounceIn: t = 1f - BounceOut(1f - t); break;
			case Method.BounceOut: t = BounceOut(t); break;
		}
		Apply(t);
	}

	// Four falling parabolas, each bounce lower than the last, ending at 1.
	static float BounceOut(float t)
	{
		const float k = 7.5625f, w = 2.75f;
		if (t < 1f / w)
			return k * t * t;
		if (t < 2f / w)
			return k * (t -= 1.5f / w) * t + 0.75f;
		if (t < 2.5f / w)
			return k * (t -= 2.25f / w) * t + 0.9375f;
		return k * (t -= 2.625f / w) * t + 0.984375f;
	}

	/// <summary>Applies the eased value (0 = from, 1 = to).</summary>
	protected abstract void Apply(float t);
}

/// <summary>Tweens the colour of the UIWidget on the same object.</summary>
public class TweenColor : UITweener
{
	public Color from = new Color(1f, 1f, 1f, 1f);
	public Color to = new Color(1f, 1f, 1f, 1f);
	UIWidget widget;

	protected override void Apply(float t)
	{
		if (widget == null)
			widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
				from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
	}
}

/// <summary>Tweens the local scale of its transform.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void Apply(float t)
	{
		transform.localScale = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t,
			from.z + (to.z - from.z) * t);
	}
}

/// <summary>
/// Real seconds since the owner's last tick. The first tick after a pause in ticking (the owner was
/// disabled, idle or inactive) counts from that frame on, so the idle time is not caught up.
/// </summary>
internal struct RealClock
{
	float last;
	int frame;
	bool running;

	public float Delta()
	{
		float now = Time.realtimeSinceStartup;
		int f = Time.frameCount;
		float d = running && f == frame + 1 ? Math.Max(0f, now - last) : 0f;
		if (!running || f != frame)
		{
			last = now;
			frame = f;
		}
		running = true;
		return d;
	}
}
