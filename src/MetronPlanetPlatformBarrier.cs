/*
 * Slides a barrier one unit along its local Z with iTween, playing a sound each time. OnOpen moves
 * it by -1 and OnClose by +1 over the given time. The isOpened flag turns repeated calls in the
 * same direction into no-ops, so opens and closes alternate.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MetronPlanetPlatformBarrier : MonoBehaviour {
	public bool isOpened = true;
	
	private AudioSource audioSource;
	public AudioClip onOpenSound;
	public AudioClip onCloseSound;
	
	private Hashtable iTweenHashtable;
	
	// INITS --------------
		public void Awake(){
		audioSource = AudioController.InitAudioSource(gameObject);
	} // ------------------
	
	// MESSAGES -----------
		public void OnOpen(float time){
		// isOpened starts true. A barrier placed open in the scene must be closed before OnOpen
		// has any effect.
		if(!isOpened){
			AudioController.Play(audioSource, onOpenSound);
			iTweenHashtable = iTween.Hash("space", Space.Self, "z", -1.0f, "time", time, "easetype", iTween.EaseType.linear);
			iTween.MoveAdd(gameObject, iTweenHashtable);
			isOpened = true;
		}
	}
	
		public void OnClose(float time){
		if(isOpened){
			AudioController.Play(audioSource, onCloseSound);
			iTweenHashtable = iTween.Hash("space", Space.Self, "z", 1.0f, "time", time, "easetype", iTween.EaseType.linear);
			iTween.MoveAdd(gameObject, iTweenHashtable);
			isOpened = false;
		}
	} // ------------------
}
