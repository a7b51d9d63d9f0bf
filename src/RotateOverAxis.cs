using UnityEngine;

/// <summary>
/// Spins the object about rotationAxis at desiredRotationSpeed degrees per second while enabled.
/// </summary>
[System.Serializable]
public class RotateOverAxis : MonoBehaviour
{
	public Vector3 rotationAxis = Vector3.forward;
	public float desiredRotationSpeed = 90.0f;
	private float accelerationStartTime;
	private float accelerationDuration;

	public virtual void Update()
	{
		float speed = desiredRotationSpeed;
		// An armed bomb's spin speeds up until it goes off: up to four times as fast at the end.
		if (accelerationDuration > 0.0f)
			speed *= 1.0f + 3.0f * Mathf.Clamp01((Time.time - accelerationStartTime) / accelerationDuration);
		// Scaled time, so the spin stops while the game is paused.
		transform.Rotate(rotationAxis * speed * Time.deltaTime);
	}

	/// <summary>The spin speeds up over the given seconds (a bomb's fuse).</summary>
	public virtual void AccelerateAxisRotation(float seconds)
	{
		accelerationStartTime = Time.time;
		accelerationDuration = seconds;
	}

	/// <summary>The spin stops.</summary>
	public virtual void StopRotationAnimation()
	{
		enabled = false;
	}
}
