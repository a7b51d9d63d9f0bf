/*
 * Shakes the camera with 3.5 as the shake argument and uses a 3.5-second timer to complete the
 * animation. After the camera has returned, the after-cinematic dialogues run, and EndCinematic is
 * called by name when they finish.
 */
using UnityEngine;

[System.Serializable]
public class MetronBoss_DefeatedCinematic : SimpleCinematic
{
    // Variables
    public string[] dialoguesAfterCinematic;

    TimerUtility timerTrigger;

    // Methods
    public override void PlayAnimation()
    {
        ShakeParameters shakeParams = new ShakeParameters(new Vector3(.035f, .025f, .035f), 3.5f);
        GameUtils.cameraManager.ShakePosition(shakeParams);

        timerTrigger = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        timerTrigger.AddCallback(OnAnimationCompleted);
        timerTrigger.SetTimerDuration(3.5f);
        timerTrigger.StartTimer();
    }

    /// <summary>
    /// Does not call the base, so the cinematic ends only through the dialogue callback.
    /// </summary>
    public override void OnCameraReturned()
    {
        DialogueManager dialogueManager = DialogueManager.GetInstance();

        dialogueManager.AddSequence(dialoguesAfterCinematic, new CustomTarget(gameObject, "EndCinematic"));
        dialogueManager.StartDialogues();
    }
}
