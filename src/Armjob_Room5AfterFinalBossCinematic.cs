/*
 * Runs the post-boss earthquake. It starts a portal effect and resets the player's combo. The
 * player then walks to the nearest marker. One second after arrival the screen shakes with sound,
 * and one second later a dialogue runs, whose end completes the animation. On the camera return,
 * the portal trigger and looping earthquake particles are enabled.
 */
using UnityEngine;

[System.Serializable]
public class Armjob_Room5AfterFinalBossCinematic : SimpleCinematic 
{
	public BoxCollider portalTrigger;
	public ParticleSystem portal;
	public GameObject earthquakeParticles;
	public AudioSource shakeAudioSource;
	public Transform[] targetPositions;
	public string[] dialogues;
	
	private TimerUtility timerBeforeStartDialogues;
	private TimerUtility timerBeforeStartShaking;
	private DialogueManager dialogueManager;
	private ScriptedCameraShaker scriptedCameraShaker;
	
	public override void StartCinematic()
	{
		base.StartCinematic();
		
		//Get dialogue manager.
		dialogueManager = DialogueManager.GetInstance();
		// The ScriptedCameraShaker must be on this same object; OnStartShaking relies on it.
		scriptedCameraShaker = (ScriptedCameraShaker)gameObject.GetComponent(typeof(ScriptedCameraShaker));
		
		//Start scripted portal.
		portal.Play();
	}
	
	/// <summary>
	/// Left empty: the sequence is driven by the player's arrival callback instead.
	/// </summary>
	public override void PlayAnimation ()
	{
	}
	
	public override void StartCameraPath()
	{
		//Reset player combo.
		ComboController comboController = (ComboController)GameUtils.player.GetComponent(typeof(ComboController));
		comboController.ResetComboState();
		
		//Get closest target.
		Vector3 origin = playerController.transform.position;
		Vector3 target = new Vector3();
		float targetDistance = Mathf.Infinity;
		for(int x=0; x<targetPositions.Length; x++)
		{
			float distance = (targetPositions[x].position - origin).magnitude;
			
			if(distance < targetDistance)
			{
				targetDistance = distance;
				target = targetPositions[x].position;
			}
		}
		
		//Make player go to position.
		cinematicPlayerController.GoToPosition(target, playerController.GetMaxWalkSpeed(), new CustomTarget(gameObject, "OnPlayerReachedPoint"));
		
		// The base camera path starts after the walk is ordered.
		base.StartCameraPath();
	}
	
	public virtual void OnPlayerReachedPoint ()
	{
		//Init timer to start shake.
		timerBeforeStartShaking = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		timerBeforeStartShaking.AddCallback(new TimerUtility.Callback(OnStartShaking));
		// The shake starts 1 s after arrival, and OnStartShaking adds another 1 s before the
		// dialogues, so they start 2 s after arrival.
		timerBeforeStartShaking.SetTimerDuration(1f);
		timerBeforeStartShaking.StartTimer();
		
		//Stop player from moving.
		CharacterMotorMecanim playerMotor = (CharacterMotorMecanim)GameUtils.player.GetComponent(typeof(CharacterMotorMecanim));
		playerMotor.ForceStopMovement();
	}
	
	public virtual void OnStartShaking ()
	{
		//Start earthquake.
		scriptedCameraShaker.Play();
		
		//Start audio.
		shakeAudioSource.Play();
		
		//Init timer to start dialogues.
		timerBeforeStartDialogues = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		timerBeforeStartDialogues.AddCallback(new TimerUtility.Callback(OnStartDialogues));
		timerBeforeStartDialogues.SetTimerDuration(1f);
		timerBeforeStartDialogues.StartTimer();
	}
	
	public virtual void OnStartDialogues()
	{
		//Start dialogues.
		dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnDialoguesEnded"));
		dialogueManager.StartDialogues();
	}
	
	public virtual void OnDialoguesEnded ()
	{
		// Completion waits for this dialogue rather than for any animation.
		OnAnimationCompleted();
	}
	
	public override void OnCameraReturned ()
	{
		base.OnCameraReturned();
		
		//Enable portal collider.
		portalTrigger.enabled = true;
		
		//Keep earthquake loop.
		earthquakeParticles.SetActive(true);
	}
	
	public virtual void OnDrawGizmosSelected ()
	{
		foreach(Transform marker in targetPositions)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawWireSphere(marker.position, 0.5f);
		}
	}
}
