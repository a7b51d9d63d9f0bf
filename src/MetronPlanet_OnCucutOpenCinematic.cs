/*
 * Opens a pair of doors by rotating them to opposite angles, hides each door's first child, starts
 * both clock hands and plays a sound at door A. Only door A's rotation reports completion. After
 * the camera returns, the dialogue sequence is queued with a target naming EndCinematic, and that
 * method sends messageOnEnded when it is valid.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class MetronPlanet_OnCucutOpenCinematic : SimpleCinematic
{
	
	public GameObject cucutDoorA;
	public GameObject cucutDoorB;
	
	public AudioClip cucutSound;
	
	public MetronHoursClockHandController hoursClockHand;
	
	public MetronMinutesClockHandController minutesClockHand;
	
	public string[] dialoguesAfterCinematic;
	
	public CustomTarget messageOnEnded;
	
	
	/// <summary>
	/// Both doors turn over the same 0.2 s to y 160 and y -160. Only door A's tween names
	/// OnAnimationCompleted as its callback, so that one call marks the end of both.
	/// </summary>
	public override void PlayAnimation ()
	{	
	  Hashtable iTweenHashtable = new Hashtable ();
	  
	  iTweenHashtable.Add ("y", 160);
	  iTweenHashtable.Add ("time", 0.2f);
	  iTweenHashtable.Add ("easetype", iTween.EaseType.easeInSine);
	  iTweenHashtable.Add ("oncompletetarget",gameObject);
	  iTweenHashtable.Add ("oncomplete","OnAnimationCompleted");
	   
	  iTween.RotateTo(cucutDoorA, iTweenHashtable);

	  
	  // This table has no oncomplete entry, so door B's rotation triggers nothing when it ends.
	  iTweenHashtable = new Hashtable ();
	  iTweenHashtable.Add ("y", -160);
	  iTweenHashtable.Add ("time", 0.2f);
	  iTweenHashtable.Add ("easetype", iTween.EaseType.easeInSine);
	     
	  iTween.RotateTo(cucutDoorB, iTweenHashtable);
		  
	  
	  // The children are hidden when the rotation starts, not after it. GetChild(0) needs each
	  // door to have at least one child.
	  cucutDoorA.transform.GetChild(0).gameObject.SetActive(false);
	  cucutDoorB.transform.GetChild(0).gameObject.SetActive(false);
	  
      hoursClockHand.SetClockWorking();
	  minutesClockHand.SetClockWorking();

	
	AudioController.PlayAtPosition(cucutSound, cucutDoorA.transform.position);
	
	}
	
	
	public override void EndCinematic ()
	{
	  base.EndCinematic ();

	  if (messageOnEnded.IsValid())
           messageOnEnded.Send();
	}
	
	public override void OnCameraReturned ()
	{
	  DialogueManager dialogueManager = DialogueManager.GetInstance();
	  
	  // The end of the cinematic is passed to the dialogue manager through this target instead of
	  // being called here.
	  dialogueManager.AddSequence(dialoguesAfterCinematic, new CustomTarget(gameObject, "EndCinematic"));
	  dialogueManager.StartDialogues();
	  
	}

	
}
