/*
 * Runs the player's melee combo while PlayerController reports the combo-attack state. Each frame,
 * Update copies the player's current animator state and dispatches on its name hash to one handler
 * per attack. Each handler spots entry into a new attack by comparing against lastAnimatorState,
 * plays sounds, and sets isInHitFrame while normalizedTime is inside that attack's window. During
 * a layer-0 transition, a handler asks CheckIfShouldResetComboState whether the combo goes on.
 * DoComboAttack and DoDashAttack feed input through the BufferedComboAttack and ReadyToDashAttack
 * animator bools; if neither is set when a transition starts, the player returns to locomotion.
 */
using UnityEngine;

[System.Serializable]
public class ComboController : MonoBehaviour{
	/// <summary>
	/// This is true only while the current attack is inside its hit window. The handlers also read
	/// its previous value so that a swing sound plays once on entering the window.
	/// </summary>
	public bool isInHitFrame = false;
	public AnimatorStateInfo currentAnimatorState;
	/// <summary>
	/// This holds the state seen when the last attack began, or the transition target after a reset
	/// or cancel. A different hash in a handler means a new attack has started.
	/// </summary>
	AnimatorStateInfo lastAnimatorState;
	PlayerController playerController;
	CharacterMotorMecanim motor;
	Animator mAnimator;
	PlayerAudioClips playerAudioClips;
	/// <summary>
	/// This keeps the dash attack's jump sounds to one play per dash. It is cleared by reset and
	/// cancel.
	/// </summary>
	bool didJump = false;
	
	// Use this for initialization
	public void Start () {
		playerController = GameUtils.playerController;
		motor = (CharacterMotorMecanim)gameObject.GetComponent(typeof(CharacterMotorMecanim));
		mAnimator = (Animator)gameObject.GetComponent(typeof(Animator));
		playerAudioClips = (PlayerAudioClips)gameObject.GetComponent(typeof(PlayerAudioClips));
		
		currentAnimatorState = mAnimator.GetCurrentAnimatorStateInfo(0);
		// Both start equal, so the first attack state seen counts as new only if its hash differs
		// from the state at Start.
		lastAnimatorState = currentAnimatorState;
	}
	
	// Update is called once per frame
	public void Update () {
		if (playerController.currentState == EPlayerState.eSTATE_COMBO_ATTACK){
			currentAnimatorState = playerController.currentAnimatorState;
			
			int stateHash = currentAnimatorState.nameHash;
			if (stateHash == PlayerStates.ANIM_ATTACK_1_STATE) HandleAttack1();
			else if (stateHash == PlayerStates.ANIM_ATTACK_2_STATE) HandleAttack2();
			else if (stateHash == PlayerStates.ANIM_ATTACK_3_STATE) HandleAttack3();
			else if (stateHash == PlayerStates.ANIM_DASH_ATTACK_STATE) HandleDashAttack();
		}
	}
	
	public void HandleAttack1() {
		
		// For example, when the animator moves from the idle state into attack 1, the hashes
		// differ and BeginNewAttack runs. It sets lastAnimatorState to the current state, so later
		// frames of the same attack skip this block.
		if (currentAnimatorState.nameHash != lastAnimatorState.nameHash) {
			BeginNewAttack();
			AudioController.Play(playerController.sfxAudioSource,playerAudioClips.swordSwing1SFX);
		}
		
		// Attack 1 hits for normalizedTime 0.55 to 0.8. At 0.6 isInHitFrame is true; at 0.9 it is
		// false.
		if (currentAnimatorState.normalizedTime >= 0.55f && currentAnimatorState.normalizedTime <= 0.8f) {
			isInHitFrame = true;
		} else {
			isInHitFrame = false;
		}
		
		if (mAnimator.IsInTransition(0))
			CheckIfShouldResetComboState();
		
	}
	
	public void HandleAttack2() {
		
		if (currentAnimatorState.nameHash != lastAnimatorState.nameHash) {
			BeginNewAttack();
			playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness,1.0f + playerAudioClips.pitchRandomness);
			AudioController.Play(playerController.voiceAudioSource,playerAudioClips.endJumpVoice);
			AudioController.Play(playerController.sfxAudioSource,playerAudioClips.swordSwing2SFX);
		}
		
		// Attack 2's hit window is earlier, from 0.25 to 0.55.
		if (currentAnimatorState.normalizedTime >= 0.25f && currentAnimatorState.normalizedTime <= 0.55f) {
			isInHitFrame = true;
		} else {
			isInHitFrame = false;
		}
		
		if (mAnimator.IsInTransition(0))
			CheckIfShouldResetComboState();
		
	}
	
	public void HandleAttack3() {
		if (currentAnimatorState.nameHash != lastAnimatorState.nameHash) {
			
			BeginNewAttack();
			playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness,1.0f + playerAudioClips.pitchRandomness);
			AudioController.Play(playerController.voiceAudioSource,playerAudioClips.attackVoice);
		}
		
		if (currentAnimatorState.normalizedTime >= 0.08f && currentAnimatorState.normalizedTime <= 0.65f) {
			
			// Testing the previous value plays the swing once on entering the 0.08 to 0.65 window
			// rather than every frame.
			if (!isInHitFrame)
				AudioController.Play(playerController.sfxAudioSource,playerAudioClips.swordSwing2SFX);
			
			isInHitFrame = true;
		} else {
			isInHitFrame = false;
		}
		
		if (mAnimator.IsInTransition(0))
			CheckIfShouldResetComboState();
		
	}
	
	public void HandleDashAttack() {
		// The dash request is consumed as soon as the dash attack state runs, so its later
		// transition ends the combo unless a combo attack is buffered.
		mAnimator.SetBool("ReadyToDashAttack",false);
		
		// The jump sounds play once, somewhere in 0.2 to 0.4, guarded by didJump.
		if (currentAnimatorState.normalizedTime >= 0.2f && currentAnimatorState.normalizedTime <= 0.4f && !didJump) {
			
			playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness,1.0f + playerAudioClips.pitchRandomness);
			AudioController.Play(playerController.voiceAudioSource,playerAudioClips.jumpVoice);
			AudioController.Play(playerController.sfxAudioSource,playerAudioClips.jumpSFX);
			didJump = true;
		}
		
		// The dash hit window runs from 0.45 to 0.57. The voice and swing play only on the first
		// frame inside it.
		if (currentAnimatorState.normalizedTime >= 0.45f && currentAnimatorState.normalizedTime <= 0.57f) {
			
			if (!isInHitFrame){
				
				playerController.voiceAudioSource.pitch = Random.Range(1.0f - playerAudioClips.pitchRandomness,1.0f + playerAudioClips.pitchRandomness);
				
				AudioController.Play(playerController.voiceAudioSource, playerAudioClips.attackVoice);
				AudioController.Play(playerController.sfxAudioSource,playerAudioClips.swordSwing2SFX);
			}
			isInHitFrame = true;
		} else {
			isInHitFrame = false;
		}
		
		if (mAnimator.IsInTransition(0)) {
			CheckIfShouldResetComboState();
		}
	}
	
	public void CheckIfShouldResetComboState() {
		// A buffered combo input or a pending dash keeps the combo going through the transition;
		// otherwise the player returns to locomotion.
		if (!mAnimator.GetBool("BufferedComboAttack") && !mAnimator.GetBool("ReadyToDashAttack"))
			ResetComboState();
	}
	
	public void ResetComboState() {
		// Recording the transition target keeps that state from being treated as a newly begun
		// attack.
		lastAnimatorState = mAnimator.GetNextAnimatorStateInfo(0);
		
		playerController.currentState = EPlayerState.eSTATE_LOCOMOTION;
		playerController.combat.targetEnemy = null;
		mAnimator.SetFloat("Speed",0);
		mAnimator.SetBool("BufferedComboAttack",false);
		mAnimator.SetBool("ReadyToDashAttack",false);
		isInHitFrame = false;
		didJump = false;
		motor.CancelGoToPosition();
	}
	
	public void CancelComboState() {
		// This clears the same flags and target as a reset but leaves the player state, Speed and
		// the motor untouched; CinematicPlayerController.Activate calls it.
		lastAnimatorState = mAnimator.GetNextAnimatorStateInfo(0);
		
		playerController.combat.targetEnemy = null;
		mAnimator.SetBool("BufferedComboAttack",false);
		mAnimator.SetBool("ReadyToDashAttack",false);
		isInHitFrame = false;
		didJump = false;
	}
	
	public void BeginNewAttack() {
		NotifyEnemiesAboutNewAttack();
		
		mAnimator.SetBool("BufferedComboAttack",false);
		mAnimator.SetBool("Hit",false);
		mAnimator.SetBool("ExplosionHit",false);
		// After this, the handlers' hash comparison stays false for the rest of this attack.
		lastAnimatorState = currentAnimatorState;
		
		NotifyEnemiesAboutNewAttack();
		
		motor.CancelGoToPosition();
	}
	
	public void NotifyEnemiesAboutNewAttack() {
		
		// This scans the scene on every call and resets each patrol enemy's last-hit record.
		AIPatrolController[] enemies = (AIPatrolController[]) FindObjectsOfType(typeof(AIPatrolController));
		
		foreach(AIPatrolController e in enemies){
			e.ResetLastHit();
		}
	}
	
	public void DoComboAttack() {
		// Input during attack 3 is ignored, so the combo cannot buffer past the third hit.
		if (currentAnimatorState.nameHash != PlayerStates.ANIM_ATTACK_3_STATE)
			mAnimator.SetBool("BufferedComboAttack",true);
	}
	
	public void DoDashAttack () {
		// The dash starts a new attack at once, clearing enemy hit records and any buffered combo.
		// ReadyToDashAttack then holds off a combo reset until HandleDashAttack clears it.
		BeginNewAttack();
		mAnimator.SetBool("ReadyToDashAttack",true);
	}
}
