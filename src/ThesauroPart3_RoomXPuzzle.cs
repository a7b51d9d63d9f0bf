/*
 * Counts down from two destroyed enemy spawners and plays the solved cinematic exactly when the
 * count reaches zero; further calls push it negative and trigger nothing.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart3_RoomXPuzzle : MonoBehaviour {

	private int numEnemmySpawnersRemaining;
	
	public Cinematic solvedPuzzleCinematic;
	
	public ThesauroPart3_RoomXPuzzle ()
	{
		numEnemmySpawnersRemaining = 2;
	}
	
	public virtual void OnEnemySpawnerDestroyed()
	{
		numEnemmySpawnersRemaining -= 1;
		
		if(numEnemmySpawnersRemaining == 0)
			solvedPuzzleCinematic.OnTriggerCinematic();
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "puzzle.png");	
	}
	
	public virtual void Main () {}
}
