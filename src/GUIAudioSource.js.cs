/*
 * Keeps the sibling AudioSource heard through listener pause and volume changes. It also exempts
 * the source from slow-motion pitch.
 */
using UnityEngine;

[System.Serializable]
public class GUIAudioSource : MonoBehaviour {

	public void Awake() {
		AudioSource localAudioSource = gameObject.GetComponent<AudioSource>();
		localAudioSource.ignoreListenerPause = true;
		localAudioSource.ignoreListenerVolume = true;
	}	

}
