/*
 * Shakes the camera, moves the boss to its first semi-activation, and plays the cinematic and
 * tremor sounds at the boss's position. A 2-second timer then reports the animation complete.
 */
using UnityEngine;

[System.Serializable]
public class MetronBoss_FirstButtonPressed : SimpleCinematic  {
	
	public AIMetronBossController metronBoss;

    public AudioClip cinematicFX;
    public AudioClip tremorFX;

   	TimerUtility timerTrigger;
	
	// Methods
	public override void PlayAnimation()
	{
        ShakeParameters shakeParams = new ShakeParameters(new Vector3(.035f, .025f, .035f), 1.5f);
        GameUtils.cameraManager.ShakePosition(shakeParams);
        metronBoss.FirstSemiactivation();

        AudioController.PlayAtPosition(cinematicFX, metronBoss.transform.position);
        AudioController.PlayAtPosition(tremorFX, metronBoss.transform.position);
		
		// A new TimerUtility component is added to this GameObject each time the animation plays.
		timerTrigger = (TimerUtility) gameObject.AddComponent(typeof(TimerUtility));
		timerTrigger.AddCallback(OnAnimationCompleted);
		timerTrigger.SetTimerDuration(2);
		timerTrigger.StartTimer();
	}
}
