/*
 * Turns off both laser gates when the second enemy is killed, and plays the entry cinematic only
 * on the player's first entry.
 */
using UnityEngine;

[System.Serializable]
public class Metron_Room6Puzzle : MonoBehaviour
{
	// Public properties
	public LaserGateController laserDoors1;
	public LaserGateController laserDoors2;
	public Cinematic onPlayerEntryCinematic;
	private bool onPlayerEntryCinematicTriggered = false;
	
	//Private members
	private int enemiesKilled = 0;
	
	//Public methods
	public void OpenLaserDoors() 
	{
		laserDoors1.TurnOff();
		laserDoors2.TurnOff();
	}
	
	public void OnEnemyKilled() 
	{
		enemiesKilled = enemiesKilled + 1;
		
		// This is an exact match, so the gates are turned off once and later kills do not call
		// OpenLaserDoors again.
		if(enemiesKilled == 2) 
		{
			OpenLaserDoors();
		}
	}
	
	public void OnPlayerEntry()
	{
		if(!onPlayerEntryCinematicTriggered)
		{
			onPlayerEntryCinematic.OnTriggerCinematic();
			onPlayerEntryCinematicTriggered = true;
		}
	}
	
	public void OnDrawGizmos() 
	{
		Gizmos.DrawIcon(transform.position, "puzzle.png");
	}
}
