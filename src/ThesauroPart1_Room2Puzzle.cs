/*
 * Two-press button puzzle: the first ButtonPressed plays the configured dialogue sequence, which
 * ends the cinematic through OnDialoguesEnded when it finishes, and the second press plays the
 * solved cinematic.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart1_Room2Puzzle : MonoBehaviour {

	public string[] dialoguesOnFirstButtonPressed;
	
	public Cinematic cinematicOnPuzzleSovled;
	
	private bool button1Pressed = false;
	private bool button2Pressed = false;
	
	private DialogueManager dialogueManager;
	private GameManager gameManager;
	
	// Use this for initialization
	public virtual void Awake () 
	{
		dialogueManager = DialogueManager.GetInstance();
		gameManager = GameManager.GetInstance();
	}

	public virtual void PuzzleSolved ()
	{	
		cinematicOnPuzzleSovled.OnTriggerCinematic();
	}
		
	public virtual void ButtonPressed()
	{
		// Once solved both flags are true, so any further press falls to the else branch and
		// replays the dialogues.
		if(button1Pressed && !button2Pressed)
		{
			button2Pressed = true;
			PuzzleSolved();
		}
		else
		{
			button1Pressed = true;
		
			dialogueManager.AddSequence(dialoguesOnFirstButtonPressed, new CustomTarget(gameObject, "OnDialoguesEnded"));
			dialogueManager.StartDialogues();
		}		
	}
	
	public virtual void OnDialoguesEnded()
	{
		gameManager.EndCinematic();
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "puzzle.png");	
	}
	
	
	public virtual void Main () {}
}
