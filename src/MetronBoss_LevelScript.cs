/*
 * Scripts a boss fight around buttons, an auto-3D puzzle and help dialogues. Each button press
 * begins a cinematic and plays the dialogue set for that press count, which ends by triggering its
 * cinematic. Solving the puzzle pauses the 30-second help timer, stops the terminals and, after a
 * 0.1 timer, stuns the boss and may show a one-time hands hint. Help dialogues suspend the boss
 * and resume it when they end. MetronBossIsDead plays a death cinematic and staggered explosions.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public partial class MetronBoss_LevelScript : MonoBehaviour
{
	public AIMetronBossController metronBoss;
	
	int activatedButtonsCounter;
	
	public string[] dialoguesOnFirstButtonPressed;
	public string[] dialoguesOnSecondButtonPressed;
	public string[] dialoguesOnLastButtonPressed;
	public string[] dialoguesHelpAuto3D;
	public string[] dialoguesHelpHands;
	
	// Cinematics for dialogues
	public Cinematic firstButtonPressedCinematic;
	public Cinematic secondButtonPressedCinematic;
	public Cinematic lastButtonPressedCinematic;
	public Cinematic tempusFugitIsDeadCinematic;
	
	// *** WHEN METRON BOSS IS DEAD ***
	// Explosions
	public GameObject metronDeathExplosion1;
	public GameObject metronDeathExplosion2;
	public GameObject metronDeathExplosion3;
	public GameObject metronDeathExplosion4;
	public GameObject metronDeathExplosion5;
	
	public MusicSource introMusic;
	public MusicSource combatMusic;

	TimerUtility helpAuto3DTimer;
	bool showHelpHands = false;
	bool showedHelpHands = false;
	
	TimerUtility auto3DTimerTrigger;
	
	Auto3DPuzzleController auto3DPuzzleController;
	MetronBossTerminalsManager terminalsManager;
	
	GameManager gameManager;
	DialogueManager dialogueManager;

	public MetronBoss_LevelScript () {
	}
	
	public virtual void  Awake (){
		// Init the auto3DTimer
		auto3DTimerTrigger = (TimerUtility) gameObject.AddComponent(typeof(TimerUtility));
		auto3DTimerTrigger.SetGameplayTimer();
		auto3DTimerTrigger.AddCallback(new TimerUtility.Callback (SuccessfulAuto3DPuzzle));
		auto3DTimerTrigger.SetTimerDuration(0.1f);
		
		// Init the helpAuto3DTimer
		helpAuto3DTimer = (TimerUtility) gameObject.AddComponent(typeof(TimerUtility));
		helpAuto3DTimer.SetGameplayTimer();
		helpAuto3DTimer.AddCallback(new TimerUtility.Callback (ShowHelpAuto3D));
		helpAuto3DTimer.SetTimerDuration(30.00f);	
		
		auto3DPuzzleController = (Auto3DPuzzleController) FindObjectOfType(typeof(Auto3DPuzzleController));
		terminalsManager = (MetronBossTerminalsManager) metronBoss.GetComponent(typeof(MetronBossTerminalsManager));
		
		gameManager = GameManager.GetInstance();
		dialogueManager = DialogueManager.GetInstance();
		
		// The explosions start hidden and are switched on one by one in MetronBossIsDead.
		metronDeathExplosion1.SetActive(false);
		metronDeathExplosion2.SetActive(false);
		metronDeathExplosion3.SetActive(false);
		metronDeathExplosion4.SetActive(false);
		metronDeathExplosion5.SetActive(false);		
		
		ThirdPersonCameraController nocCamera = (ThirdPersonCameraController) GameUtils.cameraManager.GetComponent(typeof(ThirdPersonCameraController));
		
		// Sets the third-person camera height to 17 for this level.
		nocCamera.height = 17f;
	}
	
	public virtual void  OnButtonActivated (){
		// The running count picks the sequence: 1, 2 and 3 map to the first, second and last; any
		// other count matches no case.
		activatedButtonsCounter++;
		
		gameManager.BeginCinematic();
		
		switch(activatedButtonsCounter) {
		case 1:
			FirstButtonActivatedSequence();
			
			break;
		case 2:
			SecondButtonActivatedSequence();
			
			break;
		case 3:
			LastButtonActivatedSequence();
			
			break;
		}
	}
	
	public virtual void FirstButtonActivatedSequence () {
		dialogueManager.AddSequence(
			dialoguesOnFirstButtonPressed,
			new CustomTarget (firstButtonPressedCinematic.gameObject, "OnTriggerCinematic")
		);
		
		dialogueManager.StartDialogues();
	}
	
	public virtual void SecondButtonActivatedSequence () {
		dialogueManager.AddSequence(
			dialoguesOnSecondButtonPressed,
			new CustomTarget (secondButtonPressedCinematic.gameObject, "OnTriggerCinematic")
		);
		
		dialogueManager.StartDialogues();
	}
	
	public virtual void LastButtonActivatedSequence () {
		dialogueManager.AddSequence(
			dialoguesOnLastButtonPressed,
			new CustomTarget (lastButtonPressedCinematic.gameObject, "OnTriggerCinematic")
		);
		
		dialogueManager.StartDialogues();
	}
	
	public virtual void OnAuto3DPuzzleSolved () {
		// Pauses the help countdown and restarts the 0.1 trigger, so the stun happens through
		// SuccessfulAuto3DPuzzle rather than inside this call.
		helpAuto3DTimer.PauseTimer();
		
		auto3DTimerTrigger.ResetTimer();
		auto3DTimerTrigger.StartTimer();
		
		terminalsManager.Stop();
	}
	
	public virtual void SuccessfulAuto3DPuzzle () {

		// Set the stunned state here
		metronBoss.SetStunnedHandsDown();
		
		// The hands hint appears at most once and only after EnableHelpHands, because
		// ShowHelpHands sets showedHelpHands.
		if(showHelpHands && !showedHelpHands)
			ShowHelpHands();		
	}
	
	/// <summary>
	/// Clearing resolved lets the puzzle be solved again, and the terminals switch to another
	/// active one.
	/// </summary>
	public virtual void ResetAuto3DPuzzle () {
		auto3DPuzzleController.resolved = false;
		
		terminalsManager.ChangeActiveTerminal();
	}

	/// <summary>
	/// After the death cinematic is triggered, the explosions switch on at 0.8, 1.6, 2.1, 2.6 and
	/// 3.1. The method must run as a coroutine for the waits to take effect.
	/// </summary>
	public virtual IEnumerator  MetronBossIsDead (){
		// Cinematic for monster screaming & dying
		tempusFugitIsDeadCinematic.OnTriggerCinematic();
		
		yield return new WaitForSeconds(0.8f);
		
		metronDeathExplosion1.SetActive(true);
		
		yield return new WaitForSeconds(0.8f);
		
		metronDeathExplosion2.SetActive(true);
		
		yield return new WaitForSeconds(0.5f);

		metronDeathExplosion3.SetActive(true);

		yield return new WaitForSeconds(0.5f);
		
		metronDeathExplosion4.SetActive(true);
		
		yield return new WaitForSeconds(0.5f);
		
		metronDeathExplosion5.SetActive(true);
	}

	/// <summary>
	/// Resetting before starting makes each call restart the countdown instead of continuing a
	/// paused one.
	/// </summary>
	public virtual void StartHelpAuto3DTimer () {
		helpAuto3DTimer.ResetTimer();
		helpAuto3DTimer.StartTimer();
	}
	
	/// <summary>
	/// Suspends the boss under a cinematic; OnShowHelpAuto3DDialoguesEnded resumes it and ends the
	/// cinematic, so the two stay paired.
	/// </summary>
	public virtual void ShowHelpAuto3D () {
		gameManager.BeginCinematic();
		
		metronBoss.Suspend();
		
		dialogueManager.AddSequence(
			dialoguesHelpAuto3D,
			new CustomTarget (gameObject, "OnShowHelpAuto3DDialoguesEnded")
		);
		
		dialogueManager.StartDialogues();
	}
	
	public virtual void OnShowHelpAuto3DDialoguesEnded() {
		metronBoss.ResumeSuspended();
		
		gameManager.EndCinematic();
	}
	
	public virtual void EnableHelpHands () {
		showHelpHands = true;
	}
	
	/// <summary>
	/// Setting showedHelpHands first keeps SuccessfulAuto3DPuzzle from queuing this hint again.
	/// </summary>
	public virtual void ShowHelpHands () {
		showedHelpHands = true;
		
		gameManager.BeginCinematic();
		
		metronBoss.Suspend();
		
		dialogueManager.AddSequence(
			dialoguesHelpHands,
			new CustomTarget (gameObject, "OnShowHelpHandsDialoguesEnded")
		);
		
		dialogueManager.StartDialogues();
	}
	
	public virtual void OnShowHelpHandsDialoguesEnded() {
		metronBoss.ResumeSuspended();
		
		gameManager.EndCinematic();
	}
	
	public virtual void  Main (){
	}
}
