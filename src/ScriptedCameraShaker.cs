/*
 * While Play is in effect, Update repeatedly shakes the camera, drawing each shake's duration,
 * intensity and following gap at random from the inspector ranges; Stop halts new shakes.
 */
using UnityEngine;

[System.Serializable]
public class ShakingRange {
	public float min;
	public float max;
	/// <summary>
	/// Each range defaults to 0 to 1.
	/// </summary>
	public ShakingRange() {
		max = 1.0f;
	}
}

[System.Serializable]
public class ScriptedCameraShaker : MonoBehaviour {
	public ShakingRange		shakingDurationRange;
	public ShakingRange		shakingIntensityRange;
	public ShakingRange		shakingPeriodRange;
	
	bool					isPlaying;
	float					nextTimeShaking;
	
	// UNITY FUNCTIONS
	
	public void  Update (){
		if (isPlaying && Time.time > nextTimeShaking) {
			
			// Get random values
			
			float duration = Random.Range(shakingDurationRange.min, shakingDurationRange.max);
			float intensity = Random.Range(shakingIntensityRange.min, shakingIntensityRange.max);
			float period = Random.Range(shakingPeriodRange.min, shakingPeriodRange.max);
			
			// Do shake
			
			ShakeParameters parameters = new ShakeParameters(new Vector3(0.1f, 0.05f, 0.1f)*intensity,
					duration);
			
			GameUtils.cameraManager.ShakePosition(parameters);
			// The next shake waits for this one to end plus the gap. For example, at time 10 with
			// duration 0.5 and period 2, the next shake starts after 12.5.
			nextTimeShaking = Time.time + duration + period;
		}
	}
	
	// FUNCTIONS
	
	public void Play() {
		isPlaying = true;
	}
	
	public void Stop() {
		isPlaying = false;
	}

}
