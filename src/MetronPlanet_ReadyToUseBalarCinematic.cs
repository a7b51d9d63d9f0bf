/*
 * Uses a dialogue sequence as its animation and passes a target naming EndCinematic. That method
 * sends messageOnEnded after the base ending, when the message is valid.
 */
using UnityEngine;

[System.Serializable]

public class MetronPlanet_ReadyToUseBalarCinematic : SimpleCinematic
{
	
	public string[] cinematicDialogues;
	
	public CustomTarget messageOnEnded;
	
	
	public override void PlayAnimation ()
	{	
	  DialogueManager dialogueManager = DialogueManager.GetInstance();
	  
	  dialogueManager.AddSequence(cinematicDialogues, new CustomTarget(gameObject, "EndCinematic"));
	  dialogueManager.StartDialogues();	
	}
	
	
	public override void EndCinematic ()
	{
	  base.EndCinematic ();

	  if (messageOnEnded.IsValid())
           messageOnEnded.Send();
	}
	
}
