/*
 * Plays the opening cinematic. Dialogues begin 2.5 seconds after start, and a camera travel toward
 * the house begins only once both those dialogues and the first camera travelling have finished,
 * in either order. The readyToBeginNextTravelling flag is shared by the two completion handlers,
 * so whichever arrives second starts the travel. When that travel ends, a 1.5-second timer calls
 * OnAnimationCompleted.
 */
using UnityEngine;

[System.Serializable]
public class LuhPlanet_EntryCinematic : SimpleCinematic
{
    // Variables
	public string[] dialogues;
    public CameraTravelling cameraTravellingToTheHouse;
    /// <summary>
    /// Set by whichever of the dialogue end or the camera-travelling end arrives first.
    /// </summary>
    bool readyToBeginNextTravelling;

    TimerUtility timerBeforeReturning;
    TimerUtility timerBeforeDialogues;

    // Methods
    
    //Cinematic command
    public override void StartCinematic()
    {
        base.StartCinematic();
        timerBeforeDialogues = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        timerBeforeDialogues.AddCallback(OnStartDialogues);
        timerBeforeDialogues.SetTimerDuration(2.5f);
        timerBeforeDialogues.StartTimer();
    }

    public virtual void OnStartDialogues()
    {
        DialogueManager dialogueManager = DialogueManager.GetInstance();
        // The dialogue manager calls OnEndedDialogues by name on this GameObject when the sequence
        // ends.
        dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnEndedDialogues"));
        dialogueManager.StartDialogues();
    }

    public virtual void OnEndedDialogues()
    {
        if (readyToBeginNextTravelling)
        {
            cameraTravellingToTheHouse.onCompleteMessage = new CustomTarget(gameObject, "OnEndToHouseCameraTravelling");
            cameraTravellingToTheHouse.StartMoving();
        }
        else
            readyToBeginNextTravelling = true;
    }

    public override void OnCameraTravellingCompleted()
    {
        if (readyToBeginNextTravelling)
        {
            cameraTravellingToTheHouse.onCompleteMessage = new CustomTarget(gameObject, "OnEndToHouseCameraTravelling");
            cameraTravellingToTheHouse.StartMoving();
        }
        else
            readyToBeginNextTravelling = true;
    }

    /// <summary>
    /// Overridden with an empty body; the steps of this cinematic are run by the timers and
    /// completion callbacks instead.
    /// </summary>
    public override void PlayAnimation()
	{
        
    }
    
    public virtual void OnEndToHouseCameraTravelling()
    {
        timerBeforeReturning = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        timerBeforeReturning.AddCallback(OnAnimationCompleted);
        timerBeforeReturning.SetTimerDuration(1.5f);
        timerBeforeReturning.StartTimer();
    }
}
