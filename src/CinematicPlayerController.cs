/*
 * Drives the player through scripted sequences as a two-state machine. PlayAction raises an
 * Animator bool and switches to the action state. Each frame, Update reads layer 0's next animator
 * state and lets HandleAction watch for the move back to idle. When that transition begins, the
 * stored end message is sent if it is valid, and the state returns to movement. GoToPosition hands
 * the walk to the motor and stores a message that OnReachedPosition sends only while this
 * component is enabled.
 */
using UnityEngine;

[System.Serializable]
public class CinematicPlayerController :  MonoBehaviour{
	public EPlayerCinematicState currentState = EPlayerCinematicState.eCINEMATIC_MOVEMENT;
	Vector3 targetPosition = Vector3.zero;
	CustomTarget messageOnReachPosition;
	string actionAnimationName = "";
	CustomTarget messageOnEndAction;
	AnimatorStateInfo currentAnimatorState;
	AnimatorStateInfo nextAnimatorState;
	Transform mTransform; 
	Animator mAnimator;
	CharacterMotorMecanim motor;
	ComboController comboController;
	LevelManager levelManager;
	public void Awake() {
		mTransform = transform;
		mAnimator = (Animator)gameObject.GetComponent(typeof(Animator));
		motor = (CharacterMotorMecanim)gameObject.GetComponent(typeof(CharacterMotorMecanim));
		comboController = (ComboController)gameObject.GetComponent(typeof(ComboController));
		levelManager = LevelManager.GetInstance();
	}
	// Update is called once per frame
	public void Update () {
		// This is refreshed before the switch so HandleAction tests this frame's transition target
		// and not an earlier one.
		nextAnimatorState = mAnimator.GetNextAnimatorStateInfo(0);
		
		switch (currentState){
		case EPlayerCinematicState.eCINEMATIC_MOVEMENT:
			HandleMovement();
			return;
		case EPlayerCinematicState.eCINEMATIC_ACTION:
			HandleAction();
			return;
		}
	}
	public void HandleMovement() {
	}
	public void HandleAction() {
		// While layer 0 is leaving the action for any state other than idle, the action bool is
		// cleared; the end message waits until the transition target is idle.
		if (mAnimator.IsInTransition(0) && nextAnimatorState.nameHash != PlayerStates.ANIM_IDLE_STATE) {
			mAnimator.SetBool(actionAnimationName, false);
		} else if (mAnimator.IsInTransition(0) && nextAnimatorState.nameHash == PlayerStates.ANIM_IDLE_STATE) {
			// Send message after finished action
			if (messageOnEndAction != null && messageOnEndAction.IsValid())
				messageOnEndAction.Send();
			// Leaving the action state here means HandleAction stops running, so the end message
			// is sent at most once per action.
			currentState = EPlayerCinematicState.eCINEMATIC_MOVEMENT;
		}
	}
	
	public void PlayAction(string actionName, CustomTarget messageOnEnd) {
		actionAnimationName = actionName;
		mAnimator.SetBool(actionAnimationName, true);
		messageOnEndAction = messageOnEnd;
		currentState = EPlayerCinematicState.eCINEMATIC_ACTION;

	}
	
	/// <summary>
	/// Plays an action with no end message; one that an earlier action set is dropped.
	/// </summary>
	public void PlayAction(string actionName) {
		actionAnimationName = actionName;
		mAnimator.SetBool(actionAnimationName, true);
		messageOnEndAction = null;
		currentState = EPlayerCinematicState.eCINEMATIC_ACTION;
	}
	
	public void GoToPosition(Vector3 destination, float speed, CustomTarget messageOnEnd) {
		currentState = EPlayerCinematicState.eCINEMATIC_MOVEMENT;
		targetPosition = destination;
		motor.GoToPosition(targetPosition,speed);
		// The message is only stored here; OnReachedPosition sends it when the motor arrives.
		messageOnReachPosition = messageOnEnd;
	}
	
	// Activation / deactivation
	public void Activate() {
		// Buffered combo and dash flags and the combat target are cleared before cinematic control
		// takes over.
		comboController.CancelComboState();
		enabled = true;
	}
	
	public void Deactivate() {
		enabled = false;
	}
	
	public void OnReachedPosition() {
		// The motor is stopped even when this component is disabled; only the message depends on
		// enabled.
		motor.CancelGoToPosition();
		// Send message if enabled
		if (enabled)
			if (messageOnReachPosition != null && messageOnReachPosition.IsValid()) {
				messageOnReachPosition.Send();
			}
	}
	
	public void Main() {
	}
}
