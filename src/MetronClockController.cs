/*
 * Turns the clock's minute and hour hands to absolute Y angles with iTween while a looping
 * rotation sound plays. When a tween completes it calls StopAudioLoop, which turns off the loop
 * and plays the in-position clip. Both hands share one audio source and that one callback.
 */
using UnityEngine;

[System.Serializable]
public class MetronClockController : MonoBehaviour 
{
	public AudioSource audioSource;
	public AudioClip rotatingClockHandAudio;
	public AudioClip rotatingClockHandOnPosition;

	public GameObject minuteClockHand;
	public GameObject hourClockHand;
	
	private float minuteHandAngleTarget;
	private float minuteHandAngleCurrent;
	
	private float hourHandAngleTarget;
	private float hourHandAngleCurrent;
	
	/// <summary>
	/// Tween seconds per degree, before kspeed scaling: a 90-degree turn with kspeed 1 takes 90 ×
	/// 0.0666 ≈ 6 seconds.
	/// </summary>
	private static float HOUR_CLOCK_SPEED_FACTOR = 0.0666f;
	private static float MINUTE_CLOCK_SPEED_FACTOR = 0.0666f;
	
	
	public void Awake( ) 
	{
		AudioController.InitAudioSource( this.audioSource, this.gameObject );
	}
	
	public void RotateMinuteHand(float angle, float kspeed)
	{
		minuteHandAngleTarget = angle;
		
		// The time follows the turn from where the hand is now to the new angle.
		float angleChange = minuteHandAngleTarget - minuteHandAngleCurrent;
		float timeForRotation = Mathf.Abs(angleChange * kspeed * MINUTE_CLOCK_SPEED_FACTOR);
		// The current angle is recorded as soon as the tween starts and begins at 0, so the first
		// turn is timed from 0 whatever the hand's starting rotation.
		minuteHandAngleCurrent = minuteHandAngleTarget;
		
		iTween.RotateTo(minuteClockHand, 
						iTween.Hash("y", minuteHandAngleTarget, "easetype", iTween.EaseType.easeInOutSine, "time", timeForRotation, "oncomplete", "StopAudioLoop", "oncompletetarget", gameObject));
		
		// Start audio on loop
		audioSource.loop = true;
		AudioController.Play( audioSource, rotatingClockHandAudio );
	}
	
	public void RotateHourHand(float angle, float kspeed)
	{
		hourHandAngleTarget = angle;
		
		float angleChange = hourHandAngleTarget - hourHandAngleCurrent;
		float timeForRotation = Mathf.Abs(angleChange * kspeed * HOUR_CLOCK_SPEED_FACTOR);
		hourHandAngleCurrent = hourHandAngleTarget;
		
		iTween.RotateTo(hourClockHand, iTween.Hash("y", hourHandAngleTarget, "easetype", iTween.EaseType.easeInOutSine, "time", timeForRotation, "oncomplete", "StopAudioLoop", "oncompletetarget", gameObject));
		
		// Start audio on loop
		audioSource.loop = true;
		AudioController.Play( audioSource, rotatingClockHandAudio );
	}
	

	public void StopAudioLoop()
	{
		// Stop audio
		audioSource.loop = false;
		AudioController.Play( audioSource, rotatingClockHandOnPosition );
	}

}
