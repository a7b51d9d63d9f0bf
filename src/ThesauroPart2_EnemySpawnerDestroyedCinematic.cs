/*
 * Suspends gameplay after the base start. When the animation completes, it triggers nextCinematic
 * instead of running the base completion handling.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart2_EnemySpawnerDestroyedCinematic : SimpleCinematic 
{ 
	public Cinematic nextCinematic;
	
	public override void StartCinematic ()
	{
	  base.StartCinematic();
	  GameManager.GetInstance().SuspendGameplay();
	}
	
	public override void OnAnimationCompleted ()
	{
		nextCinematic.OnTriggerCinematic();
	}

}
