/*
 * Drives the Metron planet puzzle through a chain of callbacks. Solving both platform switches, in
 * either order, swaps the key clue trigger for the key dialogue trigger. Killing a platform's
 * enemy opens that platform's barrier; if the other platform is already solved, it also plays
 * dialogues that end by making the clock key pickable. Picking up the key sinks the clock
 * mechanism, and using it runs chained iTween steps that end in readyToUseAuto3DCinematic. Solving
 * the Auto3D puzzle then sets the clock in time and enables the next-level loader. Start hides the
 * later triggers, caches the managers the other methods use, and restores clock and barrier state
 * from the saved adventure state.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MetronPlanet_LevelScript : MonoBehaviour {
	
	// Level events
	public Cinematic 					cinematicOnSwitchPlatform1;
	public Cinematic 					cinematicOnSwitchPlatform2;
	public Cinematic 					readyToUseAuto3DCinematic;
	public Cinematic 					cinematicOnSetClockInTime;
	public Cinematic 					cinematicOnOpenCucutGate;
	public Cinematic					lastCinematic;
	
	// Level assets
	public MetronPlanetPlatformBarrier	barriersPlatform1;
	public MetronPlanetPlatformBarrier	barriersPlatform2;
	public GameObject 					rotatingPlatforms;
	public string[]						onEnemiesKilledDialogues;
	public GameObject					dialogueKeyClueTrigger;
	public GameObject					dialogueKeyTrigger;
	public GameObject					dialogueClockTrigger;
	public GameObject					auto3DPuzzleTrigger;
	public GameObject					nextLevelLoaderTrigger;
	public GameObject 					clockMechanism;
	public GameObject 					clockKey;
	public Transform 					clockKeyFinalTransform;
	public AudioClip					clockKeySound;
	public AudioClip					settingClockInTimeSound;
	public AudioClip					clockSetInTimeSound;
	public MetronMinutesClockHandController clockMinutesHand;
	public MetronHoursClockHandController 	clockHoursHand;
	public GameObject					clockTickLoop;
	
	/// <summary>
	/// These flags are set by the switches or by the cheat, and they are kept out of serialization,
	/// so each scene load starts with both false.
	/// </summary>
	[System.NonSerialized]
	public bool							platform1Solved;
	[System.NonSerialized]
	public bool							platform2Solved;
	
	/// <summary>
	/// This table is reused for every iTween call, but each call builds a fresh hash, so no tween
	/// inherits entries from an earlier one.
	/// </summary>
	Hashtable 							iTweenHashtable;
	DialogueManager 					dialogueManager;
	GameManager							gameManager;
	LevelManager						levelManager;
	
//	UNITY FUNCTIONS

	public void  Start (){
		// Triggers that later steps switch on are hidden first, so they can only become active
		// through the callbacks below.
		dialogueKeyTrigger.SetActive(false);
		dialogueClockTrigger.SetActive(false);
		auto3DPuzzleTrigger.SetActive(false);
		nextLevelLoaderTrigger.SetActive(false);
		
		// The key cannot be picked up until OnEnemiesKilled enables its collider.
		if (clockKey)
			clockKey.collider.enabled = false;
		// The final transform only serves as a target for the key's tweens, so its object is
		// hidden.
		clockKeyFinalTransform.gameObject.SetActive(false);
		
		AILuhController luh = (AILuhController)FindObjectOfType(typeof(AILuhController));
		luh.OnFollowing(GameUtils.playerController.transform);
		
		dialogueManager = DialogueManager.GetInstance();
		gameManager = GameManager.GetInstance();
		levelManager = LevelManager.GetInstance();
		
		// The comparison relies on enum order: at the grabbed state or any later one, the clock
		// hands are restarted, the rotating platforms are turned on and both barriers open.
		if (levelManager.currentAdventureState >= EAdventureState.eMETRON_PLANET_CLOCK_BEEN_GRABBED) {
			clockMinutesHand.SetClockWorking();
			clockHoursHand.SetClockWorking();
			rotatingPlatforms.BroadcastMessage("TurnOn", SendMessageOptions.DontRequireReceiver);
			OpenPlatformsBarriers();
		}
		
		// Only at exactly the before-dungeon state are both barriers closed, over 0.2 s.
		if (levelManager.currentAdventureState == EAdventureState.eMETRON_PLANET_BEFORE_DUNGEON) {
			barriersPlatform1.OnClose(0.2f);
			barriersPlatform2.OnClose(0.2f);
		}
	}
	
	
//	PUBLIC FUNCTIONS
	
	// Barriers
	
	public void OpenPlatformsBarriers() {
		barriersPlatform1.OnOpen(0.2f);
		barriersPlatform2.OnOpen(0.2f);
	}
	
	/// <summary>
	/// Marks platform 1 or 2 as solved and plays that platform's switch cinematic.
	/// </summary>
	public void OnPlayerActivatedSwitch(int platform) {
		GameObject cinematicObject = null;
		switch (platform) {
		case 1:
			platform1Solved = true;
			cinematicObject = cinematicOnSwitchPlatform1.gameObject;
			break;
		case 2:
			platform2Solved = true;
			cinematicObject = cinematicOnSwitchPlatform2.gameObject;
			break;
		}
		
		// Whichever switch is solved second hides the clue trigger and enables the key dialogue
		// trigger.
		if (platform1Solved && platform2Solved) {
			dialogueKeyClueTrigger.SetActive(false);
			dialogueKeyTrigger.SetActive(true);
		}
		
		cinematicObject.SendMessage("OnTriggerCinematic", SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnEnemyKilled(int platform) {
		if (platform == 1)
			barriersPlatform1.OnOpen(0.5f);
		else if (platform == 2)
			barriersPlatform2.OnOpen(0.5f);
	}
	
	public void OnPlayerActivatedSwitchPlatform1() {
		OnPlayerActivatedSwitch(1);
	}
	
	public void OnPlayerActivatedSwitchPlatform2() {
		OnPlayerActivatedSwitch(2);
	}
	
	/// <summary>
	/// The dialogue starts only if platform 2 was already solved. For example, solving 2 and then
	/// killing platform 1's enemy starts it, but killing the enemy first and solving 2 later does
	/// not.
	/// </summary>
	public void OnEnemyKilledPlatform1() {
		OnEnemyKilled(1);
		
		if (platform2Solved) {
			gameManager.BeginCinematic();
			// The dialogues finish by calling OnEnemiesKilled on this object, which ends the
			// cinematic begun here.
			dialogueManager.AddSequence(onEnemiesKilledDialogues,new CustomTarget(gameObject,"OnEnemiesKilled"));
			dialogueManager.StartDialogues();
		}
	}
	
	/// <summary>
	/// This mirrors OnEnemyKilledPlatform1, with the dialogue depending on platform 1 being solved.
	/// </summary>
	public void OnEnemyKilledPlatform2() {
		OnEnemyKilled(2);
		
		if (platform1Solved) {
			gameManager.BeginCinematic();
			dialogueManager.AddSequence(onEnemiesKilledDialogues, new CustomTarget(gameObject, "OnEnemiesKilled"));
			dialogueManager.StartDialogues();
		}
	}
	
	public void OnEnemiesKilled() {
		clockKey.collider.enabled = true;
		gameManager.EndCinematic();
	}
	
	// Clock key
	
	public void OnKeyPickedUp() {
		// The mechanism sinks 200 units over 15 s, accelerating, and DisableClockMechanism
		// deactivates it when the tween completes.
		iTweenHashtable = iTween.Hash("position", clockMechanism.transform.position - Vector3.up*200, 
		                              "time", 15f, "easetype", iTween.EaseType.easeInQuad,
		                              "oncomplete", "DisableClockMechanism", "oncompletetarget", gameObject);
		iTween.MoveTo(clockMechanism, iTweenHashtable);
		dialogueClockTrigger.SetActive(true);
	}
	
	public void DisableClockMechanism() {
		clockMechanism.SetActive(false);
	}
	
	public void OnUseKey() {
		// The key is detached first so it no longer moves with its former parent while tweening to
		// the final transform.
		clockKey.transform.parent = null;
		clockKey.SendMessage("StopRotationAnimation");
		
		// Move to clockKey to final scale
		iTweenHashtable = iTween.Hash("scale", clockKeyFinalTransform.localScale, "time", 1f, "easetype", iTween.EaseType.easeInQuad);
		iTween.ScaleTo(clockKey, iTweenHashtable);
		
		// Move to final position
		iTweenHashtable = iTween.Hash("position", clockKeyFinalTransform.position, 
		                              "time", 1f, "easetype", iTween.EaseType.easeInQuad);
		
		iTween.MoveTo(clockKey, iTweenHashtable);
		
		// Rotate to final rotation
		iTweenHashtable = iTween.Hash("rotation", clockKeyFinalTransform.rotation.eulerAngles, 
									  "time", 1f, "easetype", iTween.EaseType.easeInQuad,
									  "oncomplete", "KeyInPosition1", "oncompletetarget", gameObject);
		
		iTween.RotateTo(clockKey, iTweenHashtable);
	}
	
	public void KeyInPosition1() {
		// Moves the key by -1 on z, then KeyInPosition2 turns it 90 degrees about z while playing
		// the key sound, and KeyInPosition3 then plays the ready cinematic.
		iTweenHashtable = iTween.Hash("z", -1f, "time", 1f, "easetype", iTween.EaseType.easeInQuad,
		                              "oncomplete", "KeyInPosition2", "oncompletetarget", gameObject);
		
		iTween.MoveAdd(clockKey,iTweenHashtable);
	}
	
	public void KeyInPosition2() {
		iTweenHashtable = iTween.Hash("z", 90.0f, "time", 1.0f, "easetype", iTween.EaseType.easeInQuad,
									  "oncompletetarget", gameObject, "oncomplete", "KeyInPosition3");
		
		iTween.RotateAdd(clockKey,iTweenHashtable);
		AudioController.PlayAtPosition(clockKeySound, clockKeyFinalTransform.position);
	}
	
	public void KeyInPosition3() {
		readyToUseAuto3DCinematic.OnTriggerCinematic();
	}
	
	// Auto3D Puzzle
	
	public void OnEnableAuto3DPuzzle() {
		auto3DPuzzleTrigger.SetActive(true);
	}
	
	/// <summary>
	/// Hides the puzzle trigger before playing the cinematic that leads to SetClockInTime.
	/// </summary>
	public void OnAuto3DPuzzleSolved() {
		auto3DPuzzleTrigger.SetActive(false);
		cinematicOnSetClockInTime.OnTriggerCinematic();
	}
	
	public void SetClockInTime() {
		AudioController.PlayAtPosition(settingClockInTimeSound, clockKeyFinalTransform.position);
		clockHoursHand.SetInTime();
		clockMinutesHand.SetInTime();
	}
	
	/// <summary>
	/// This is the final step: it starts the tick loop, plays the gate cinematic and activates the
	/// trigger that loads the next level.
	/// </summary>
	public void OnClockInTime() {
		AudioController.PlayAtPosition(clockSetInTimeSound, clockKeyFinalTransform.position);
		clockTickLoop.SetActive(true);
		cinematicOnOpenCucutGate.OnTriggerCinematic();
		nextLevelLoaderTrigger.SetActive(true);
	}
	
	// Last cinematic
	
	public void OnTriggerLastCinematic() {
		lastCinematic.OnTriggerCinematic();
	}
	
	// Cheat code
	
	public void SolvePuzzle() {
		platform1Solved = true;
		platform2Solved = true;
		
		dialogueKeyTrigger.SetActive(true);
		
		iTweenHashtable = iTween.Hash("position", clockMechanism.transform.position - Vector3.up*3.5f, 
		                              "time", 2f, "easetype", iTween.EaseType.linear);
		iTween.MoveTo(clockMechanism, iTweenHashtable);
	}
}
