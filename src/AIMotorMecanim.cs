/*
 * Moves an enemy each physics step according to the state of its AIPatrolController. FixedUpdate
 * does nothing in the two auto-3D objective states; otherwise it derives a desired direction,
 * turns the body toward it at a capped rate and eases a speed value that it sends to the
 * Animator's Speed parameter. On planet levels global gravity is off; the body is pulled along its
 * own up axis and re-aligned to ground normals sampled by raycasts. Generic characters get their
 * rigidbody velocity set directly from the eased speed. The Force and LookAt methods let other
 * code override speed or direction between steps.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(CapsuleCollider))]
[RequireComponent (typeof(Rigidbody))]
public partial class AIMotorMecanim : MonoBehaviour 
{
	public EAnimationType animationType = EAnimationType.eHUMANOID;
	public float patrolSpeed = 0.4f;
	public float chaseSpeed = 1.0f;
	public float escapeSpeed = 1.0f;
	public float genericCharactersSpeed = 4.0f;
	
	/// <summary>
	/// Current eased speed; UpdateSpeed keeps it in [-0.01, 1] and sends it to the animator.
	/// </summary>
	float moveSpeed;
	float desiredSpeed;
	float smoothSpeed = 1.0f;
	float maxRotationSpeed = 380.0f;
	Vector3 desiredDirection = Vector3.zero;
	/// <summary>
	/// Target direction in the body's local space with local Y removed; used only on planet levels.
	/// </summary>
	Vector3 desiredFacingDirection = Vector3.zero;
	Vector3 combinedFacingDirection = Vector3.zero;
	Quaternion alignCorrection;
	
	LayerMask groundLayersMask;
	Ray ray;
	RaycastHit rayCastHit;
	
	Transform originalParent;	
	Tracker followTracker;
	AIPatrolController aiController;
	Transform mTransform;
	Rigidbody mRigidbody;
	Animator mAnimator;
	
	GameManager gameManager;
	LevelManager levelManager;
	
	// Use this for initialization
	public virtual void Awake () 
	{
		aiController = gameObject.GetComponent(typeof(AIPatrolController)) as AIPatrolController;
		followTracker = gameObject.GetComponent(typeof(Tracker)) as Tracker;
		mTransform = transform;
		mRigidbody = rigidbody;
		mAnimator = gameObject.GetComponent(typeof(Animator)) as Animator;
		originalParent = mTransform.parent;
		
		gameManager = GameManager.GetInstance();
		levelManager = LevelManager.GetInstance();
		
		// Initialize
		Restart();
	}
	
	public virtual void Restart () 
	{
		// Handling because the gravity direction is relative to the player
		if (levelManager.levelType == ELevelType.ePLANET)
		{
			// Global gravity is off here; FixedUpdate applies a force along the body's own up axis
			// instead.
			mRigidbody.useGravity = false;
			alignCorrection = new Quaternion();
			alignCorrection.SetLookRotation(Vector3.forward, Vector3.up);
			// Looking along +Z with +Y up is the identity rotation, so its inverse is also the
			// identity.
			alignCorrection = Quaternion.Inverse(alignCorrection); 
			groundLayersMask = LayerNames.GetLayerMask(LayerNames.Planet);
		}
		else
		{
			// Without an assigned spawn point, the current waypoint's transform is used, so
			// followTracker needs waypoints at this point.
			if (!aiController.spawnLocation) 
				aiController.spawnLocation = followTracker.waypoints[followTracker.currentWpt].mTransform;

			mTransform.rotation = aiController.spawnLocation.transform.rotation;
			groundLayersMask = LayerNames.GetLayerMask(LayerNames.Dungeon);
		}
	}
	
	public virtual void UpdateDesiredDirection () 
	{
		// Update target direction
		if (aiController.currentState == EAIState.eSTATE_CHASE || 
			aiController.currentState == EAIState.eSTATE_DETECT_TARGET || 
			aiController.currentState == EAIState.eSTATE_TAKE_AIM || 
			aiController.currentState == EAIState.eSTATE_ATTACK || 
			aiController.currentState == EAIState.eSTATE_POST_ATTACK || 
			aiController.currentState == EAIState.eSTATE_HIT)
		{
			// Combat states aim at the target; a state not listed in any branch keeps the previous
			// direction.
			desiredDirection = aiController.combat.target.position - mTransform.position;
		}
		else if (aiController.currentState == EAIState.eSTATE_ESCAPE)
		{
			// Pointing away from the target makes the body turn and run from it.
			desiredDirection = mTransform.position - aiController.combat.target.position;
		}
		else if (aiController.currentState == EAIState.eSTATE_FOLLOW_WPT || aiController.currentState == EAIState.eSTATE_CHOOSE_WPT)
		{
			desiredDirection = followTracker.currentWptPos - mTransform.position;
		}
		
		if (levelManager.levelType == ELevelType.ePLANET)
		{
			// A local-space copy with local Y dropped, so only the heading around the body's own
			// up axis remains.
			desiredFacingDirection = mTransform.InverseTransformDirection(desiredDirection);
			desiredFacingDirection.y = 0;
		}
		// This always runs, so any direction stored by LookAt or ImmediateLookAt is flattened here
		// too.
		desiredDirection.y = 0;
	}

	public virtual void AdjustToGravity ()
	{
		// Sampling is skipped on every frame whose count is a multiple of 10.
		if (Time.frameCount % 10 != 0)
		{
			Vector3 oldUp = mTransform.up;
			// In FixedUpdate deltaTime is the fixed step, so at 0.02 s this is 0.1 and each step
			// moves a tenth of the way toward the sampled normal.
			float fracComplete = Mathf.Clamp01(Time.deltaTime * 5f);
			Vector3 avgNormal = Vector3.zero;

			// Raycast 8 times to the nearest surface below around the pivot
			for (int i = 0; i < 8; ++i)
			{
				// Each ray starts one unit above the pivot and half a unit to the side, rotated
				// 45° per ray around the current up (i = 1 gives 45°, i = 7 gives 315°).
				Vector3 pos = mTransform.position + mTransform.up + Quaternion.AngleAxis(360 * i * 0.125f, mTransform.up) * (mTransform.right * 0.5f);

				// Rays hit only ground layers and reach at most 3 units from a start point 1 unit
				// above the pivot.
				if (Physics.Raycast(pos, -2.0f * mTransform.up, out rayCastHit, 3.0f, groundLayersMask))
					avgNormal += rayCastHit.normal;
			}

			// Average the normals
			avgNormal = (oldUp + avgNormal).normalized;
			// oldUp was added into the sum, so with no hits avgNormal equals oldUp and nothing
			// rotates.
			Vector3 newUp = (oldUp + (avgNormal * fracComplete)).normalized;
			float angle = Vector3.Angle(oldUp, newUp);

			// Transform based on the new and old up vectors
			if (angle > 0.01f)
			{
				// Rotating by the angle between old and new up, about their cross product, tilts
				// the body without changing its heading; the 0.01° check avoids normalizing a
				// near-zero cross product.
				Vector3 axis = Vector3.Cross(oldUp, newUp).normalized;
				Quaternion rotation = Quaternion.AngleAxis(angle, axis);
				mTransform.rotation = rotation * mTransform.rotation;
			}
		}
	}
	
	public virtual void UpdateRotation () 
	{
		// Update facing direction
		if (levelManager.levelType == ELevelType.ePLANET)
		{
			// A squared length of 0.1 means the goal must be about 0.32 units away or more before
			// the body turns.
			if (desiredDirection.sqrMagnitude > 0.1f)
			{
				// Convert desired direction to world direction from default up and to rotation until aligned to gravity
				combinedFacingDirection = mTransform.rotation * desiredFacingDirection;
				combinedFacingDirection = MathFunctions.ProjectOntoPlane(combinedFacingDirection, mTransform.up);
				combinedFacingDirection = (alignCorrection * combinedFacingDirection);			

				// Slerp towards new target direction
				if (combinedFacingDirection.sqrMagnitude > 0.1f)
				{
					// The step of 380 × deltaTime (7.6 at a 0.02 s step) caps how far forward
					// moves toward the goal per call; projecting again keeps forward perpendicular
					// to up.
					Vector3 newForward = MathFunctions.ConstantSlerp(mTransform.forward, combinedFacingDirection, maxRotationSpeed * Time.deltaTime);
					newForward = MathFunctions.ProjectOntoPlane(newForward, mTransform.up);
					mTransform.rotation = Quaternion.LookRotation(newForward, mTransform.up);
				}
			}
		}
		else
		{			
			if (desiredDirection != Vector3.zero)
			{
				// Off planets LookRotation uses world up, so the body only turns around the
				// vertical axis.
				Vector3 combinedDesiredDirection = MathFunctions.ConstantSlerp(mTransform.forward, 
																   desiredDirection, 
																   maxRotationSpeed * Time.deltaTime);
				
				// Set the look at to the new desired direction
				mTransform.rotation = Quaternion.LookRotation(combinedDesiredDirection);
			}
		}
	}
	
	public virtual void UpdateSpeed () 
	{
		// Calculate speed, mecanim will smoothly transition there
		if (aiController.currentState == EAIState.eSTATE_CHASE)
		{
			desiredSpeed = chaseSpeed;
		}
		else if (aiController.currentState == EAIState.eSTATE_ESCAPE)
		{
			desiredSpeed = escapeSpeed;
		}
		else if (aiController.currentState == EAIState.eSTATE_FOLLOW_WPT || aiController.currentState == EAIState.eSTATE_CHOOSE_WPT)
		{
			desiredSpeed = patrolSpeed;
		}
		else
		{
			desiredSpeed = 0;
		}
		
		// The lerp factor is 1 × deltaTime: going from 0 toward a chase speed of 1, the first 0.02
		// s step gives 0.02, so speed builds gradually.
		moveSpeed = Mathf.Lerp(moveSpeed, desiredSpeed, smoothSpeed * Time.deltaTime);
		// After ForceStopMovement, -0.1 lerps toward 0 to -0.098 and is then clamped to -0.01;
		// anything above 1 is capped at 1.
		moveSpeed = Mathf.Clamp(moveSpeed, -0.01f, 1.0f);
		mAnimator.SetFloat("Speed", moveSpeed);
	
		// Handling for generic characters
		if (animationType == EAnimationType.eGENERIC)
		{
			if (levelManager.levelType == ELevelType.ePLANET)
			{
				// On planets the body moves along the last computed facing direction; at moveSpeed
				// 1 this is 4 units per second with the default multiplier.
				mRigidbody.velocity = combinedFacingDirection.normalized * moveSpeed * genericCharactersSpeed;
			}
			else
			{
				mRigidbody.velocity = mTransform.forward * moveSpeed * genericCharactersSpeed;
			}
		}
	}
	
	public virtual void FixedUpdate () 
	{
		if (aiController.currentState != EAIState.eSTATE_AUTO3D_OBJECTIVE && aiController.currentState != EAIState.eSTATE_AUTO3D_OBJECTIVE_HIT)
		{	
			UpdateDesiredDirection();
			
			if (levelManager.levelType == ELevelType.ePLANET)
			{
				AdjustToGravity();
				// Scaling by mass makes the pull an acceleration of twice gravity.y along up; a
				// negative gravity.y presses the body toward the surface.
				mRigidbody.AddForce(mTransform.up * Physics.gravity.y * 2.0f * mRigidbody.mass);
			}
	
			UpdateRotation();
			UpdateSpeed();
			
			// Clears Hit once its state is fully entered, so setting the bool once plays the hit
			// state once.
			if (mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == AIStates.ANIM_HIT_STATE && !mAnimator.IsInTransition(0) && mAnimator.GetBool("Hit"))
			{
				// Allow for single input off of a hit
				mAnimator.SetBool("Hit", false);
			}
		}
	}
	
	public virtual void ForceStopMovement () 
	{
		// The animator is fed the stop value of -0.1 at once; the next lerp starts from it.
		desiredSpeed = -0.1f;
		moveSpeed = desiredSpeed;
		mAnimator.SetFloat("Speed", moveSpeed);
		// A zero direction stops the non-planet branch of UpdateRotation from turning until a new
		// direction is derived.
		desiredDirection = Vector3.zero;
	}

	public virtual void ForceRunMovement ()
	{
		desiredSpeed = 1.0f;
		// Full speed is applied without easing; the next UpdateSpeed still eases it toward the
		// speed for the current state.
		moveSpeed = desiredSpeed;
		mAnimator.SetFloat("Speed", moveSpeed);
	}

	public virtual void ImmediateLookAt (Vector3 position)
	{
		// On planet levels the body snaps to face the point; elsewhere only desiredDirection
		// changes, and UpdateRotation turns toward it later unless UpdateDesiredDirection replaces
		// it for the current state.
		desiredDirection = position - mTransform.position;
		// Update facing direction
		if (levelManager.levelType == ELevelType.ePLANET)
		{
			// These are locals, so the desiredFacingDirection and combinedFacingDirection fields
			// used by later steps keep their values.
			Vector3 desiredFacingDirection = mTransform.InverseTransformDirection(desiredDirection);
			desiredFacingDirection.y = 0;
			Vector3 combinedFacingDirection = mTransform.rotation * desiredFacingDirection;
			combinedFacingDirection = MathFunctions.ProjectOntoPlane(combinedFacingDirection, mTransform.up);
			combinedFacingDirection = (alignCorrection * combinedFacingDirection);			

			if (combinedFacingDirection.sqrMagnitude > 0.1f)
			{
				Vector3 newForward = MathFunctions.ProjectOntoPlane(combinedFacingDirection, mTransform.up);
				mTransform.rotation = Quaternion.LookRotation(newForward, mTransform.up);
			}
		}
	}

	public virtual void LookAt (Vector3 position)
	{
		desiredDirection = position - mTransform.position;
	}
}
