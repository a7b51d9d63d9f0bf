/*
 * Counts enemy kills down from enemiesToKill and triggers the cinematic when the count reaches
 * zero. The animation step then opens the gating spikes and completes after a fixed 2.5 s.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Armjob_Room3GatingSolvedCinematic : SimpleCinematic
{
    public int enemiesToKill;
    public AnimatedGateController gatingSpikes;
    private TimerUtility spikesAnimationTimer;
    public virtual void OnEnemyKilled()
    {
        enemiesToKill--;
        // For example, starting at 3, the third call triggers; starting at 0, the first call
        // already does.
        if (enemiesToKill <= 0)
        {
            OnTriggerCinematic();
        }
    }
    public override void PlayAnimation()
    {
        gatingSpikes.OnOpen();
        spikesAnimationTimer = (TimerUtility)this.gameObject.AddComponent(typeof(TimerUtility));
        spikesAnimationTimer.AddCallback(GatingSpikesOpened);
        spikesAnimationTimer.SetTimerDuration(2.5f);
        spikesAnimationTimer.StartTimer();
    }
    public virtual void GatingSpikesOpened()
    {
        OnAnimationCompleted();
    }
}
