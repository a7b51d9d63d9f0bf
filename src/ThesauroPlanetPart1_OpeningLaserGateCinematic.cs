/*
 * Turns off the laser gates and reports the animation completed in the same call.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPlanetPart1_OpeningLaserGateCinematic : SimpleCinematic 
{
	public LaserGateController laserGates;

	public override void PlayAnimation ()
	{
	  laserGates.TurnOff();
		
	  OnAnimationCompleted();
	}
}
