/*
 * Stages the meeting before the boss fight. StartCinematic turns both enemies to face the player
 * over 0.3 s and runs two dialogues in turn. DD then patrols while a second camera travelling
 * plays. When OnDDReachedHologram runs, DD is hidden and the portal effects and music change play.
 * Completion is reported, and on the camera return TXL is switched to chase and activated as a
 * boss.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Armjob_Room5MeetingTheDoctor : SimpleCinematic
{
	public GameObject TXLEnemy;
	public GameObject DDEnemy;
	public AIPatrolController DDEnemyPatrolController, TXLEnemyPatrolController;
	public ParticleSystem portal;
	public ParticleSystem portalParticles;
	public ParticleSystem portalParticlesFlare;
	public AudioClip enterPortalSound;
	public MusicSource levelMusic;
	public MusicSource combatMusic;
	/// <summary>
	/// Volume passed to the music crossfade when DD reaches the hologram.
	/// </summary>
	public float combatMusicVolume = 1f;
	
	private TimerUtility disablePortalParticlesTimer;
	
	public string DDEnemyTalkAnimation;
	public string[] dialogues1;
	public string[] dialogues2;

	public CameraTravelling cameraTravelling2;
	
	private DialogueManager dialogueManager;

	#region Controller implementation
		
		public override void Start()
		{
			
			base.Start();
			
			//Get ai patrol controller.
			DDEnemyPatrolController = (AIPatrolController)DDEnemy.GetComponent(typeof(AIPatrolController));
			TXLEnemyPatrolController = (AIPatrolController)TXLEnemy.GetComponent(typeof(AIPatrolController));

			DDEnemyPatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
			TXLEnemyPatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
		}
		
		public override void StartCinematic ()
		{
			base.StartCinematic();

			//Load dialog manager.
			dialogueManager = DialogueManager.GetInstance();
			
			OnEnemyRotation();
		}
		
		public override void PlayAnimation ()
		{
		}
		
		public override void OnCameraReturned ()
		{			
			//Restart patrol.
			TXLEnemyPatrolController.ResumeBusStop();
			// TXL resumes patrol, then goes into chase with the target already marked as detected.
			TXLEnemyPatrolController.currentState = EAIState.eSTATE_CHASE;
			
			TXLEnemyPatrolController.combat.hasDetectedTarget = true;
			
			//Activate boss.
			ArmjobBossLifeController lifeController = (ArmjobBossLifeController)TXLEnemy.GetComponent(typeof(ArmjobBossLifeController));
			// TXL must carry an ArmjobBossLifeController, or this call throws.
			lifeController.FullyActivation();
			
			base.OnCameraReturned();		
		}
		
		public virtual void OnEnemyRotation ()
		{
			//Set DD animation.
			DDEnemyPatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
			
			Hashtable hash1 = new Hashtable();
			// The player's position is read once, when the turn starts.
			hash1.Add("looktarget",GameUtils.playerTransform.position);
			hash1.Add("time",0.3f);
			hash1.Add("easetype",iTween.EaseType.linear);
			
			iTween.LookTo(DDEnemy,hash1);
			
			DDEnemyPatrolController.PlayCinematicAction(DDEnemyTalkAnimation);
			
			Hashtable hash2 = new Hashtable();
			hash2.Add("looktarget", GameUtils.playerTransform.position);
			hash2.Add("time",0.3f);
			hash2.Add("easetype",iTween.EaseType.linear);
			iTween.LookTo(TXLEnemy,hash2);

			
			dialogueManager.AddSequence(dialogues1, new CustomTarget(gameObject, "OnDialogues1Completed"));
						
			dialogueManager.StartDialogues();
		}
		
		public virtual void OnDialogues1Completed()
		{
			// The second sequence is chained from the end of the first.
			dialogueManager.AddSequence(dialogues2, new CustomTarget(gameObject, "OnDialogues2Completed"));
						
			dialogueManager.StartDialogues();
		}
		
		public virtual void OnDialogues2Completed ()
		{
			DDEnemyPatrolController.EndCinematicAction();
			
			DDEnemyPatrolController.currentState = EAIState.eSTATE_CHOOSE_WPT;
			
			// DD is set back to waypoint choice just as the second travelling starts.
			cameraTravelling2.StartMoving();
		}
		
		public virtual void OnDDReachedHologram ()
		{
			//Deactivate portal.
			portal.Stop();
			
			//Start scripted portal.
			portalParticles.Play();
			portalParticlesFlare.Play();
			
			//Sound.
			AudioController.PlayAtPosition(enterPortalSound, portalParticles.transform.position);

			//Updates music.
			MusicManager.Crossfade(combatMusic, combatMusicVolume, levelMusic, 0, 0.3f);
			
			//Add timer to deactivate particles.
			disablePortalParticlesTimer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
			disablePortalParticlesTimer.AddCallback(new TimerUtility.Callback(DeactivatePortalParticles));
			// The portal particles stop one second after DD reaches the hologram.
			disablePortalParticlesTimer.SetTimerDuration(1);
			disablePortalParticlesTimer.StartTimer();

			//Set DD to inactive to hide.
			DDEnemy.SetActive(false);
			
			OnAnimationCompleted();
		}
		
		public virtual void DeactivatePortalParticles()
		{
			portalParticles.Stop();
			portalParticlesFlare.Stop();
		}
	#endregion

}
