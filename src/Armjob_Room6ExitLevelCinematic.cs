/*
 * Starts the base cinematic, then sends the player running to the target position with no arrival
 * callback.
 */
using UnityEngine;

[System.Serializable]
public class Armjob_Room6ExitLevelCinematic : SimpleCinematic 
{
	public Transform playerTargetPosition;

	#region Controller implementation
	
		public override void StartCinematic()
		{	
			base.StartCinematic();
			
		   	cinematicPlayerController.GoToPosition(playerTargetPosition.position,playerController.GetMaxRunSpeed(), null);
		}
	
	#endregion
}
