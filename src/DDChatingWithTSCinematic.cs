/*
 * Plays a scene where DD talks to two enemies that are turned to face him at Start. After the
 * first dialogue, DD turns 180 degrees, then patrols while a second camera travelling plays. When
 * OnDDReachedWP2 runs, enemy2 patrols, a second dialogue starts and completion is reported.
 * base.OnCameraReturned runs only once both the camera has returned and that dialogue has ended.
 * Enemy1 resumes 1.15 s after the dialogue.
 */
using UnityEngine;

[System.Serializable]
public class DDChatingWithTSCinematic : SimpleCinematic 
{
	public string[] cameraTravelling1;
	public PlanetCameraTravelling cameraTravelling2;
	
	public GameObject doctorDietrich;
	public GameObject enemy1;
	public GameObject enemy2;
	public AIPatrolController doctorDietrichPatrolController, enemy1PatrolController, enemy2PatrolController;
	
	public string doctorDietrichTalkAnimation;
	public string[] dialoguesDD;
	public string[] dialoguesDD2;
	
	private AIMotorMecanim enemy1Motor;
	private AIMotorMecanim enemy2Motor;
	/// <summary>
	/// This flag and dialogues2Ended form a join: whichever event comes second calls
	/// base.OnCameraReturned.
	/// </summary>
	private bool cameraReturned;
	private bool dialogues2Ended;
	private TimerUtility timerOnEnemiesResume;

	public override void Start()
	{
		base.Start();
		
		this.doctorDietrichPatrolController = (AIPatrolController)doctorDietrich.GetComponent(typeof(AIPatrolController));
		enemy1PatrolController = (AIPatrolController)enemy1.GetComponent(typeof(AIPatrolController));
		enemy2PatrolController = (AIPatrolController)enemy2.GetComponent(typeof(AIPatrolController));
		
		enemy1Motor = (AIMotorMecanim)enemy1.GetComponent(typeof(AIMotorMecanim));
		enemy2Motor = (AIMotorMecanim)enemy2.GetComponent(typeof(AIMotorMecanim));
		
		this.doctorDietrichPatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
		enemy1PatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
		enemy2PatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
		
		// Both enemies face DD's position as it is at Start.
		enemy1Motor.ImmediateLookAt(doctorDietrich.transform.position);
		enemy2Motor.ImmediateLookAt(doctorDietrich.transform.position);

		this.dialogueManager = DialogueManager.GetInstance();
	}
	
	//dialogue stuff.
	private DialogueManager dialogueManager;

	public override void StartCinematic ()
	{
		base.StartCinematic ();
	}

	public override void PlayAnimation ()
	{
		this.doctorDietrichPatrolController.PlayCinematicAction(doctorDietrichTalkAnimation);

		this.dialogueManager.AddSequence(dialoguesDD, new CustomTarget(gameObject, "OnDialoguesEnded"));

		this.dialogueManager.StartDialogues();
	}
	
	public virtual void OnDialoguesEnded()
	{
		// DD patrols only after the turn clip reports completion.
		this.doctorDietrichPatrolController.PlayCinematicAction("TurnRight180", new CustomTarget(gameObject, "OnDDTurnRightCompleted"));
	}
	
	public virtual void OnDDTurnRightCompleted()
	{
		this.doctorDietrichPatrolController.currentState = EAIState.eSTATE_CHOOSE_WPT;
		this.cameraTravelling2.StartMoving();
		
	}
	
	public virtual void OnDDReachedWP2()
	{
		enemy2PatrolController.currentState = EAIState.eSTATE_CHOOSE_WPT;

		this.dialogueManager.AddSequence(this.dialoguesDD2, new CustomTarget(gameObject, "OnDialogues2Ended"));

		this.dialogueManager.StartDialogues();
		
		// Completion is reported while the second dialogue is still running.
		OnAnimationCompleted();
	}

	public virtual void OnDialogues2Ended ()
	{
		dialogues2Ended = true;

		if(cameraReturned)
			base.OnCameraReturned();

		// Scheduled whether or not the camera has returned yet.
		timerOnEnemiesResume = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		timerOnEnemiesResume.AddCallback(new TimerUtility.Callback(OnResumeEnemies));
		timerOnEnemiesResume.SetTimerDuration(1.15f);
		timerOnEnemiesResume.StartTimer();
	}

	public virtual void OnResumeEnemies ()
	{
		enemy1PatrolController.currentState = EAIState.eSTATE_CHOOSE_WPT;
	}

	public override void OnCameraReturned()
	{
		// DD is hidden as soon as the camera returns, even if the dialogue is still running.
		doctorDietrich.SetActive(false);
		cameraReturned = true;

		if(dialogues2Ended)
			base.OnCameraReturned();
	}
}
