/*
 * Replays the sibling AudioSource after random waits drawn from interval ± randomness, so 2 ± 0.5
 * gives waits of 1.5 to 2.5 seconds. Only the first wait uses the inspector value exactly.
 */
using UnityEngine;

[System.Serializable]
public class AudioSourceRandomLooping : MonoBehaviour {

	public float interval = 2.0f;
	public float randomness;
	
	private float defaultInterval;
	private float intervalTimer;
	private AudioSource audioSource;
	
	public void Awake() {
		audioSource = gameObject.GetComponent<AudioSource>();
		defaultInterval = interval;
		intervalTimer = Time.time;
	}
	
	public void Update() {
		if (Time.time >= intervalTimer + interval) {
			AudioController.Play(audioSource);
			intervalTimer = Time.time;
			// Drawn around the saved defaultInterval, not the last random value, so the waits do
			// not drift.
			interval = Random.Range(defaultInterval - randomness, defaultInterval + randomness);
		}
	}
}
