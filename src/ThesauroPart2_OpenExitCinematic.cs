/*
 * Opens the exit gate and completes at once. EndCinematic resumes gameplay that was suspended
 * before, and then runs the base ending.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart2_OpenExitCinematic : SimpleCinematic 
{ 
	public AnimatedGateController exitGate;

	public override void PlayAnimation ()
	{
		exitGate.OnOpen();
		OnAnimationCompleted();
	}
	
	public override void EndCinematic ()
	{
	  GameManager.GetInstance().ResumeSuspendedGameplay();
	  base.EndCinematic ();
	}
}
