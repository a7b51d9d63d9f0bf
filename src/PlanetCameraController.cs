/*
 * Follows a target across a planet surface. The goal position is positionVector in the target's
 * local frame, so it turns with the target. Each frame the camera eases toward that goal and
 * re-aims at the target. Init defaults the target to the player and calls Restart, which snaps the
 * camera to the goal and aims it from a stored movement direction and lookVector. lastRotation and
 * lastForward keep the latest orientation for GetGoalRotationInAdvance.
 */
using UnityEngine;
using System;

[Serializable]
public class PlanetCameraController : MonoBehaviour {
	#region FIELDS
	public Transform target;
	public Vector3 positionVector;
	public Vector3 lookVector;
	public float springiness = 4f; 

	private Vector3 lastVelocityDir = Vector3.zero;
	private Vector3 lastPos = Vector3.zero;
	private Quaternion lastRotation;
	private Vector3 lastForward;
	
	private Transform mTransform;
	#endregion
	
	#region METHODS
	public virtual void Init(){ 
		if ( !target ) target = GameUtils.playerTransform;
		mTransform = transform;
		Restart(); 
	}
	
	public virtual void Restart(){
		// Movement since the previous Restart, scaled by 8, is added to the stored direction
		// together with a small forward nudge, then normalized. On the first call lastPos is zero,
		// so the target's whole world position counts as movement.
		lastVelocityDir += ( target.position - lastPos ) * 8;
		lastPos = target.position;
		lastVelocityDir += target.forward * Time.deltaTime;
		lastVelocityDir = lastVelocityDir.normalized;
		Vector3 curRelativePos = mTransform.position - target.position;
		Vector3 targetRelativePos = curRelativePos;		
		Vector3 up = target.up;
		Vector3.OrthoNormalize( ref up, ref targetRelativePos );
		if ( curRelativePos.sqrMagnitude > targetRelativePos.sqrMagnitude ){
			curRelativePos = targetRelativePos;
		}
		mTransform.position = target.TransformPoint( positionVector );
		curRelativePos = lastVelocityDir;
		// OrthoNormalize above made up a unit vector, so the look point lies lookVector.z ahead
		// along the movement direction and lookVector.y below along the target's up.
		Vector3 lookAtPos = target.position + curRelativePos * lookVector.z - up * lookVector.y;
		Vector3 goalLookAtPos = Vector3.Lerp( mTransform.position, lookAtPos, Time.deltaTime );
		// goalLookAtPos lies on the line from the camera to lookAtPos, so for a nonzero deltaTime
		// this turns the camera fully onto that direction; applying FromToRotation on top of the
		// current rotation adds no extra roll.
		mTransform.rotation = Quaternion.FromToRotation( mTransform.forward, goalLookAtPos - mTransform.position ) * mTransform.rotation;
		lastRotation = mTransform.rotation;
		lastForward = mTransform.forward;
	}
	
	public virtual void Start(){ mTransform = transform; }
	
	public virtual void MoveCamera(){
		// Position eases by deltaTime × springiness each frame, while rotation is set outright.
		mTransform.position = Vector3.Lerp( mTransform.position, CalcGoalPosition(), Time.deltaTime * springiness );
		mTransform.rotation = GetGoalRotation();
		lastRotation = mTransform.rotation;
		lastForward = mTransform.forward;
	}
	
	public virtual Vector3 CalcGoalPosition(){
		return target.TransformPoint( positionVector );
	}
	
	public virtual Vector3 GetGoalPositionInAdvance( Transform target_ ){
		return target_.TransformPoint( positionVector );
	}	
	
	public virtual Quaternion GetGoalRotation(){
		Vector3 goalLookAtPos = Vector3.Lerp( mTransform.position, target.position, Time.deltaTime );
		// As in Restart, the lerped point lies on the ray toward the target, so the returned
		// rotation aims straight at it.
		return Quaternion.FromToRotation( mTransform.forward, goalLookAtPos - mTransform.position ) * mTransform.rotation;		
	}	

	public virtual Quaternion GetGoalRotationInAdvance( Transform target_ ){
		Vector3 targetPosition = GetGoalPositionInAdvance( target_ );
		Quaternion q = new Quaternion();
		
		Vector3 goalLookAtPos = Vector3.Lerp( targetPosition, target_.position, Time.deltaTime );
		
		// Built from the last applied orientation, not from a rotation at the predicted position.
		q = Quaternion.FromToRotation( lastForward, goalLookAtPos - targetPosition ) * lastRotation;
		return q;
	}
	
	public virtual void SetTarget( Transform newTarget ){ target = newTarget; }	
	#endregion
}
