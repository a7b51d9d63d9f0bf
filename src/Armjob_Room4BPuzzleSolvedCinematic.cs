/*
 * Opens the spike gate, switches off two dialogue triggers, and runs a closing dialogue that ends
 * the cinematic.
 */
using UnityEngine;

[System.Serializable]
public class Armjob_Room4BPuzzleSolvedCinematic : SimpleCinematic 
{
	public AnimatedGateController spikesGate;
	
	public string[] dialoguesAfterCinematic;
	
	public GameObject gateDialogueTrigger;
	public GameObject spikesDialogueTrigger;
	
	public override void PlayAnimation()
	{
		//Open gate.
		spikesGate.OnOpen(10);
		
		// Completion is reported at once, without waiting for the gate animation.
		OnAnimationCompleted();
		
		//Desactivate dialogue triggers.
		gateDialogueTrigger.SetActive(false);
		spikesDialogueTrigger.SetActive(false);
	}
	
	public override void OnCameraReturned()
	{
		//Dialogue stuff.
		DialogueManager dialogueManager = DialogueManager.GetInstance();
					
		// The cinematic ends only when this dialogue finishes, not on the camera return itself.
		dialogueManager.AddSequence(dialoguesAfterCinematic, new CustomTarget(gameObject, "EndCinematic"));
					
		dialogueManager.StartDialogues();
	}
}
