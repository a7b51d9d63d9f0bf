/*
 * Runs a fleeing character as a state machine on the inherited currentState and lastState,
 * advancing only in eSTATE_PLAYING. When the player comes within hearingRadius on the XZ plane, it
 * plays a fright animation and picks an escape point from roomLimits. It runs there, picks again
 * while the player keeps up, and returns to idle on arrival once unheard. AILuhKingMotorMecanim
 * does the moving, reading currentState, currentEscapePosition, escapeSpeed and the obstacle
 * fields that AILuhKingObstacle triggers set here. Handlers treat the first frame on which
 * currentState differs from lastState as entry and do their one-off work there.
 */
using UnityEngine;

[System.Serializable]
public class AILuhKingController : AIBase
{
	public GameObject helmet;
	
	public Luh_Room5Puzzle luhRoom5Puzzle;
	
	/// <summary>
	/// Measured in the XZ plane only.
	/// </summary>
	public float hearingRadius = 3f;
	
	public float baseSpeed = 3.5f;
	public float extraSpeed = 0.5f;
	/// <summary>
	/// Set to baseSpeed + extraSpeed while the player is heard and eased back toward baseSpeed
	/// otherwise; the motor uses it as forward speed while escaping.
	/// </summary>
	[System.NonSerialized] public float escapeSpeed;
	
	public AILuhKingRoomLimits roomLimits;
	
	/// <summary>
	/// The point the motor steers toward in the detect, choose and escape states.
	/// </summary>
	public Vector3 currentEscapePosition = Vector3.zero;
		
	private GameObject target;
	[System.NonSerialized] public Transform targetTransform;
	
	/// <summary>
	/// The position copy lets the motor steer around the obstacle; both fields are cleared together
	/// on exit.
	/// </summary>
	[System.NonSerialized] public AILuhKingObstacle currentObstacle;
	[System.NonSerialized] public Vector3 currentObstaclePosition = Vector3.zero;
	
	/// <summary>
	/// Sent only on the move from choosing a waypoint into escape, not when escape picks a new
	/// point.
	/// </summary>
	public CustomTarget onEscapeMessage;

	public AudioSource voiceAudioSource;
	[System.NonSerialized] public LuhKingAudioClips luhKingAudioClips;
	
	/// <summary>
	/// Refreshed before dispatch so that handlers see this frame's animation.
	/// </summary>
	private AnimatorStateInfo currentAnimatorState;
	
	private AILuhKingMotorMecanim motor;
	
	private GameManager gameManager;

	public override void Awake ()
	{
		base.Awake();
		
		motor = (AILuhKingMotorMecanim) gameObject.GetComponent(typeof(AILuhKingMotorMecanim));
		
		AudioController.InitAudioSource(voiceAudioSource, this.gameObject);
		luhKingAudioClips = (LuhKingAudioClips) gameObject.GetComponent(typeof(LuhKingAudioClips));
		
		// Requires GameUtils.player to be set when this runs.
		target = GameUtils.player;
		targetTransform = target.transform;
		
		gameManager = GameManager.GetInstance();
	}
	
	public virtual void Update ()
	{
		// Nothing advances outside eSTATE_PLAYING, including the easing of escapeSpeed.
		if(gameManager.currentGameState == EGameState.eSTATE_PLAYING) {
			currentAnimatorState = mAnimator.GetCurrentAnimatorStateInfo(0);
			
			switch(currentState){
			case EAIState.eSTATE_IDLE:
				HandleIdle();
				break;
			case EAIState.eSTATE_DETECT_TARGET:
				HandleDetectTarget();
				break;
			case EAIState.eSTATE_CHOOSE_WPT:
				HandleChooseWpt();
				break;
			case EAIState.eSTATE_ESCAPE:
				HandleEscape();
				break;
			case EAIState.eSTATE_AUTO3D_OBJECTIVE:
				HandleForcedIdle();
				break;
			case EAIState.eSTATE_AUTO3D_OBJECTIVE_HIT:
				HandleAuto3DObjectiveHit();
				break;
			case EAIState.eSTATE_STUNNED:
				HandleStunned();
				break;
			}
		}
	}
			
	/// <summary>
	/// Only records entry; the motor also skips this state, so the character stays put.
	/// </summary>
	public virtual void HandleForcedIdle ()
	{
		if(currentState != lastState) lastState = currentState;
	}
	
	public virtual void HandleIdle ()
	{
		if(currentState != lastState) lastState = currentState;
		
		if(HearsTarget()) DetectTargetReaction();
	}
		
	public virtual void HandleDetectTarget ()
	{
		if(currentState != lastState){
			// Chosen on entry so the motor can turn toward it during the fright animation.
			currentEscapePosition = roomLimits.GetEscapePosition(mTransform.position, targetTransform.position);
			lastState = currentState;
		}
		
		if(currentAnimatorState.nameHash == AIStates.ANIM_DETECT_TARGET_STATE){
			// Waits until the detect animation is 90% through before starting escape.
			if(currentAnimatorState.normalizedTime >= 0.9f){
				mAnimator.SetBool("DetectTarget", false);
				mAnimator.SetBool("Escape", true);
				
				currentState = EAIState.eSTATE_CHOOSE_WPT;
			}
		}
	}
	
	public virtual void HandleChooseWpt ()
	{
		if(currentState != lastState) lastState = currentState;
		
		// Picks a point from current positions and enters escape in the same frame.
		currentEscapePosition = roomLimits.GetEscapePosition(mTransform.position, targetTransform.position);

		escapeSpeed = baseSpeed + extraSpeed;
		
		currentState = EAIState.eSTATE_ESCAPE;

		if(onEscapeMessage != null && onEscapeMessage.IsValid())
			onEscapeMessage.Send();
	}
	
	public virtual void HandleEscape ()
	{
		if(currentState != lastState){
			lastState = currentState;
			
			// Runs on entry, so the puzzle notice and voice line happen once per escape.
			luhRoom5Puzzle.OnLuhKingEscaped();
			
			AudioController.Play(voiceAudioSource, luhKingAudioClips.beginEscape);
		}
		
		// While the player stays near, speed stays boosted and arriving only picks a new point.
		if(HearsTarget()){
			escapeSpeed = baseSpeed + extraSpeed;
			
			if(
				MathFunctions.WithinDistanceXZ(mTransform.position, this.currentEscapePosition, 0.5f)
			) currentEscapePosition = roomLimits.GetEscapePosition(mTransform.position, targetTransform.position);
		}else{
			// At 60 fps the factor is about 0.083, so from 4 toward 3.5 the speed drops by about
			// 0.04 in one frame.
			escapeSpeed = Mathf.Lerp(escapeSpeed, baseSpeed, 5 * Time.deltaTime);
			
			if(
				MathFunctions.WithinDistanceXZ(mTransform.position, this.currentEscapePosition, 0.5f)
			){
				// Arrival while unheard ends the escape, and hearing can start the cycle again
				// from idle.
				mAnimator.SetBool("Escape", false);
				
				currentState = EAIState.eSTATE_IDLE;
			}
		}
	}
	
	public virtual void HandleAuto3DObjectiveHit ()
	{
		if(currentState != lastState){
			// On entry the helmet is detached, moved to the PlayerWeapon layer, given a collider
			// and rigidbody, launched back and up, and set spinning.
			helmet.layer = LayerNames.PlayerWeapon;
			helmet.transform.parent = null;
			helmet.AddComponent(typeof(MeshCollider));
			helmet.AddComponent(typeof(Rigidbody));
			helmet.rigidbody.AddForce(-mTransform.forward * 800f);
			helmet.rigidbody.AddForce(mTransform.up * 650f);
			
			RotateOverAxis helmetRotationController = (RotateOverAxis) helmet.AddComponent(typeof(RotateOverAxis));
			helmetRotationController.rotationAxis = -Vector3.right;
			helmetRotationController.desiredRotationSpeed = 300f;

			lastState = currentState;
		}

		if(currentAnimatorState.nameHash == AIStates.ANIM_HIT_AUTO3D_STATE){
			
			// Clears HitAuto3D once the hit animation plays outside a transition; the next
			// transition out returns to idle and broadcasts OnObjectiveHitEnd, which requires a
			// receiver.
			if(mAnimator.GetBool("HitAuto3D") && !mAnimator.IsInTransition(0)){
				mAnimator.SetBool("HitAuto3D", false);
			}else if(mAnimator.IsInTransition(0)){
				currentState = EAIState.eSTATE_IDLE;
					
				ItemsManager.GetInstance().BroadcastMessage("OnObjectiveHitEnd", SendMessageOptions.RequireReceiver);
			}
		}
	}
	
	public virtual void HandleStunned ()
	{
		if(currentState != lastState){
			lastState = currentState;
			
			// On entry the character moves to the NPCS layer and the puzzle is told the battle
			// ended.
			if(gameObject.layer != LayerNames.NPCS) gameObject.layer = LayerNames.NPCS;
			
			luhRoom5Puzzle.OnLuhKingBattleEnded();
		}
	}
	
	public virtual bool HearsTarget ()
	{
		return MathFunctions.WithinDistanceXZ(mTransform.position, targetTransform.position, hearingRadius);
	}

	public virtual void DetectTargetReaction ()
	{
		// State and animator flag are set together so HandleDetectTarget finds the detect
		// animation.
		currentState = EAIState.eSTATE_DETECT_TARGET;
		mAnimator.SetBool("DetectTarget", true);
		
		AudioController.Play(voiceAudioSource, luhKingAudioClips.frightReaction);
	}
	
	public virtual void OnEnterObstacle (AILuhKingObstacle obstacle)
	{
		currentObstacle = obstacle;
		// Replaces any current obstacle.
		currentObstaclePosition = currentObstacle.transform.position;
	}
	
	public virtual void OnExitObstacle (AILuhKingObstacle obstacle)
	{
		// Only leaving the obstacle it is avoiding clears it, not leaving one entered earlier.
		if(obstacle != currentObstacle) return;
		currentObstacle = null;
		currentObstaclePosition = Vector3.zero;
	}
	
	/// <summary>
	/// Both toggles require an Auto3DObjective on this object.
	/// </summary>
	public virtual void OnSetReadyToUseAuto3DOnIt ()
	{
		((Auto3DObjective)(gameObject.GetComponent(typeof(Auto3DObjective)))).readyToUseAuto3DOnIt = true;
	}
	
	public virtual void OnUnSetReadyToUseAuto3DOnIt ()
	{
		((Auto3DObjective)(gameObject.GetComponent(typeof(Auto3DObjective)))).readyToUseAuto3DOnIt = false;
	}
			
	public virtual void OnDrawGizmos ()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(this.transform.position, hearingRadius);

		Gizmos.DrawIcon (currentEscapePosition, "objective.png");
	}
}
