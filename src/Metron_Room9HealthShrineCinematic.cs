/*
 * Makes Luh follow luhTarget as the cinematic starts, then plays the dialogues as the animation.
 * One second in, Luh is retargeted to luhTargetOffset. The dialogue end calls OnAnimationCompleted
 * by name.
 */
using UnityEngine;

[System.Serializable]
public class Metron_Room9HealthShrineCinematic : SimpleCinematic
{
    // Inspector variables
    public AILuhController luhNPC;

    public Transform luhTarget;
    public Transform luhTargetOffset;

    TimerUtility luhPositionTimer;

    public string[] dialogues;
    DialogueManager dialogueManager;

    // Methods       

    public override void StartCinematic()
    {
        // Fetched first: without a camera travelling the base runs PlayAnimation at once.
        dialogueManager = DialogueManager.GetInstance();
        base.StartCinematic();
        luhNPC.OnFollowing(luhTarget);
    }

    public override void PlayAnimation()
    {
        dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnAnimationCompleted"));
        dialogueManager.StartDialogues();

        // This timer is independent of the dialogues, so Luh moves 1 second in whether or not they
        // have finished.
        luhPositionTimer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        luhPositionTimer.AddCallback(ChangeLuhPosition);
        luhPositionTimer.SetTimerDuration(1.0f);
        luhPositionTimer.StartTimer();
    }

    public virtual void ChangeLuhPosition()
    {
        luhNPC.OnFollowing(luhTargetOffset);
    }
}
