/*
 * Once the dialogues end, waits half a second, glides Luh to the teleport point over 1 second with
 * easing, then makes Luh follow the player and completes the animation. The chain runs through a
 * TimerUtility callback and an iTween oncomplete message sent to this GameObject.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Luh_Room6MeetingLuhCinematic : DialogueSimpleCinematic
{
    // Inspector variables
    public AILuhController luhController;
    public Transform luhTeleportTransform;

    TimerUtility timerBeforeLuhTeleporting;
    TimerUtility timerAfterLuhTeleporting;

    // Methods
    public override void OnDialoguesEnded()
    {
        timerBeforeLuhTeleporting = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        timerBeforeLuhTeleporting.AddCallback(OnLuhTeleporting);
        timerBeforeLuhTeleporting.SetTimerDuration(.5f);
        timerBeforeLuhTeleporting.StartTimer();
    }

    //Luh Animation callback
    public virtual void OnLuhTeleporting()
    {
        // The oncomplete name must match OnLuhTeleported exactly, since iTween sends it as a
        // message.
        Hashtable iTweenHashtable = iTween.Hash("position", luhTeleportTransform.position, "time", 1f, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "OnLuhTeleported", "oncompletetarget", gameObject);
			iTween.MoveTo(luhController.gameObject, iTweenHashtable);
    }

    // Luh callback event
    public virtual void OnLuhTeleported()
    {
        luhController.OnFollowing(GameUtils.playerController.transform);
        OnAnimationCompleted();
    }
}
