/*
 * Opens the gate and reports the animation completed in the same call, without waiting for the
 * gate.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart1_Room2PuzzleSovledCinematic : SimpleCinematic 
{
	public AnimatedGateController gate;

	public override void PlayAnimation ()
	{
		gate.OnOpen();
		this.OnAnimationCompleted();
	}
}
