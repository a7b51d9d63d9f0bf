/*
 * Deactivates the puzzle's electric fields and then reports the animation completed at once.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart1_Room3ElectricFieldDisabled : SimpleCinematic 
{
	public ThesauroPart1_Room3Puzzle puzzleScript;

	public override void PlayAnimation ()
	{
		puzzleScript.DesactivateElectricFields();
		this.OnAnimationCompleted();
	}
}
