/*
 * Runs a cinematic as a fixed chain of steps: an optional wait, camera travelling out, an optional
 * wait, the animation step, a wait, camera travelling back, then EndCinematic. Each step moves on
 * from a timer callback or from a completion message set on the travelling's onCompleteMessage.
 * Subclasses override PlayAnimation and must call OnAnimationCompleted when they finish, or the
 * chain stops. A missing travelling is skipped by calling the next step directly.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class SimpleCinematic : Cinematic
{
    public float timeBeforeCameraTravelling;
    public float timeBeforeAnimation;
    public float timeAfterAnimation;
    private TimerUtility timerBeforeCameraTravelling;
    private TimerUtility timerBeforeAnimation;
    private TimerUtility timerAfterAnimation;
    public CameraTravelling cameraTravelling;
    public CameraTravelling returningTravelling;
    private EState state;
    [Serializable]
    private enum EState
    {
        eWAITING_CAMERA_TRAVELLING = 0,
        ePLAYING_CAMERA_TRAVELLING = 1,
        eWAITING_ANIMATION = 2,
        ePLAYING_ANIMATION = 3,
        eWAITING_CAMERA_RETURNING = 4,
        ePLAYING_CAMERA_RETURNING = 5,
    }
    public override void StartCinematic()
    {
        base.StartCinematic();
        state = EState.eWAITING_CAMERA_TRAVELLING;
        // A wait of zero or less starts the camera path at once instead of using a timer.
        if (timeBeforeCameraTravelling > 0f)
        {
            timerBeforeCameraTravelling = (TimerUtility)this.gameObject.AddComponent(typeof(TimerUtility));
            timerBeforeCameraTravelling.AddCallback(StartCameraPath);
            timerBeforeCameraTravelling.SetTimerDuration(timeBeforeCameraTravelling);
            timerBeforeCameraTravelling.StartTimer();
        }
        else
        {
            StartCameraPath();
        }
    }
    public virtual void StartCameraPath()
    {
        state = EState.ePLAYING_CAMERA_TRAVELLING;
        if (cameraTravelling)
        {
            // The message strings must match the method names below for the chain to continue.
            cameraTravelling.onCompleteMessage.message = "OnCameraTravellingCompleted";
            cameraTravelling.onCompleteMessage.target = this.gameObject;
            cameraTravelling.StartMoving();
        }
        else
        {
            OnCameraTravellingCompleted();
        }
    }
    public virtual void OnCameraTravellingCompleted()
    {
        if (timeBeforeAnimation > 0f)
        {
            timerBeforeAnimation = (TimerUtility)this.gameObject.AddComponent(typeof(TimerUtility));
            timerBeforeAnimation.AddCallback(PlayAnimation);
            timerBeforeAnimation.SetTimerDuration(timeBeforeAnimation);
            timerBeforeAnimation.StartTimer();
        }
        else
        {
            PlayAnimation();
        }
    }
    public virtual void PlayAnimation()
    {
        // By default the animation step completes immediately.
        OnAnimationCompleted();
    }
    public virtual void OnAnimationCompleted()
    {
        state = EState.eWAITING_CAMERA_RETURNING;
        // Unlike the other waits, this one always uses a timer, even when timeAfterAnimation is 0.
        timerAfterAnimation = (TimerUtility)this.gameObject.AddComponent(typeof(TimerUtility));
        timerAfterAnimation.AddCallback(StartReturningTravelling);
        timerAfterAnimation.SetTimerDuration(timeAfterAnimation);
        timerAfterAnimation.StartTimer();
    }
    public virtual void StartReturningTravelling()
    {
        state = EState.ePLAYING_CAMERA_RETURNING;
        if (returningTravelling)
        {
            // A return travelling that needs an end pose but has none configured gets the camera
            // manager's predicted pose for the restored mode around the player, so the return ends
            // where the gameplay camera will be.
            if (returningTravelling.NeedsFinalTransform())
            {
                if (!returningTravelling.AlreadyHasFinalTransform())
                {
                    returningTravelling.SetInterpolateRotation(true);
                    returningTravelling.SetFinalPosition(cameraManager.GetGoalPositionInAdvance(cameraModeToRestore, GameUtils.playerController.transform));
                    returningTravelling.SetFinalRotation(cameraManager.GetGoalRotationInAdvance(cameraModeToRestore, GameUtils.playerController.transform));
                }
            }
            // Target and message are set on every run; OnCameraReturned ends the cinematic.
            returningTravelling.onCompleteMessage.target = this.gameObject;
            returningTravelling.onCompleteMessage.message = "OnCameraReturned";
            returningTravelling.StartMoving();
        }
        else
        {
            OnCameraReturned();
        }
    }
    public virtual void OnCameraReturned()
    {
        EndCinematic();
    }
}
