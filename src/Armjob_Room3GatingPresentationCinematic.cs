/*
 * Closes the gating spikes as the cinematic's animation step and reports the step complete 2.5 s
 * later, so SimpleCinematic moves on to the camera return.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Armjob_Room3GatingPresentationCinematic : SimpleCinematic
{
    public AnimatedGateController gatingSpikes;
    private TimerUtility spikesAnimationTimer;
    public override void PlayAnimation()
    {
        gatingSpikes.OnClose();
        // The 2.5 s wait is fixed; it does not read whether the spikes have actually finished
        // moving.
        spikesAnimationTimer = (TimerUtility)this.gameObject.AddComponent(typeof(TimerUtility));
        spikesAnimationTimer.AddCallback(GatingSpikesClosed);
        spikesAnimationTimer.SetTimerDuration(2.5f);
        spikesAnimationTimer.StartTimer();
    }
    public virtual void GatingSpikesClosed()
    {
        OnAnimationCompleted();
    }
}
