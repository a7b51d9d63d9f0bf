using UnityEngine;

/// <summary>
/// A solid collider at a platform edge. When the player walks into it facing the jump direction,
/// CharacterMotorMecanim makes it a trigger and jumps; leaving the trigger makes it solid again.
/// </summary>
[System.Serializable]
public class JumpTrigger : MonoBehaviour
{
	/// <summary>
	/// Landing spot; null makes the player fall instead of jumping to a target.
	/// </summary>
	public MatchTarget jumpMatchTarget;
	/// <summary>
	/// If set, the player is turned to face the jump direction when the jump begins.
	/// </summary>
	public bool isDirectional;

	[System.NonSerialized]
	public Collider mCollider;

	public virtual void Awake()
	{
		gameObject.tag = GameTags.JumpSpot;

		mCollider = collider;
	}

	/// <summary>
	/// The trigger's forward, flattened onto the ground plane.
	/// </summary>
	public virtual Vector3 GetJumpDirection()
	{
		Vector3 forward = transform.forward;
		Vector3 direction = new Vector3(forward.x, 0, forward.z);
		// A forward pointing straight up or down has no ground direction; it is kept as it is.
		if (direction.sqrMagnitude < 0.0001f) return forward;
		return direction.normalized;
	}
}
