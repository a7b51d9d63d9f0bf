/*
 * Drives a patrolling enemy as a per-frame state machine: Update reads the animator's layer-0
 * state once and dispatches to the handler for currentState, and each handler does its entry work
 * only when currentState differs from lastState. Patrol cycles through choosing a waypoint,
 * walking to it and optional bus-stop actions. Detection by hearing or a sight cone switches to a
 * reaction state and widens the view range, and losing sight narrows it again. Damage arrives
 * through the OnHit family, which lowers health and routes to the hit or dying states, and
 * animator bools set here are cleared once the matching animator state starts its exit transition.
 */
using UnityEngine;

[RequireComponent(typeof(Tracker))]
[RequireComponent(typeof(Attack))]
[RequireComponent(typeof(AIMotorMecanim))]
[System.Serializable]
public class AIPatrolController : AIBase
{
    [System.Serializable]
	public class CombatAIStats {					
		public float fovDistance = 4;
		public float fovAngle = 45;
		public float hearingRadius = 3;
		public int healthMax = 20;
		public int health;
		public bool isDangerous = true;
		public float stunnedMaxTime = 5;		
		public float reloadMaxTime = 1;
		public Transform target;
		[System.NonSerialized] public PlayerController targetController;
		/// <summary>
		/// The min values are the starting view and the max values the widened view used while a
		/// target is detected; controlTimerStunned counts seconds spent in the stunned state.
		/// </summary>
		[System.NonSerialized] public float minFovDistance, maxFovDistance, minFovAngle, maxFovAngle, controlTimerStunned;
		[System.NonSerialized] public bool hasDetectedTarget;
		public bool chasePlayer;
		public GameObject hitParticlesFX, deathParticlesFX;
		public CustomTarget[] messagesOnDeath = new CustomTarget[0];

		/// <summary>
		/// Field initializers run before this body, so health starts at healthMax's default of 20;
		/// Restart sets it again from whatever healthMax holds after serialization.
		/// </summary>
		public CombatAIStats() {
			health = healthMax;
		}
	}
	
	public CombatAIStats combat = new CombatAIStats();
	/// <summary>
	/// Distance at which a waypoint counts as reached, set to 0.5 in the constructor.
	/// </summary>
	public float distToReachWaypoint;
	public AudioSource voiceAudioSource, sfxAudioSource, locomotionAudioSource;
	[System.NonSerialized] public EnemyAudioClips enemyAudioClips;
	
	private Tracker followTracker;
	private AIMotorMecanim motor;
	private Attack attack;
	private EnemyWeaponController weaponController;
	private ItemsManager itemsManager;
	private LevelManager levelManager;
	private GameManager gameManager;
	private HUDController hudController;
	private Animator playerAnimator;
	private AnimatorStateInfo currentAnimatorState;
	private BusStop currentBusStop;
	/// <summary>
	/// State the detect-target reaction hands over to when its animation ends, picked by
	/// GetInteractionWithTarget at the moment of detection.
	/// </summary>
	private EAIState nextStateAfterReaction;
	private float originalMass;
	/// <summary>
	/// Player animator state hashes that OnHit and OnDashHit use so one player attack animation
	/// lands only once.
	/// </summary>
	private int currentHit, lastHit;
	private System.Collections.Hashtable iTweenHashtable;
	private string cinematicActionAnimationName, cinematicActionStateName;
	private CustomTarget messageOnEndCinematicAction;
	
	public AIPatrolController() 
	{
		distToReachWaypoint = 0.5f;
		nextStateAfterReaction = EAIState.eSTATE_IDLE;
		
		originalMass = 1.0f; // para hacer un poquito mas estatico el robot respecto a choques con otros rigidbody (ej. las sillas)
	}
	
	/// <summary>
	/// Caches components and singletons, falls back to the current waypoint as spawn point and to
	/// the player as target, and derives the view ranges: with fovDistance 4 and fovAngle 45 the
	/// min values are 4 and 45 and the max values 9 and 65.
	/// </summary>
	public override void Awake() 
	{
		followTracker = (Tracker)gameObject.GetComponent (typeof(Tracker));		
		motor = (AIMotorMecanim)gameObject.GetComponent(typeof(AIMotorMecanim));
		attack = (Attack)gameObject.GetComponent (typeof(Attack));		
		itemsManager = ItemsManager.GetInstance ();
		levelManager = LevelManager.GetInstance();
		gameManager = GameManager.GetInstance ();
		hudController = HUDController.GetInstance ();
		playerAnimator = (Animator)GameUtils.player.GetComponent (typeof(Animator));
		
		// With no spawn location set, the tracker must have a waypoint at currentWpt.
		if (!spawnLocation) spawnLocation = followTracker.waypoints[followTracker.currentWpt].mTransform;
		if (!combat.target) combat.target = GameUtils.playerTransform;
		combat.targetController = (PlayerController)combat.target.GetComponent (typeof(PlayerController));
		combat.minFovDistance = combat.fovDistance;
		combat.minFovAngle = combat.fovAngle;
		combat.maxFovDistance = combat.fovDistance + 5.0f;
		combat.maxFovAngle = combat.fovAngle + 20.0f;
		
		AudioController.InitAudioSource (voiceAudioSource, gameObject);
		AudioController.InitAudioSource (sfxAudioSource, gameObject);
		enemyAudioClips = (EnemyAudioClips)gameObject.GetComponent (typeof(EnemyAudioClips));
		
		weaponController = (EnemyWeaponController)gameObject.GetComponentInChildren(typeof(EnemyWeaponController));
		if (weaponController) weaponController.aiController = this;
		
		// mRigidbody is read only after base.Awake has run, and Restart below needs both the spawn
		// location and that mass.
		base.Awake();
		
		// Replaces the constructor's 1.0 with the rigidbody's configured mass, which Restart
		// restores after a mortal hit has lowered it to 0.1.
		originalMass = mRigidbody.mass;
		
		Restart();

	}
	
	/// <summary>
	/// Puts the enemy back at the spawn point with full health and its original mass; currentState
	/// and the waypoint index are left as they are.
	/// </summary>
	public virtual void Restart() 
	{
		mTransform.position = spawnLocation.position;
		mTransform.rotation = spawnLocation.rotation;
		combat.health = combat.healthMax;
		
		mRigidbody.mass = originalMass;
	}	
	
    /// <summary>
    /// Unlike Restart, also rewinds the patrol to waypoint 0 and forces idle; the spawn point stays
    /// the one chosen in Awake.
    /// </summary>
    public virtual void ReSpawn()
    {
        followTracker.currentWpt = 0;
		currentState = EAIState.eSTATE_IDLE;
        Restart();
    }	
	
	// ESTADOS ///////////////////////////////////////////////
		
	public virtual void Update () 
	{		
        
        // Read once per frame so every handler compares against the same animator snapshot.
        currentAnimatorState = mAnimator.GetCurrentAnimatorStateInfo(0);
        		
		switch (currentState)
		{			
		
			// estados abstractos					
			case EAIState.eSTATE_IDLE: HandleIdle (); break;		
			case EAIState.eSTATE_FORCED_IDLE: HandleForcedIdle(); break;
			case EAIState.eSTATE_PLAY_ACTION: HandlePlayAction(); break;
			case EAIState.eSTATE_FOLLOW_WPT: HandleFollowWpt (); break;	
			case EAIState.eSTATE_CHOOSE_WPT: HandleChooseWpt (); break;				
			case EAIState.eSTATE_DETECT_TARGET: HandleDetectTarget (); break;
			case EAIState.eSTATE_LOST_TARGET: HandleLostTarget (); break;
			case EAIState.eSTATE_CHASE: HandleChase (); break;			
			case EAIState.eSTATE_TAKE_AIM: HandleTakeAim (); break;
			case EAIState.eSTATE_ATTACK: HandleAttack (); break;
			case EAIState.eSTATE_POST_ATTACK: HandlePostAttack(); break;	
			case EAIState.eSTATE_STUNNED: HandleStunned(); break;
			case EAIState.eSTATE_HIT: HandleHit(); break;		
			case EAIState.eSTATE_DYING: HandleDying(); break;
		    case EAIState.eSTATE_AUTO3D_OBJECTIVE: HandleAuto3DObjective(); break;
			case EAIState.eSTATE_AUTO3D_OBJECTIVE_HIT: HandleAuto3DObjectiveHit(); break;
			case EAIState.eSTATE_PLAY_CINEMATIC_ACTION: HandlePlayCinematicAction(); break;
		}		
		
	}	
	
    /// <summary>
    /// Before detection, looks for the target on frames where ShouldLookForTarget allows it and
    /// otherwise resumes the patrol; with no path cycle the enemy just stays idle. After detection,
    /// idle acts as a dispatch point that moves straight on to chase, aim, action or idle through
    /// GetInteractionWithTarget.
    /// </summary>
    public virtual void HandleIdle() {
			
		if (currentState != lastState) {
			lastState = currentState;		
		}
		
		if (!combat.hasDetectedTarget) {
		
			if (ShouldLookForTarget() != 0) {
                if (DetectsTarget())
                    DetectTargetReaction();
				else if (followTracker.cycleType != EPathCycle.ePATH_CYCLE_NONE)
					currentState = EAIState.eSTATE_CHOOSE_WPT;
			
			}
			else
				if (followTracker.cycleType != EPathCycle.ePATH_CYCLE_NONE)
					currentState = EAIState.eSTATE_CHOOSE_WPT;
		}		
		else
			currentState = GetInteractionWithTarget();
	}
	
	/// <summary>
	/// Stops the motor once on entry and then holds; nothing in this handler leaves the state, so
	/// another caller must change currentState.
	/// </summary>
	public virtual void HandleForcedIdle() {
		if (currentState != lastState) {
			lastState = currentState;
			motor.ForceStopMovement();
		}
	}

    /// <summary>
    /// On entry, sets the bus stop's animation bool if it has one, clears it when the animator
    /// starts leaving for a non-idle state, and finishes the stop when the animator heads back to
    /// idle. The second condition groups as (transition to idle and PLAYING) or NOT_PLAYED, so a
    /// stop with no animation stays NOT_PLAYED and completes on its first frame.
    /// </summary>
    public virtual void HandlePlayAction()
    {
		if (currentState != lastState) {
			lastState = currentState;
            motor.ForceStopMovement();					
			if (!string.IsNullOrEmpty(currentBusStop.animation)) {		
				mAnimator.SetBool(currentBusStop.animation, true);	
				followTracker.currentBusStopState = EBusStopState.PLAYING;		
			}
		}

        if(mAnimator.IsInTransition(0) && mAnimator.GetNextAnimatorStateInfo(0).nameHash != AIStates.ANIM_IDLE_STATE)
		{
			mAnimator.SetBool(currentBusStop.animation, false);
		}
		else if (mAnimator.IsInTransition(0) &&
                 mAnimator.GetNextAnimatorStateInfo(0).nameHash == AIStates.ANIM_IDLE_STATE &&
                 followTracker.currentBusStopState == EBusStopState.PLAYING ||
                 followTracker.currentBusStopState == EBusStopState.NOT_PLAYED)
		{
			if (currentBusStop.message.IsValid()) {
				currentBusStop.message.Send ();
			}
			// A forced pause holds the enemy here until ResumeBusStop sets resumeBusStop;
			// forcePauseOnlyOnce then clears forcePause so the next visit does not pause.
			if (currentBusStop.forcePause) {
				followTracker.currentBusStopState = EBusStopState.PAUSED;
				followTracker.resumeBusStop = false;
			}
			else 
				currentState = EAIState.eSTATE_IDLE;
		}
		if (followTracker.currentBusStopState == EBusStopState.PAUSED && followTracker.resumeBusStop) {
			currentState = EAIState.eSTATE_IDLE;
			if (currentBusStop.forcePauseOnlyOnce) {
				currentBusStop.forcePause = false;
			}
		}
		
		// The target can interrupt the action at any point; the action bool is cleared first so
		// the animator can leave it.
		if (ShouldLookForTarget() != 0 && DetectsTarget()) 
		{
			mAnimator.SetBool(currentBusStop.animation, false);
			DetectTargetReaction ();
		}
				
    }

	public virtual void HandleFollowWpt() {
		
		if (currentState != lastState) {
			lastState = currentState;
		}
		
		// Planet levels measure full 3D distance, other levels only the horizontal XZ distance.
		if (levelManager.levelType == ELevelType.ePLANET) {
			if (MathFunctions.WithinDistance (mTransform.position, followTracker.currentWptPos, distToReachWaypoint))
				ReachedDestination();
		}
		else {
			if (MathFunctions.WithinDistanceXZ (mTransform.position, followTracker.currentWptPos, distToReachWaypoint))
				ReachedDestination();
		}
		
		if (ShouldLookForTarget() != 0 && DetectsTarget()) 
			DetectTargetReaction ();
	}

	/// <summary>
	/// Advances currentWpt by the path's cycle type, then switches to following it. Loop wraps:
	/// with 3 waypoints, index 2 goes to 0. Ping-pong bounces at the ends: with 3 waypoints at
	/// index 2 moving forward, 3 equals the length, so the direction flips and the index becomes 1.
	/// One-way past the last waypoint goes to forced idle and returns before any waypoint is read.
	/// </summary>
	public virtual void HandleChooseWpt() {
		
		if (currentState != lastState) {
			lastState = currentState;
		}
		int nextWpt;
		switch (followTracker.cycleType)	{
		case EPathCycle.ePATH_CYCLE_LOOP:
			followTracker.currentWpt = (++followTracker.currentWpt) % followTracker.waypoints.Length;
			break;
		case EPathCycle.ePATH_CYCLE_PING_PONG:
			nextWpt = (!followTracker.direction) ? followTracker.currentWpt-1 : followTracker.currentWpt+1;
			if (nextWpt < 0 || nextWpt == followTracker.waypoints.Length) {
				followTracker.direction = !followTracker.direction;
				followTracker.currentWpt = (!followTracker.direction) ? followTracker.currentWpt-1 : followTracker.currentWpt+1;
			}
			else
				followTracker.currentWpt = nextWpt;
			break;
		case EPathCycle.ePATH_CYCLE_ONE_WAY:
			followTracker.currentWpt++;
			if (followTracker.currentWpt >= followTracker.waypoints.Length) {
				currentState = EAIState.eSTATE_FORCED_IDLE;
				return;
			}
			break;

		}

        followTracker.currentWptPos = followTracker.waypoints[followTracker.currentWpt].mTransform.position;
		// Marks choose-waypoint as the last state so HandleFollowWpt sees a change on its first
		// frame.
		lastState = currentState;
		currentState = EAIState.eSTATE_FOLLOW_WPT;
	} 
	
	/// <summary>
	/// Leaves the reaction when its animation starts to transition out or has played 80%, whichever
	/// comes first, moving to the state picked at detection.
	/// </summary>
	public virtual void HandleDetectTarget() {
		if (currentState != lastState) {
			lastState = currentState;
			mAnimator.SetBool("ShouldAttack", false);
		}
				

		if (currentAnimatorState.nameHash == AIStates.ANIM_DETECT_TARGET_STATE && mAnimator.IsInTransition(0)) {
			mAnimator.SetBool("DetectTarget", false);            
			currentState = nextStateAfterReaction;
		}		
		else if (currentAnimatorState.nameHash == AIStates.ANIM_DETECT_TARGET_STATE && currentAnimatorState.normalizedTime >= 0.8f) {			
			mAnimator.SetBool("DetectTarget", false);
            currentState = nextStateAfterReaction;
		}
		
	}
	
	public virtual void HandleLostTarget() {
		if (currentState != lastState) {
			lastState = currentState;
		}
				
		// Once the lost-target animation starts to transition out, resumes patrol or idles and
		// restarts the footstep audio stopped at detection; the target can still be picked up
		// again on any frame.
		if (currentAnimatorState.nameHash == AIStates.ANIM_LOST_TARGET_STATE && mAnimator.IsInTransition(0)) {			
			mAnimator.SetBool("LostTarget", false);
			mAnimator.SetBool("ShouldAttack", false);	

			if (followTracker.cycleType == EPathCycle.ePATH_CYCLE_NONE)
				currentState = EAIState.eSTATE_IDLE;
			else
				currentState = EAIState.eSTATE_CHOOSE_WPT;	
			AudioController.Play (locomotionAudioSource);		
		}
		
		if (ShouldLookForTarget() != 0 && DetectsTarget()) 
			DetectTargetReaction ();
	}
	
	public virtual void HandleChase() {
		
		if (currentState != lastState) {
			lastState = currentState;
			mAnimator.SetBool("ShouldAttack", false);	              
		}
		
		CheckIfShouldAttack ();	
		
		// The visibility check runs on frames where frameCount modulo 10 is nonzero, nine frames
		// in every ten.
		if (Time.frameCount % 10 != 0)
			CheckIfStillDetectingTarget();
	}
	
	public virtual void HandleTakeAim() {
		
		if (currentState != lastState) {
			lastState = currentState;			
		}
		
		CheckIfShouldAttack ();
		
		if (Time.frameCount % 10 != 0)
			CheckIfStillDetectingTarget();
		
	}
	
	/// <summary>
	/// Attack owns the per-frame attack logic; this state only waits for the attack animation to
	/// start leaving, then clears ShouldAttack.
	/// </summary>
	public virtual void HandleAttack() {		
			
		if (currentState != lastState) {
			lastState = currentState;       		
			AudioController.PlayIfNotPlaying(voiceAudioSource, enemyAudioClips.preparingAttack);
		}
		
		attack.HandleAttackState();

        if (currentAnimatorState.nameHash == AIStates.ANIM_ATTACK_STATE && mAnimator.IsInTransition(0))
        {
            mAnimator.SetBool("ShouldAttack", false);
            currentState = EAIState.eSTATE_POST_ATTACK;
        }
        
	}	
	
	public virtual void HandlePostAttack() {
		
		if (currentState != lastState) {
			lastState = currentState;
			AudioController.PlayIfNotPlaying(voiceAudioSource, enemyAudioClips.postAttack);
		}			
		
		// hasDetectedTarget is still set, so idle passes straight back to the interaction state.
		if (currentAnimatorState.nameHash == AIStates.ANIM_IDLE_STATE)
            currentState = EAIState.eSTATE_IDLE;		
		
		
	}
	
	/// <summary>
	/// The timer restarts on each entry; with stunnedMaxTime 5 the enemy goes idle after five
	/// seconds here.
	/// </summary>
	public virtual void HandleStunned () {
		
		if (currentState != lastState) {
			combat.controlTimerStunned = 0;
			lastState = currentState;
		}
		
		combat.controlTimerStunned += Time.deltaTime;
		if (combat.controlTimerStunned >= combat.stunnedMaxTime)
			currentState = EAIState.eSTATE_IDLE;
	}
	
	public virtual void HandleHit () {
		
		if (currentState != lastState) {
			lastState = currentState;    				
		}
		
		// Stops OnHit's backwards knockback tween once the rigidbody would run into something
		// within 1 unit behind it.
		RaycastHit hit = new RaycastHit();
		if (mRigidbody.SweepTest(-mTransform.forward, out hit, 1))
			iTween.StopByName(gameObject, "AIHitBackwardsForce");	
		
		if (currentAnimatorState.nameHash == AIStates.ANIM_HIT_STATE && mAnimator.IsInTransition (0)) {
			currentState = EAIState.eSTATE_IDLE;
		}
			
	}	
	
	/// <summary>
	/// On entry freezes all rigidbody motion, then follows the dying animation: the death rattle
	/// plays while normalizedTime is between 0.2 and 0.3, and at 1 the death particles spawn half a
	/// unit up and the object is destroyed.
	/// </summary>
	public virtual void HandleDying() {
			
		if (currentState != lastState) {
			lastState = currentState;				
			mRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ |
									 RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;			
		}
		
		RaycastHit hit = new RaycastHit();
		if (mRigidbody.SweepTest(-mTransform.forward, out hit, 1))
			iTween.StopByName(gameObject, "AIHitBackwardsForce");	
		
		if (mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == AIStates.ANIM_DYING_STATE) {
			if (currentAnimatorState.normalizedTime > 0.2f && currentAnimatorState.normalizedTime < 0.3f)
				AudioController.PlayIfNotPlaying(sfxAudioSource, enemyAudioClips.deathRattle);
		}
	
		if (mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == AIStates.ANIM_DYING_STATE && currentAnimatorState.normalizedTime >= 1) {						
			Instantiate(combat.deathParticlesFX, mTransform.position+Vector3.up*0.5f, Quaternion.identity);
			// Destroy takes effect at the end of the frame, so the death messages below still go
			// out.
			Destroy(gameObject);
						
			foreach (CustomTarget target in combat.messagesOnDeath) {
				target.Send();
			}
		}  			
	}
	
	public virtual void HandleAuto3DObjective () {

		if (currentState != lastState)
			lastState = currentState;
	}

	public virtual void HandleAuto3DObjectiveHit () {
		
		if (currentState != lastState) {
			lastState = currentState;
		}
		
		// Clears HitAuto3D once the hit animation is playing, and on its exit transition returns
		// to idle and tells receivers under ItemsManager that the hit ended; RequireReceiver logs
		// an error if none handles OnObjectiveHitEnd.
		if (currentAnimatorState.nameHash == AIStates.ANIM_HIT_AUTO3D_STATE) {
			if (mAnimator.GetBool("HitAuto3D") && !mAnimator.IsInTransition(0))
				mAnimator.SetBool ("HitAuto3D", false);
			else if (mAnimator.IsInTransition(0)) {
				currentState = EAIState.eSTATE_IDLE;
				ItemsManager.GetInstance().BroadcastMessage("OnObjectiveHitEnd", SendMessageOptions.RequireReceiver);
			}
			
		}
	}

	/// <summary>
	/// lastState is not updated here, so ForceStopMovement runs every frame in this state, and the
	/// exit sets currentState back to the state held before the cinematic, whose entry work then
	/// does not run again.
	/// </summary>
	public virtual void HandlePlayCinematicAction () {
		
		if (currentState != lastState) {
			motor.ForceStopMovement();
		}
		
		if (currentAnimatorState.IsName(cinematicActionStateName) && !mAnimator.IsInTransition(0)) {
			mAnimator.SetBool(cinematicActionAnimationName, false);
		}
		else if (currentAnimatorState.IsName(cinematicActionStateName) && mAnimator.IsInTransition(0)) {
			currentState = lastState;
			if (messageOnEndCinematicAction != null && messageOnEndCinematicAction.IsValid()) {
				messageOnEndCinematicAction.Send();
			}
		}
	}
	
	// DETECTAR SITUACIONES ///////////////////////////////////////////////
	
	public virtual void ReachedDestination () {
			// When the tracker has bus stops, the playlist is indexed by waypoint, and a null
			// entry means that waypoint has no action.
			if (followTracker.busStops) {
				currentBusStop = followTracker.busStopsPlaylist[followTracker.currentWpt];
				if (currentBusStop != null) {
					followTracker.currentBusStopState = EBusStopState.NOT_PLAYED;
					currentState = EAIState.eSTATE_PLAY_ACTION;
				}
				else
					currentState = EAIState.eSTATE_CHOOSE_WPT;
			}
			else
				currentState = EAIState.eSTATE_CHOOSE_WPT;			
	}	

	/// <summary>
	/// Hearing is checked first, so the sight raycast runs only when the target is not heard.
	/// </summary>
	public virtual bool DetectsTarget() {		
        return (HearsTarget() || SeesTarget(ESeeMethod.eINSIDE_FOVANGLE));
    }
	
	public virtual bool HearsTarget() {
		// Needs both: the target inside hearingRadius and the player moving.
		return (MathFunctions.WithinDistance (mTransform.position, combat.target.position, combat.hearingRadius) && GameUtils.playerController.IsMoving());
	}
	
	public virtual bool SeesTarget(ESeeMethod checkMethod) {
		
		bool seesTarget = false;		
				
		RaycastHit hit = new RaycastHit();
		// The ray starts 1.5 m up and heads for the target at that height, so a wall between them
		// within fovDistance blocks the sight.
		Vector3 origin = mTransform.position + mTransform.up * 1.5f;
		Vector3 direction = combat.target.position - mTransform.position;
		float distanceCollider = Mathf.Infinity;
		// With no hit within fovDistance on the Dungeon layers, distanceCollider stays infinite
		// and nothing blocks sight.
		if (Physics.Raycast(origin, direction, out hit, combat.fovDistance, LayerNames.GetLayerMask(LayerNames.Dungeon)))
			distanceCollider = hit.distance;
		
		float distanceToTarget = MathFunctions.DistanceBetween(mTransform.position, combat.target.position);
		if (distanceToTarget < distanceCollider) {
			if (checkMethod == ESeeMethod.eINSIDE_FOVANGLE) {			
				// The target is taken into local space and normalized in 3D before its XZ part is
				// compared with local forward, so a height difference lowers the dot. With
				// fovAngle 45 the dot must exceed cos 22.5°, about 0.924.
				Vector3 v = mTransform.InverseTransformPoint(combat.target.position);
				v.Normalize();
				float dot = Vector2.Dot(Vector2.up, new Vector2(v.x, v.z));

				if (dot > Mathf.Cos(combat.fovAngle * 0.5f * Mathf.Deg2Rad))
					seesTarget = true;
				else
					seesTarget = false;
			} else 
				seesTarget = true;
		}
			
		return seesTarget;
	}
	
	/// <summary>
	/// Picks the follow-up state before marking detection, widens the view to its max values and
	/// stops the footstep audio.
	/// </summary>
	public virtual void DetectTargetReaction () {
		nextStateAfterReaction = GetInteractionWithTarget();
		currentState = EAIState.eSTATE_DETECT_TARGET;
		combat.hasDetectedTarget = true;
		combat.fovDistance = combat.maxFovDistance;
		combat.fovAngle = combat.maxFovAngle;
		mAnimator.SetBool("DetectTarget", true);
		mAnimator.SetBool("LostTarget", false);

		AudioController.Stop (locomotionAudioSource);
		AudioController.Play(voiceAudioSource, enemyAudioClips.detectedTarget);
	}
	
	/// <summary>
	/// Reverses DetectTargetReaction: narrows the view back to the min values and plays the
	/// lost-target animation.
	/// </summary>
	public virtual void LostTargetReaction () {
		
		currentState = EAIState.eSTATE_LOST_TARGET;
		combat.hasDetectedTarget = false;
		combat.fovDistance = combat.minFovDistance;
		combat.fovAngle = combat.minFovAngle;
		mAnimator.SetBool("LostTarget", true);

		AudioController.Play(voiceAudioSource, enemyAudioClips.lostTarget);
	}
	
	/// <summary>
	/// A non-dangerous enemy reacts to the player by playing its bus-stop action, or idles before
	/// it has reached a bus stop.
	/// </summary>
	public virtual EAIState GetInteractionWithTarget() {
		if (combat.isDangerous)
			return combat.chasePlayer ? EAIState.eSTATE_CHASE : EAIState.eSTATE_TAKE_AIM;
		else 
			return currentBusStop != null ? EAIState.eSTATE_PLAY_ACTION : EAIState.eSTATE_IDLE;
	}
	
	/// <summary>
	/// Attacks only a live target within attack range; a dead target sends the enemy to idle, and
	/// otherwise the state is left unchanged.
	/// </summary>
	public virtual void CheckIfShouldAttack () {
		if (attack.IsCloserEnoughToAttack(combat.target) && combat.targetController.currentState != EPlayerState.eSTATE_CORPSE) {
            mAnimator.SetBool("ShouldAttack", true);
			currentState = EAIState.eSTATE_ATTACK;
		}
		else if (combat.targetController.currentState == EPlayerState.eSTATE_CORPSE) {
			currentState = EAIState.eSTATE_IDLE;
		}
	}
	
	/// <summary>
	/// Returns 0 outside play, when the target is a corpse, on every tenth frame or when the target
	/// is beyond fovDistance, and 1 otherwise; the range is 3D on planet levels and XZ elsewhere.
	/// </summary>
	public virtual int ShouldLookForTarget () {
			
		int shouldLook;
		if (gameManager.currentGameState == EGameState.eSTATE_PLAYING && combat.targetController.currentState != EPlayerState.eSTATE_CORPSE) {
			if (levelManager.levelType == ELevelType.ePLANET)	{
				shouldLook = Time.frameCount % 10;
				if (shouldLook != 0)
					shouldLook = MathFunctions.WithinDistance(mTransform.position, combat.target.position, combat.fovDistance) ? 1 : 0;
			}
			else {
				shouldLook = Time.frameCount % 10;
				if (shouldLook != 0)
					shouldLook = MathFunctions.WithinDistanceXZ(mTransform.position, combat.target.position, combat.fovDistance) ? 1 : 0;
			}
		}
		else 
			shouldLook = 0;

		return shouldLook;
	}
	
	/// <summary>
	/// Sight here ignores the cone, so a detected target is kept until a wall blocks it or it
	/// leaves fovDistance, which is at its max while detecting. A dead target only clears
	/// hasDetectedTarget and leaves the state change to CheckIfShouldAttack.
	/// </summary>
	public virtual void CheckIfStillDetectingTarget () {
		if (levelManager.levelType == ELevelType.ePLANET) {
			if (!(SeesTarget(ESeeMethod.eALL_AROUND) && MathFunctions.WithinDistance (mTransform.position, combat.target.position, combat.fovDistance)))
				LostTargetReaction();
			else if (combat.targetController.currentState == EPlayerState.eSTATE_CORPSE)
				combat.hasDetectedTarget = false;
		}
		else {
			if (!(SeesTarget(ESeeMethod.eALL_AROUND) && MathFunctions.WithinDistanceXZ (mTransform.position, combat.target.position, combat.fovDistance)))
				LostTargetReaction();
			else if (combat.targetController.currentState == EPlayerState.eSTATE_CORPSE)
				combat.hasDetectedTarget = false;
		}
	}

	public virtual void PlayCinematicAction (string actionName, CustomTarget messageOnEnd) {
		
		cinematicActionAnimationName = actionName;
		// IsName is matched against the full path with the base layer prefix, while the animator
		// bool uses the bare action name.
		cinematicActionStateName = "Base Layer." + actionName;
		mAnimator.SetBool(cinematicActionAnimationName, true);
		messageOnEndCinematicAction = messageOnEnd;
		
		currentState = EAIState.eSTATE_PLAY_CINEMATIC_ACTION;
	}
	
	public virtual void PlayCinematicAction (string actionName) {
		
		cinematicActionAnimationName = actionName;
		cinematicActionStateName = "Base Layer." + actionName;
		mAnimator.SetBool(cinematicActionAnimationName, true);
		messageOnEndCinematicAction = null;
		
		currentState = EAIState.eSTATE_PLAY_CINEMATIC_ACTION;
	}
	
	/// <summary>
	/// Only sets the EndAction bool; the animator's transition out then ends the cinematic state in
	/// HandlePlayCinematicAction.
	/// </summary>
	public virtual void EndCinematicAction () {
		mAnimator.SetBool("EndAction", true);
	}
	
	// CONTROLADORES DE MANOS ///////////////////////////////////////////////

	public virtual void ResumeBusStop () {
		followTracker.resumeBusStop = true;
	}
		
	/// <summary>
	/// Lets the same player animation count as a new hit again in OnHit and OnDashHit.
	/// </summary>
	public virtual void ResetLastHit () {
		lastHit = 0;
	}
	
	/// <summary>
	/// Sets the hit state directly, so its entry block runs on the next Update; the particles spawn
	/// 1.5 units up as a child of the enemy.
	/// </summary>
	public virtual void ReceiveHit () {
		
		mAnimator.SetBool("Hit", true);
		
		currentState = EAIState.eSTATE_HIT;
		GameObject hitParticlesInstance = (GameObject)Instantiate (
			combat.hitParticlesFX,
			mTransform.position + mTransform.up*1.5f,
			Quaternion.identity
			);
			hitParticlesInstance.transform.parent = mTransform;
			
			AudioController.Play (voiceAudioSource, enemyAudioClips.hit);
		
	}
	
	/// <summary>
	/// Drops mass to 0.1, moves the enemy and its selector child to the Corpses layer and clears
	/// the player's target enemy.
	/// </summary>
	public virtual void ReceiveMortalHit () {
		
		mAnimator.SetBool("Die", true);
		
		currentState = EAIState.eSTATE_DYING;
		mRigidbody.mass = 0.1f;
		gameObject.layer = LayerNames.Corpses;
        ObjectSelector selector = (ObjectSelector)gameObject.GetComponentInChildren(typeof(ObjectSelector));
        if (selector) 
			selector.gameObject.layer = LayerNames.Corpses;
		GameUtils.playerController.ResetTargetEnemy();		
		hudController.OnFlashFrame();
			
		GameObject hitParticlesInstance = (GameObject)Instantiate (
			combat.hitParticlesFX,
			mTransform.position + mTransform.up*1.5f,
			Quaternion.identity
			);
			hitParticlesInstance.transform.parent = mTransform;
			
			AudioController.Play (voiceAudioSource, enemyAudioClips.die);
				
	}

	// FUNCIONES PUBLICAS GLOBALES ///////////////////////////////////////////////

	public virtual void OnHitPlayer () {
				
		// Damage reaches the player only while the attack is in its hit frame.
		if (attack.isInHitFrame)
			GameUtils.playerController.OnHit(gameObject, attack.damageInflicted, attack.isUnstoppable);
		
	}
	
	/// <summary>
	/// A hit counts only when the player's current animation state hash differs from the last
	/// counted one, or is the jump state, which always counts. Example: two OnHit calls during one
	/// swing apply damage once, until ResetLastHit or a different animation.
	/// </summary>
	public virtual void OnHit (int damage) {	

		/* por problemas de framerate entre la animacion del player y del enemigo, hice esta comprobacion de hit */	
		
		if (currentState != EAIState.eSTATE_DYING) {
				
				currentHit = playerAnimator.GetCurrentAnimatorStateInfo(0).nameHash;

				if ((currentHit != lastHit) || (currentHit == PlayerStates.ANIM_JUMP_STATE)) {

					lastHit = currentHit;

					Vector3 playerToEnemy = mTransform.position - GameUtils.playerTransform.position;
					playerToEnemy.Normalize ();

					motor.ImmediateLookAt(GameUtils.playerTransform.position);
					AudioController.PlayAtPosition(enemyAudioClips.hitImpact, mTransform.position);
					
					levelManager.FrameFreezing();
					ShakeParameters shakeParam = new ShakeParameters(new Vector3(0.025f, 0.02f, 0.025f), 0.4f);
					GameUtils.cameraManager.ShakePosition(shakeParam);
					
					// Named so HandleHit and HandleDying can stop this 1-unit, 0.3 s backwards
					// push early.
					iTweenHashtable = iTween.Hash("name", 	"AIHitBackwardsForce",
					                              "position", 	mTransform.position - mTransform.forward*1f,
					                              "time",		0.3f,
					                              "easetype",	iTween.EaseType.easeOutQuint);			
					iTween.MoveTo(gameObject, iTweenHashtable);

					combat.health -= damage;
		
					if (combat.health <= 0)
						ReceiveMortalHit (); 
					else 
						ReceiveHit (); 
			
					if (attack.animatedMechanism)
						attack.animatedMechanism.SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
						
				}
				
		}
		
		// Runs even for ignored hits, so the attack's hit frame is always consumed.
		mAnimator.SetBool ("DetectTarget", false);
		attack.isInHitFrame = false;
	}
	
	/// <summary>
	/// Same deduplication as OnHit but without knockback, look-at or impact sound, and it is also
	/// ignored while already in the hit state.
	/// </summary>
	public virtual void OnDashHit (int damage) {
	
		if (currentState != EAIState.eSTATE_HIT && currentState != EAIState.eSTATE_DYING) {
				
				currentHit = playerAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
				if (currentHit != lastHit) {
					lastHit = currentHit;

					levelManager.FrameFreezing();
					ShakeParameters shakeParam = new ShakeParameters(new Vector3(0.025f, 0.02f, 0.025f), 0.4f);
					GameUtils.cameraManager.ShakePosition(shakeParam);
			
					combat.health -= damage;

					if (combat.health <= 0)
						ReceiveMortalHit (); 
					else 
						ReceiveHit (); 
						
				}
				
		}
		
		
		attack.isInHitFrame = false;
	}
	
	public virtual void OnExplosionHit (int damage) {
	
		// Ignored in the hit and dying states, so a dying enemy does not die again.
		if (currentState != EAIState.eSTATE_HIT && currentState != EAIState.eSTATE_DYING) {
			combat.health -= damage;
	
			if (combat.health <= 0)
				ReceiveMortalHit (); 
			else 
				ReceiveHit (); 
		}
	}

	public virtual void OnBulletHit () {
		
		if (currentState != EAIState.eSTATE_HIT && currentState != EAIState.eSTATE_DYING) {
			// damage of bullet is 1
			combat.health -= 1;
		
		    if (combat.health <= 0)
				ReceiveMortalHit (); 
			else 
				ReceiveHit ();
		}
		
	}

	/// <summary>
	/// Kills outright whatever the health, even during the hit state; only an enemy already dying
	/// ignores it.
	/// </summary>
	public virtual void OnTrapHit () {
		
		if (currentState != EAIState.eSTATE_DYING) {
			combat.health = 0;
			ReceiveMortalHit ();
		}
		
	}
	
	public virtual void OnCollisionEnter (Collision collision) {
		
		// caso collider con el jumpspot, pierde el objetivo
		if (collision.gameObject.CompareTag(GameTags.JumpSpot))
		{
			// Also runs when the target was never detected; LostTargetReaction still switches to
			// the lost-target state.
			LostTargetReaction();
		}		
		
		
	}

	public virtual void Suspend () {
		this.mAnimator.speed = 0f;
	}
	
	public virtual void ResumeSuspended () {
		this.mAnimator.speed = 1f;
	}
	
	/// <summary>
	/// Freezes the animator only for a dangerous enemy that has detected its target; Resume
	/// restores speed regardless.
	/// </summary>
	public virtual void Pause () {
		if (combat.hasDetectedTarget && combat.isDangerous)
			this.mAnimator.speed = 0f;
	}
	
	public virtual void Resume () {
		this.mAnimator.speed = 1f;
	}
	
	// otras funcs ///////////////////////////////////////////////
		
	public virtual void OnDrawGizmosSelected()
	{
		// fov distance				
		Gizmos.matrix = this.transform.localToWorldMatrix;
		// The frustum is drawn in local space so it follows the enemy's facing; the hearing sphere
		// switches back to world space.
		Gizmos.color = new Color(0, 1, 0, 0.5f);		
		Gizmos.DrawFrustum(Vector3.zero, combat.fovAngle, combat.fovDistance, 0.5f, 1);
		
		// hear distance
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.color = new Color(0, 1, 0.5f, 0.5f);
		Gizmos.DrawWireSphere(this.transform.position, combat.hearingRadius);

	}
	
	public virtual void Main() { }
}
