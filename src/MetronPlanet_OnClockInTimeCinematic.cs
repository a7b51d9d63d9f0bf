/*
 * Plays its animation by sending messageOnFocusCompleted when that target is valid, and does
 * nothing otherwise.
 */
using UnityEngine;

[System.Serializable]
public class MetronPlanet_OnClockInTimeCinematic : SimpleCinematic
{
    public CustomTarget messageOnFocusCompleted;

	public override void PlayAnimation()
	{
		if(messageOnFocusCompleted.IsValid())
			messageOnFocusCompleted.Send();
	}
}
