/*
 * Closes the room 4 puzzle. Sequence 0 plays dialogues, sequence 1 turns the clock's hour hand and
 * swaps which jump spots have enabled colliders, and EndCinematic tells the puzzle to spawn its
 * first enemy. It calls base.PlayAnimation first and never sets the state itself.
 */
using UnityEngine;

[System.Serializable]
public partial class Metron_Room4PuzzleSolvedCinematic : ComposedCinematic {

	public string[] dialogues;
	public MetronClockController clockController;
	public MeshCollider[] jumpSpotsToActivate;
	public MeshCollider[] jumpSpotsToDeactivate;
	public Metron_Room4Puzzle room4Puzzle;
	private DialogueManager dialogueManager;

	public Metron_Room4PuzzleSolvedCinematic ()
	{
	}

	public override void StartCinematic()
	{
		base.StartCinematic();
		dialogueManager = DialogueManager.GetInstance();
	}

	public override void PlayAnimation(int numSequence)
	{
		// Runs before the switch, so the base handling for a sequence comes ahead of the dialogues
		// or clock move.
		base.PlayAnimation(numSequence);
		switch (numSequence)
		{
		case 0:
			dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnPlayingAnimationCompleted"));
			dialogueManager.StartDialogues();
			break;
		case 1:
			clockController.RotateHourHand(45f, 1f);
			MeshCollider meshCollider = null;
			System.Collections.IEnumerator enumerator = jumpSpotsToActivate.GetEnumerator();
			// Every element is enabled. The coercion branch runs only for an element that fails
			// the MeshCollider test, which in a MeshCollider[] means a null entry.
			while (enumerator.MoveNext())
			{
				object coerce = enumerator.Current;
				
				if (!(coerce is MeshCollider))
				{
					coerce = Boo.Lang.Runtime.RuntimeServices.Coerce(coerce, typeof(MeshCollider));
				}
				meshCollider = (MeshCollider) coerce;
				meshCollider.enabled = true;
			}
			
			// Deactivation runs after activation, so a collider listed in both arrays ends up
			// disabled.
			System.Collections.IEnumerator enumerator2 = jumpSpotsToDeactivate.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				object coerce2 = enumerator2.Current;
				
				if (!(coerce2 is MeshCollider))
				{
					coerce2 = Boo.Lang.Runtime.RuntimeServices.Coerce(coerce2, typeof(MeshCollider));
				}
				meshCollider = (MeshCollider) coerce2;
				meshCollider.enabled = false;
			}
			break;
		}
	}

	public override void EndCinematic()
	{
		base.EndCinematic();
		// The base teardown completes before the enemy trigger is fired.
		room4Puzzle.OnSpawnEnemy1Trigger();
	}
}
