/*
 * Runs a two-step cinematic: sequence 0 queues and starts the dialogues with
 * OnPlayingAnimationCompleted on this object as their target, and sequence 1 opens the gate with
 * argument 2. Sequence 0 relies on StartCinematic having fetched the dialogue manager first.
 */
using UnityEngine;

[System.Serializable]
public partial class Luh_Room5OnPickedEspecialObjectCinematic : ComposedCinematic {

	public string[] dialogues;
	public AnimatedGateController gateToOpen;
	private DialogueManager dialogueManager;

	public Luh_Room5OnPickedEspecialObjectCinematic ()
	{
	}

	public override void OnTriggerCinematic()
	{
		base.OnTriggerCinematic();
	}

	public override void StartCinematic()
	{
		base.StartCinematic();
		dialogueManager = DialogueManager.GetInstance();
	}

	public override void PlayAnimation(int numSequence)
	{
		switch (numSequence)
		{
		case 0:
			dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnPlayingAnimationCompleted"));
			dialogueManager.StartDialogues();
			break;
		case 1:
			gateToOpen.OnOpen(2f);
			break;
		}
		ChangeState(ComposedCinematic.EState.ePLAYING_FOR_ANIMATION);
	}
}
