/*
 * Builds the bridge to the transporter. The jump spot is disabled, then after timeBeforeStart the
 * five platforms grow one after another from zero to full scale. Each iTween oncomplete names the
 * next EnableBridgePlatform method, and the last one switches on the laser effect. With the 0.8
 * default, the platforms take 4 seconds after the initial delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Metron_Room3TransporterActivationCinematic : SimpleCinematic
{
    TimerUtility timer;

    /// <summary>
    /// Delay in seconds before the first platform starts growing.
    /// </summary>
    public float timeBeforeStart;
    /// <summary>
    /// Seconds each platform takes to scale up. This is also the spacing between platform starts,
    /// since each one begins when the previous one finishes.
    /// </summary>
    public float timeBetweenPlatforms;

    /// <summary>
    /// Easing used for every platform's scale-up.
    /// </summary>
    public iTween.EaseType easeAppearMovement;

    public GameObject bridgePlatform_01;
    public GameObject bridgePlatform_02;
    public GameObject bridgePlatform_03;
    public GameObject bridgePlatform_04;
    public GameObject bridgePlatform_05;

    public GameObject transporterLaserFX;

    /// <summary>
    /// Rebuilt by each step before its ScaleTo call.
    /// </summary>
    Hashtable iTweenHashtable;

    public GameObject jumpSpot;

    // Methods
    public Metron_Room3TransporterActivationCinematic()
    {
        // Defaults to 0.8 seconds; a value saved in the inspector replaces it.
        timeBetweenPlatforms = 0.8f;
    }

    public override void StartCinematic()
    {
		base.StartCinematic();

        jumpSpot.SetActive(false);
        
        timer = (TimerUtility)this.gameObject.AddComponent(typeof(TimerUtility));
        timer.AddCallback(EnableBridgePlatform_01);
        timer.SetTimerDuration(timeBeforeStart);
        timer.StartTimer();
    }

    public virtual void EnableBridgePlatform_01()
    {
        // Scale is zeroed before activation so the platform does not appear at full size before
        // the tween starts.
        bridgePlatform_01.transform.localScale = Vector3.zero;
        bridgePlatform_01.SetActive(true);
        // The oncomplete name must match the next method exactly, since iTween sends it as a
        // message to this GameObject.
        iTweenHashtable = iTween.Hash(
            "scale", Vector3.one,
            "time", timeBetweenPlatforms,
            "easetype", easeAppearMovement,
            "oncomplete", "EnableBridgePlatform_02",
            "oncompletetarget", gameObject
            );
        iTween.ScaleTo(bridgePlatform_01, iTweenHashtable);
    }

    public virtual void EnableBridgePlatform_02()
    {
        bridgePlatform_02.transform.localScale = Vector3.zero;
        bridgePlatform_02.SetActive(true);
        iTweenHashtable = iTween.Hash(
            "scale", Vector3.one,
            "time", timeBetweenPlatforms,
            "easetype", easeAppearMovement,
            "oncomplete", "EnableBridgePlatform_03",
            "oncompletetarget", gameObject
            );
        iTween.ScaleTo(bridgePlatform_02, iTweenHashtable);
    }

    public virtual void EnableBridgePlatform_03()
    {
        bridgePlatform_03.transform.localScale = Vector3.zero;
        bridgePlatform_03.SetActive(true);
        iTweenHashtable = iTween.Hash(
            "scale", Vector3.one,
            "time", timeBetweenPlatforms,
            "easetype", easeAppearMovement,
            "oncomplete", "EnableBridgePlatform_04",
            "oncompletetarget", gameObject
            );
        iTween.ScaleTo(bridgePlatform_03, iTweenHashtable);
    }

    public virtual void EnableBridgePlatform_04()
    {
        bridgePlatform_04.transform.localScale = Vector3.zero;
        bridgePlatform_04.SetActive(true);
        iTweenHashtable = iTween.Hash(
            "scale", Vector3.one,
            "time", timeBetweenPlatforms,
            "easetype", easeAppearMovement,
            "oncomplete", "EnableBridgePlatform_05",
            "oncompletetarget", gameObject
            );
        iTween.ScaleTo(bridgePlatform_04, iTweenHashtable);
    }

    public virtual void EnableBridgePlatform_05()
    {
        bridgePlatform_05.transform.localScale = Vector3.zero;
        bridgePlatform_05.SetActive(true);
        iTweenHashtable = iTween.Hash(
            "scale", Vector3.one,
            "time", timeBetweenPlatforms,
            "easetype", easeAppearMovement,
            "oncomplete", "EnableLaserFX",
            "oncompletetarget", gameObject
            );
        iTween.ScaleTo(bridgePlatform_05, iTweenHashtable);
    }

    /// <summary>
    /// End of the chain, reached by name from the fifth platform's tween.
    /// </summary>
    public virtual void EnableLaserFX()
    {
        transporterLaserFX.SetActive(true);
    }

}
