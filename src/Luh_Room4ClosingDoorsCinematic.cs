/*
 * Closes the elevator doors and reports completion at once, without waiting for the doors.
 */
using UnityEngine;

[System.Serializable]
public class Luh_Room4ClosingDoorsCinematic : SimpleCinematic 
{
	public AnimatedGateController elevatorDoors;

	public override void PlayAnimation()
	{
		elevatorDoors.OnClose();	
		
		OnAnimationCompleted();
	}
}
