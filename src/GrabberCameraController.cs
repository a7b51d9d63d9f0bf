/*
 * Keeps the camera above a target while limiting how far, in the XZ plane, it may stray from the
 * player. Start finds the scene's GrabberController and uses its ItemController's reach distance
 * as that limit. Restart copies the third-person controller's offset; until it runs, the offset is
 * zero. Each MoveCamera eases the camera toward the limited goal.
 */
using UnityEngine;
using System;

[Serializable]
public class GrabberCameraController : MonoBehaviour {
	#region FIELDS
	public Transform target;
	public float springiness = 5f;
	
	private Vector3 offset = Vector3.zero;
	private Vector3 desiredPosition = Vector3.zero;
	private Vector3 directionToTarget = Vector3.zero;
	
	private float maxDistanceToPlayer;
	
	private Transform mTransform;
	
	private ThirdPersonCameraController thirdPersonCameraController;
	
	private GrabberController grabberController;
	#endregion
	
	#region METHODS
	public virtual void Init(){}
	public virtual void Start(){
		mTransform = transform;
		thirdPersonCameraController = (ThirdPersonCameraController) GetComponent( typeof(ThirdPersonCameraController) );
		grabberController = (GrabberController) FindObjectOfType( typeof(GrabberController) );
		maxDistanceToPlayer = ( (ItemController)grabberController.gameObject.GetComponent(typeof(ItemController)) ).reachDistance;
	}
	
	public virtual void Restart(){
		offset = thirdPersonCameraController.offset;
	}	
	
	/// <summary>
	/// Height is the current camera y, which already holds the offset; only x and z take it.
	/// Example: player at (0,0,0), reach 4, target at (10,0,0): camera x,z become 4,0.
	/// </summary>
	public virtual Vector3 CalcGoalPosition(){
		Vector3 p = mTransform.position;
		directionToTarget = target.position - GameUtils.playerTransform.position;		
		// Flattened before normalizing, so a clamped goal lies exactly the reach distance away
		// horizontally; a target straight above the player normalizes to zero and the goal falls
		// on the player's x,z.
		directionToTarget.y = 0;
		directionToTarget.Normalize();
		
		if ( MathFunctions.WithinDistanceXZ( target.position, GameUtils.playerTransform.position, maxDistanceToPlayer ) ){
			p.x = target.position.x;
			p.z = target.position.z;
		} else {
			p.x = GameUtils.playerTransform.position.x + maxDistanceToPlayer * directionToTarget.x;
			p.z = GameUtils.playerTransform.position.z + maxDistanceToPlayer * directionToTarget.z;
		}

		p += new Vector3(offset.x, 0, offset.z);
		return p;
	}
	
	public virtual void MoveCamera(){
		desiredPosition = CalcGoalPosition();
		// The factor is the fraction of the gap closed per frame, for example 5 × 1/60 ≈ 0.083 at
		// 60 fps; Lerp clamps it at 1, so at very low frame rates the camera jumps straight to the
		// goal.
		mTransform.position = Vector3.Lerp( mTransform.position, desiredPosition, Time.deltaTime * springiness );
	}
	
	public virtual void SetTarget( Transform newTarget ){ target = newTarget; }
	#endregion
}
