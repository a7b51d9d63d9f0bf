using UnityEngine;
using System.Collections;

[System.Serializable] 
public class CharacterMotorMecanim : MonoBehaviour
{
	//--------------------------------------------
	// Class members
	//--------------------------------------------
	
	public EMotorState	currentState = EMotorState.eINPUT_DRIVEN;
	private float		desiredSpeed;
	private float		smoothSpeed = 10.0f;
	private float		moveSpeed;
	private float		rotationSpeed;
	private float		maxRotationSpeedOnInputDriven = 1000.0f;
	private float		maxRotationSpeedOnAutoDriven  = 1000000.0f;
	
	// Auto driven fields
	private Vector3	targetPosition;
	private float	minSqrDistToReachPosition = 1.2f * 1.2f;
	
	// Direction fields
	private Vector3 desiredDirection			= Vector3.zero;
	private Vector3 moveDirection				= Vector3.zero;
	private Vector3 pushingDirection			= Vector3.zero;
	private Vector3 desiredFacingDirection		= Vector3.zero;
	
	// Align corrections
	private Quaternion alignCorrection;
	
	// Jumping fields
	private JumpTrigger currentJumpSpot;
	private float		jumpMoveSpeed = 0.7f;
	private float		maxJumpAngle = 20.0f;
	private float		maxCosJumpAngle;
	private bool		didJump = false;
	private MatchTarget jumpMatchTarget = null;
	
	// Falling fields
	private float		fallDistance = 0.0f;
	private float		fellDistance = 0.0f;
	public float		hardLandingDistance = 3.2f;
	private bool		longFall = false;
	private bool		hitWallOnFall = false;
	
	// Pushing box fields
	private PushableBoxController targetPushableBoxController = null;
	private PushableBoxController currentPushableBoxController = null;
	
	// Carousel parenting field
	private CarouselPlatform activeCarousel = null;
	private Transform originalParent = null;
	
	// Touch processing fields
	private Vector2 touchPosition = Vector2.zero;
	private Vector2 playerScreenPosition = Vector2.zero;
	private Vector2 playerToTouchPositionDirection = Vector2.zero;
	
	// Dead zone and run threshold fields
	private float deadZoneThresholdDistance = 45.0f;
	private float runThresholdDistance = 120.0f;
	
	// Aux state
	private AnimatorStateInfo currentAnimatorState;
	
	// Aux mask
	private LayerMask groundLayersMask;
	
	// Aux ray
	private Ray ray;
	private RaycastHit rayCastHit;
	
	// Aux variable for iTween calls
	private Hashtable iTweenHashtable;
	
	// Autom fields
	private PlayerController playerController;
	private Transform mTransform;
	private Rigidbody mRigidbody;
	private Animator mAnimator;
	private ComboController playerComboController;
	private PlayerAudioClips playerAudioClips;
	private CinematicPlayerController cinematicPlayerController;
	private GameManager gameManager;
	private InputManager inputManager;
	private LevelManager levelManager;
	
	//--------------------------------------------
	// Lifecycle methods
	//--------------------------------------------
	
	// Initialize
	public virtual void Awake()
	{
		playerController = GameUtils.playerController;
		mTransform = transform;
		mRigidbody = rigidbody;
		mAnimator = (Animator) gameObject.GetComponent(typeof(Animator));
		playerComboController = (ComboController) gameObject.GetComponent(typeof(ComboController));
		playerAudioClips = (PlayerAudioClips) gameObject.GetComponent(typeof(PlayerAudioClips));
		cinematicPlayerController = (CinematicPlayerController) gameObject.GetComponent(typeof(CinematicPlayerController));
		gameManager = GameManager.GetInstance();
		inputManager = InputManager.GetInstance();
		levelManager = LevelManager.GetInstance();
		
		// This parent is the restore point for leaving platforms and for Restart.
		originalParent = mTransform.parent;
		
		// The cosine is cached so jump entry only needs a dot product against it. 20 degrees gives
		// about 0.94.
		maxCosJumpAngle = Mathf.Cos(maxJumpAngle * Mathf.Deg2Rad);
		
		Restart();
	}
	
	// Restart
	public virtual void Restart()
	{
		mTransform.parent = originalParent;
		if(levelManager.levelType == ELevelType.ePLANET)
		{
			// Planets apply their own gravity toward the local down in FixedUpdate, so Unity
			// gravity is switched off.
			mRigidbody.useGravity = false;
			alignCorrection = new Quaternion();
			alignCorrection.SetLookRotation(Vector3.forward, Vector3.up);
			alignCorrection = Quaternion.Inverse(alignCorrection);
			groundLayersMask = (LayerMask) LayerNames.GetLayerMask(LayerNames.Planet);
		}
		else
		{
			// Dungeon levels reset the facing to the spawn point. Planet levels keep the current
			// rotation.
			mTransform.rotation = playerController.spawnLocation.transform.rotation;
			groundLayersMask = (LayerMask) LayerNames.GetLayerMask(LayerNames.Dungeon);
		}
	}
	
	//--------------------------------------------
	// Class methods
	//--------------------------------------------
	
	// Update the direction based on device input
	public virtual void UpdateDesiredDirection()
	{
		// Player is playing
		if(gameManager.currentGameState == EGameState.eSTATE_PLAYING)
		{
			// If there is at least one touch and it's not over a GUI component
			if(inputManager.IsFingerDown() && !levelManager.isPressingGUI && currentAnimatorState.nameHash != PlayerStates.ANIM_THROW_OBJECT_STATE && currentAnimatorState.nameHash != PlayerStates.ANIM_HIT_STATE && currentAnimatorState.nameHash != PlayerStates.ANIM_HIT_ON_JUMP_STATE && currentAnimatorState.nameHash != PlayerStates.ANIM_DYING_STATE && currentAnimatorState.nameHash != PlayerStates.ANIM_GROUND_DYING_STATE)
			{
				// Get touch position
				touchPosition = (Vector2) inputManager.touchPosition;
				
				// Get player position in screen coordinates and compute the direction
				playerScreenPosition = (Vector2) GameUtils.mainCamera.WorldToScreenPoint(mTransform.position);
				// This is in pixels, so the 45 px dead zone and 120 px run threshold depend on
				// screen resolution.
				playerToTouchPositionDirection = touchPosition - playerScreenPosition;
				
				// If we are on a planet, the z axis will be mapped to the y axis, the other case they are merged in the z axis
				if(levelManager.levelType == ELevelType.ePLANET)
					desiredDirection = new Vector3(playerToTouchPositionDirection.x, playerToTouchPositionDirection.y, 0);
				else
					desiredDirection = new Vector3(playerToTouchPositionDirection.x, 0, playerToTouchPositionDirection.y);
				
				// While a finger drags, speed follows slowly (1/s). Releasing or staying in the
				// dead zone uses 10/s so the stop is quick.
				smoothSpeed = 1.0f;
				
				// Dead zone checking
				if(desiredDirection.sqrMagnitude < deadZoneThresholdDistance * deadZoneThresholdDistance)
				{
					desiredDirection = Vector3.zero;
					smoothSpeed = 10.0f;
				}
			}
			// We don't have touches, so stop the player smoothly
			else if(!inputManager.IsFingerDown())
			{
				desiredDirection = Vector3.zero;
				smoothSpeed = 10.0f;
			}
			
			// Use the pushing direction if we are pushing a box
			if(currentAnimatorState.nameHash == PlayerStates.ANIM_START_PUSH_STATE || currentAnimatorState.nameHash == PlayerStates.ANIM_PUSH_STATE)
				moveDirection = pushingDirection;
			else
				moveDirection = desiredDirection;
		}
	}
	
	// Update the direction based on the target position
	public virtual void UpdateDirectionToTarget()
	{
		// Aux vectors
		Vector3 targetPositionOnScreen  = GameUtils.mainCamera.WorldToScreenPoint(targetPosition);
		Vector3 playerPositionOnScreen  = GameUtils.mainCamera.WorldToScreenPoint(mTransform.position);
		Vector3 playerToTargetDirection = targetPositionOnScreen - playerPositionOnScreen;
		
		// If we are on a planet, the z axis will be mapped to the y axis, the other case they are merged in the z axis
		if(levelManager.levelType == ELevelType.ePLANET)
			desiredDirection = new Vector3(playerToTargetDirection.x, playerToTargetDirection.y, 0);
		else
			desiredDirection = new Vector3(playerToTargetDirection.x, 0, playerToTargetDirection.y);
		
		moveDirection = desiredDirection;
		
		// Check if we are already on target to stop movement and to update player state
		if(playerController.currentState != EPlayerState.eSTATE_HIT && playerController.currentState != EPlayerState.eSTATE_DYING && playerController.currentState != EPlayerState.eSTATE_CORPSE)
		{
			// This is measured in world units, squared. The default 1.44 means within 1.2 units.
			// Cinematic mode calls the cinematic controller instead of the player controller.
			if((targetPosition - mTransform.position).sqrMagnitude <= minSqrDistToReachPosition)
			{
				desiredSpeed = 0.0f;
				
				if(gameManager.currentGameState == EGameState.eSTATE_PLAYING)
					playerController.OnReachedPosition();
				else
					cinematicPlayerController.OnReachedPosition();
			}
		}
		// Player is dead, so no need for movement
		else
		{
			desiredSpeed = 0.0f;
			moveSpeed    = 0.0f;
		}
		
		// Check if the player is stuck in it's current animator state
		if(gameManager.currentGameState == EGameState.eSTATE_PLAYING)
		{
			// && binds tighter than ||, so this reads: (running to a target in locomotion) or
			// (locomotion state but idle animation). Either one at near-zero velocity (squared
			// speed 0.5 or less) is treated as stuck and returns control to input.
			if((playerController.currentState == EPlayerState.eSTATE_RUN_TO_TARGET || playerController.currentState == EPlayerState.eSTATE_RUN_TO_DASH_ATTACK) && currentAnimatorState.nameHash == PlayerStates.ANIM_LOCOMOTION_STATE || playerController.currentState == EPlayerState.eSTATE_LOCOMOTION && currentAnimatorState.nameHash == PlayerStates.ANIM_IDLE_STATE)
			{
				if(mRigidbody.velocity.sqrMagnitude <= 0.5f)
					CancelGoToPosition();
			}
		}
	}
	
	// Update movement direction
	public virtual void UpdateMovementDirection()
	{
		// Update the movement direction to account gameplay camera
		Vector3 localMovementDirection = new Vector3();
		// The screen-space direction is treated as camera-local, converted to world space by the
		// camera, then to player-local space. y is removed so the facing stays on the surface
		// plane.
		localMovementDirection = mTransform.InverseTransformDirection(GameUtils.cameraController.transform.TransformDirection(moveDirection));
		localMovementDirection.y = 0;
		
		// Set the normalized direction
		desiredFacingDirection = localMovementDirection;
	}
	
	// Update player state speed
	public virtual void UpdateSpeed()
	{
		// Check if the player can move
		if(playerController.CanMove())
		{
			// Standard speed update if we can move
			desiredSpeed = (desiredDirection.magnitude - deadZoneThresholdDistance) / (runThresholdDistance - deadZoneThresholdDistance);
			moveSpeed = Mathf.Lerp(moveSpeed, desiredSpeed, smoothSpeed * Time.deltaTime);
			// The lower clamp is -0.01 instead of 0 so the animator Speed parameter can sit just
			// below zero, which any Speed condition in the animator can use to tell stopped from
			// slow walking.
			moveSpeed = Mathf.Clamp(moveSpeed, -0.01f, 1.0f);
			mAnimator.SetFloat("Speed", moveSpeed);
		}
		// If the player can't move, interpolate the speed smoothly to 0
		else
		{
			// Lerping toward -1 while clamping at -0.01 drives Speed quickly to the bottom of the
			// range instead of only approaching zero.
			moveSpeed = Mathf.Lerp(moveSpeed, -1.0f, smoothSpeed * Time.deltaTime);
			moveSpeed = Mathf.Clamp(moveSpeed, -0.01f, 1.0f);
			mAnimator.SetFloat("Speed", moveSpeed);
		}
	}
	
	// Update speed with auto driven
	public virtual void UpdateAutoSpeed()
	{
		moveSpeed = Mathf.Lerp(moveSpeed, desiredSpeed, 10.0f * Time.deltaTime);
		moveSpeed = Mathf.Clamp(moveSpeed, -0.01f, 1.0f);
		mAnimator.SetFloat("Speed", moveSpeed);
	}
	
	// Adjust to gravity
	public virtual void AdjustToGravity()
	{
		// Skip the gravity adjustment every tenth frame
		if(Time.frameCount % 10 != 0)
		{
			// Get the normal defined on the other state
			Vector3 normal = mTransform.up;
			
			// Get the adjust percentage
			float percentage = Mathf.Clamp01(Time.deltaTime * 5.0f);
			
			// Compute the new normal and the world up rotation
			RaycastHit hit = new RaycastHit();
			Vector3 sampledNormal = Vector3.zero;
			
			for(int i = 0; i < 8; i++)
			{
				// Eight rays start one unit above the player on a 0.5 unit circle around its up
				// axis, one every 45 degrees (360 * 0.125), so the averaged normal smooths over
				// small bumps.
				Vector3 raycastPosition = mTransform.position + mTransform.up + Quaternion.AngleAxis(360 * i * 0.125f, mTransform.up) * (mTransform.right * 0.5f);

				// The ray length is 3 units from one unit above the feet, so ground up to about 2
				// units below the player is sampled. Misses add nothing, and if all eight miss the
				// normal stays at the current up.
				if(Physics.Raycast(raycastPosition, -2.0f * mTransform.up, out hit, 3.0f, groundLayersMask))
				{
					sampledNormal += hit.normal;
				}
			}
			
			// The current up is added so the result can never be a zero vector, even when all
			// eight rays miss.
			sampledNormal = (normal + sampledNormal).normalized;
			
			// Compute the final normal
			Vector3 newNormal = (normal + sampledNormal * percentage).normalized;
			
			// Build the rotation from current normal to new normal
			float orientationAngle = Vector3.Angle(normal, newNormal);

			// If we are rotating
			if(orientationAngle > 0.01f)
			{
				Vector3 orientationAxis = Vector3.Cross(normal, newNormal).normalized;
				Quaternion orientationQuaternion = Quaternion.AngleAxis(orientationAngle, orientationAxis);

				// Apply rotation to the new reference system
				mTransform.rotation = orientationQuaternion * mTransform.rotation;
			}
		}
	}
	
	// Update orientation
	public virtual void UpdateRotation()
	{
		// Get the current forward adjusted to the action
		Vector3 currentForward = new Vector3();
		Vector3 localDesiredDirection = new Vector3();
		
		// Check the desired orientation depending on the current animator state
		if(currentAnimatorState.nameHash == PlayerStates.ANIM_HIT_STATE || currentAnimatorState.nameHash == PlayerStates.ANIM_HIT_ON_JUMP_STATE)
			rotationSpeed = maxRotationSpeedOnAutoDriven;
		else
			rotationSpeed = maxRotationSpeedOnInputDriven;
		
		if(levelManager.levelType == ELevelType.ePLANET)
		{
			// Update with desired direction if it's not zero
			if(desiredDirection.sqrMagnitude > 0.1f)
			{
				// Update the orientation
				localDesiredDirection	 = mTransform.rotation * desiredFacingDirection;
				localDesiredDirection	 = MathFunctions.ProjectOntoPlane(localDesiredDirection, mTransform.up);
				// alignCorrection is the inverse of the identity look rotation, so it has no
				// effect with the current setup, but it is kept as the hook for a forward/up basis
				// correction.
				localDesiredDirection	 = alignCorrection * localDesiredDirection;
				
				// If we don't have a rotation, we restore the forward direction
				if(localDesiredDirection.sqrMagnitude > 0.1f)
				{
					// ConstantSlerp turns by at most rotationSpeed * deltaTime degrees per step.
					// During hit states the 1000000 cap turns the player instantly.
					currentForward	 = MathFunctions.ConstantSlerp(mTransform.forward, localDesiredDirection, rotationSpeed * Time.deltaTime);
					currentForward	 = MathFunctions.ProjectOntoPlane(currentForward, mTransform.up);
					mTransform.rotation	 = Quaternion.LookRotation(currentForward, mTransform.up);
				}
			}
		}
		else
		{
			if(moveDirection != Vector3.zero)
			{
				// Dungeon rotation assumes a flat world with a world up. Moving in a straight line
				// keeps LookRotation valid only while moveDirection is non-zero.
				currentForward = MathFunctions.ConstantSlerp(mTransform.forward, moveDirection, rotationSpeed * Time.deltaTime);
		        mTransform.rotation = Quaternion.LookRotation(currentForward);
			}
		}
	}
	
	// Fixed update
	public virtual void FixedUpdate()
	{
		// Get current animator state
		currentAnimatorState = mAnimator.GetCurrentAnimatorStateInfo(0);
		
		// Jumps, falls and combo hit frames stop all steering, speed, planet alignment and
		// rotation, so root motion and match targets move the body alone.
		if(playerController.currentState != EPlayerState.eSTATE_JUMP && playerController.currentState != EPlayerState.eSTATE_FALL && !playerComboController.isInHitFrame)
		{
			switch(currentState)
			{
				case EMotorState.eINPUT_DRIVEN:
					UpdateDesiredDirection();
					UpdateSpeed();
				break;
				
				case EMotorState.eAUTO_DRIVEN:
					UpdateDirectionToTarget();
					UpdateAutoSpeed();
				break;
			}
			
			if(levelManager.levelType == ELevelType.ePLANET)
			{
				UpdateMovementDirection();
				AdjustToGravity();
				// With gravity disabled on planets, this force pulls along the player's local
				// down. Physics.gravity.y is negative, so up times it points toward the surface,
				// and the mass factor gives a mass-independent acceleration.
				mRigidbody.AddForce(mTransform.up * Physics.gravity.y * mRigidbody.mass);
			}
			
			UpdateRotation();
			
			if(currentPushableBoxController)
				UpdatePushingBox();
		}
		else if(playerController.currentState == EPlayerState.eSTATE_JUMP)
		{
			UpdateJump();
		}
		else if(playerController.currentState == EPlayerState.eSTATE_FALL)
		{
			UpdateFall();
		}
		
		// Clear hit animation
		if(currentAnimatorState.nameHash == PlayerStates.ANIM_HIT_STATE && !mAnimator.IsInTransition(0))
		{
			if(mAnimator.GetBool("Hit"))
				mAnimator.SetBool("Hit", false);
		}
		
		// Clear hit on jump animation
		if(currentAnimatorState.nameHash == PlayerStates.ANIM_HIT_ON_JUMP_STATE && !mAnimator.IsInTransition(0))
		{
			if(mAnimator.GetBool("ExplosionHit"))
				mAnimator.SetBool("ExplosionHit", false);
		}
		
		// Restore trap collisions when leaving the hit animation
		if(mAnimator.IsInTransition(0))
		{
			if(currentAnimatorState.nameHash == PlayerStates.ANIM_HIT_STATE || currentAnimatorState.nameHash == PlayerStates.ANIM_HIT_ON_JUMP_STATE)
				Physics.IgnoreLayerCollision(LayerNames.Player, LayerNames.CollisionTraps, false);
		}
	}
	
	// Begin jump action
	public virtual void BeginJump()
	{
		// Disable trigger
		currentJumpSpot.mCollider.isTrigger = true;
		mAnimator.SetBool("ShouldJump", true);
		
		// Play jump voice
		playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness, 1.0f + playerAudioClips.pitchRandomness);
		AudioController.Play(playerController.voiceAudioSource, playerController.playerAudioClips.jumpVoice);
		
		// Play jump SFX
		AudioController.Play(playerController.sfxAudioSource, playerController.playerAudioClips.jumpSFX);

		// Get current match target
		jumpMatchTarget = currentJumpSpot.jumpMatchTarget;

		// If there is a match target, the player is too far away from target, so don't use it
		if((jumpMatchTarget != null) && !MathFunctions.WithinDistanceXZ(mTransform.position, jumpMatchTarget.position, 4.0f))
			jumpMatchTarget = null;

		if(jumpMatchTarget != null)
			playerController.currentState = EPlayerState.eSTATE_JUMP;
		else
			playerController.currentState = EPlayerState.eSTATE_FALL;

		// Rotate to the correct direction if the jump is directional
		if(currentJumpSpot.isDirectional)
			mTransform.rotation = Quaternion.LookRotation(currentJumpSpot.GetJumpDirection());
	}
	
	// Update jump action
	public virtual void UpdateJump()
	{
        // If we reach the jump state and we are not transitioning, match the player to the platform location
        if(currentAnimatorState.nameHash == PlayerStates.ANIM_JUMP_STATE && !mAnimator.IsInTransition(0))
		{
			if(jumpMatchTarget != null)
				mAnimator.MatchTarget(jumpMatchTarget.position, jumpMatchTarget.rotation, AvatarTarget.LeftFoot, jumpMatchTarget.weightMask, 0.1f, 0.65f);
			
			mAnimator.SetBool("ShouldJump", false);
			// didJump keeps EndJump from running on the locomotion state the player was in before
			// the jump animation started.
			didJump = true;
		}
		// If we are transitioning out of jump state, reset the motor to input based control
		else if(currentAnimatorState.nameHash == PlayerStates.ANIM_JUMP_STATE && mAnimator.IsInTransition(0))
		{
			ForceStopMovement();
			
			// Play end jump voice
			playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness, 1.0f + playerAudioClips.pitchRandomness);
			AudioController.PlayIfNotPlaying(playerController.voiceAudioSource, playerController.playerAudioClips.endJumpVoice);
			
			// Play end jump SFX
			AudioController.PlayIfNotPlaying(playerController.sfxAudioSource, playerController.playerAudioClips.endJumpSFX);
		}
		// If we are in locomotion state and we are transitioning from jump state, force end jump
		else if(currentAnimatorState.nameHash == PlayerStates.ANIM_LOCOMOTION_STATE && didJump)
		{
			EndJump();
		}
	}
	
	// End jump action
	public virtual void EndJump()
	{
		// Stop the match target
		if(jumpMatchTarget != null)
		{
			mAnimator.InterruptMatchTarget(false);
			jumpMatchTarget = null;
		}
		
		ForceStopMovement();
		playerController.currentState = EPlayerState.eSTATE_LOCOMOTION;
		didJump = false;
		currentJumpSpot = null;
		mAnimator.SetBool("ShouldJump", false);
	}
	
	// Update falling action
	public virtual void UpdateFall()
	{
		// If we reach the fall state and we are not transitioning, perform the fall
		if(currentAnimatorState.nameHash == PlayerStates.ANIM_ROLL_STATE || currentAnimatorState.nameHash == PlayerStates.ANIM_HARD_LAND_STATE || currentAnimatorState.nameHash == PlayerStates.ANIM_MORTAL_LAND_STATE)
		{
			EndLand();
		}
		// If we are falling from jump animation, launch the fall
		else if(currentAnimatorState.nameHash == PlayerStates.ANIM_JUMP_STATE && currentAnimatorState.normalizedTime >= 0.2f && !mAnimator.GetBool("Fall"))
		{
			ray = new Ray(mTransform.position + mTransform.up, -mTransform.up);

			if(Physics.Raycast(ray, out rayCastHit, GameConstants.MAX_RAY_DIST2, groundLayersMask))
			{
				BeginFall(rayCastHit.distance);
			}
			else
			{
				// With no ground hit, 1 is used as the distance, so UpdateFellDistance measures
				// from that guess.
				BeginFall(1.0f);
			}
		}
		// If the player is already falling, check if we are close to the ground, so end fall and do land
		else if(currentAnimatorState.nameHash == PlayerStates.ANIM_FALL_STATE && Time.frameCount % 10 != 0)
		{
			ray = new Ray(mTransform.position + mTransform.up, -mTransform.up);

			if(Physics.Raycast(ray, out rayCastHit, GameConstants.MAX_RAY_DIST2, groundLayersMask))
			{
				if(currentAnimatorState.nameHash == PlayerStates.ANIM_FALL_STATE)
					UpdateFellDistance(rayCastHit.distance);
				
				// The landing starts within 1.4 units of ground. The Roll/HardLanding checks make
				// BeginLand fire only once per fall.
				if(rayCastHit.distance < 1.4f && currentAnimatorState.nameHash == PlayerStates.ANIM_FALL_STATE && !mAnimator.GetBool("Roll") && !mAnimator.GetBool("HardLanding"))
				{
					EndFall();
					BeginLand();
				}
			}
			else
			{
				UpdateFellDistance(1.0f);
			}
		}
	}
	
	// Launch the fall action with distance to ground
	public virtual void BeginFall(float distance)
	{
		// Clear the jump action
		didJump = false;
		currentJumpSpot = null;
		mAnimator.SetBool("ShouldJump", false);
		mAnimator.SetBool("Fall", true);
		fallDistance = distance;
	}
	
	// Launch the fall action without distance to ground
	public virtual void BeginFall()
	{
		// Clear the jump action
		didJump = false;
		currentJumpSpot = null;
		mAnimator.SetBool("ShouldJump", false);
		mAnimator.SetBool("Fall", true);
	}
	
	// Update the distance fell
	public virtual void UpdateFellDistance(float currentDistance)
	{
		// Check the fall direction
		if(!hitWallOnFall)
		{
			RaycastHit hit = new RaycastHit();

			// Once forward is blocked within 0.6 units, the forward push stops for the rest of the
			// fall. EndLand clears the flag.
			if(mRigidbody.SweepTest(mTransform.forward, out hit, 0.6f))
				hitWallOnFall = true;
			
			// Add force to correct the aprupt fall
			if(!hitWallOnFall)
				mRigidbody.AddForce(mTransform.forward * 120.0f);
		}
		
		// Update the distance fell
		this.fellDistance = fallDistance - currentDistance;
		
		// Check hard landing
		if(!longFall && this.fellDistance > hardLandingDistance)
			longFall = true;
	}

	// End fall action
	public virtual void EndFall()
	{
		mAnimator.SetBool("Fall", false);
	}
	
	// Begin land action
	public virtual void BeginLand()
	{
		// Check if it's a hard landing
		if(longFall)
		{
			// Hit the player
			playerController.OnFallHit();
			// A hard landing damages the player through OnFallHit, and the roll sounds are
			// skipped.
			mAnimator.SetBool("HardLanding", true);
			longFall = false;
		}
		// Normal land
		else
		{
			// Play roll voice
			playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness, 1.0f + playerAudioClips.pitchRandomness);
			AudioController.Play(playerController.voiceAudioSource, playerController.playerAudioClips.rollVoice);
			
			// Play roll SFX
			AudioController.Play(playerController.sfxAudioSource, playerController.playerAudioClips.rollSFX);
			
			mAnimator.SetBool("Roll", true);
		}
	}
	
	// End land action
	public virtual void EndLand()
	{
		hitWallOnFall = false;
		mAnimator.SetBool("Roll", false);
		mAnimator.SetBool("HardLanding", false);
		ForceStopMovement();
		// The landing does not overwrite a death that happened during the fall or the impact.
		if(playerController.currentState != EPlayerState.eSTATE_DYING && playerController.currentState != EPlayerState.eSTATE_CORPSE)
			playerController.currentState = EPlayerState.eSTATE_LOCOMOTION;
		longFall = false;
	}
	
	// Begin pushing box
	public virtual void BeginPushingBox(GameObject pushableBox)
	{
		// Check for a near position to start pushing
		BoxCollider tmpBoxCollider = (BoxCollider) pushableBox.GetComponent(typeof(BoxCollider));
		PushableBoxContactPoint tmpCloserBoxContactPoint = null;
		Vector3 tmpPushTargetDir;
		Vector3 tmpMatchPosition;
		
		// Boxes more than 0.2 units above or below the player are ignored. The same limit ends a
		// push in UpdatePushingBox.
		if(Mathf.Abs(pushableBox.transform.position.y - mTransform.position.y) < 0.2f && currentPushableBoxController == null)
		{
			// Get the pushable box controller and the closest point
			targetPushableBoxController = (PushableBoxController) pushableBox.GetComponent(typeof(PushableBoxController));
			tmpCloserBoxContactPoint = targetPushableBoxController.GetCloserContactPoint(mTransform.position);

			// Check position distance
			tmpPushTargetDir = tmpCloserBoxContactPoint.mTransform.position - mTransform.position;
			tmpPushTargetDir.y = 0;
			
			// The closest contact point has to be within about 0.32 units horizontally, 0.1
			// squared.
			if(tmpPushTargetDir.sqrMagnitude < 0.1f)
			{
				// Check orientation
				Vector2 tmpPlayerDir = new Vector2();
				Vector2 tmpContactNormalDir = new Vector2();
				float tmpOrientationDot = 0.0f;
				
				tmpPlayerDir = new Vector2(desiredDirection.x, desiredDirection.z);
				tmpContactNormalDir = new Vector2(tmpCloserBoxContactPoint.contactNormal.x, tmpCloserBoxContactPoint.contactNormal.z);
				tmpOrientationDot = Vector2.Dot(tmpPlayerDir.normalized, tmpContactNormalDir);
				
				// 2.618 rad is 150 degrees (cos about -0.87). The player has to push almost
				// straight into the contact face, against its outward normal.
				if(tmpOrientationDot < Mathf.Cos(2.6179938f))
				{
					// Set the pushing direction
					pushingDirection = -tmpCloserBoxContactPoint.contactNormal;
					pushingDirection.y = 0;

					// Match to start position of the box
					tmpMatchPosition = tmpCloserBoxContactPoint.mTransform.position;
					tmpMatchPosition.y = mTransform.position.y;
					// This tween snaps the player onto the contact point over 0.3 s through
					// UpdatePushPosition. It is stopped by name when pushing ends, so the name
					// must stay in step.
					iTweenHashtable = iTween.Hash("name", "MatchPushPosition", "from", mTransform.position, "to", tmpMatchPosition, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad, "onupdate", "UpdatePushPosition");
					iTween.ValueTo(gameObject, iTweenHashtable);
					
					// Set pushing when finish matching
					mAnimator.SetBool("Pushing", true);
					currentPushableBoxController = targetPushableBoxController;
					// The box becomes solid while pushed, and the stop paths set it back to a
					// trigger.
					tmpBoxCollider.isTrigger = false;
					
					// Play begin push voice
					playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness, 1.0f + playerAudioClips.pitchRandomness);
					AudioController.Play(playerController.voiceAudioSource, playerController.playerAudioClips.beginPush);
				}
			}
		}
	}
	
	// Update push position action
	public virtual void UpdatePushPosition(Vector3 matchPosition)
	{
		mTransform.position = matchPosition;
	}
	
	// Update push action
	public virtual void UpdatePushingBox()
	{
		// Update pushing box
		if(currentAnimatorState.nameHash == PlayerStates.ANIM_START_PUSH_STATE && mAnimator.IsInTransition(0))
		{
			currentPushableBoxController.BeginMoving(moveDirection);
		}
		// Check if we should stop pushing the box
		if(currentAnimatorState.nameHash == PlayerStates.ANIM_PUSH_STATE && !mAnimator.IsInTransition(0))
		{
			Vector2 tmpPlayerDir = new Vector2();
			Vector2 tmpPushingDir = new Vector2();
			float tmpOrientationDot = 0.0f;
			
			// Compute the orientation dot product
			tmpPlayerDir = new Vector2(desiredDirection.x, desiredDirection.z);
			tmpPushingDir = new Vector2(pushingDirection.x, pushingDirection.z);
			tmpOrientationDot = Vector2.Dot(tmpPlayerDir.normalized, tmpPushingDir);
			
			// 0.698 rad is 40 degrees. Moving the finger more than that off the push axis releases
			// the box.
			if(tmpOrientationDot < Mathf.Cos(0.6981317f))
				StopPushingBox();
			else if(Mathf.Abs(currentPushableBoxController.gameObject.transform.position.y - mTransform.position.y) >= 0.2f)
				StopPushingBox();
		}
	}
	
	// Stop pushing box
	public virtual void StopPushingBox()
	{
		if(currentPushableBoxController)
		{
			// Stop the pushing action
			currentPushableBoxController.StopMoving();
			currentPushableBoxController.boxCollider.isTrigger = true;
			mAnimator.SetBool("Pushing", false);
			iTween.StopByName(gameObject, "MatchPushPosition");
			currentPushableBoxController = null;
			
			// Stop begin push voice
			playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness, 1.0f + playerAudioClips.pitchRandomness);
			AudioController.Stop(playerController.voiceAudioSource, playerController.playerAudioClips.beginPush);
			
			ForceStopMovement();
		}
	}
	
	// Force stop motor movement
	public virtual void ForceStopMovement()
	{
		// Speed is set to +0.1 right away while desiredSpeed is left at -0.1, so the next
		// UpdateAutoSpeed or UpdateSpeed call lerps down from a small positive value toward
		// stopped.
		desiredSpeed = -0.1f;
		moveSpeed = -desiredSpeed;
		mAnimator.SetFloat("Speed", moveSpeed);
		desiredDirection = Vector3.zero;
		
		if(currentPushableBoxController)
		{
			currentPushableBoxController.StopMoving();
			currentPushableBoxController.boxCollider.isTrigger = true;
			mAnimator.SetBool("Pushing", false);
			iTween.StopByName(gameObject, "MatchPushPosition");
			currentPushableBoxController = null;
		}
	}

	// Cinematic stop player movement
	public virtual void CinematicStopMovement()
	{
		desiredSpeed = 0.0f;
		// The cinematic stop leaves Speed at 0.2 with a zero target, so auto-driven updates ease
		// it down over a few frames instead of snapping it.
		moveSpeed = 0.2f;
		mAnimator.SetFloat("Speed", moveSpeed);
		desiredDirection = Vector3.zero;
	}
	
	// Take a look to position
	public virtual void LookAt(Vector3 position)
	{
		// Update the target position
		currentState = EMotorState.eAUTO_DRIVEN;
		targetPosition = position;
		
		// Get position in screen coordinates
		Vector3 targetPositionOnScreen  = GameUtils.mainCamera.WorldToScreenPoint(targetPosition);
		Vector3 playerPositionOnScreen = GameUtils.mainCamera.WorldToScreenPoint(mTransform.position);
		
		// Get the scree desired direction
		Vector3 playerToTargetDirection = targetPositionOnScreen - playerPositionOnScreen;
		
		// If we are on a planet, the z axis will be mapped to the y axis, the other case they are merged in the z axis
		if(levelManager.levelType == ELevelType.ePLANET)
			desiredDirection = new Vector3(playerToTargetDirection.x, playerToTargetDirection.y, 0);
		else
			desiredDirection = new Vector3(playerToTargetDirection.x, 0, playerToTargetDirection.y);
		
		if(levelManager.levelType == ELevelType.ePLANET)
		{
			// Update orientation
			Vector3 localMovementDirection = new Vector3();
			Vector3 localDesiredDirection  = new Vector3();
			
			// This works the same as UpdateMovementDirection and UpdateRotation, but it snaps the
			// facing at once instead of turning over time.
			localMovementDirection = mTransform.InverseTransformDirection(GameUtils.cameraController.transform.TransformDirection(desiredDirection));
			localMovementDirection.y = 0;
			
			localDesiredDirection = mTransform.rotation * localMovementDirection;
			localDesiredDirection = MathFunctions.ProjectOntoPlane(localDesiredDirection, mTransform.up);
			localDesiredDirection = alignCorrection * localDesiredDirection;
			
			// If we don't have a rotation, we restore the forward direction
			if(localDesiredDirection.sqrMagnitude > 0.1f)
			{
				Vector3 finalDesiredDirection = MathFunctions.ProjectOntoPlane(localDesiredDirection, mTransform.up);
				mTransform.rotation = Quaternion.LookRotation(finalDesiredDirection, mTransform.up);
			}
		}
	}
	
	// Look at the target position immediatly (to avoid rotation delays before cinematics)
	public virtual void ImmediateLookAtDirection(Vector3 lookAtDirection)
	{
		// Update the directions
		desiredDirection = lookAtDirection;
		// The direction is given as screen-space like touch input. It is picked up by the next
		// rotation step.
		moveDirection = desiredDirection;
	}
	
	// Take a look and move to position
	public virtual void GoToPosition(Vector3 destinationPosition, float speed, float sqrDistToReachPosition)
	{
		currentState = EMotorState.eAUTO_DRIVEN;
		targetPosition = destinationPosition;
		desiredSpeed = speed;
		// This is a squared distance. Callers pass the radius squared.
		minSqrDistToReachPosition = sqrDistToReachPosition;
	}
	
	// Go to position with default reach position threshold (1.2f)
	public virtual void GoToPosition(Vector3 destinationPosition, float speed)
	{
		currentState = EMotorState.eAUTO_DRIVEN;
		targetPosition = destinationPosition;
		desiredSpeed = speed;
		minSqrDistToReachPosition = 1.2f * 1.2f;
	}
	
	// Cancel auto moving
	public virtual void CancelGoToPosition()
	{
		currentState = EMotorState.eINPUT_DRIVEN;
	}
	
	// Get the move speed
	public virtual float GetMoveSpeed()
	{
		return moveSpeed;
	}
	
	// On enter jump spot
	public virtual void OnJumpSpotEnter(JumpTrigger jumpTrigger)
	{
		// Check if we are facing forwards
		Vector3 jumpDirection = jumpTrigger.GetJumpDirection();
		
		Vector2 playerDir = new Vector2(desiredDirection.x, desiredDirection.z);
		Vector2 jumpDir = new Vector2(jumpDirection.x, jumpDirection.z);
		float orientationDot = Vector2.Dot(playerDir.normalized, jumpDir.normalized);
		
		// Check conditions to jump
		if(currentAnimatorState.nameHash == PlayerStates.ANIM_LOCOMOTION_STATE && !mAnimator.GetBool("BufferedComboAttack") && orientationDot > maxCosJumpAngle && mAnimator.GetFloat("Speed") > jumpMoveSpeed && currentJumpSpot == null)
		{
			currentJumpSpot = jumpTrigger;
			BeginJump();
		}
	}
	
	// On exit jump spot
	public virtual void OnJumpSpotExit(JumpTrigger jumpSpot)
	{
		jumpSpot.mCollider.isTrigger = false;
		currentJumpSpot = null;
	}
	
	// On collider enters
	public virtual void OnCollisionEnter(Collision collision)
	{
		// Get collider game object
		GameObject other = collision.gameObject;
		
		// Local aux
		ContactPoint contact;
		Vector3 normal;
		
		// If we are colliding with a jump spot, launch the callback
		if(other.CompareTag(GameTags.JumpSpot))
		{
			OnJumpSpotEnter((JumpTrigger) other.GetComponent(typeof(JumpTrigger)));
			
			// Check if we are going into a box, so stop pushing
			if(currentAnimatorState.nameHash == PlayerStates.ANIM_START_PUSH_STATE || currentAnimatorState.nameHash == PlayerStates.ANIM_PUSH_STATE)
				StopPushingBox();
		}
		// If we are colliding with a moving platform, we will be bounded to it to avoid instabilities
		else if(other.CompareTag(GameTags.MovingPlatform)   ||
			 	other.CompareTag(GameTags.RotatingPlatform) ||
				other.CompareTag(GameTags.CarouselPlatform))
		{
			foreach(ContactPoint c in collision.contacts)
			{
				contact = c;
				normal = contact.normal;
				// Normals are rounded to axes, so only roughly vertical contacts (within about 30
				// degrees of up) count as standing on top.
				normal = new Vector3(Mathf.Round(normal.x), Mathf.Round(normal.y), Mathf.Round(normal.z));

				// The player is parented to platforms it stands on so that it rides along with
				// them. Side contacts don't parent, except the y check for rotating platforms.
				if(normal == Vector3.up)
					mTransform.parent = other.transform;
				else if(normal.y == 1.0f && other.CompareTag(GameTags.RotatingPlatform))
					mTransform.parent = other.transform;
			}
		}
		// If we are colliding with a player objective, inform the player controller
		else if(other == playerController.interactiveTarget)
		{
			playerController.OnReachedPosition();
		}
		// If we are falling and colliding with an enemy, hit the enemy with a strong onhit
		else if(currentAnimatorState.nameHash == PlayerStates.ANIM_FALL_STATE && other.CompareTag(GameTags.Enemy))
		{
			EndFall();
			
			// Play roll voice
			playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness, 1.0f + playerAudioClips.pitchRandomness);
			AudioController.Play(playerController.voiceAudioSource, playerController.playerAudioClips.rollVoice);
			
			// Play roll SFX
			AudioController.Play(playerController.sfxAudioSource, playerController.playerAudioClips.rollSFX);
			
			mAnimator.SetBool("Roll", true);

			// SendMessageOptions.RequireReceiver logs an error if no OnHit receiver is found up
			// the hierarchy.
			other.SendMessageUpwards("OnHit", 100, SendMessageOptions.RequireReceiver);
		}
		// If we are jumping and colliding with an enemy, hit the enemy with a small onhit
		else if(currentAnimatorState.nameHash == PlayerStates.ANIM_JUMP_STATE && other.CompareTag(GameTags.Enemy))
		{
			other.SendMessageUpwards("OnHit", 1, SendMessageOptions.RequireReceiver);
		}
	}
	
	// On collider stay
	public virtual void OnCollisionStay(Collision collision)
	{
		// Get collider game object
		GameObject other = collision.gameObject;

		// Local aux
		ContactPoint contact;
		Vector3 normal;

		// If we are colliding with a jump spot, launch the callback
		if(other.CompareTag(GameTags.JumpSpot))
			OnJumpSpotEnter((JumpTrigger) other.GetComponent(typeof(JumpTrigger)));
		// If we are colliding with a rotating platform, we will be bounded to it to avoid instabilities
		else if(mTransform.parent != other.transform && other.CompareTag(GameTags.RotatingPlatform))
		{
			foreach(ContactPoint c in collision.contacts)
			{
				contact = c;
				normal = contact.normal;
				normal = new Vector3(Mathf.Round(normal.x), Mathf.Round(normal.y), Mathf.Round(normal.z));

				if(normal.y == 1.0f)
					mTransform.parent = other.transform;
			}
		}
		// If we are colliding with the moving platform, we will be bounded to it to avoid instabilities
		else if(other.CompareTag(GameTags.MovingPlatform) || other.CompareTag(GameTags.RotatingPlatform) || other.CompareTag(GameTags.CarouselPlatform))
		{
			if(mTransform.parent != other.transform)
			{
				foreach(ContactPoint c in collision.contacts)
				{
					contact = c;
					normal = contact.normal;
					normal = new Vector3(Mathf.Round(normal.x), Mathf.Round(normal.y), Mathf.Round(normal.z));

					if(normal == Vector3.up)
						mTransform.parent = other.transform;
					else if(normal.y == 1.0f && other.CompareTag(GameTags.RotatingPlatform))
						mTransform.parent = other.transform;
				}
			}
		}
	}
	
	// On collider exits
	public virtual void OnCollisionExit(Collision collision)
	{
		// Check undo parent bounding
		Collider other = collision.collider;
		
		if(other.CompareTag(GameTags.MovingPlatform) || other.CompareTag(GameTags.RotatingPlatform) || other.CompareTag(GameTags.CarouselPlatform))
			mTransform.parent = originalParent;
	}
	
	// On trigger enters
	public virtual void OnTriggerEnter(Collider other)
	{
		// Check if we are near a pushable object
		if(other.CompareTag(GameTags.PushableObject) && currentAnimatorState.nameHash != PlayerStates.ANIM_START_PUSH_STATE && currentAnimatorState.nameHash != PlayerStates.ANIM_PUSH_STATE)
			BeginPushingBox(other.gameObject);
	}
	
	// On trigger stays
	public virtual void OnTriggerStay(Collider other)
	{
		// Check if we are near a pushable object
		if(other.CompareTag(GameTags.PushableObject) && currentAnimatorState.nameHash != PlayerStates.ANIM_START_PUSH_STATE && currentAnimatorState.nameHash != PlayerStates.ANIM_PUSH_STATE)
			BeginPushingBox(other.gameObject);
	}
	
	// On trigger exits
	public virtual void OnTriggerExit(Collider other)
	{
		// Check if we are exiting a jump spot
		if(other.CompareTag(GameTags.JumpSpot))
			OnJumpSpotExit((JumpTrigger) other.GetComponent(typeof(JumpTrigger)));
	}
}
