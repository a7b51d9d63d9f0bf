/*
 * When the camera path starts, sends the player running to a destination, with no arrival
 * callback.
 */
using UnityEngine;

[System.Serializable]
public class EnterDungeonCinematic : SimpleCinematic 
{
	public Transform playerDestination;
	
	public override void StartCameraPath ()
	{
		base.StartCameraPath();
		
		//make player go to navigation point
		cinematicPlayerController.GoToPosition(playerDestination.position,playerController.GetMaxRunSpeed(), null);
	}
}
