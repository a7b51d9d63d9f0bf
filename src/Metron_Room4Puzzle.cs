/*
 * Waits for both puzzle plugs to report reaching their goal. Once both flags are set, the solved
 * cinematic plays and this object is deactivated. The spawn triggers activate their enemy objects
 * when those are assigned.
 */
using UnityEngine;

// Script used to manage the puzzle of room 4

[System.Serializable]
public class Metron_Room4Puzzle : MonoBehaviour
{
	// Public properties
	public GameObject enemyToSpawn1;
	public GameObject enemyToSpawn2;
	public Cinematic puzzleSolvedCinematic;
	public GameObject puzzlePlug01;
	public GameObject puzzlePlug02;
	
	// Private members
	private bool box1OnGoalPosition = false;
	private bool box2OnGoalPosition = false;
	
	// Public methods
	public void ReachedGoalPosition( GameObject box )
	{
		// Any other object is ignored and the flags are never cleared, so each plug only needs to
		// arrive once.
		if( box == puzzlePlug01 ) 
			box1OnGoalPosition = true;
		else if( box == puzzlePlug02 ) 
			box2OnGoalPosition = true;
		
		if( box1OnGoalPosition && box2OnGoalPosition )
			this.PuzzleSolved();
	}
	
	public void PuzzleSolved()
	{
		puzzleSolvedCinematic.OnTriggerCinematic();
		gameObject.SetActive( false );
	}
	
	public void OnSpawnEnemy1Trigger()
	{
		if(enemyToSpawn1)
			enemyToSpawn1.SetActive( true );
	}	
	
	public void OnSpawnEnemy2Trigger()
	{
		if(enemyToSpawn2)
			enemyToSpawn2.SetActive( true );
	}
	
	
	
	public void OnDrawGizmos() 
	{
		Gizmos.DrawIcon( transform.position, "puzzle.png");
	}
}
