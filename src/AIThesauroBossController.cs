/*
 * Runs a boss enemy as a state machine that Update steps once per frame, skipping all work while
 * the Animator speed is zero (see Suspend and ResumeSuspended). On the ground the boss turns
 * toward its target. It walks when the target is within 8 units in XZ, and otherwise taunts and
 * then runs. Behaviour 2 adds aiming and timed missile fire. Other objects drive the phase
 * changes: the barrier collision calls HitPlayer, explosions call OnExplosionHit, iTween
 * completion callbacks call EnableDefensiveBarrier and DeathExplosion, and the combat zone swaps
 * the target between the player and fakeTransform. Health starts at 4, and each explosion taken
 * without the barrier removes one point, destroying the left gun, then the right gun, then the
 * boss.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AIThesauroBossController : MonoBehaviour
{
	public ThesauroBoss_LevelScript levelScript;
	/// <summary>
	/// Full-path hashes compared with currentAnimatorState.nameHash, so a handler waits until the
	/// Animator has actually entered a state rather than just until a parameter was set.
	/// </summary>
	public static int ANIM_IDLE = Animator.StringToHash("Base Layer.Idle");
	public static int ANIM_TAUNT = Animator.StringToHash("Base Layer.Taunt");
	public static int ANIM_RUN = Animator.StringToHash("Base Layer.Run");
	public static int ANIM_LIFTING = Animator.StringToHash("Base Layer.Lifting");
	public static int ANIM_FLYING = Animator.StringToHash("Base Layer.Flying");
	public static int ANIM_LANDING = Animator.StringToHash("Base Layer.Landing");
	/// <summary>
	/// Angle limits in degrees between the current and desired facing. Running allows 45, so a
	/// charge keeps going while it curves, while walking and flying stop moving beyond 5.
	/// </summary>
	static float WALKING_CHASE_MAX_ANGLE = 5.0f;
	static float RUNNING_CHASE_MAX_ANGLE = 45.0f;
	static float FLYING_CHASE_MAX_ANGLE = 5.0f;
	/// <summary>
	/// Beyond this XZ distance the boss taunts and runs; within it the boss walks.
	/// </summary>
	static float TAUNT_MIN_DISTANCE = 8.0f;
	static float FLYING_CHASE_MIN_DISTANCE = 4.0f;
	static float AIMING_MIN_ANGLE = 15.0f;
	/// <summary>
	/// Seconds gathered in shootingTimer between shots. The timer only grows in frames where
	/// ShootToTarget is called, so time spent in other states does not count.
	/// </summary>
	static float TIME_TO_SHOOT = 3.0f;
	/// <summary>
	/// Both help thresholds are compared with ==, so each help prompt fires only once, when its
	/// count first reaches 2.
	/// </summary>
	static int FAIL_IMPACTS_TO_HELP_PLAYER = 2;
	static int RUSHES_TO_HELP_PLAYER = 2;
	public EThesauroBossState currentState = EThesauroBossState.eSTATE_IDLE;
	EThesauroBossAttackType currentAttackType = EThesauroBossAttackType.eATTACK_1;
	public EThesauroBossBehaviour currentBehaviour = EThesauroBossBehaviour.eBEHAVIOUR_1;
	public ThesauroBossDefensiveBarrier defensiveBarrier;
	/// <summary>
	/// Seconds spent in POST_HIT_TARGET after HitPlayer before walking resumes.
	/// </summary>
	public float postHitIdleTimeMax = 2.0f;
	public bool shieldOn = true;
	public GameObject landedParticles;
	/// <summary>
	/// Guards the one-time landing effects; DisableDefensiveBarrier resets it before each flight.
	/// </summary>
	bool landed = false;
	public Transform leftWeaponTransform;
	public Transform leftWeaponShooterTransform;
	public Transform rightWeaponTransform;
	public Transform rightWeaponShooterTransform;
	public GameObject missilePrefab;
	public float missileDamage = 15.0f;
	public GameObject centralWeaponParticles;
	public Transform centralWeaponShooterTransform;
	public GameObject centralMissilePrefab;
	public float centralMissileDamage = 25.0f;
	float shootingTimer = 0;
	/// <summary>
	/// While both guns exist, 0 means the left gun fires next and 1 means the right gun does.
	/// </summary>
	int shootingWeapon = 0;
	public float walkSpeed = 0.5f;
	public float runSpeed = 1.5f;
	public float flySpeed = 2.5f;
	/// <summary>
	/// While circling the target in flight, 0 strafes right and any other value strafes left.
	/// </summary>
	int rotateAroundDirection = 1;
	public AnimatorStateInfo currentAnimatorState;
	public GameObject weaponDestroyExplosion;
	public GameObject deathExplosion;
	float health = 4.0f;
	float healthMax = 4.0f;
	int failedImpacts = 0;
	int successfulRushes = 0;
	public BossLifeBarController lifeBarController;
	/// <summary>
	/// Substitute target while the player is out of the zone; ShootToTarget fires nothing while
	/// targetTransform is this.
	/// </summary>
	public Transform fakeTransform;
	Transform targetTransform;
	float distanceToTargetXZ;
	float timer;
	float lookAtTargetSpeed = 30.0f;
	float lookAtTargetSpeedOnFlight = 45.0f;
	Quaternion desiredRotation;
	Quaternion desiredWeaponRotation;
	public AudioSource movementAudioSource;
	public AudioSource sfxAudioSource;
	public AudioSource voiceAudioSource;
	public ThesauroBossAudioClips audioClips;
	Hashtable iTweenHashtable;
	Transform mTransform;
	Animator mAnimator;
	public void Awake()
	{
		mTransform = transform;
		// Needs lifeBarController, audioClips and GameUtils.playerTransform to be assigned before
		// Awake runs.
		mAnimator = (Animator)gameObject.GetComponent(typeof(Animator));
		targetTransform = GameUtils.playerTransform;
		health = healthMax;
		lifeBarController.SetParameters(health, healthMax);
		lifeBarController.SetActive();
		AudioController.Play(movementAudioSource, audioClips.idleAudioClip);
	}
	public void Update()
	{
		// An Animator speed of 0 means suspended: no state is handled and the life bar is not
		// refreshed.
		if (mAnimator.speed != 0)
		{
			lifeBarController.SetParameters(health, healthMax);
			// Layer-0 snapshot taken once per frame; every handler that waits on an animation
			// reads this value.
			currentAnimatorState = mAnimator.GetCurrentAnimatorStateInfo(0);
			switch (currentState)
			{
			case EThesauroBossState.eSTATE_INITIAL_TAUNT:
				HandleInitialTaunt();
				break;
			case EThesauroBossState.eSTATE_LOOKING_FOR_TARGET:
				HandleLookingForTarget();
				break;
			case EThesauroBossState.eSTATE_WALKING_TO_TARGET:
				HandleWalkingToTarget();
				break;
			case EThesauroBossState.eSTATE_TAUNT:
				HandleTaunt();
				break;
			case EThesauroBossState.eSTATE_RUNNING_TO_TARGET:
				HandleRunningToTarget();
				break;
			case EThesauroBossState.eSTATE_POST_HIT_TARGET:
				HandlePostHitTarget();
				break;
			case EThesauroBossState.eSTATE_LIFTING:
				HandleLifting();
				break;
			case EThesauroBossState.eSTATE_FLYING:
				HandleFlying();
				break;
			case EThesauroBossState.eSTATE_LANDING:
				HandleLanding();
				break;
			case EThesauroBossState.eSTATE_CORPSE:
				// Started once: idle stops the state machine while the coroutine waits.
				StartCoroutine_Auto(HandleCorpse());
				currentState = EThesauroBossState.eSTATE_IDLE;
				break;
			}
		}
	}
	public void HandleInitialTaunt()
	{
		// Waits until Taunt is playing while the flag is still set, then clears the flag so the
		// Animator does not re-enter Taunt.
		if (currentAnimatorState.nameHash == ANIM_TAUNT && mAnimator.GetBool("Taunt"))
		{
			mAnimator.SetBool("Taunt", false);
			currentState = EThesauroBossState.eSTATE_WALKING_TO_TARGET;
		}
	}
	public void HandleLookingForTarget()
	{
		RotateToTarget();
		// The angle between the two rotations, so headings either side of 0/360 read as close.
		if (Quaternion.Angle(desiredRotation, mTransform.rotation) < WALKING_CHASE_MAX_ANGLE)
		{
			distanceToTargetXZ = MathFunctions.DistanceXZBetween(mTransform.position, targetTransform.position);
			// A close target is approached at walking pace; a farther one gets a taunt and then a
			// run.
			if (distanceToTargetXZ <= TAUNT_MIN_DISTANCE)
			{
				mAnimator.SetBool("Walk", true);
				AudioController.Play(movementAudioSource, audioClips.walkingAudioClip);
				currentState = EThesauroBossState.eSTATE_WALKING_TO_TARGET;
			}
			else
			{
				mAnimator.SetBool("Taunt", true);
				AudioController.Play(voiceAudioSource, audioClips.tauntAudioClip);
				currentState = EThesauroBossState.eSTATE_TAUNT;
			}
		}
	}
	public void HandleWalkingToTarget()
	{
		RotateToTarget();
		// The boss moves only while facing the target within 5°. If the target slips out of that
		// cone, it drops back to LOOKING_FOR_TARGET and turns in place.
		if (Quaternion.Angle(desiredRotation, mTransform.rotation) < WALKING_CHASE_MAX_ANGLE)
		{
			distanceToTargetXZ = MathFunctions.DistanceXZBetween(mTransform.position, targetTransform.position);
			if (distanceToTargetXZ > TAUNT_MIN_DISTANCE)
			{
				mAnimator.SetBool("Walk", false);
				mAnimator.SetBool("Taunt", true);
				AudioController.Play(voiceAudioSource, audioClips.tauntAudioClip);
				currentState = EThesauroBossState.eSTATE_TAUNT;
			}
			else
			{
				mTransform.position += mTransform.forward * walkSpeed * Time.deltaTime;
			}
		}
		else
		{
			mAnimator.SetBool("Walk", false);
			currentState = EThesauroBossState.eSTATE_LOOKING_FOR_TARGET;
		}
		
		// Runs every walking frame, whichever branch was taken above, so the boss aims and fires
		// even while turning.
		if (currentBehaviour != EThesauroBossBehaviour.eBEHAVIOUR_1)
		{
			AimTarget();
			ShootToTarget();
		}
	}
	public void HandleTaunt()
	{
		if (currentAnimatorState.nameHash == ANIM_TAUNT && mAnimator.GetBool("Taunt"))
		{
			mAnimator.SetBool("Taunt", false);
			mAnimator.SetBool("Run", true);
			AudioController.Play(movementAudioSource, audioClips.runningAudioClip);
			currentState = EThesauroBossState.eSTATE_RUNNING_TO_TARGET;
		}
	}
	public void HandleRunningToTarget()
	{
		// Does nothing until Run is actually playing, so the boss stands still during the blend
		// from Taunt.
		if (currentAnimatorState.nameHash == ANIM_RUN)
		{
			RotateToTarget();
			distanceToTargetXZ = MathFunctions.DistanceXZBetween(mTransform.position, targetTransform.position);
			// The charge ends when the target leaves the 45° cone or comes within 2.5 units, and
			// the boss then looks for the target again.
			if (Quaternion.Angle(desiredRotation, mTransform.rotation) < RUNNING_CHASE_MAX_ANGLE && distanceToTargetXZ >= 2.5f)
			{
				mTransform.position += mTransform.forward * runSpeed * Time.deltaTime;
				if (currentBehaviour != EThesauroBossBehaviour.eBEHAVIOUR_1)
				{
					AimTarget();
					ShootToTarget();
				}
			}
			else
			{
				mAnimator.SetBool("Run", false);
				currentState = EThesauroBossState.eSTATE_LOOKING_FOR_TARGET;
			}
		}
	}
	public void HandlePostHitTarget()
	{
		// Aim is still true only if HitPlayer was called while the boss was turned more than 5°
		// off. In that case the boss keeps turning during the pause; otherwise it stands still.
		if (mAnimator.GetBool("Aim"))
		{
			RotateToTarget();
		}
		timer += Time.deltaTime;
		// timer is reset to 0 by HitPlayer. With postHitIdleTimeMax = 2, walking resumes on the
		// first frame after 2 s.
		if (timer > postHitIdleTimeMax)
		{
			mAnimator.SetBool("Aim", true);
			currentState = EThesauroBossState.eSTATE_WALKING_TO_TARGET;
		}
	}
	public void HandleLifting()
	{
		// Leaves LIFTING only once the Animator has reached Flying, so the lift-off animation is
		// never cut short.
		if (currentAnimatorState.nameHash == ANIM_FLYING)
		{
			currentState = EThesauroBossState.eSTATE_FLYING;
		}
	}
	public void HandleFlying()
	{
		// Turns at 45°/s and aims the guns every frame, but moves and fires only while within 5°
		// of the desired heading.
		RotateToTargetOnFlight();
		AimTarget();
		if (Quaternion.Angle(desiredRotation, mTransform.rotation) < FLYING_CHASE_MAX_ANGLE)
		{
			distanceToTargetXZ = MathFunctions.DistanceXZBetween(mTransform.position, targetTransform.position);
			// Farther than 4 units the boss flies straight at flySpeed. Closer, it strafes
			// sideways at runSpeed, and the continuing turn toward the target bends that strafe
			// into a circle.
			if (distanceToTargetXZ > FLYING_CHASE_MIN_DISTANCE)
			{
				mTransform.position += mTransform.forward * flySpeed * Time.deltaTime;
				// Random.Range with int arguments excludes the maximum, so this yields 0 or 1. It
				// is re-rolled on every approaching frame, so the direction is fixed on the first
				// close frame.
				rotateAroundDirection = Random.Range(0, 2);
			}
			else
			{
				if (rotateAroundDirection == 0)mTransform.position += mTransform.right * runSpeed * Time.deltaTime;
				else mTransform.position -= mTransform.right * runSpeed * Time.deltaTime;
			}
		
			ShootToTarget();
		}
		
	}
	public void HandleLanding()
	{
		if (currentAnimatorState.nameHash == ANIM_LANDING)
		{
			// Fires once the Landing clip reaches 0.37 of its length; landed stops the shake,
			// sound and particles from repeating on later frames.
			if (currentAnimatorState.normalizedTime >= 0.37f && !landed)
			{
				landed = true;	
				GameUtils.cameraManager.ShakePosition(CameraShakes.MEDIUM_LONG_SHAKE);
				AudioController.Play(voiceAudioSource, audioClips.landedAudioClip);	
				Instantiate(landedParticles, mTransform.position, Quaternion.identity);
			}
		}
		if (currentAnimatorState.nameHash == ANIM_IDLE)
		{
			Vector3 currentPosition = mTransform.position;
			// Snaps height to y = 0 once Idle is reached, before ground chasing resumes.
			currentPosition.y = 0.0f;
			mTransform.position = currentPosition;
			currentState = EThesauroBossState.eSTATE_WALKING_TO_TARGET;
		}
	}
	public IEnumerator HandleCorpse()
	{
		// Started once by Update in CORPSE, which then sets IDLE. After the delay it notifies the
		// level script and destroys the boss.
		yield return new WaitForSeconds(0.3f);
		levelScript.BossDefeated();
		Destroy(gameObject);
	}
	public void RotateToTarget()
	{
		Vector3 targetPosition = targetTransform.position;
		Vector3 direction = targetPosition - mTransform.position;
		// Height is zeroed, so the boss only turns about the vertical axis.
		direction.y = 0.0f;
		desiredRotation = Quaternion.LookRotation(direction);
		// RotateTowards caps the turn at 30°/s, for example 0.5° per frame at 60 fps.
		mTransform.rotation = Quaternion.RotateTowards(mTransform.rotation, desiredRotation, lookAtTargetSpeed * Time.deltaTime);
	}
	public void RotateToTargetOnFlight()
	{
		Vector3 targetPosition = targetTransform.position;
		Vector3 direction = targetPosition - mTransform.position;
		direction.y = 0.0f;
		desiredRotation = Quaternion.LookRotation(direction);
		// Same as RotateToTarget but at 45°/s, and it also sets desiredRotation, which the flight
		// checks read.
		mTransform.rotation = Quaternion.RotateTowards(mTransform.rotation, desiredRotation, lookAtTargetSpeedOnFlight * Time.deltaTime);
	}
	public void AimTarget()
	{
		if (leftWeaponTransform)
		{
			// Guns track the target only while the body is within 15° of the desired heading;
			// otherwise they swing back to the body's forward. Guns turn at 5 × 30 = 150°/s.
			if (Quaternion.Angle(desiredRotation, mTransform.rotation) < AIMING_MIN_ANGLE)
			{
				Vector3 targetPosition = targetTransform.position;
				Vector3 direction = targetPosition - leftWeaponTransform.position;
				desiredWeaponRotation = Quaternion.LookRotation(direction);
				leftWeaponTransform.rotation = Quaternion.RotateTowards(leftWeaponTransform.rotation, desiredWeaponRotation, 5.0f * lookAtTargetSpeed * Time.deltaTime);
			}
			else
			{
				desiredWeaponRotation = Quaternion.LookRotation(mTransform.forward);
				leftWeaponTransform.rotation = Quaternion.RotateTowards(leftWeaponTransform.rotation, desiredWeaponRotation, 5.0f * lookAtTargetSpeed * Time.deltaTime);
			}
		}
		// Same tracking for the right gun; each gun is skipped once its object has been destroyed.
		if (rightWeaponTransform)
		{
			if (Quaternion.Angle(desiredRotation, mTransform.rotation) < AIMING_MIN_ANGLE)
			{
				Vector3 targetPosition = targetTransform.position;
				Vector3 direction = targetPosition - rightWeaponTransform.position;
				desiredWeaponRotation = Quaternion.LookRotation(direction);
				rightWeaponTransform.rotation = Quaternion.RotateTowards(rightWeaponTransform.rotation, desiredWeaponRotation, 5.0f * lookAtTargetSpeed * Time.deltaTime);
			}
			else
			{
				desiredWeaponRotation = Quaternion.LookRotation(mTransform.forward);
				rightWeaponTransform.rotation = Quaternion.RotateTowards(rightWeaponTransform.rotation, desiredWeaponRotation, 5.0f * lookAtTargetSpeed * Time.deltaTime);
			}
		}
	}
	public void ShootToTarget()
	{
		// Unity's bool test turns false once ReceiveHit destroys the right gun, and from then on
		// only the central weapon fires.
		if (rightWeaponTransform && targetTransform != fakeTransform)
		{
			shootingTimer += Time.deltaTime;
			if (shootingTimer >= TIME_TO_SHOOT)
			{
				if (leftWeaponTransform)
				{
					// With both guns present and a 3 s interval, the left fires at 3 s, the right
					// at 6 s, the left at 9 s.
					if (shootingWeapon == 0)
					{
						Shoot(leftWeaponShooterTransform, missilePrefab, missileDamage);
						shootingWeapon = 1;
					}
					else
					{
						Shoot(rightWeaponShooterTransform, missilePrefab, missileDamage);
						shootingWeapon = 0;
					}
				}
				else
				{
					// Only the right gun remains, so it fires every 3 s.
					Shoot(rightWeaponShooterTransform, missilePrefab, missileDamage);
				}
				shootingTimer = 0;
			}
		}
		else if (targetTransform != fakeTransform)
		{
			shootingTimer += Time.deltaTime;
			if (shootingTimer >= TIME_TO_SHOOT)
			{
				Shoot(centralWeaponShooterTransform, centralMissilePrefab, centralMissileDamage);
				shootingTimer = 0;
			}
		}
	}
	public void Shoot(Transform weaponTransform, GameObject projectilePrefab, float projectileDamage)
	{
		GameObject projectileObject = (GameObject)Instantiate(projectilePrefab, weaponTransform.position, Quaternion.identity);
		ProjectileController projectile = (ProjectileController)projectileObject.GetComponent(typeof(ProjectileController));
		Vector3 playerPosition = targetTransform.position;
		// Aims half a unit above the target's pivot. Damage is truncated to int, so 15.0 becomes
		// 15.
		playerPosition.y += 0.5f;
		projectile.SetShootProperties(gameObject, Vector3.Normalize(playerPosition - weaponTransform.position), (int)projectileDamage);
		AudioController.Play(sfxAudioSource, audioClips.weaponShootAudioClip);
	}
	public void HitPlayer()
	{
		mAnimator.SetBool("Run", false);
		mAnimator.SetBool("Walk", false);
		// Aim is cleared only when the boss was facing the target within 5°; HandlePostHitTarget
		// uses this to choose between standing still and turning.
		if (Quaternion.Angle(desiredRotation, mTransform.rotation) < WALKING_CHASE_MAX_ANGLE)
		{
			mAnimator.SetBool("Aim", false);
		}
		AudioController.Play(sfxAudioSource, audioClips.shieldImpactAudioClip);
		currentState = EThesauroBossState.eSTATE_POST_HIT_TARGET;
		timer = 0;
		successfulRushes++;
		// successfulRushes goes up on every call, so the help prompt appears on the second hit
		// only.
		if (successfulRushes == RUSHES_TO_HELP_PLAYER) levelScript.ShowSuccessfulRushesHelp();
	}
	public void DisableDefensiveBarrier()
	{
		// The first barrier drop switches behaviour 1 to 2 for good, which enables firing while
		// walking and running from then on.
		if (currentBehaviour == EThesauroBossBehaviour.eBEHAVIOUR_1) currentBehaviour = EThesauroBossBehaviour.eBEHAVIOUR_2;
		defensiveBarrier.TurnOff();
		shieldOn = false;	
		landed = false;
		mAnimator.SetBool("Walk", false);
		mAnimator.SetBool("Run", false);
		mAnimator.SetBool("Taunt", false);
		mAnimator.SetBool("Lift", true);
		AudioController.Play(movementAudioSource, audioClips.flyingAudioClip);
		AudioController.Play(sfxAudioSource, audioClips.shieldOffAudioClip);
		AudioController.Play(voiceAudioSource, audioClips.liftUpAudioClip);
		// Untagged while airborne; EnableDefensiveBarrier restores the Boss tag on landing.
		gameObject.tag = GameTags.Untagged;
		currentState = EThesauroBossState.eSTATE_LIFTING;
	}
	public void EnableDefensiveBarrier()
	{
		// Called by name through iTween's oncomplete once ReceiveHit's 2 s shake ends, and starts
		// the landing.
		defensiveBarrier.TurnOn();
		shieldOn = true;
		mAnimator.SetBool("Walk", false);
		mAnimator.SetBool("Run", false);
		mAnimator.SetBool("Taunt", false);
		mAnimator.SetBool("Lift", false);
		AudioController.Play(sfxAudioSource, audioClips.shieldOnAudioClip);
		AudioController.Play(voiceAudioSource, audioClips.landingAudioClip);
		gameObject.tag = GameTags.Boss;
		currentState = EThesauroBossState.eSTATE_LANDING;
	}
	public void StopChasingPlayer()
	{
		targetTransform = fakeTransform;
		mAnimator.SetBool("Walk", false);
		mAnimator.SetBool("Run", false);
		mAnimator.SetBool("Taunt", false);
		// Flight phases and IDLE keep their state. Every other state goes to WALKING_TO_TARGET,
		// which then turns toward fakeTransform.
		if (currentState != EThesauroBossState.eSTATE_FLYING && currentState != EThesauroBossState.eSTATE_IDLE && currentState != EThesauroBossState.eSTATE_LIFTING && currentState != EThesauroBossState.eSTATE_LANDING)
		{
			currentState = EThesauroBossState.eSTATE_WALKING_TO_TARGET;
		}
	}
	public void StopChase()
	{
		mAnimator.SetBool("Aim", false);
		mAnimator.SetBool("Walk", false);
		mAnimator.SetBool("Run", false);
		mAnimator.SetBool("Taunt", false);
		currentState = EThesauroBossState.eSTATE_IDLE;
	}
	public void ResumeChase()
	{
		targetTransform = GameUtils.playerTransform;
		// IDLE stays idle here, for example during a hit reaction or after StopChase; any other
		// state gets Aim set again.
		if (currentState != EThesauroBossState.eSTATE_IDLE)
		{
			mAnimator.SetBool("Aim", true);
		}
	}
	public IEnumerator ReceiveHit()
	{
		levelScript.BossReceivedHit();
		// The shake lasts 2 s and then calls EnableDefensiveBarrier on this object, so every
		// non-fatal hit ends in a landing.
		iTweenHashtable = iTween.Hash("name", "HitRobotShake", "amount", new Vector3(0.15f, 0.1f, 0.15f), "time", 2f, "oncompletetarget", gameObject, "oncomplete", "EnableDefensiveBarrier");
		iTween.ShakePosition(gameObject, iTweenHashtable);
		AudioController.Play(voiceAudioSource, audioClips.hitAudioClip);
		// IDLE halts the state machine until the landing starts.
		currentState = EThesauroBossState.eSTATE_IDLE;
		// The health this hit left, as OnExplosionHit has already decremented it: 2 loses the left
		// gun and 1 loses the right gun, even if another hit lands during the wait.
		float hitHealth = health;
		yield return new WaitForSeconds(0.75f);
		// From healthMax 4, the first hit leaves 3 and destroys nothing, the second destroys the
		// left gun, and the third the right gun.
		if (hitHealth > 1 && hitHealth <= 2)
		{
			Instantiate(weaponDestroyExplosion, leftWeaponTransform.position, Quaternion.identity);
			Destroy(leftWeaponTransform.gameObject);
			AudioController.Play(sfxAudioSource, audioClips.weaponExplosionAudioClip);
		}
		else if (hitHealth > 0 && hitHealth <= 1)
		{
			Instantiate(weaponDestroyExplosion, rightWeaponTransform.position, Quaternion.identity);
			Destroy(rightWeaponTransform.gameObject);
			AudioController.Play(sfxAudioSource, audioClips.weaponExplosionAudioClip);
			// Shown when the central weapon takes over firing.
			centralWeaponParticles.SetActive(true);
		}
	}
	public IEnumerator ReceiveMortalHit()
	{
		// After the 2 s shake, iTween calls DeathExplosion, which moves the boss to CORPSE.
		iTweenHashtable = iTween.Hash("name", "HitRobotShake", "amount", new Vector3(0.2f, 0.1f, 0.2f), "time", 2f, "oncompletetarget", gameObject, "oncomplete", "DeathExplosion");
		iTween.ShakePosition(gameObject, iTweenHashtable);
		AudioController.Play(voiceAudioSource, audioClips.deathAudioClip);
		currentState = EThesauroBossState.eSTATE_IDLE;
		// The position is captured before the waits, so both explosions appear 1.25 units above
		// where the boss stood when the hit landed.
		Vector3 explosionPosition = mTransform.position;
		explosionPosition.y += 1.25f;
		yield return new WaitForSeconds(0.75f);
		Instantiate(weaponDestroyExplosion, explosionPosition, Quaternion.identity);
		AudioController.Play(sfxAudioSource, audioClips.deathExplosionAudioClip);
		yield return new WaitForSeconds(0.5f);
		Instantiate(weaponDestroyExplosion, explosionPosition, Quaternion.identity);
		// Detaching the source keeps it and its sound alive after HandleCorpse destroys the boss's
		// GameObject.
		movementAudioSource.loop = false;
		movementAudioSource.gameObject.transform.parent = null;
		AudioController.Play(movementAudioSource, audioClips.deathExplosionAudioClip);
	}
	public void DeathExplosion()
	{
		Instantiate(deathExplosion, mTransform.position, Quaternion.identity);
		sfxAudioSource.volume = 1.0f;
		// Detached for the same reason as movementAudioSource, so the explosion sound outlives the
		// boss.
		sfxAudioSource.gameObject.transform.parent = null;
		AudioController.Play(sfxAudioSource, audioClips.deathExplosionAudioClip);
		// Update picks up CORPSE on its next frame and starts HandleCorpse.
		currentState = EThesauroBossState.eSTATE_CORPSE;
	}
	public void Suspend()
	{
		// Through Update's speed check this freezes the whole state machine. Coroutines already
		// running keep going, because they do not depend on the Animator.
		mAnimator.speed = 0;
	}
	public void ResumeSuspended()
	{
		mAnimator.speed = 1;
	}
	public void BeginCombat()
	{
		// Entry into the chase; Aim is set so the guns and HandlePostHitTarget work from the
		// start.
		mAnimator.SetBool("Aim", true);
		AudioController.Play(movementAudioSource, audioClips.walkingAudioClip);
		currentState = EThesauroBossState.eSTATE_WALKING_TO_TARGET;
	}
	public void OnExplosionHit()
	{
		// An active barrier absorbs the explosion, which then counts only as a failed impact.
		if(!defensiveBarrier.gameObject.activeSelf)
		{
			// For example, health 1 becomes 0 and starts the death sequence; 3 becomes 2 and
			// starts a normal hit reaction.
			health--;
			if(health <= 0)
			{
				StartCoroutine_Auto(ReceiveMortalHit());
			}
			else
			{
				StartCoroutine_Auto(ReceiveHit());			
			}
		}
		else
		{
			failedImpacts++;
			if(failedImpacts == FAIL_IMPACTS_TO_HELP_PLAYER) levelScript.ShowFailImpactsHelp();
		}
	}
}
