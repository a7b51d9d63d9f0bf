/*
 * Lifts the platform 4 units with overshooting easing, plays a sound and reports completion
 * without waiting. When the tween ends, it sends BeginFloatingMovement to the platform itself.
 * After the camera returns, it restores the jump spot's match target, enables the platform
 * collider and opens the gate, then runs the base handling.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class ThesauroPart2_Moving2ndPlatformCinematic : SimpleCinematic
{
	public GameObject platform;
	public BoxCollider platformCollider;
	
	public JumpTrigger previousPlatformJumpsSpot;
	public MatchTarget previousJumpSpotMatchTarget;
	
	public AnimatedGateController gate;
	
	public AudioClip liftPlatformSound;
	
	private Hashtable iTweenHashtable;
	
	
	
	public override void PlayAnimation ()
	{	
	  // The target is relative to the current height, so y 2 moves to 6 over 1.3 s. The callback
	  // goes to the platform, not to this object.
	  iTweenHashtable = iTween.Hash("y", platform.transform.position.y + 4.0f, "easetype", iTween.EaseType.easeOutBack, "time", 1.3f,
	                                "oncompletetarget", platform, "oncomplete", "BeginFloatingMovement");
	  
	  iTween.MoveTo(platform, iTweenHashtable);
	  
	  AudioController.PlayAtPosition(liftPlatformSound, platform.transform.position);
   
      OnAnimationCompleted();
	}

	
	public override void OnCameraReturned ()
	{
	  previousPlatformJumpsSpot.jumpMatchTarget = previousJumpSpotMatchTarget; // Recover old jump match target
	  // The collider is enabled only after the camera returns, once the lift has begun.
	  platformCollider.enabled = true;
	  
	  gate.OnOpen();
	  
	  base.OnCameraReturned();
	}
}
