/*
 * Runs a room puzzle around an EnemySpawner: each newly spawned enemy that enters this trigger is
 * counted, turned aggressive, and both doors shift 0.7 units along their right axis, while
 * OnEnemySpawned shifts them back the opposite way. On the third counted enemy a presentation
 * cinematic plays and gameplay is suspended until ResumeSuspendedGameplay is called.
 * OnEnemySpawnerDestroyed opens the exit gate. Door targets come from current positions, so a call
 * before the previous 0.9 s tween ends offsets from a mid-way point.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThesauroDungeonPart2_Room3Puzzle : MonoBehaviour {
	
	public EnemySpawner enemySpawner;
	
	public Transform door1Transform;
	public Transform door2Transform;
	
	public Cinematic spawnerPuzzlePresentation;
	
	public AnimatedGateController exitGate;
	
	private int enemiesSpawned = 0;
	private GameObject lastEnemySpawned;
	
	private Hashtable iTweenHashtable;

	private GameManager gameManager;

	// Use this for initialization
	public virtual void Awake () {
	
		gameManager = GameManager.GetInstance();
	}
	
	public virtual void OnEnemySpawnerDestroyed()
	{
		exitGate.OnOpen();
	}
	
	public virtual void OnEnemySpawned()
	{
		// Move door one
		iTweenHashtable = iTween.Hash("position", door1Transform.position - door1Transform.right * 0.7f, 
									  "time", 0.9f, 
									  "easetype", iTween.EaseType.easeOutBack);
		iTween.MoveTo(door1Transform.gameObject, iTweenHashtable);
		
		// Move door two
		iTweenHashtable = iTween.Hash("position", door2Transform.position - door2Transform.right * 0.7f,
									  "time", 0.9f, 
									  "easetype", iTween.EaseType.easeOutBack);
		iTween.MoveTo(door2Transform.gameObject, iTweenHashtable);		
	}
	
	public virtual void ResumeSuspendedGameplay()
	{
		gameManager.ResumeSuspendedGameplay();
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		// Only the spawner's most recent enemy qualifies, and older enemies re-entering the volume
		// are ignored.
		if (other.gameObject == enemySpawner.enemySpawned && enemySpawner.enemySpawned != lastEnemySpawned)
		{
			// Avoid counting the same spawned enemy more than once
			enemiesSpawned += 1;
			// Equality means the cinematic fires once; a fourth or later enemy still gets the
			// combat changes and door move.
			if (enemiesSpawned == 3)
			{
				spawnerPuzzlePresentation.OnTriggerCinematic();
				gameManager.SuspendGameplay();
			}
			
			// Raises detection to fovDistance 12 and hearingRadius 10 and marks the enemy
			// dangerous, which also makes it selectable by GameUtils.FindCloserEnemy.
			enemySpawner.enemySpawnedController.combat.fovDistance = 12.0f;
			enemySpawner.enemySpawnedController.combat.hearingRadius = 10.0f;
			enemySpawner.enemySpawnedController.combat.isDangerous = true;
			enemySpawner.enemySpawnedController.combat.chasePlayer = true;
			
			// Move door one
			iTweenHashtable = iTween.Hash("position", door1Transform.position + door1Transform.right * 0.7f, 
										  "time", 0.9f, 
										  "easetype", iTween.EaseType.easeInExpo);
			iTween.MoveTo(door1Transform.gameObject, iTweenHashtable);
			
			// Move door two
			iTweenHashtable = iTween.Hash("position", door2Transform.position + door2Transform.right * 0.7f,
										  "time", 0.9f, 
										  "easetype", iTween.EaseType.easeInExpo);
			iTween.MoveTo(door2Transform.gameObject, iTweenHashtable);
			
			 // Stored after the changes, so the same enemy cannot pass the check above again.
			 lastEnemySpawned = enemySpawner.enemySpawned;
		}
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "puzzle.png");	
	}
	
	public virtual void Main () {}
}
