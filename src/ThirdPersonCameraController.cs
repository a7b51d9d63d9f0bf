/*
 * Keeps the camera at a fixed height above its target plus an offset, easing toward that point
 * each frame without turning. Init and Restart snap to the goal, look at the target and record
 * that rotation. While the player is inside a ZoomCameraRail, the rail adds height that grows from
 * zero to its zoomAmount as the target moves from rail begin to rail end. followTarget, toggled by
 * message methods, freezes the camera.
 */
using UnityEngine;
using System;

[Serializable]
public class ThirdPersonCameraController : MonoBehaviour {
	#region FIELDS
	public Transform target;
	public float height = 5.5f;
	public Vector3 offset = Vector3.zero;
	public float springiness = 5;
	public ZoomCameraRail zoomCameraRail;
	
	private float zoomAmount = 0; 
	private float desiredDistanceToTarget;
	private float distanceToTarget;
	private bool followTarget = true;
	
	private Transform mTransform;
	private Quaternion defaultRotation;
	#endregion
	
	#region METHODS
	public virtual void Init(){
		if ( !target ) target = GameUtils.playerTransform;
		
		// Init uses target.position, so the player fallback must resolve to a transform.
		Vector3 p = target.position;
		mTransform = transform;
		mTransform.position = p + Vector3.up * height;
		mTransform.position = mTransform.position + offset;
		mTransform.LookAt( p );
		// Kept as the rotation reported by GetGoalRotationInAdvance.
		defaultRotation = mTransform.rotation;
		Vector3 distance = p - mTransform.position;
		desiredDistanceToTarget = distance.magnitude;
		distanceToTarget = desiredDistanceToTarget;
	}
	
	/// <summary>
	/// Needs mTransform, which Start or Init sets.
	/// </summary>
	public virtual void Restart(){
		mTransform.position = target.position + Vector3.up * height;
		mTransform.position = mTransform.position + offset;
		mTransform.LookAt( target );
		defaultRotation = mTransform.rotation;
		Vector3 distance = target.position - mTransform.position;
		desiredDistanceToTarget = distance.magnitude;
		distanceToTarget = desiredDistanceToTarget;				
	}

	public virtual void Start(){ mTransform = transform; }
	public virtual Vector3 CalcGoalPosition(){
		Vector3 p;
		// With no target, or following off, the goal is the current position, so MoveCamera holds
		// still.
		if ( !target || !followTarget ){
			p = mTransform.position;
		} else {
			if ( zoomCameraRail ) CalcZoomAmount();
			p = target.position + Vector3.up * (height + zoomAmount) + offset;
		}
		return p;
	}
	
	public virtual void CalcZoomAmount(){
		float t = 0.0f;
		if ( zoomCameraRail.railAxis == ERailType.eRAIL_OVER_X ){
			// Example: rail begin x 0, end x 10, target x 2.5 gives t 0.25 and a quarter of the
			// rail's zoom; past either end the clamp pins t to 0 or 1.
			t = (target.position.x - zoomCameraRail.railBegin.x) / (zoomCameraRail.railEnd.x - zoomCameraRail.railBegin.x);
		} else if ( zoomCameraRail.railAxis == ERailType.eRAIL_OVER_Y ){
			t = (target.position.y - zoomCameraRail.railBegin.y) / (zoomCameraRail.railEnd.y - zoomCameraRail.railBegin.y);
		} else {
			t = (target.position.z - zoomCameraRail.railBegin.z) / (zoomCameraRail.railEnd.z - zoomCameraRail.railBegin.z);
		}
		t = Mathf.Clamp( t, 0, 1 );
		zoomAmount = t * zoomCameraRail.zoomAmount;
	}
	
	public virtual Vector3 GetGoalPositionInAdvance( Transform target ){
		// Uses the zoomAmount already computed for the current target, not one for the given
		// target.
		return target.position + Vector3.up * (height + zoomAmount) + offset;;
	}	
	
	public virtual Quaternion GetGoalRotationInAdvance( Transform target ){
		return defaultRotation;
	}
	
	public virtual void MoveCamera(){
		Vector3 p = CalcGoalPosition();
		mTransform.position = Vector3.Lerp( mTransform.position, p, Time.deltaTime * springiness );
	}
	
	public virtual void SetTarget( Transform newTarget ){ target = newTarget; }
	
	public virtual void SetFollowTarget( bool follow ){ followTarget = follow; }
	
	public virtual void OnStopFollowingTarget(){ followTarget = false; }
	
	public virtual void OnBeginFollowingTarget(){ followTarget = true; }
	#endregion
}
