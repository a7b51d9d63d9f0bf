/*
 * Static helpers that play, stop and fade AudioSources. Each helper first checks that its source
 * and clip exist. Fades set the clip or start volume as asked, then hand the volume change to
 * iTween.AudioTo with a linear ease and a named tween, so the volume keeps changing after the call
 * returns. FadeIn overloads always call Play, while FadeOut overloads only start a stopped source
 * and leave it playing once the target volume is reached. UpdateSlowMotionEffect ties the pitch of
 * each source it finds to Time.timeScale, except sources whose object carries a GUIAudioSource.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AudioController : MonoBehaviour {

	////////////////////////////////////////
	// Initiators
	////////////////////////////////////////
	
	public static AudioSource InitAudioSource(GameObject gObject) {
		AudioSource audioSource = gObject.GetComponent<AudioSource>();
		if (audioSource)
			audioSource.playOnAwake = false;
		else {
			audioSource = gObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}
		return audioSource;
	}
	
	public static void InitAudioSource(AudioSource audioSource, GameObject gObject) {
		if (audioSource)
			audioSource.playOnAwake = false;
	}
	
	////////////////////////////////////////
	// Slow Motion Effect
	////////////////////////////////////////
	public static void UpdateSlowMotionEffect() {
		// Pitch follows time scale directly: Time.timeScale 0.5 gives pitch 0.5, and 1 restores
		// normal pitch. Sources created later keep their pitch until this runs again.
		AudioSource[] objs = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		foreach (AudioSource aSrc in objs) {
			if (!aSrc.GetComponent<GUIAudioSource>()) aSrc.pitch = Time.timeScale;
		}
	}
	
	////////////////////////////////////////
	// High Level Handlers
	////////////////////////////////////////
	
	////////////////////////////////////////
	// Play
	////////////////////////////////////////
	
	//Play audio on audiosource component
	public static void Play(AudioSource audioSource, AudioClip audioClip) {
		// Unity's bool conversion treats a missing or destroyed source or clip as false, so the
		// call then does nothing.
		if (audioSource && audioClip) {
			audioSource.clip = audioClip;
			// Play restarts the clip from the beginning if the source was already playing.
			audioSource.Play();
		}
	}
	
	//Play audio on audiosource component
	public static void Play(AudioSource audioSource) {
		if (audioSource)
			audioSource.Play();
	}
	
	//Play audio on audiosource component if the clip is not already playing
	public static void PlayIfNotPlaying(AudioSource audioSource, AudioClip audioClip) {
		// While the source is playing nothing changes, not even the clip, so a different clip
		// passed here is ignored.
		if (audioSource && !audioSource.isPlaying && audioClip) {
			audioSource.clip = audioClip;
			audioSource.Play();
		}
	}
	
	//Play audio on audiosource component if the clip is not already playing
	public static void PlayIfNotPlaying(AudioSource audioSource) {
		if (audioSource && !audioSource.isPlaying)
			audioSource.Play();
	}
	
	//Play audio without the need to create an audiosource component
	public static void PlayAtPosition(AudioClip audioClip, Vector3 position) {
		// PlayClipAtPoint makes its own temporary source, so the settings of any existing
		// AudioSource do not apply.
		if (audioClip)
		AudioSource.PlayClipAtPoint(audioClip, position);
	}
	
	//Play audio without the need to create an audiosource component
	public static void PlayAtPosition(AudioClip audioClip, Vector3 position, float volume) {
		if (audioClip)
		AudioSource.PlayClipAtPoint(audioClip, position, volume);
	}

	////////////////////////////////////////
	// Fade Out
	////////////////////////////////////////
	
	public static void FadeOut(AudioSource audioSource, float from, float to, float time) {
		if (audioSource) {
			// Volume is forced to from before playback is ensured, so a playing source jumps to
			// that level and then moves linearly to 'to' over 'time' seconds.
			audioSource.volume = from;
			PlayIfNotPlaying(audioSource);
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", to, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}
	
	/// <summary>
	/// The fade starts from the current volume. A source already playing fades on from where it
	/// is; only a stopped one is started.
	/// </summary>
	public static void FadeOut(AudioSource audioSource, float to, float time) {
		if (audioSource) {
			PlayIfNotPlaying(audioSource);
			Hashtable args = iTween.Hash("name", "AudioFadeOut", "volume", to, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}
	
	public static void FadeOut(AudioSource audioSource, float time) {
		if (audioSource) {
			PlayIfNotPlaying(audioSource);
			// Fades to zero but never calls Stop, so the source stays playing silently and a later
			// PlayIfNotPlaying will not restart it.
			Hashtable args = iTween.Hash("name", "AudioFadeOut", "volume", 0.0f, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}
	
	////////////////////////////////////////
	// Fade In
	////////////////////////////////////////

	public static void FadeIn(GameObject gObject, AudioSource audioSource, AudioClip audioClip, float from, float to, float time) {
		if (audioSource && audioClip) {
			// The tween is started on gObject rather than on audioSource.gameObject, so iTween
			// fades the AudioSource it finds on gObject.
			audioSource.clip = audioClip;
			audioSource.volume = from;
			// Unlike FadeOut, this always calls Play, so a source that is already playing restarts
			// its clip.
			audioSource.Play();
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", to, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(gObject, args);
		}
	}
	
	public static void FadeIn(GameObject gObject, AudioSource audioSource, AudioClip audioClip, float to, float time) {
		if (audioSource && audioClip) {
			audioSource.clip = audioClip;
			audioSource.Play();
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", to, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(gObject, args);
		}
	}
	
	public static void FadeIn(GameObject gObject, AudioSource audioSource, AudioClip audioClip, float time) {
		if (audioSource && audioClip) {
			audioSource.clip = audioClip;
			audioSource.volume = 0.0f;
			audioSource.Play();
			// Fixed 0 to 1 fade; for example, time 0.8 raises volume by 1.25 per second.
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", 1.0f, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(gObject, args);
		}
	}
	
	public static void FadeIn(AudioSource audioSource, AudioClip audioClip, float from, float to, float time) {
		if (audioSource && audioClip) {
			audioSource.clip = audioClip;
			audioSource.volume = from;
			audioSource.Play();
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", to, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}
	
	/// <summary>
	/// Without a from value the fade starts from the volume the source already has, for example 0.3
	/// rising to 'to'.
	/// </summary>
	public static void FadeIn(AudioSource audioSource, AudioClip audioClip, float to, float time) {
		if (audioSource && audioClip) {
			audioSource.clip = audioClip;
			audioSource.Play();
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", to, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}
	
	public static void FadeIn(AudioSource audioSource, AudioClip audioClip, float time) {
		if (audioSource && audioClip) {
			audioSource.clip = audioClip;
			audioSource.volume = 0.0f;
			audioSource.Play();
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", 1.0f, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}
	
	public static void FadeIn(AudioSource audioSource, float from, float to, float time) {
		if (audioSource) {
			audioSource.volume = from;
			audioSource.Play();
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", to, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}
	
	public static void FadeIn(AudioSource audioSource, float to, float time) {
		if (audioSource) {
			audioSource.Play();
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", to, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}
	
	public static void FadeIn(AudioSource audioSource, float time) {
		if (audioSource) {
			audioSource.volume = 0.0f;
			audioSource.Play();
			Hashtable args = iTween.Hash("name", "AudioFadeIn", "volume", 1.0f, "time", time, "easetype", iTween.EaseType.linear);
			iTween.AudioTo(audioSource.gameObject, args);
		}
	}

	////////////////////////////////////////
	// Stop
	////////////////////////////////////////

	public static void Stop(AudioSource audioSource) {
		// A destroyed source also compares equal to null through Unity's overloaded operator.
		if (audioSource != null)
			audioSource.Stop();
	}
	
	public static void Stop(AudioSource audioSource, AudioClip audioClip) {
		// Stops only when the source's current clip is this clip, so a source that has switched
		// clips keeps playing. A null clip matches a source with no clip assigned.
		if (audioSource != null && audioSource.clip == audioClip)
			audioSource.Stop();
	}

}
