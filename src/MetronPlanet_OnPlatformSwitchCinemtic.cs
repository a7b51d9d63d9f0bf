/*
 * Runs the sequence that follows a platform switch. Starting turns on the rotating platforms and
 * plays a gear sound, and the animation lowers a clock mechanism and enlarges its balloon. When
 * the camera returns, the barriers close, the hatch opens, and the hidden enemy is shown at an
 * origin point and tweened to its destination with its collider set as a trigger. That move's end
 * calls CloseHatch, which restores the collider and then either queues a dialogue or ends the
 * cinematic, depending on which platforms are solved. Awake caches the components, the hatch
 * position and the level script, so it must run before the other methods.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class MetronPlanet_OnPlatformSwitchCinemtic : SimpleCinematic
{
	
	public GameObject clockMechanism;
  	public GameObject clockMechanismBaloon;
	
	public GameObject enemy;
	/// <summary>
	/// Taken from the enemy in Awake. It is a trigger during the lift and is set back to solid in
	/// CloseHatch.
	/// </summary>
	CapsuleCollider enemyCollider;
	public AIPatrolController enemyController;
	public Transform enemyTransformOrigin;
	public Transform enemyTransformDestiny;
	
	public MetronPlanetPlatformBarrier barriers;
	
	public GameObject hatch;
	/// <summary>
	/// Captured once in Awake, so every sound here plays where the hatch stood at load time, even
	/// after it is scaled.
	/// </summary>
	Vector3 hatchPosition;
	
	public AudioClip hatchOpeningSound;
	public AudioClip hatchClosingSound;
	public AudioClip liftRobotSound;
	
	public AudioClip gearsOnSound;
	
	public GameObject rotatingPlatforms;
	DialogueManager dialogueManager;
	MetronPlanet_LevelScript levelScripting;
	
	/// <summary>
	/// Shared by every tween in this class, and each method replaces it before use.
	/// </summary>
	private Hashtable iTweenHashtable;
	
	
	public virtual void Awake ()
	{	
	  // Replaces any enemyController set in the Inspector with the component found on the enemy.
	  enemyController = enemy.GetComponent(typeof(AIPatrolController)) as AIPatrolController;
	  enemyCollider = enemy.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider;
	  
	  // The enemy stays hidden until OnCameraReturned activates it.
	  enemy.SetActive(false);
	  
	  hatchPosition = hatch.transform.position;
	  
	  dialogueManager = DialogueManager.GetInstance();
	  levelScripting = GameObject.FindObjectOfType(typeof(MetronPlanet_LevelScript)) as MetronPlanet_LevelScript;
	}


	public override void StartCinematic ()
	{
	  base.StartCinematic();
	 
	  // DontRequireReceiver lets children without a TurnOn method be skipped without an error.
	  rotatingPlatforms.BroadcastMessage("TurnOn", SendMessageOptions.DontRequireReceiver);
	  
	  AudioController.PlayAtPosition(gearsOnSound, hatchPosition);
	}
	
	
	public override void PlayAnimation ()
	{	
	  // The target is 1.75 units below the current position, so y 10 moves to 8.25 over 2 s. This
	  // tween's end drives OnAnimationCompleted.
	  iTweenHashtable = iTween.Hash("position", clockMechanism.transform.position - Vector3.up * 1.75f, "time", 2.0f,
			                        "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "OnAnimationCompleted");
	  
	  iTween.MoveTo(clockMechanism, iTweenHashtable);
	  
	  
	  // ScaleAdd adds 0.2 on each axis, so a scale of 1 becomes 1.2. This tween has no callback.
	  iTweenHashtable = iTween.Hash("x", 0.2f, "y", 0.2f, "z", 0.2f, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuad);
	  
	  iTween.ScaleAdd(clockMechanismBaloon, iTweenHashtable);
	}
	
	
	public override void  OnAnimationCompleted ()
	{	
	  base.OnAnimationCompleted();
	}

	
	public override void OnCameraReturned ()
	{
	  // Close the barriers
	  barriers.OnClose(0.2f);
	  
	  // The hatch scales to y 50 here, and CloseHatch later scales it back to 0.5.
	  iTweenHashtable = iTween.Hash("y",  50, "time", 0.2f, "easetype", iTween.EaseType.easeInQuint);
	  iTween.ScaleTo(hatch, iTweenHashtable);
	  
	  // Play sound
	  AudioController.PlayAtPosition (hatchOpeningSound, hatchPosition);
	  AudioController.PlayAtPosition (liftRobotSound, hatchPosition);
	  
	  // Put Enemy in position and make it active
	  enemy.SetActive(true);
	  enemyController.currentState = EAIState.eSTATE_IDLE;
	  enemyCollider.isTrigger = true; // para que no dararle cuando sale.
	  
	  // Position and rotation are copied after activation and before the move starts, so the tween
	  // begins from the origin.
	  enemy.transform.position = enemyTransformOrigin.position;
	  enemy.transform.rotation = enemyTransformOrigin.rotation;
	  
	  // Move towards the patrol start point
	  iTweenHashtable = iTween.Hash("x", enemyTransformDestiny.position.x, "y", enemyTransformDestiny.position.y, "z", enemyTransformDestiny.position.z,
		                            "time", 1.5f, "easetype", iTween.EaseType.easeInQuint, 
		                            "oncompletetarget", gameObject, "oncomplete", "CloseHatch");
	
	  // The move's end calls CloseHatch on this object, which continues the sequence.
	  iTween.MoveTo(enemy, iTweenHashtable);
	
	}
	
	
	public virtual void CloseHatch ()
	{
		iTweenHashtable = iTween.Hash("y",  0.5f, "time", 0.2f, "easetype", iTween.EaseType.easeInQuint);
        iTween.ScaleTo(hatch, iTweenHashtable);
		
		// Play sound
		AudioController.PlayAtPosition (hatchClosingSound, hatchPosition);
		
		// Restore enemy controller properties
		enemyController.currentState = EAIState.eSTATE_IDLE;
		enemyCollider.isTrigger = false;
		
		
		// This condition is an exclusive or. The dialogue runs only when exactly one platform is
		// solved; when both or neither are solved, the cinematic ends at once.
		if ((levelScripting.platform1Solved && !levelScripting.platform2Solved) ||
			(!levelScripting.platform1Solved && levelScripting.platform2Solved))
		{
			// In this branch the cinematic is ended later through the dialogue's target.
			dialogueManager.AddDialogue("Ex_D25", false, new CustomTarget(gameObject, "EndCinematic"));
		    dialogueManager.StartDialogues();			
		}
		else
			EndCinematic();
	}

	
	public override void EndCinematic ()
	{
	  base.EndCinematic ();
	}
	
}
