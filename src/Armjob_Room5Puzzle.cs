/*
 * When combat ends, a new timer component is added to this object, set up as a gameplay timer with
 * a duration of 2 and started, and it then calls OnStartCinematic to play the post-combat
 * cinematic. Entering the portal moves the player to the spawn point.
 */
using UnityEngine;

[System.Serializable]
public class Armjob_Room5Puzzle : MonoBehaviour
{
	// Public properties
	public Cinematic cinematicOnCombatEnded;
	public Transform playerSpawnPoint;

	private TimerUtility timer;
	
	public void OnCombatEnded()
	{
		timer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		
		timer.SetGameplayTimer();
		timer.AddCallback(this.OnStartCinematic);
		timer.SetTimerDuration(2);
		timer.StartTimer();
	}
	
	public void OnStartCinematic()
	{
		cinematicOnCombatEnded.OnTriggerCinematic();
	}
	
	public void OnPlayerEntersPortal()
	{
		GameUtils.playerTransform.position = playerSpawnPoint.position;
	}
}
