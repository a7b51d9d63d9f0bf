/*
 * Wraps the sibling AudioSource of a music object and forwards fades to AudioController.
 * ignoreListenerPause keeps it audible while the AudioListener is paused.
 */
using UnityEngine;

[System.Serializable]
public class MusicSource : MonoBehaviour {
	
	public bool isMainTheme = true;
	
	private AudioSource audioSource;
	
	public void Awake() {
		audioSource = gameObject.GetComponent<AudioSource>();
		audioSource.ignoreListenerPause = true;
		// A non-main track is stopped as well as having playOnAwake cleared, so it stays silent
		// until a fade or PlayOnPause starts it.
		if (!isMainTheme) {
			audioSource.playOnAwake = false;
			audioSource.Stop();
		}
	}
	
	public void PlayOnPause() {
		// Play restarts the clip if it is already playing.
		audioSource.Play();
	}
	
	public void FadeIn(float from, float to, float time) {
		AudioController.FadeIn(audioSource, from, to, time);
	}
	
	public void FadeIn(float to, float time) {
		AudioController.FadeIn(audioSource, to, time);
	}
	
	public void FadeIn(float time) {
		AudioController.FadeIn(audioSource, time);
	}
	
	public void FadeOut(float from, float to, float time) {
		AudioController.FadeOut(audioSource, from, to, time);
	}
	
	public void FadeOut(float to, float time) {
		AudioController.FadeOut(audioSource, to, time);
	}
	
	public void FadeOut(float time) {
		AudioController.FadeOut(audioSource, time);
	}
}
