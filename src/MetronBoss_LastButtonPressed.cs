/*
 * Shakes the camera, fully activates the boss, calls MusicManager.Crossfade with the level
 * script's combat music at combatMusicVolume and its intro music at 0, and plays the cinematic and
 * tremor sounds at the boss. A 3.5-second timer completes the animation, after which the level
 * script's help timer is started.
 */
using UnityEngine;

[System.Serializable]
public class MetronBoss_LastButtonPressed : SimpleCinematic
{

    public AIMetronBossController metronBoss;
    public MetronBoss_LevelScript levelScript;

    public AudioClip cinematicFX;
    public AudioClip tremorFX;
    public float combatMusicVolume;

    TimerUtility timerTrigger;

    //Constructor
    public MetronBoss_LastButtonPressed()
    {
        // Defaults to 0.5; a value saved on the component in the inspector replaces it.
        combatMusicVolume = .5f;
    }

    // Methods
    public override void PlayAnimation()
    {
        ShakeParameters shakeParams = new ShakeParameters(new Vector3(.035f, .025f, .035f), 1.5f);
        GameUtils.cameraManager.ShakePosition(shakeParams);
        metronBoss.FullyActivation();
        MusicManager.Crossfade(levelScript.combatMusic, combatMusicVolume, levelScript.introMusic, 0, .3f);

        AudioController.PlayAtPosition(cinematicFX, metronBoss.transform.position);
        AudioController.PlayAtPosition(tremorFX, metronBoss.transform.position);

        timerTrigger = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        timerTrigger.AddCallback(OnAnimationCompleted);
        timerTrigger.SetTimerDuration(3.5f);
        timerTrigger.StartTimer();
    }

    public override void OnAnimationCompleted()
    {
        // The base completion runs before the help timer starts.
        base.OnAnimationCompleted();
        levelScript.StartHelpAuto3DTimer();
    }
}
