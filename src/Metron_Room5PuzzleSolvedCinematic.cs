/*
 * Turns the clock's minute hand with arguments -90 and 1.0, enables and disables the listed jump
 * spot colliders, then reports the animation complete at once.
 */
using UnityEngine;

[System.Serializable]
public class Metron_Room5PuzzleSolvedCinematic : SimpleCinematic
{
	// Variables
	public MetronClockController clockController;
	public MeshCollider[] jumpSpotsToActivate;
	public MeshCollider[] jumpSpotsToDeactivate;
	 
	// Methods
	
	public override void PlayAnimation()
	{
		clockController.RotateMinuteHand(-90f, 1.0f);
		
		foreach( MeshCollider jumpSpot in jumpSpotsToActivate)
		{
			jumpSpot.enabled = true;
		}
		foreach( MeshCollider jumpSpot in jumpSpotsToDeactivate)
		{
			jumpSpot.enabled = false;
		}
		OnAnimationCompleted();
	}
}
