/*
 * The animation step plays a dialogue sequence and completes only when its last line has been
 * hidden, through the OnDialoguesEnded message.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class DialogueSimpleCinematic : SimpleCinematic
{
    public string[] dialogues;
    private DialogueManager dialogueManager;
    public override void StartCinematic()
    {
        base.StartCinematic();
        dialogueManager = DialogueManager.GetInstance();
    }
    public override void PlayAnimation()
    {
        // The manager is fetched again here in case this class's StartCinematic did not run before
        // PlayAnimation.
        if (!dialogueManager)
        {
            dialogueManager = DialogueManager.GetInstance();
        }
        dialogueManager.AddSequence(dialogues, new CustomTarget(this.gameObject, "OnDialoguesEnded"));
        dialogueManager.StartDialogues();
    }
    public virtual void OnDialoguesEnded()
    {
        OnAnimationCompleted();
    }
}
