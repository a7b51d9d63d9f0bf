/*
 * Tracks the third dungeon's progress. After two EnemyKilled calls, if the grabber puzzle is not
 * yet solved, it activates the pre-puzzle dialogues, which Awake hides at start. The other methods
 * hide dialogue objects, release the bats and play portal crossing effects at the player's
 * position.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroDungeonPt3_LevelScript : MonoBehaviour {
	
	public GameObject	dialoguesBeforeGrabberPuzzle;
	public GameObject	dialoguesBeforeLastGate;
	public GameObject	batsParticleSystem;
	
	public Transform 	portalParticlesTransform;
	public ParticleSystem portalParticlesSystem;
	public ParticleSystem portalFlareParticlesSystem;
	public AudioClip	enterPortalSound;
	public AudioClip	crossingPortalSound;
	
	bool				grabberPuzzleSolved;
	/// <summary>
	/// Counts down from 2. For example, the second kill brings it to 0 and shows the dialogues
	/// unless GrabberPuzzleSolved was called first; later kills push it below 0 and never match.
	/// </summary>
	int					enemiesBeforeGrabberPuzzle = 2;
	
	// UNITY FUNCTIONS
	
	public void Awake () {
		dialoguesBeforeGrabberPuzzle.SetActive(false);
	}
	
	// PUBLIC FUNCTIONS
	
	public void EnemyKilled() {
		enemiesBeforeGrabberPuzzle--;
		
		if (enemiesBeforeGrabberPuzzle == 0 && !grabberPuzzleSolved)
			dialoguesBeforeGrabberPuzzle.SetActive(true);
	}
	
	public void GrabberPuzzleSolved() {
		grabberPuzzleSolved = true;
	}
	
	public void DeactivateDialoguesBeforeGrabberPuzzle() {
		dialoguesBeforeGrabberPuzzle.SetActive(false);
	}
	
	public void DeactivateDialoguesBeforeLastGate() {
		dialoguesBeforeLastGate.SetActive(false);
	}
	
	public void ReleaseBats() {
		batsParticleSystem.SetActive(true);
	}
	
	public void AcrossPortal() {
		AudioController.PlayAtPosition(crossingPortalSound, GameUtils.playerTransform.position);
	}
	
	public void TeleportHazel() {
		portalParticlesTransform.position = GameUtils.playerTransform.position;
		// The portal effect is placed 1.5 units above the player before both particle systems
		// play.
		portalParticlesTransform.position = portalParticlesTransform.position+(Vector3.up*1.5f);
		portalParticlesSystem.Play();
		portalFlareParticlesSystem.Play();
		AudioController.PlayAtPosition(crossingPortalSound, GameUtils.playerTransform.position);
		AudioController.PlayAtPosition(enterPortalSound, portalParticlesTransform.position);
	}
}
