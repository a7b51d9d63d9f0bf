/*
 * Toggles a slowed time scale. SwitchSlowMotion starts it at 0.1 or restores 1.
 */
using System;
using UnityEngine;

[Serializable]
public class SlowMotion : MonoBehaviour
{
	[NonSerialized]
	private static float MIN_SLOW_MOTION_SPEED = 0.1f;

	[NonSerialized]
	private static float MAX_SLOW_MOTION_SPEED = 100.0f;

	public bool isInSlowMotion;

	public float slowMotionScale = 1.0f;

	public virtual void Update ()
	{
		if (isInSlowMotion)
		{
			// While active, the scale is clamped to 0.1 to 100 and reapplied every frame, so
			// inspector edits take effect immediately.
			slowMotionScale = Mathf.Clamp(slowMotionScale, MIN_SLOW_MOTION_SPEED, MAX_SLOW_MOTION_SPEED);
			Time.timeScale = slowMotionScale;
		}
	}

	public virtual void SwitchSlowMotion ()
	{
		isInSlowMotion = !isInSlowMotion;
		if (isInSlowMotion)
		{
			slowMotionScale = MIN_SLOW_MOTION_SPEED;
		}
		else
		{
			Time.timeScale = 1.0f;
		}
	}
}
