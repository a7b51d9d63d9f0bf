/*
 * Handles the first dungeon's scripted events: learning the grabber activates a follow-up dialogue
 * object, and pressing the spikes button lowers the spikes, starts a one-second timer that plays
 * their sound and disables the dialogue trigger. Awake caches the managers and adds that timer, so
 * it must run before the button is pressed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThesauroDungeonPt1_LevelScript : MonoBehaviour {
	
	public GameObject dialoguesAfterLearnToUseGrabber;
	public GameObject spikes;
	public GameObject dialogueTrigger;
	
	TimerUtility timer;

	DialogueManager dialogueManager;
	LevelManager levelManager;
	GameManager gameManager;

//	UNITY FUNCTIONS
	
	public void Awake(){
		
		dialogueManager = DialogueManager.GetInstance();
		levelManager= LevelManager.GetInstance();
		gameManager = GameManager.GetInstance();
		
		timer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		timer.AddCallback(new TimerUtility.Callback(this.OnPlaySpikesAudio));
		timer.SetTimerDuration(1.0f);
	}	
	
	public void LearnToUseGrabber() {
		LevelManager.GetInstance().LearnToUseGrabber();
		dialoguesAfterLearnToUseGrabber.SetActive(true);
	}
	
	public void OnSpikesButtonPressed() {
		// The spikes drop 1.75 units below their current height, starting after 0.8 s and taking 1
		// s.
		Hashtable parameters = iTween.Hash("delay", 0.8f, "y", spikes.transform.position.y - 1.75f, "easetype", iTween.EaseType.easeInSine,
	  		"time", 1.0f);
		
		iTween.MoveTo(spikes, parameters);
		timer.StartTimer();
		dialogueTrigger.SetActive(false);
	}
	
	public void OnPlaySpikesAudio() {
		((AudioSourceController)spikes.GetComponent(typeof(AudioSourceController))).Play();
	}
}
