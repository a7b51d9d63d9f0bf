/*
 * When the Auto3D puzzle is solved, this lifts the platform 4 units with an overshooting ease over
 * 1.3 s, plays the lift sound and disables the jump spot.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThesauroDungeonPt2_LevelScript : MonoBehaviour {
	
	// Level assets
	public GameObject 	platform;
	public AudioClip	liftPlatformSound;
	public GameObject	jumpSpotToDeactivate;
	
	Hashtable 			iTweenHashtable;
	
	public void Auto3DPuzzleSolved() {
		// On completion, iTween sends BeginFloatingMovement to the platform object rather than to
		// this script.
		iTweenHashtable = iTween.Hash("y", platform.transform.position.y + 4, 
					"easetype", iTween.EaseType.easeOutBack,
		  			"time", 1.3f, 
					"oncompletetarget", platform, "oncomplete", "BeginFloatingMovement");
		
		iTween.MoveTo(platform,iTweenHashtable);
		AudioController.PlayAtPosition(liftPlatformSound, jumpSpotToDeactivate.transform.position);
		jumpSpotToDeactivate.SetActive(false);
	}

}
