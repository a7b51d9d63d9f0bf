/*
 * Runs a Unity player character as a state machine held in currentState. Input, item, enemy and
 * trap events set a new state, and while the game is playing Update calls that state's handler
 * once per frame. Each handler compares currentState with lastState so that its entry work runs
 * once, which means any code that writes lastState directly decides whether that entry work runs.
 * Handlers time throws, hit recovery, death and death sounds from the Animator's layer-0 state,
 * which is sampled at the top of Update. Damage paths lower combat.health, choose a hit or dying
 * state, and may start a timed untouchable window that Update counts down.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerController : MonoBehaviour
{
	public PlayerShaders shaders;
	/// <summary>
	/// Both material slots 0 and 1 are written by the untouchable shader methods, so this renderer
	/// needs at least two materials.
	/// </summary>
	public SkinnedMeshRenderer skinnedMeshrenderer;
	/// <summary>
	/// Holds health, healthMax, the untouchable flag and timer, and targetEnemy; this class reads
	/// and writes those values directly.
	/// </summary>
	public CombatStats combat;
	/// <summary>
	/// lastState trails this value by one handler call; while the two differ, the current state has
	/// just been entered.
	/// </summary>
	public EPlayerState currentState = EPlayerState.eSTATE_LOCOMOTION;
	private EPlayerState lastState = EPlayerState.eSTATE_LOCOMOTION;
	public Transform spawnLocation;
	/// <summary>
	/// Start sets this to spawnLocation, so a resurrection before any checkpoint is recorded puts
	/// the player back at spawn.
	/// </summary>
	[System.NonSerialized]
	public Transform checkpointLocation;
	//whatIsUsedForInteractionAndThrowing
	public LayerMask rayCastingLayers;
	/// <summary>
	/// ray and rayCastHit are overwritten by OnTap each time it tries to aim a throw.
	/// </summary>
	public Ray ray;
	//thisIsWhereTheRayHits
	public RaycastHit rayCastHit;
	/// <summary>
	/// Reused to build each iTween call; the tween names it carries are what StopByName later
	/// targets.
	/// </summary>
	private Hashtable iTweenHashtable;
	public float minDistToInteract = 1.2f;
	//picking/interactionVariables
	public GameObject interactiveTarget;
	/// <summary>
	/// Set when HandleInteraction enters, read again by ThrowObject and OnTap, and cleared by
	/// TookAwayObject.
	/// </summary>
	private PickableObject targetPickableObject;
	private Transform targetPickableObjectTransform;
	/// <summary>
	/// Set by TryToPickupObject and cleared only by TookAwayObject; it blocks combo attacks and
	/// enables throwing on tap.
	/// </summary>
	private bool hasAnObject = false;
	/// <summary>
	/// Written by BeginThrowAnimation and read by ThrowObject once the throw animation reaches its
	/// release point.
	/// </summary>
	private Vector3 whereToThrowObject = Vector3.zero;
	[System.NonSerialized]
	public GameObject pickedUpObject;
	//forInventory
	private EItemType equipedItemType;
	/// <summary>
	/// Blocks OnHit and OnBulletHit only; explosion, trap and fall damage ignore it.
	/// </summary>
	public bool invisible = false;
	//itemsVariables
	private Transform holdingHandTransform;
	/// <summary>
	/// Each slot holds a single callback, so registering replaces the previous one; both are
	/// invoked with no arguments.
	/// </summary>
	private Boo.Lang.ICallable beginUsingItemDelegateFunction;
	private Boo.Lang.ICallable endUsingItemDelegateFunction;
	/// <summary>
	/// Sampled at the start of every Update, so handlers and hit responses all see the same frame's
	/// animator state.
	/// </summary>
	public AnimatorStateInfo currentAnimatorState;
	//audio
	public AudioSource voiceAudioSource;
	public AudioSource sfxAudioSource;
	[System.NonSerialized]
	public PlayerAudioClips playerAudioClips;
	
	/// <summary>
	/// These cached references and singletons are filled in Start, so calling methods that use them
	/// before Start runs dereferences null.
	/// </summary>
	private Transform mTransform;
	private Rigidbody mRigidbody;
	
	private Animator mAnimator;
    private CharacterMotorMecanim motor;
	private ComboController playerComboController;
	
	private ItemsManager itemsManager;
	private InputManager inputManager;
	private GameManager gameManager;
	private LevelManager levelManager;
	private LocalizationManager localizationManager;

    /// <summary>
    /// Passing null disables the callback, because HandleUsingItem checks for null before calling
    /// it.
    /// </summary>
    public virtual void RegisterBeginUsingItemDelegateFunction(Boo.Lang.ICallable delegateFunction) {
        this.beginUsingItemDelegateFunction = delegateFunction;
    }

    public virtual void RegisterEndUsingItemDelegateFunction(Boo.Lang.ICallable delegateFunction) {
        this.endUsingItemDelegateFunction = delegateFunction;
    }

	// Use this for initialization
	public virtual void Start () {
		this.mTransform = this.transform;
		this.mRigidbody = this.rigidbody;
		
		this.mAnimator = (Animator)this.gameObject.GetComponent(typeof(Animator));
        this.motor = (CharacterMotorMecanim)this.gameObject.GetComponent(typeof(CharacterMotorMecanim));
		this.playerComboController = (ComboController)this.gameObject.GetComponent(typeof(ComboController));
		
		//obtainSingletons:
		this.itemsManager = ItemsManager.GetInstance();
		this.gameManager = GameManager.GetInstance();
		this.inputManager = InputManager.GetInstance();
		this.levelManager = LevelManager.GetInstance();
		this.localizationManager = LocalizationManager.GetInstance();
		
		this.currentState = EPlayerState.eSTATE_LOCOMOTION;
		this.lastState = this.currentState;
        this.holdingHandTransform = this.mTransform.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger0").transform;
		this.checkpointLocation = this.spawnLocation;
		this.playerAudioClips = (PlayerAudioClips)this.gameObject.GetComponent(typeof(PlayerAudioClips));
		AudioController.InitAudioSource(this.voiceAudioSource, this.gameObject);
		AudioController.InitAudioSource(this.sfxAudioSource, this.gameObject);
		this.MovePlayerToSpawnLocation();
	}

    /// <summary>
    /// Clears every animator parameter this class uses, including Reset. Update calls it while the
    /// animator is in the RESET state, which consumes the Reset flag that Reset() raised.
    /// </summary>
    public virtual void ResetAnimator() {
        this.mAnimator.SetFloat("Speed", 0);
		this.mAnimator.SetBool("ShouldJump", false);
		this.mAnimator.SetBool("Hit", false);
		this.mAnimator.SetBool("Pushing", false);
		this.mAnimator.SetBool("ReadyToDashAttack", false);
		this.mAnimator.SetBool("BufferedComboAttack", false);
		this.mAnimator.SetBool("WakeUp", false);
		this.mAnimator.SetBool("Fall", false);
		this.mAnimator.SetBool("Roll", false);
		this.mAnimator.SetBool("HardLanding", false);
		this.mAnimator.SetBool("Throw", false);
		this.mAnimator.SetBool("Die", false);
		this.mAnimator.SetBool("ExplosionHit", false);
		this.mAnimator.SetBool("GroundDeath", false);
		this.mAnimator.SetBool("UsingGrabber", false);
		this.mAnimator.SetBool("Reset", false);
    }

	/// <summary>
	/// Unlike ResetAnimator, this leaves Hit, Die, ExplosionHit, GroundDeath and Reset alone, so
	/// the hit methods can set their own flag right after calling it.
	/// </summary>
	public virtual void ResetAnimatorOnHit() {
		this.mAnimator.SetFloat("Speed", 0);
		this.mAnimator.SetBool("ShouldJump", false);
		this.mAnimator.SetBool("Pushing", false);
		this.mAnimator.SetBool("ReadyToDashAttack", false);
		this.mAnimator.SetBool("BufferedComboAttack", false);
		this.mAnimator.SetBool("WakeUp", false);
		this.mAnimator.SetBool("Fall", false);
		this.mAnimator.SetBool("Roll", false);
		this.mAnimator.SetBool("HardLanding", false);
		this.mAnimator.SetBool("Throw", false);
		this.mAnimator.SetBool("UsingGrabber", false);
	}

    /// <summary>
    /// Stops all motor actions and asks the animator to reset. It sets lastState equal to
    /// currentState so that HandleLocomotion's entry block does not run, drops targets and any held
    /// object, and resumes camera following. RequireReceiver makes Unity report an error if the
    /// camera controller has no handler.
    /// </summary>
    public virtual void Reset() {
        this.motor.EndJump();
		this.motor.EndLand();
		this.motor.CancelGoToPosition();
		this.mAnimator.SetBool("Reset", true);
		this.currentState = EPlayerState.eSTATE_LOCOMOTION;
		this.lastState = this.currentState;
		this.combat.targetEnemy = null;
		this.interactiveTarget = null;
		this.TookAwayObject();
		this.invisible = false;
		GameUtils.cameraController.SendMessage("OnBeginFollowingTarget", SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Respawn keeps the current health and returns to the spawn location, whereas Resurrection
    /// refills health and returns to the last checkpoint.
    /// </summary>
    public virtual void ReSpawn() {
        this.Reset();
		this.MovePlayerToSpawnLocation();
		this.levelManager.OnPlayerRespawned();
    }

    public virtual void Resurrection() {
        this.Reset();
		this.combat.health = this.combat.healthMax;
		this.MovePlayerToCheckpointLocation();
		this.levelManager.OnPlayerResurrected();
    }

	// Update is called once per frame
	public virtual void Update () {
		this.currentAnimatorState = this.mAnimator.GetCurrentAnimatorStateInfo(0);

        // While the animator stays in the RESET state, its parameters are cleared again on every
        // frame.
        if (this.currentAnimatorState.nameHash == PlayerStates.RESET) {
            this.ResetAnimator();
        }
		
		if(this.gameManager.currentGameState == EGameState.eSTATE_PLAYING) {
			switch(this.currentState) {
				case EPlayerState.eSTATE_LOCOMOTION:
					this.HandleLocomotion();
					break;
				case EPlayerState.eSTATE_RUN_TO_TARGET:
					this.HandleRunToTarget();
					break;
				case EPlayerState.eSTATE_INTERACTION:
					this.HandleInteraction();
					break;
				case EPlayerState.eSTATE_THROW_OBJECT:
					this.HandleThrowObject();
					break;
				case EPlayerState.eSTATE_RUN_TO_DASH_ATTACK:
					this.HandleRunToDashAttack();
					break;
				case EPlayerState.eSTATE_COMBO_ATTACK:
					this.HandleComboAttack();
					break;
				case EPlayerState.eSTATE_HIT:
					this.HandleHit();
					break;
				case EPlayerState.eSTATE_USING_ITEM:
					this.HandleUsingItem();
					break;
				case EPlayerState.eSTATE_DYING:
					this.HandleDying();
					break;
				case EPlayerState.eSTATE_CORPSE:
					this.HandleCorpse();
					break;
			}
			
			// Example: with untouchableMaxTime 1.5 and an extra delay of 0.8, the timer starts at
			// 2.3, and the shader is removed after 2.3 seconds of playing time.
			if(this.combat.isUntouchable) {
				this.combat.untouchableTimer -= Time.deltaTime;
				if(this.combat.untouchableTimer <= 0) {
					this.RemoveUntouchableShader();
					this.combat.isUntouchable = false;
				}
			}
			
		}
	}
	
	/// <summary>
	/// On entry this clears the combo hit-frame flag, so OnHitEnemy deals no damage and HitResponse
	/// gives no hit-frame protection once back in locomotion.
	/// </summary>
	public virtual void HandleLocomotion() {
		if(this.currentState != this.lastState) {
			this.lastState = this.currentState;
			this.playerComboController.isInHitFrame = false;
		}
	}

	public virtual void HandleRunToTarget() {
		if(this.currentState != this.lastState)
			this.lastState = this.currentState;
	}

	/// <summary>
	/// interactiveTarget must be non-null on entry. Pickable objects go to TryToPickupObject and
	/// anything else receives BeginInteraction; the target is then dropped so this work runs only
	/// once.
	/// </summary>
	public virtual void HandleInteraction() {
		if(this.currentState != this.lastState) {
			this.lastState = this.currentState;
			this.targetPickableObject = (PickableObject)this.interactiveTarget.GetComponent(typeof(PickableObject));
			if(this.targetPickableObject != null)
				this.TryToPickupObject();
			else
				this.interactiveTarget.SendMessage("BeginInteraction");
			this.interactiveTarget = null;
		}
	}
	
	/// <summary>
	/// The object is released once the throw animation is 36% through. ThrowObject switches to
	/// locomotion, so this handler stops being called after the release.
	/// </summary>
	public virtual void HandleThrowObject() {
		if(this.currentAnimatorState.nameHash == PlayerStates.ANIM_THROW_OBJECT_STATE &&
		   this.currentAnimatorState.normalizedTime >= 0.36f && this.hasAnObject == true) {
			this.ThrowObject();	
		}
	}

	public virtual void HandleRunToDashAttack() {
		if(this.currentState != this.lastState)
			this.lastState = this.currentState;
	}

	public virtual void HandleDashAttack() {
		if(this.currentState != this.lastState)
			this.lastState = this.currentState;
	}
	
	/// <summary>
	/// On entry the nearest enemy is chosen when none was selected. After that, AutoAim keeps the
	/// player facing the target each frame until it goes out of range and is dropped.
	/// </summary>
	public virtual void HandleComboAttack() {
		if(this.currentState != this.lastState) {
			if(this.combat.targetEnemy == null)
				this.combat.targetEnemy = GameUtils.FindCloserEnemy(this.mTransform.position);
			this.lastState = this.currentState;
		}
		if(this.combat.targetEnemy != null)
			this.AutoAim();
	}

	/// <summary>
	/// On entry the blinking untouchable shader starts and any combo is cancelled.
	/// </summary>
	public virtual void HandleHit() {
		if(this.currentState != this.lastState) {
			this.lastState = this.currentState;
			this.ApplyUntouchableShader();
			this.playerComboController.CancelComboState();
		}
		
		RaycastHit hit = new RaycastHit();
		// A sweep one unit backwards that touches something stops the knockback tween, so the push
		// does not drive the player into geometry.
		if(this.mRigidbody.SweepTest(-this.mTransform.forward, out hit, 1.0f))
			iTween.StopByName(this.gameObject, "HitBackwardsForce");
		
		// Within the hit animation, the first frame out of transition clears the Hit or
		// ExplosionHit flag. On a later frame, with both flags false, the else branch returns to
		// locomotion. Example: frame N clears Hit and frame N+1 leaves the hit state.
		if(this.currentAnimatorState.nameHash == PlayerStates.ANIM_HIT_STATE ||
           this.currentAnimatorState.nameHash == PlayerStates.ANIM_HIT_ON_JUMP_STATE) {
			if(!this.mAnimator.IsInTransition(0) && this.mAnimator.GetBool("Hit") == true) {
				this.mAnimator.SetBool("Hit", false);
			}
			else if(!this.mAnimator.IsInTransition(0) && this.mAnimator.GetBool("ExplosionHit") == true) {
				this.mAnimator.SetBool("ExplosionHit", false);
			}
			else {
				this.currentState = EPlayerState.eSTATE_LOCOMOTION;
				this.motor.CancelGoToPosition();
			}
		}
	}

	/// <summary>
	/// Stores the equipped item type and calls the begin-using callback once per entry into this
	/// state.
	/// </summary>
	public virtual void HandleUsingItem() {
		if(this.currentState != this.lastState) {
			this.lastState = this.currentState;
			this.equipedItemType = this.itemsManager.GetEquipedItem();
			if(this.beginUsingItemDelegateFunction != null)
				this.beginUsingItemDelegateFunction.Call(new object[0]);
		}
	}

	/// <summary>
	/// Applies the same backward sweep as HandleHit, then becomes a corpse as soon as any of the
	/// three death animations is playing outside a transition.
	/// </summary>
	public virtual void HandleDying() {
		if(this.currentState != this.lastState)
			this.lastState = this.currentState;
		
		RaycastHit hit = new RaycastHit();
		if(this.mRigidbody.SweepTest(-this.mTransform.forward, out hit, 1.0f)) {
			iTween.StopByName(this.gameObject, "HitBackwardsForce");
		}
		
		if(this.currentAnimatorState.nameHash == PlayerStates.ANIM_DYING_STATE ||
		   this.currentAnimatorState.nameHash == PlayerStates.ANIM_GROUND_DYING_STATE ||
		   this.currentAnimatorState.nameHash == PlayerStates.ANIM_MORTAL_LAND_STATE) {
			if(!this.mAnimator.IsInTransition(0)) {
				this.currentState = EPlayerState.eSTATE_CORPSE;
			}
		}
	}
	
	
	//...(corpse)...
	
	public virtual void HandleCorpse() {
		if(this.currentState != this.lastState)
			this.lastState = this.currentState;
		
		if(this.currentAnimatorState.nameHash == PlayerStates.ANIM_DYING_STATE) {
			if(this.currentAnimatorState.normalizedTime > 0.65f &&
			   this.currentAnimatorState.normalizedTime < 0.75f) {
				AudioController.PlayIfNotPlaying(this.sfxAudioSource, this.playerAudioClips.regularDeadSFX);
			}
		}
		else if(this.currentAnimatorState.nameHash == PlayerStates.ANIM_GROUND_DYING_STATE) {
			if(this.currentAnimatorState.normalizedTime > 0.0f &&
			   this.currentAnimatorState.normalizedTime < 0.1f) {
				AudioController.PlayIfNotPlaying(this.sfxAudioSource, this.playerAudioClips.explosionDeadSFX);
			}
			
			if(this.currentAnimatorState.normalizedTime > 0.6f &&
			   this.currentAnimatorState.normalizedTime < 0.7f) {
				// Voice pitch is randomized around 1; for example, a pitchRandomness of 0.1 gives
				// a pitch between 0.9 and 1.1.
				this.voiceAudioSource.pitch = Random.Range(1.0f - this.playerAudioClips.pitchRandomness, 1.0f + this.playerAudioClips.pitchRandomness);
				AudioController.PlayIfNotPlaying(this.voiceAudioSource, this.playerAudioClips.explosionDeadVoice);
			}
		}
		else if(this.currentAnimatorState.nameHash == PlayerStates.ANIM_MORTAL_LAND_STATE) {
			if(this.currentAnimatorState.normalizedTime > 0.4f &&
			   this.currentAnimatorState.normalizedTime < 0.5f) {
				AudioController.PlayIfNotPlaying(this.sfxAudioSource, this.playerAudioClips.dropDeadSFX);
			}
			
			if(this.currentAnimatorState.normalizedTime > 0.5f &&
			   this.currentAnimatorState.normalizedTime < 0.6f) {
				this.voiceAudioSource.pitch = Random.Range(1.0f - this.playerAudioClips.pitchRandomness, 1.0f + this.playerAudioClips.pitchRandomness);
				AudioController.PlayIfNotPlaying(this.voiceAudioSource, this.playerAudioClips.dropDeadVoice);
			}
		}
		
		
		// Once the death clip has played to its end, the level manager's resurrection coroutine is
		// started with 1.0 as its argument.
		if(this.currentAnimatorState.normalizedTime >= 1.0f)
			this.StartCoroutine(this.levelManager.PlayerResurrection(1.0f));
	}
	
	//...(utils)...
	
	public virtual void AutoAim() {
		if((this.levelManager.levelType == ELevelType.eDUNGEON && MathFunctions.WithinDistanceXZ(this.mTransform.position, this.combat.targetEnemy.transform.position, CombatStats.AUTO_AIM_MAX_DIST)) ||
		   (this.levelManager.levelType == ELevelType.ePLANET && MathFunctions.WithinDistance(this.mTransform.position, this.combat.targetEnemy.transform.position, CombatStats.AUTO_AIM_MAX_DIST)))
			this.motor.LookAt(this.combat.targetEnemy.transform.position);
		else
			this.combat.targetEnemy = null;
	}
	
	/// <summary>
	/// Depends on targetPickableObject having been set by HandleInteraction. Small and normal
	/// objects are taken into the hand, big ones only show a dialogue, and any other type does
	/// nothing.
	/// </summary>
	public virtual void TryToPickupObject() {
		this.targetPickableObjectTransform = this.interactiveTarget.transform;
		
		if(this.targetPickableObject.objectType == EPickableObjectType.eTYPE_SMALL || this.targetPickableObject.objectType == EPickableObjectType.eTYPE_NORMAL) {
			this.targetPickableObject.SendMessage("PickedUpObject", this.holdingHandTransform, SendMessageOptions.RequireReceiver);
			this.playerComboController.CancelComboState();
			this.pickedUpObject = this.targetPickableObject.gameObject;
			this.hasAnObject = true;
		}
		else if(this.targetPickableObject.objectType == EPickableObjectType.eTYPE_BIG) {
			this.localizationManager.ShowDialogue(this.localizationManager.genericDialogues.ObjectTooBig);
		}
	}
	
	public virtual void BeginThrowAnimation(Vector3 wherePosition) {
		this.whereToThrowObject = wherePosition;

        // The look point is flattened to the player's own height so that turning toward it does
        // not tilt the character.
        Vector3 whereToThrowObjectNoY = this.whereToThrowObject;
        whereToThrowObjectNoY.y = this.mTransform.position.y;
        this.mTransform.LookAt(whereToThrowObjectNoY);

        this.mAnimator.SetBool("Throw", true);
		this.currentState = EPlayerState.eSTATE_THROW_OBJECT;
	}
	
	/// <summary>
	/// A target point whose squared distance is below 2.5, about 1.58 units, is replaced by a point
	/// 1.2 units ahead of the player. Example: a target 1 unit away gives a squared distance of 1,
	/// so the object lands 1.2 units forward instead.
	/// </summary>
	public virtual void ThrowObject() {
		if((this.mTransform.position - this.whereToThrowObject).sqrMagnitude < 2.5f)
			this.targetPickableObject.Throw(this.mTransform.position + this.mTransform.forward * 1.2f);
		else
			this.targetPickableObject.Throw(this.whereToThrowObject);
		// Unparents the object so it stops following the hand.
		this.targetPickableObjectTransform.parent = null;
		this.pickedUpObject = null;
		AudioController.Play(this.sfxAudioSource, this.playerAudioClips.throwObject);
		this.currentState = EPlayerState.eSTATE_LOCOMOTION;
		this.mAnimator.SetBool("Throw", false);
	}
	
	public virtual void ImmediateLookAtDirection(Vector3 lookAtDirection) {
		this.motor.ImmediateLookAtDirection(lookAtDirection);
	}
	
	public virtual void MovePlayerToSpawnLocation() {
		this.mTransform.position = this.spawnLocation.position;
		this.mTransform.rotation = this.spawnLocation.rotation;
		// Zeroing the velocity keeps leftover motion, such as a fall, from carrying over to the
		// new position.
		this.mRigidbody.velocity = Vector3.zero;
	}
	
	public virtual void MovePlayerToCheckpointLocation() {
		this.mTransform.position = this.checkpointLocation.position;
		this.mTransform.rotation = this.checkpointLocation.rotation;
		this.mRigidbody.velocity = Vector3.zero;
	}
	
	/// <summary>
	/// Movement is refused only during a cinematic or while using an item.
	/// </summary>
	public virtual bool CanMove() {
		bool canMove = this.currentState != EPlayerState.eSTATE_CINEMATIC;
		if(canMove == true)
			canMove = this.currentState != EPlayerState.eSTATE_USING_ITEM;
		return canMove;
	}
	
	/// <summary>
	/// A health of exactly 0 counts as dead, and so does any time spent in the dying or corpse
	/// states, even if health was restored.
	/// </summary>
	public virtual bool IsAlive() {
		bool isAlive = this.combat.health > 0;
		if(isAlive == true)
			isAlive = this.currentState != EPlayerState.eSTATE_DYING;
		if(isAlive == true)
			isAlive = this.currentState != EPlayerState.eSTATE_CORPSE;
		return isAlive;
	}
	
	public virtual float GetHealth() {
		return this.combat.health;
	}
	
	/// <summary>
	/// Both speeds are constants: walking is 0.5 and running is 1.0.
	/// </summary>
	public virtual float GetMaxWalkSpeed() {
		return 0.5f;
	}
	
	public virtual float GetMaxRunSpeed() {
		return 1.0f;
	}
	
	public virtual bool HasObject() {
		return this.hasAnObject;
	}
	
	/// <summary>
	/// Hit, dying and corpse states are kept so that losing the object does not interrupt a hit
	/// reaction or a death; any other state returns to locomotion.
	/// </summary>
	public virtual void TookAwayObject() {
		this.hasAnObject = false;
		this.targetPickableObject = null;
		this.pickedUpObject = null;
		if(this.currentState != EPlayerState.eSTATE_HIT &&
          this.currentState != EPlayerState.eSTATE_DYING &&
           this.currentState != EPlayerState.eSTATE_CORPSE)
			this.currentState = EPlayerState.eSTATE_LOCOMOTION;
		
		this.playerComboController.CancelComboState();
	}
	
	public virtual void ResetTargetEnemy() {
		this.combat.targetEnemy = null;
		this.motor.CancelGoToPosition();
	}
	
	/// <summary>
	/// Acts only while an item is in use, forwarding the object to every receiver under the items
	/// manager.
	/// </summary>
	public virtual void UseGrabberOnPickableObject(GameObject pickableObject) {
		if(this.currentState == EPlayerState.eSTATE_USING_ITEM) {
			this.itemsManager.BroadcastMessage("OnUseGrabberOnPickableObject", pickableObject, SendMessageOptions.RequireReceiver);
			this.mAnimator.SetBool("UsingGrabber", true);
		}
	}

    public virtual bool IsMoving() {
        bool isMoving = this.motor.GetMoveSpeed() > 0;

        return isMoving;
    }
	
	//...(events)...
	
	public virtual void OnSelectedInteractiveObject(GameObject targetObject) {
		if(this.currentState != EPlayerState.eSTATE_USING_ITEM &&
          this.currentState != EPlayerState.eSTATE_DYING &&
           this.currentState != EPlayerState.eSTATE_CORPSE) {
			this.interactiveTarget = targetObject;
			this.currentState = EPlayerState.eSTATE_RUN_TO_TARGET;
			this.motor.GoToPosition(this.interactiveTarget.transform.position, 1.0f);
		}
	}

    public virtual void OnSelectedEnemy(GameObject enemy) {
		if(this.currentState != EPlayerState.eSTATE_USING_ITEM &&
          this.currentState != EPlayerState.eSTATE_DYING &&
           this.currentState != EPlayerState.eSTATE_CORPSE) {
			
			// In dungeons, a non-boss enemy whose vertical gap is at or above
			// maxHeightDiffToAttack is not attacked. Example: with a maximum of 2, an enemy 2.5
			// units higher clears the target and the method returns.
			if(this.levelManager.levelType == ELevelType.eDUNGEON &&
               !enemy.CompareTag(GameTags.Boss)) {
				float heightDiff = Mathf.Abs(enemy.transform.position.y - this.mTransform.position.y);
				if(heightDiff >= this.combat.maxHeightDiffToAttack) {
					this.combat.targetEnemy = null;
					return;
				}
			}
			
			this.combat.targetEnemy = enemy;
			
            // An enemy already within combo range is attacked at once; otherwise the player runs
            // toward it and dashes on arrival.
            if((this.levelManager.levelType == ELevelType.eDUNGEON && MathFunctions.WithinDistanceXZ(enemy.transform.position, this.mTransform.position, CombatStats.COMBO_ATTACK_MAX_DIST)) ||
               (this.levelManager.levelType == ELevelType.ePLANET && MathFunctions.WithinDistance(enemy.transform.position, this.mTransform.position, CombatStats.COMBO_ATTACK_MAX_DIST))) {
				this.currentState = EPlayerState.eSTATE_COMBO_ATTACK;
				this.playerComboController.DoComboAttack();
			}
			else {
				this.currentState = EPlayerState.eSTATE_RUN_TO_DASH_ATTACK;
				// The third argument is the dash distance squared, for example 9 for a dash
				// distance of 3.
				this.motor.GoToPosition(enemy.transform.position, 1.0f, CombatStats.BEGIN_DASH_DIST * CombatStats.BEGIN_DASH_DIST);
			}
		}
		else if(this.currentState == EPlayerState.eSTATE_USING_ITEM) {
			// While an item is in use, enemy selection is passed to the items manager instead of
			// starting an attack.
			this.itemsManager.BroadcastMessage("OnSelectedEnemy", enemy, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void OnComboAttack() {
		// Combo attacks are refused while airborne or about to jump, in a cinematic, interacting,
		// throwing, pushing, using an item, dying, a corpse, or holding an object.
		if(this.currentState != EPlayerState.eSTATE_JUMP &&
		   this.currentState != EPlayerState.eSTATE_FALL &&
		   this.currentState != EPlayerState.eSTATE_CINEMATIC &&
		   this.currentState != EPlayerState.eSTATE_INTERACTION &&
		   this.currentState != EPlayerState.eSTATE_THROW_OBJECT &&
		   this.currentState != EPlayerState.eSTATE_PUSH &&
		   this.currentState != EPlayerState.eSTATE_USING_ITEM &&
		   this.currentState != EPlayerState.eSTATE_DYING &&
		   this.currentState != EPlayerState.eSTATE_CORPSE &&
		   this.mAnimator.GetBool("ShouldJump") == false &&
		   this.hasAnObject == false) {
			this.playerComboController.DoComboAttack();
			this.currentState = EPlayerState.eSTATE_COMBO_ATTACK;
		}
	}
	
	/// <summary>
	/// Called on arrival from either kind of run. Other states ignore it.
	/// </summary>
	public virtual void OnReachedPosition() {
		if(this.currentState == EPlayerState.eSTATE_RUN_TO_TARGET) {
			this.motor.CancelGoToPosition();
			// A target already in reach is reached before Update sees the run, so the run is
			// recorded here and the interaction is still a new entry after an earlier one.
			this.lastState = EPlayerState.eSTATE_RUN_TO_TARGET;
			this.currentState = EPlayerState.eSTATE_INTERACTION;
		}
		else if(this.currentState == EPlayerState.eSTATE_RUN_TO_DASH_ATTACK) {
			// Reaching the enemy after a dash run starts the dash attack and enters combo state,
			// where HandleComboAttack keeps the player aimed.
			this.playerComboController.DoDashAttack();
			this.currentState = EPlayerState.eSTATE_COMBO_ATTACK;
		}
	}
	
	/// <summary>
	/// Toggles the equipped item. This method never changes the state itself; the state changes
	/// only in OnSuccessfulItemActivation or OnFailedItemActivation.
	/// </summary>
	public virtual void OnActivateItem() {
		if(this.gameManager.currentGameState == EGameState.eSTATE_PLAYING) {
			if(this.currentState != EPlayerState.eSTATE_USING_ITEM &&
               this.currentState != EPlayerState.eSTATE_DYING &&
               this.currentState != EPlayerState.eSTATE_CORPSE) {
				this.itemsManager.ActivateEquipedItem();
			}
			else if(this.currentState == EPlayerState.eSTATE_USING_ITEM) {
				this.itemsManager.DeactivateEquipedItem();
			}
		}
	}
	
	public virtual void OnSuccessfulItemActivation() {
		this.currentState = EPlayerState.eSTATE_USING_ITEM;
	}
	
	public virtual void OnFailedItemActivation() {
		this.currentState = EPlayerState.eSTATE_LOCOMOTION;
		this.localizationManager.ShowDialogue(this.localizationManager.genericDialogues.FailedItemActivation);
	}
	
	public virtual void OnEndUsingItem() {
		if(this.currentState == EPlayerState.eSTATE_USING_ITEM)
			this.currentState = EPlayerState.eSTATE_LOCOMOTION;
		this.mAnimator.SetBool("UsingGrabber", false);
		// Because lastState is forced to locomotion, the next handler's entry block still runs
		// when the state is anything other than locomotion, for example a hit taken while the item
		// was in use.
		this.lastState = EPlayerState.eSTATE_LOCOMOTION;
		if(this.endUsingItemDelegateFunction != null)
			this.endUsingItemDelegateFunction.Call(new object[0]);
	}
	
	public virtual void OnGainHealth(float extraHealth) {
		// The result is clamped between 0 and healthMax. Example: health 90, max 100 and a gain of
		// 25 gives 100; a negative gain cannot take health below 0.
		this.combat.health = Mathf.Clamp(this.combat.health + extraHealth, 0, this.combat.healthMax);
	}
	
	public virtual void OnHitEnemy(GameObject hitReceiver, int damageInflicted) {
		// Damage is passed on only during the active hit frame of a combo attack.
		if(this.currentState == EPlayerState.eSTATE_COMBO_ATTACK && this.playerComboController.isInHitFrame == true)
			hitReceiver.SendMessageUpwards("OnHit", damageInflicted, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void MakeUntouchable() {
		this.MakeUntouchable(0.0f);
	}
	
	/// <summary>
	/// Only sets the flag and timer. The blinking shader comes from HandleHit's entry or is applied
	/// directly, as in OnFallHit.
	/// </summary>
	public virtual void MakeUntouchable(float extraDelay) {
		this.combat.isUntouchable = true;
		this.combat.untouchableTimer = this.combat.untouchableMaxTime + extraDelay;
	}
	
	public virtual void ApplyUntouchableShader() {
		this.skinnedMeshrenderer.materials[0].shader = this.shaders.untouchableShader;
		this.skinnedMeshrenderer.materials[1].shader = this.shaders.untouchableShader;
		Color iTweenEndColor = Color.white;
		iTweenEndColor.a = 0.1f;
		// Ping-pongs the color every 0.1 seconds toward white at 0.1 alpha, under a name so that
		// RemoveUntouchableShader can stop it.
		this.iTweenHashtable = iTween.Hash(
			"name", "UntouchableBlinking",
			"color", iTweenEndColor,
			"time", 0.1f,
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.pingPong
		);
		iTween.ColorTo(this.skinnedMeshrenderer.gameObject, this.iTweenHashtable);
	}
	
	public virtual void RemoveUntouchableShader() {
		// The tween is stopped before the colors are reset to opaque white, so that a paused blink
		// does not leave the materials partly transparent.
		iTween.StopByName(this.skinnedMeshrenderer.gameObject, "UntouchableBlinking");
		this.skinnedMeshrenderer.materials[0].color = Color.white;
		this.skinnedMeshrenderer.materials[1].color = Color.white;
		this.skinnedMeshrenderer.materials[0].shader = this.shaders.regularShader;
		this.skinnedMeshrenderer.materials[1].shader = this.shaders.regularShader;
	}
	
	//...(regular and fall hits)...
	
	public virtual void ReceiveHit() {
		this.ResetAnimatorOnHit();
		this.mAnimator.SetBool("Hit", true);
		this.currentState = EPlayerState.eSTATE_HIT;
		this.MakeUntouchable();
	}
	
	/// <summary>
	/// No untouchable window is started, since IsAlive already turns false once the state is dying.
	/// </summary>
	public virtual void ReceiveMortalHit() {
		this.ResetAnimatorOnHit();
		this.mAnimator.SetBool("Die", true);
		this.currentState = EPlayerState.eSTATE_DYING;
	}
	
	public virtual void HitResponse(GameObject instigator, int damage, bool isUnstoppable) {
		// A hit is ignored during the player's own combo hit frame unless it is unstoppable and
		// the player is not already in a hit reaction.
		if(this.playerComboController.isInHitFrame == false || (isUnstoppable == true &&
			this.currentAnimatorState.nameHash != PlayerStates.ANIM_HIT_STATE &&
			this.currentState != EPlayerState.eSTATE_HIT)) {
			this.itemsManager.DeactivateEquipedItem();
			this.motor.LookAt(instigator.transform.position);
			this.levelManager.FrameFreezing();
			GameUtils.cameraManager.ShakePosition(CameraShakes.SOFT_SHORT_SHAKE);
			// Knocks the player one unit backwards over 0.3 seconds. The tween is named so that
			// HandleHit and HandleDying can stop it when the backward sweep meets an obstacle.
			this.iTweenHashtable = iTween.Hash(
				 "name", "HitBackwardsForce",
				 "position", this.mTransform.position - this.mTransform.forward * 1.0f,
				 "time", 0.3f,
				 "easetype", iTween.EaseType.easeOutQuint
			);
			iTween.MoveTo(this.gameObject, this.iTweenHashtable);
			// The particles are parented to the player so they follow any knockback.
			GameObject hitFX = (GameObject)GameObject.Instantiate(this.combat.hitParticlesFX, this.mTransform.position + this.mTransform.up * 1.5f, this.mTransform.rotation);
			hitFX.transform.parent = this.mTransform;
			this.voiceAudioSource.pitch = Random.Range(1.0f - this.playerAudioClips.pitchRandomness, 1.0f + this.playerAudioClips.pitchRandomness);
			AudioController.Play(this.voiceAudioSource, this.playerAudioClips.regularHitVoice);
			AudioController.Play(this.sfxAudioSource, this.playerAudioClips.regularHitSFX);
			// Health can drop below zero; any result at or under 0 takes the death path.
			this.combat.health -= damage;
			if(this.combat.health <= 0)
				this.ReceiveMortalHit();
			else
				this.ReceiveHit();
		}
	}
	
	//...(explosion hit)...
	
	public virtual void ReceiveExplosionHit() {
		this.ResetAnimatorOnHit();
		this.mAnimator.SetBool("ExplosionHit", true);
		this.currentState = EPlayerState.eSTATE_HIT;
		// The extra 0.8 seconds lengthens the untouchable window after an explosion compared with
		// a regular hit.
		this.MakeUntouchable(0.8f);
	}
	
	public virtual void ReceiveExplosionMortalHit() {
		this.ResetAnimatorOnHit();
		this.mAnimator.SetBool("ExplosionHit", true);
		this.mAnimator.SetBool("GroundDeath", true);
		this.currentState = EPlayerState.eSTATE_DYING;
	}
	
	/// <summary>
	/// Unlike HitResponse, this has no frame freeze and no knockback tween; the player turns toward
	/// the hit point.
	/// </summary>
	public virtual void ExplosionHitResponse(Vector3 hitPoint, int damage, bool isUnstoppable) {
        if(this.playerComboController.isInHitFrame == false || (isUnstoppable == true &&
            this.currentAnimatorState.nameHash != PlayerStates.ANIM_HIT_STATE &&
            this.currentState != EPlayerState.eSTATE_HIT)) {
			this.itemsManager.DeactivateEquipedItem();
			this.motor.LookAt(hitPoint);
			GameUtils.cameraManager.ShakePosition(CameraShakes.SOFT_SHORT_SHAKE);
			GameObject hitFX = (GameObject)GameObject.Instantiate(this.combat.hitParticlesFX, this.mTransform.position + this.mTransform.up * 1.5f, this.mTransform.rotation);
			hitFX.transform.parent = this.mTransform;
			this.voiceAudioSource.pitch = Random.Range(1.0f - this.playerAudioClips.pitchRandomness, 1.0f + this.playerAudioClips.pitchRandomness);
			AudioController.Play(this.voiceAudioSource, this.playerAudioClips.explosionHitVoice);
			AudioController.Play(this.sfxAudioSource, this.playerAudioClips.explosionHitSFX);
			this.combat.health -= damage;
			if(this.combat.health <= 0)
				this.ReceiveExplosionMortalHit();
			else
				this.ReceiveExplosionHit();
		}
	}
	
	//...(on hit by trap)...
	public virtual void HitByTrapResponse(GameObject instigator, int damage) {
		if(this.currentAnimatorState.nameHash != PlayerStates.ANIM_HIT_STATE &&
		   this.currentState != EPlayerState.eSTATE_HIT) {
			this.combat.health -= damage;
			if(this.combat.health <= 0) {
				this.mAnimator.SetBool("Die", true);
				this.currentState = EPlayerState.eSTATE_DYING;
			}
			else {
				this.mAnimator.SetBool("Hit", true);
				this.currentState = EPlayerState.eSTATE_HIT;
			}
			GameObject.Instantiate(this.combat.hitParticlesFX, this.mTransform.position + this.mTransform.up * 1.5f, this.mTransform.rotation);
			AudioController.Play(this.sfxAudioSource, this.playerAudioClips.regularHitSFX);
			this.MakeUntouchable();
		}
	}

    public virtual void OnHit(GameObject instigator, int damage, bool isUnstoppable) {
		if(this.combat.isUntouchable == false && this.invisible == false && this.IsAlive())
			this.HitResponse(instigator, damage, isUnstoppable);
	}
	
	public virtual void OnBulletHit(GameObject instigator, int damage) {
		if(this.combat.isUntouchable == false && this.invisible == false && this.IsAlive())
			this.HitResponse(instigator, damage, true);
	}
	
	public virtual void OnExplosionHit(GameObject instigator, int damage) {
		if(this.combat.isUntouchable == false && this.IsAlive())
			this.ExplosionHitResponse(instigator.transform.position, damage, true);
	}
	
	public virtual void OnExplosionHit(ContactPoint contact, int damage) {
		if(this.combat.isUntouchable == false && this.IsAlive()) {
			// Looks toward a point one unit along the contact normal from the contact point.
			Vector3 hitPoint = contact.point + contact.normal;
			this.ExplosionHitResponse(hitPoint, damage, true);
		}
	}
	
	public virtual void OnExplosionHit(ContactPoint contact, Vector3 forcedDirection, int damage) {
		if(this.combat.isUntouchable == false && this.IsAlive()) {
			// The caller's direction replaces the contact normal to decide where the player turns.
			Vector3 hitPoint = contact.point + forcedDirection;
			this.ExplosionHitResponse(hitPoint, damage, true);
		}
	}
	
	/// <summary>
	/// Only flame traps deal damage here. The damage value is truncated to an int; for example, 7.9
	/// becomes 7.
	/// </summary>
	public virtual void OnParticleCollision(GameObject instigator) {
		if(this.combat.isUntouchable == false && this.IsAlive()) {
			FlamesTrap flameTrap = (FlamesTrap)instigator.GetComponent(typeof(FlamesTrap));
			if(flameTrap != null)
				this.HitByTrapResponse(instigator, (int)flameTrap.damageInflicted);
		}
	}
	
	/// <summary>
	/// Always deals 5 damage, with no untouchable or alive check. Because the state does not change
	/// to hit, the blinking shader is applied here directly.
	/// </summary>
	public virtual void OnFallHit() {
		GameUtils.cameraManager.ShakePosition(CameraShakes.SOFT_SHORT_SHAKE);
		this.voiceAudioSource.pitch = Random.Range(1.0f - this.playerAudioClips.pitchRandomness, 1.0f + this.playerAudioClips.pitchRandomness);
		AudioController.Play(this.voiceAudioSource, this.playerAudioClips.hardLandVoice);
		AudioController.Play(this.sfxAudioSource, this.playerAudioClips.hardLandSFX);
		this.combat.health -= 5;
		if(this.combat.health <= 0) {
			this.mAnimator.SetBool("Die", true);
			this.currentState = EPlayerState.eSTATE_DYING;
		}
		else {
			this.MakeUntouchable();
			this.ApplyUntouchableShader();
		}
	}

    /// <summary>
    /// Camera following stops here and resumes in Reset. If the player survives, the level
    /// manager's respawn coroutine is started with 2.0 as its argument.
    /// </summary>
    public virtual void OnRespawn(int damage) {
        GameUtils.cameraController.SendMessage("OnStopFollowingTarget", SendMessageOptions.RequireReceiver);

        this.combat.health -= damage;

        if (this.combat.health <= 0) {
            this.ReceiveMortalHit();
        }
        else {
            this.StartCoroutine(this.levelManager.ReSpawn(2.0f));
        }
    }

    public virtual void OnRespawnFadeOutEnded() {
        this.ReSpawn();
    }

    public virtual void OnResurrectionFadeOutEnded() {
        this.Resurrection();
    }

	/// <summary>
	/// Touching cancels a run to a target or to a dash attack and hands control back to locomotion.
	/// </summary>
	public virtual void OnTouch(Vector3 screenPosition) {
		if(this.currentState == EPlayerState.eSTATE_RUN_TO_TARGET ||
		   this.currentState == EPlayerState.eSTATE_RUN_TO_DASH_ATTACK) {
			this.currentState = EPlayerState.eSTATE_LOCOMOTION;
			this.motor.CancelGoToPosition();
		}
	}
	
	public virtual void OnTap(Vector3 screenPosition) {
		if(this.currentState == EPlayerState.eSTATE_RUN_TO_TARGET ||
           this.currentState == EPlayerState.eSTATE_RUN_TO_DASH_ATTACK) {
			this.currentState = EPlayerState.eSTATE_LOCOMOTION;
			this.motor.CancelGoToPosition();
		}
		else if(this.hasAnObject == true && this.targetPickableObject.isThrowable == true) {
			this.ray = GameUtils.mainCamera.ScreenPointToRay(screenPosition);
			if(Physics.Raycast(this.ray, out this.rayCastHit, GameConstants.MAX_RAY_DIST, this.rayCastingLayers) &&
			   this.rayCastHit.collider.gameObject != this.targetPickableObject.gameObject)
				this.BeginThrowAnimation(this.rayCastHit.point);
		}
	}

	//ManageCinematicStates
	public virtual void BeginCinematic() {
		if(this.currentState == EPlayerState.eSTATE_USING_ITEM)
			this.itemsManager.DeactivateEquipedItem();
		this.motor.CancelGoToPosition();
		this.currentState = EPlayerState.eSTATE_CINEMATIC;
		this.enabled = false;
	}
	
	public virtual void BackFromCinematic() {
		GameUtils.playerController.currentState = EPlayerState.eSTATE_LOCOMOTION;
		this.currentAnimatorState = this.mAnimator.GetCurrentAnimatorStateInfo(0);
		// The state is rebuilt from the animator for a jump or fall. An interaction or throw that
		// was in progress is resumed through lastState, and every other case returns to
		// locomotion.
		if(this.currentAnimatorState.nameHash == PlayerStates.ANIM_JUMP_STATE)
			this.currentState = EPlayerState.eSTATE_JUMP;
		else if(this.currentAnimatorState.nameHash == PlayerStates.ANIM_FALL_STATE)
			this.currentState = EPlayerState.eSTATE_FALL;
		else if(this.lastState == EPlayerState.eSTATE_INTERACTION || this.lastState == EPlayerState.eSTATE_THROW_OBJECT)
			this.currentState = this.lastState;
		else
			this.currentState = EPlayerState.eSTATE_LOCOMOTION;
		this.motor.CancelGoToPosition();
	}
}
