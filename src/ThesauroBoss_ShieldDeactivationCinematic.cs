/*
 * Shakes the camera for 2.5 s with a separate intensity per axis and disables the boss's defensive
 * barrier. It reports the animation completed at once, without waiting for the shake to end.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroBoss_ShieldDeactivationCinematic : SimpleCinematic
{ 
	public AIThesauroBossController thesauroBoss;
	
	public override void PlayAnimation ()
	{
		ShakeParameters shakeParameters = new ShakeParameters(new Vector3(0.035f, 0.025f, 0.035f), 2.5f); // firstparameter => intensity, secondparameter => time
		
		GameUtils.cameraManager.ShakePosition(shakeParameters);

		thesauroBoss.DisableDefensiveBarrier();

		OnAnimationCompleted();		
	}
}
