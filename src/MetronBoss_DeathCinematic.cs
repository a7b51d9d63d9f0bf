/*
 * Shakes the camera, and after a 1-second timer ends the whole level.
 */
using UnityEngine;

[System.Serializable]
public class MetronBoss_DeathCinematic : SimpleCinematic
{
    TimerUtility timerTrigger;

    // Methods
    public override void PlayAnimation()
    {
        ShakeParameters shakeParams = new ShakeParameters(new Vector3(.035f, .025f, .035f), 2.5f);
        GameUtils.cameraManager.ShakePosition(shakeParams);

        timerTrigger = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        timerTrigger.AddCallback(OnAnimationCompleted);
        timerTrigger.SetTimerDuration(1);
        timerTrigger.StartTimer();
    }

    /// <summary>
    /// Replaces the base completion entirely: the base OnAnimationCompleted is not called, and the
    /// level ends instead.
    /// </summary>
    public override void OnAnimationCompleted()
    {
        LevelManager.GetInstance().EndLevel();
    }
}
