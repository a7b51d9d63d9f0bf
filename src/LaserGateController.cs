/*
 * Runs a laser gate. While on, it loops a humming sound and damages the player on contact.
 * Switching it off or on deactivates or reactivates the gate object and its barrier objects, and
 * plays a one-shot sound. Awake starts the looping audio before it checks isOn. A gate that starts
 * off therefore still goes through TurnOff and plays its deactivation sound.
 */
using UnityEngine;

[System.Serializable]
public class LaserGateController : MonoBehaviour {
	public bool isOn = true;
	public int damageInflicted = 2;
	public GameObject[] barriers;
	public AudioClip laserNoiseLoop;
	public AudioClip laserActivated;
	public AudioClip laserDeactivated;
	public AudioClip laserImpact;
	private AudioSource audioSource;
	private Transform mTransform;
	
	// INITS -------------------
	public void Awake(){
		audioSource = AudioController.InitAudioSource(gameObject);
		audioSource.playOnAwake = true;
		audioSource.loop = true;
		AudioController.Play(audioSource, laserNoiseLoop);
		
		mTransform = transform;
		// Turning off at startup goes through TurnOff, so the barriers are deactivated as well.
		if(!isOn){
			TurnOff();
		}
	} // ------------------------
	
	// MESSAGES -----------------
		public void TurnOff (){
		audioSource.Stop();
		AudioController.PlayAtPosition(laserDeactivated, mTransform.position);
		
		isOn = false;
		// An inactive object gets no collision callbacks. TurnOn has to be called from another
		// script, because this object cannot trigger it itself.
		gameObject.SetActive(false); // laserGate
		
		foreach (GameObject barrier in barriers) {
			barrier.SetActive(false);
		}
	}
	
		public void TurnOn (){
		isOn = true;
		gameObject.SetActive(true); // laserGate
		
		foreach (GameObject barrier in barriers) {
			barrier.SetActive(true);
		}
		
		audioSource.playOnAwake = true;
		AudioController.Play(audioSource, laserNoiseLoop);
		AudioController.PlayAtPosition(laserActivated, mTransform.position);
	} // ------------------------
	
	// COLLISION ------------------
		public void OnCollisionEnter(Collision collision) {
		GameObject otherObject = collision.gameObject;
		if( otherObject.CompareTag(GameTags.Player) ) {
			// Damage is applied at the first contact point only, with the amount taken from
			// damageInflicted.
			GameUtils.playerController.OnExplosionHit(collision.contacts[0], damageInflicted);
			AudioController.PlayAtPosition(laserImpact, GameUtils.playerTransform.position);
		}
	}// ---------------------------
}
