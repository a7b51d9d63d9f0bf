/*
 * Locks the room by turning on both laser doors, activates the listed enemies in the idle state,
 * and after 1 second shows the dialogues, whose end reports the animation complete. On ending, the
 * enemies are set idle again and the camera trigger is widened on x.
 */
using UnityEngine;

[System.Serializable]
public class Metron_Room6EntryCinematic : SimpleCinematic
{
	// Variables
	public Transform cameraPositionDuringCinematic;
	public Transform cameraTriggerTransfrom;
	public LaserGateController laserDoor1;
	public LaserGateController laserDoor2;
	public string[] dialogues;
	public AIPatrolController[] enemiesToSpawn;
	TimerUtility timerTrigger;
	
	// Methods
	
	public override void PlayAnimation()
	{
		laserDoor1.TurnOn();
		laserDoor2.TurnOn();
		
		timerTrigger = (TimerUtility) gameObject.AddComponent(typeof(TimerUtility));
		timerTrigger.AddCallback(OnShowDialogues);
		timerTrigger.SetTimerDuration(1.0f);
		timerTrigger.StartTimer();
		
		foreach(AIPatrolController enemy in enemiesToSpawn)
		{
			enemy.gameObject.SetActive(true);
			// Set right after activation so each enemy starts idle.
			enemy.currentState = EAIState.eSTATE_IDLE;
		}
	}
	
	public virtual void OnShowDialogues()
	{
		DialogueManager dialogueManager = DialogueManager.GetInstance();
		dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnAnimationCompleted"));
		dialogueManager.StartDialogues();
	}
	
	public override void EndCinematic()
	{
		base.EndCinematic();
		foreach(AIPatrolController enemy in enemiesToSpawn)
			enemy.currentState = EAIState.eSTATE_IDLE;
        // Only the x scale becomes 30; y and z keep their current values.
        float cameraTriggerScaleFactor = 30f;
        cameraTriggerTransfrom.localScale = new Vector3(cameraTriggerScaleFactor, cameraTriggerTransfrom.localScale.y, cameraTriggerTransfrom.localScale.z);
    }
}
