/*
 * Raises the bridge platform 9 units over 1.6 s, so y 1 moves to 10, and sends
 * BeginFloatingMovement to the platform on arrival. At the same time it points the jump spot at
 * matchTarget, forces a third-person camera restore and plays a sound at the match target. It
 * reports completion at once, without waiting for the lift.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class ThesauroPart3_MovingBridgePlatformCinematic : SimpleCinematic
{
	
	public GameObject bridgePlatform;
	
	public AudioClip liftPlatformSound;
	
	public JumpTrigger jumpSpot;
	public MatchTarget matchTarget;
	
	private Hashtable iTweenHashtable;
	

	
	public override void PlayAnimation ()
	{	
	  iTweenHashtable = iTween.Hash("y", bridgePlatform.transform.position.y + 9.0f, "easetype", iTween.EaseType.easeOutBack, "time", 1.6f,
	                                "oncompletetarget", bridgePlatform, "oncomplete", "BeginFloatingMovement");
	  
	  iTween.MoveTo(bridgePlatform, iTweenHashtable);
	  
	  jumpSpot.jumpMatchTarget = matchTarget;
	  
	  ForceCameraModeToRestore(ECameraMode.eMODE_THIRDPERSON);
	  
	  AudioController.PlayAtPosition(liftPlatformSound, matchTarget.transform.position);
      
	  OnAnimationCompleted();
	}
	
}
