/*
 * Plays a scripted explosion inside a cinematic. After the sound and a medium-long camera shake,
 * the shake's callback OnExplosionEnded starts the dialogues, and their end calls
 * OnExplosionDialoguesEnded, which closes the cinematic.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPlanetPt1_LevelScript : MonoBehaviour {
	
	public AudioClip		explosionAudio;
	public Transform		explosionTransform;
	public string[]			onExplosionEndedDialogues;
	
	GameManager				gameManager;
	DialogueManager			dialogueManager;
	
	// UNITY FUNCTIONS
	
	public void Awake () {
		// The managers are cached in Awake because PlayExplosionEffects and both callbacks depend
		// on them.
		gameManager = GameManager.GetInstance();
		dialogueManager = DialogueManager.GetInstance();
	}
	
	// PUBLIC FUNCTIONS
	
	public void PlayExplosionEffects() {
		gameManager.BeginCinematic();
		
		AudioController.PlayAtPosition(explosionAudio, explosionTransform.position);
		GameUtils.cameraManager.ShakePosition(CameraShakes.MEDIUM_LONG_SHAKE, new CustomTarget(gameObject, "OnExplosionEnded"));
	}
	
	public void OnExplosionEnded() {
		dialogueManager.AddSequence(onExplosionEndedDialogues, new CustomTarget(this.gameObject, "OnExplosionDialoguesEnded"));
		dialogueManager.StartDialogues();
	}
	
	public void OnExplosionDialoguesEnded() {
		gameManager.EndCinematic();
	}

}
