using UnityEngine;

[System.Serializable]
public class ThesauroPlanetPart1_MeetingSergioBusquetsCinematic : SimpleCinematic 
{
	public Transform playerDestination;
	
	public AILuhController luhNPC; // Controller
	
	public Transform sergioBusquets;
	
	public string[] dialogues;
	
	private DialogueManager dialoguesManager;
	
	
	public override void StartCinematic ()
	{
	  // The instance is fetched first because PlayAnimation depends on it, and without a camera
	  // travelling the base runs PlayAnimation at once.
	  dialoguesManager = DialogueManager.GetInstance();
	  base.StartCinematic();
	}
	
	public override void StartCameraPath ()
	{
		base.StartCameraPath ();
		
	  // The player walks at max run speed while the camera path plays, and the NPC follows the
	  // given transform.
	  cinematicPlayerController.GoToPosition(playerDestination.position, playerController.GetMaxRunSpeed(), null);
	  
	  luhNPC.OnFollowing(sergioBusquets);
	}

	public override void PlayAnimation ()
	{
	  dialoguesManager.AddSequence (dialogues, new CustomTarget(this.gameObject, "OnAnimationCompleted"));
	  dialoguesManager.StartDialogues();	
	}

	public override void OnCameraReturned ()
	{
	  base.OnCameraReturned ();
	  
	  // After the camera returns, the NPC goes back to following the player.
	  luhNPC.OnFollowing(GameUtils.playerController.transform);
	}
}
