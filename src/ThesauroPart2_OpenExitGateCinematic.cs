/*
 * Opens the exit gate and reports the animation completed without waiting for the gate.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart2_OpenExitGateCinematic : SimpleCinematic 
{ 
	public AnimatedGateController exitGate;

	public override void PlayAnimation ()
	{
		exitGate.OnOpen();
		OnAnimationCompleted();
	}
}
