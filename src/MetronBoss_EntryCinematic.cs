/*
 * Runs a first dialogue as the animation; its end calls OnAnimationCompleted, which queues the
 * second dialogues and runs the base completion. The cinematic finishes through
 * base.OnCameraReturned only when both the second dialogues have ended and the camera has
 * returned, in either order.
 */
using UnityEngine;

[System.Serializable]
public class MetronBoss_EntryCinematic : SimpleCinematic {

    public string[] firstDialogue;
    public string[] dialogues;

    /// <summary>
    /// Set by whichever of OnDialoguesEnded and OnCameraReturned arrives first.
    /// </summary>
    bool readyToEndCinematic;
	
	DialogueManager dialogueManager;
	
	// Methods
	public override void PlayAnimation()
	{
		dialogueManager = DialogueManager.GetInstance();
        dialogueManager.AddSequence(firstDialogue, new CustomTarget(gameObject, "OnAnimationCompleted"));
		dialogueManager.StartDialogues();
	}

    public override void OnAnimationCompleted()
    {
        dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnDialoguesEnded"));
        dialogueManager.StartDialogues();
        base.OnAnimationCompleted();
    }

    public virtual void OnDialoguesEnded()
    {
        if (readyToEndCinematic)
            base.OnCameraReturned();

        readyToEndCinematic = true;
    }	

    public override void OnCameraReturned()
    {
        if (readyToEndCinematic)
            base.OnCameraReturned();

        readyToEndCinematic = true;
    }
    
    
}
