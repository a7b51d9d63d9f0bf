/*
 * Instance wrapper that plays, stops, and fades in or out one AudioSource over 0.8 seconds. Awake
 * falls back to the sibling AudioSource when none is assigned.
 */
using UnityEngine;

[System.Serializable]
public class AudioSourceController : MonoBehaviour {

	public AudioSource audioSource;
	
	public void Awake() {
		if (!audioSource)
			audioSource = gameObject.GetComponent<AudioSource>();
	}

	public void Play() {
		AudioController.Play(audioSource);
	}
	
	public void FadeIn() {
		AudioController.FadeIn(audioSource, 0.8f);
	}
	
	public void Stop() {
		AudioController.Stop(audioSource);
	}
	
	public void FadeOut() {
		AudioController.FadeOut(audioSource, 0.8f);
	}
}
