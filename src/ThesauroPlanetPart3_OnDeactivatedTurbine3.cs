/*
 * Opens the gates, activates the level loader object and hides the dialogue object, then reports
 * the animation completed at once.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPlanetPart3_OnDeactivatedTurbine3 : SimpleCinematic 
{
	public AnimatedGateController gates;
	public GameObject dialogue;
	
	public GameObject levelLoader;
	
	public override void PlayAnimation ()
	{
		gates.OnOpen();
		levelLoader.SetActive(true);
		dialogue.SetActive(false);
		
		OnAnimationCompleted();
	}
}
