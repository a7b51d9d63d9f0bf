/*
 * Opens every gate in the array with the argument 10, then reports the animation as completed at
 * once.
 */
using UnityEngine;

[System.Serializable]
public class Armjob_Room4PuzzleSolvedCinematic : SimpleCinematic 
{
	public AnimatedGateController[] puasControllers;
	
	public override void PlayAnimation()
	{
		foreach(AnimatedGateController puaController in puasControllers)
		{
			puaController.OnOpen(10);
		}
		
		OnAnimationCompleted();
	}
}
