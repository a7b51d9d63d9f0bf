/*
 * Plays a footstep with a slightly random pitch when this object's trigger touches another
 * collider. When enabled and present, the other object's SurfaceType supplies the clip and a
 * volume modifier. Otherwise this component's clip plays at default volume.
 */
using UnityEngine;

[System.Serializable]
public class FootstepEmissor : MonoBehaviour {

	public AudioClip footStepAudio;
	public bool useSurfaceMaterial;

	private float defaultVolume;
	private float pitchRandomness = 0.05f;
	private AudioSource audioSource;
	private Collider mCollider;

	public void Awake() {
		gameObject.layer = LayerNames.Footsteps;
		mCollider = collider;
		// Made a trigger so OnTriggerEnter fires; the object needs a Collider or this throws.
		mCollider.isTrigger = true;
		audioSource = AudioController.InitAudioSource(gameObject);
		// Captured once so surface modifiers scale a fixed base: 0.8 with modifier 0.5 gives 0.4.
		defaultVolume = audioSource.volume;
	}
	
	public void OnTriggerEnter(Collider other) {
		SurfaceType surface = other.gameObject.GetComponent<SurfaceType>();
		
		if (useSurfaceMaterial && surface) {
			audioSource.volume = surface.volumeModifier * defaultVolume;
			// Pitch lands in 0.95–1.05; a later AudioController.UpdateSlowMotionEffect call resets
			// it to Time.timeScale.
			audioSource.pitch = Random.Range((1.0f - pitchRandomness), (1.0f + pitchRandomness));
			// A surface with no clip plays nothing, with no fallback to footStepAudio.
			AudioController.Play(audioSource, surface.footstepAudio);
		}
		else {
			audioSource.volume = defaultVolume;
			audioSource.pitch = Random.Range((1.0f - pitchRandomness), (1.0f + pitchRandomness));
			AudioController.Play(audioSource, footStepAudio);
		}
	}
}
