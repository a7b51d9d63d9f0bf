using UnityEngine;

/// <summary>
/// Spins the object about rotationAxis at desiredRotationSpeed degrees per second while enabled.
/// </summary>
[System.Serializable]
public class RotateOverAxis : MonoBehaviour
{
	public Vector3 rotationAxis = Vector3.forward;
	public float desiredRotationSpeed = 90.0f;

	public virtual void Update()
	{
		// Scaled time, so the spin stops while the game is paused.
		transform.Rotate(rotationAxis * desiredRotationSpeed * Time.deltaTime);
	}
}
