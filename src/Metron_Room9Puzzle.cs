/*
 * On the first full health recovery while the laser door flag is set, enters cinematic mode and
 * plays a dialogue sequence whose callback starts the laser door cinematic. Start must have run
 * first to fetch the managers.
 */
using UnityEngine;

[System.Serializable]
public class Metron_Room9Puzzle : MonoBehaviour 
{
	// Public properties
	public bool isLaserDoorActivated = true;
	public Cinematic laserDoorCinematic;
	public string[] dialoguesOnEndedHealthRecover;
	
	// Private properties
	private DialogueManager dialoguesManager = null;
	private GameManager gameManager = null;
	
	// Public methods
	public void Start()
	{
		dialoguesManager = DialogueManager.GetInstance();
		gameManager = GameManager.GetInstance();
	}
	
	public void PlayerFullyRecovered()
	{
		if(isLaserDoorActivated)
		{
			// Cleared before the dialogues start, so later recoveries do nothing.
			isLaserDoorActivated = false;
			gameManager.BeginCinematic();
			dialoguesManager.AddSequence(dialoguesOnEndedHealthRecover, new CustomTarget(this.gameObject, "OnBeginLaserDoorsCinematic"));
			dialoguesManager.StartDialogues();
		}
	}
	
	public void OnBeginLaserDoorsCinematic()
	{
		laserDoorCinematic.OnTriggerCinematic();
	}
}
