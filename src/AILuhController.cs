/*
 * Moves a floating companion after a target Transform by setting its Rigidbody velocity, while
 * bobbing and aiming its first child at that target. Update runs the follow logic only in the
 * FOLLOWING state. HandleFollowingTarget picks a velocity from the distance band: approach when
 * far, stop in the middle band, sidestep when too close. It bends that velocity around the
 * obstacle reported by AILuhObstacle triggers and eases toward it with SmoothDamp. Beyond
 * maxDistanceBeforeTeleport it instead tweens to a point beside the player as a trigger and stays
 * in TELEPORTING until the tween calls EndTeleportation.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AILuhController : MonoBehaviour
{
	/// <summary>
	/// Starts IDLE, and only OnFollowing or OnFollowingHazel move it to FOLLOWING; TELEPORTING
	/// pauses following until EndTeleportation.
	/// </summary>
	private LuhState currentState = LuhState.IDLE;
	private float stateInitTime;
	
	/// <summary>
	/// Awake overwrites this with child 0, so any inspector value is replaced.
	/// </summary>
	public GameObject luhRenderObject;
	private Transform luhRenderObjectTransform;
	
	/// <summary>
	/// The bob offset is 0.5 * cos(time) * this, so 0.2 swings between -0.1 and 0.1.
	/// </summary>
	public float idleMovementMagnitude = 0.2f;
	
	private Transform targetToFollow;
	private Rigidbody targetToFollowRigidbody;
	
	/// <summary>
	/// Local height above the player's origin for the placement point used on start and after
	/// teleporting.
	/// </summary>
	private float heightOffset = 1.2f;
	
	/// <summary>
	/// Between repulseDistance and this radius the target velocity is zero; past it, speed ramps
	/// from followingVelocityMin at 1x this distance to followingVelocityMax at 2x.
	/// </summary>
	public float followingDistance = 2.0f;
	public float repulseDistance = 1.0f;
	public float followingVelocityMin = 1.0f;
	public float followingVelocityMax = 3.0f;
	
	/// <summary>
	/// The first is the SmoothDamp time while approaching or stopping, the second while inside
	/// repulseDistance.
	/// </summary>
	public float velocityReactionTime = 0.4f;
	public float repulseReactionTime = 0.05f;
	
	/// <summary>
	/// Compared squared; at or beyond this distance the companion teleports instead of flying.
	/// </summary>
	public float maxDistanceBeforeTeleport = 15f;
	
	private Hashtable iTweenHashtable;
	
	/// <summary>
	/// SmoothDamp's running state; it must persist across frames for the easing to stay continuous.
	/// </summary>
	private Vector3 velocitySmoothDamp = Vector3.zero;
	
	private Vector3 desiredVelocity;
	
	/// <summary>
	/// Only one obstacle is tracked; entering another replaces it.
	/// </summary>
	private AILuhObstacle currentObstacle;
	
	private Transform mTransform;
	private Rigidbody mRigidbody;
	private Collider mCollider;
	
	private LevelManager levelManager;

	/// <summary>
	/// Requires the object to have at least one child, because child 0 is taken as the rendered
	/// model.
	/// </summary>
	public virtual void Awake ()
	{	
		stateInitTime = Time.time;
		
		mTransform = this.transform;
		mRigidbody = this.rigidbody;
		mCollider = this.collider;
		
		luhRenderObject = mTransform.GetChild(0).gameObject;
		luhRenderObjectTransform = luhRenderObject.transform;
		
		levelManager = LevelManager.GetInstance();
	}
		
	/// <summary>
	/// Past eFIRST_USE_3D_GLASSES it appears beside the player and follows at once; otherwise it
	/// stays IDLE until told to follow.
	/// </summary>
	public virtual void Start ()
	{	
		if(levelManager.currentAdventureState > EAdventureState.eFIRST_USE_3D_GLASSES){
			mTransform.position = GameUtils.playerTransform.TransformPoint(new Vector3(0.5f, heightOffset, 0.5f));	
			this.OnFollowing(GameUtils.playerController.transform);
		}
	}
	
	public virtual void Update ()
	{
		// Following needs a target, so it is gated on state, while the bob and look-at run every
		// frame.
		if(currentState == LuhState.FOLLOWING) this.HandleFollowingTarget();
		
		this.UpdateFlotatingMovement();
		this.UpdateLookAtTarget();
	}
	
	public virtual void HandleFollowingTarget ()
	{
		// Reset each frame so that the middle band, or a skipped sidestep, yields zero and
		// SmoothDamp brakes to a stop.
		desiredVelocity = Vector3.zero;
		
		Vector3 direction = this.targetToFollow.position - mTransform.position;
		float directionSqrMagnitude = direction.sqrMagnitude;
		
		float smoothDampTime = velocityReactionTime;
		
		if(directionSqrMagnitude < (maxDistanceBeforeTeleport * maxDistanceBeforeTeleport)){
			if(directionSqrMagnitude > (followingDistance * followingDistance)){
				// the desired direction is towards the player
				float vMax = followingVelocityMax;
				float vMin = followingVelocityMin;
				
				float y1 = followingDistance * 2;
				float x1 = followingDistance;
				
				float x = direction.magnitude;
				       
				// With defaults 2, 1, 3: m = (3 - 1) / (4 - 2) = 1, so at 3 units the speed is 1 +
				// 1 = 2, and at 6 units y = 4 is capped to 2, giving 3.
				float m = (vMax - vMin) / (y1 - x1);
				
				float y = m * (x - x1);
				// The added part is capped at vMax - vMin, so the final speed stays within vMax.
				y = Mathf.Min(y, vMax - vMin);
				
				desiredVelocity = direction.normalized * (vMin + y);
			}else if(directionSqrMagnitude < (repulseDistance * repulseDistance)){
				// the desired direction is orthogonal to the player's forward velocity
				if(targetToFollowRigidbody){
					Vector3 targetVelocity = targetToFollowRigidbody.velocity;
					targetVelocity.y = 0;
					
					Vector3 targetForward = targetToFollow.forward;
					targetForward.y = 0;
					
					// Angle between the target's flat forward and the target-to-companion vector;
					// under 60 degrees means the companion is roughly in front of the target.
					float angle = Mathf.Acos(Vector3.Dot(targetForward.normalized, -direction.normalized)) * Mathf.Rad2Deg;
					
					if(angle < 60){
						// The target's flat velocity turned 90 degrees about Y; a standing target
						// gives zero, and normalizing zero gives zero, so there is no sidestep.
						Vector3 orthoVelocity = new Vector3(-targetVelocity.z, 0, targetVelocity.x);
						desiredVelocity = orthoVelocity.normalized * followingVelocityMin;
						
						// The sign shows which side of the target's path the companion is on, and
						// flipping makes it move further out that side rather than across.
						float projectedPlayerVelocity = Vector3.Dot(orthoVelocity, (-direction));
		
						if(projectedPlayerVelocity < 0){
							desiredVelocity = -desiredVelocity;
						}
						
						// getting out quicker, as more as to the right or to the left Luh is
						if(angle < 30) { if(angle < 15) desiredVelocity *= 3; else desiredVelocity *= 1.5f; }
					}
				} 
				
				smoothDampTime = repulseReactionTime;	
			}
			
			// adding the velocity for avoiding the obstacle
			Vector3 velocityForAvoidingObstacle = Vector3.zero;

			if(currentObstacle != null){
				Vector3 dirToObstacle = currentObstacle.transform.position - mTransform.position;
				dirToObstacle.y = 0;
				
				Vector3 forwardMovement = desiredVelocity;
				forwardMovement.y = 0;
				
				Vector3 forwardMovementPerpendicular = new Vector3(-forwardMovement.z, 0, forwardMovement.x);
				
				// The perpendicular's dot product with dirToObstacle equals minus this y, so the
				// branch always picks the perpendicular pointing away from the obstacle.
				if(Vector3.Cross(forwardMovement, dirToObstacle).y >= 0){
					velocityForAvoidingObstacle = forwardMovementPerpendicular;
				}else{
					velocityForAvoidingObstacle = -forwardMovementPerpendicular;
				}
				
				// Inverse-square in flat distance, scaled by influenceFactor: at 2 units with
				// factor 1 the push is a quarter of the desired speed.
				velocityForAvoidingObstacle = velocityForAvoidingObstacle / dirToObstacle.sqrMagnitude * currentObstacle.influenceFactor;
				
				float angleToGetOut = Mathf.Acos(Vector3.Dot(dirToObstacle.normalized, forwardMovement.normalized)) * Mathf.Rad2Deg;
				
				// Boost is 3x within 30 degrees of the heading and 1.5x between 30 and 60; exactly
				// 30 is not boosted.
				if(angleToGetOut < 60 && angleToGetOut > 30) velocityForAvoidingObstacle *= 1.5f; else if(angleToGetOut < 30) velocityForAvoidingObstacle *= 3;
			}
			
			// Avoidance only turns the velocity: the sum is rescaled to this speed, so a zero
			// desired velocity stays zero beside an obstacle.
			float exModuleDesiredVelocity = desiredVelocity.magnitude;
		
			desiredVelocity += velocityForAvoidingObstacle;
			
			desiredVelocity = desiredVelocity.normalized * exModuleDesiredVelocity;
			
			mRigidbody.velocity = Vector3.SmoothDamp(mRigidbody.velocity, desiredVelocity, ref velocitySmoothDamp, smoothDampTime);
		}else{
			// As a trigger the companion passes through geometry during the tween.
			mCollider.isTrigger = true;
			// The 0.5 s easeOutBack tween ends at the same point Start uses and then calls
			// EndTeleportation on this object.
			iTweenHashtable = iTween.Hash(
					            "position", GameUtils.playerTransform.TransformPoint(new Vector3(0.5f, heightOffset, 0.5f)),
					            "easetype", iTween.EaseType.easeOutBack,
					            "time", 0.5f,
					            "oncompletetarget", gameObject,
					            "oncomplete", "EndTeleportation"
					            );
			
			iTween.MoveTo(gameObject, iTweenHashtable);
			
			// Leaving FOLLOWING keeps Update from starting the tween again on every frame.
			currentState = LuhState.TELEPORTING;
		}
	}
	
	public virtual void EndTeleportation ()
	{
		mCollider.isTrigger = false;
		
		currentState = LuhState.FOLLOWING;
	}
	
	public virtual void UpdateFlotatingMovement ()
	{
		float yPos = 0.5f * Mathf.Cos(Time.time) * idleMovementMagnitude;
		
		// With a target, the offset runs along the target's up axis and replaces the whole local
		// position; without one, only local Y changes.
		if (targetToFollow)
			luhRenderObjectTransform.localPosition = targetToFollow.up * yPos;
		else{
			Vector3 localPosition = luhRenderObjectTransform.localPosition;
			localPosition.y = yPos;
			luhRenderObjectTransform.localPosition = localPosition;
		}
	}

	public virtual void UpdateLookAtTarget ()
	{
		if(targetToFollow){
			Vector3 lookAtTarget = targetToFollow.position;
			// Aims one unit above the target's origin.
			lookAtTarget.y = lookAtTarget.y + 1;
			
			luhRenderObjectTransform.LookAt(lookAtTarget);
		}
	}
	
	public virtual void OnFollowing (Transform target)
	{
		currentState = LuhState.FOLLOWING;
		stateInitTime = Time.time;
		
		targetToFollow = target;
		// May be null; the repulse branch checks for it.
		targetToFollowRigidbody = targetToFollow.rigidbody;
	}
	
	/// <summary>
	/// Same as OnFollowing with the player's Transform as the target.
	/// </summary>
	public virtual void OnFollowingHazel ()
	{
		currentState = LuhState.FOLLOWING;
		stateInitTime = Time.time;
		
		targetToFollow = GameUtils.playerTransform;
		targetToFollowRigidbody = targetToFollow.rigidbody;
	}
	
	public virtual void OnEnterObstacle (AILuhObstacle obstacle)
	{
		currentObstacle = obstacle;
	}
	
	public virtual void OnExitObstacle (AILuhObstacle obstacle)
	{
		// Only leaving the obstacle it is avoiding clears it, not leaving one entered earlier.
		if(obstacle == currentObstacle) currentObstacle = null;
	}

	public virtual void OnDrawGizmosSelected ()
	{
		Gizmos.color = new Color(0, 1, 0, 0.75f);
		Gizmos.DrawWireSphere(transform.position, followingDistance);

		Gizmos.color = new Color(1, 0, 0, 0.75f);
		Gizmos.DrawWireSphere(transform.position, repulseDistance);
	}

}
