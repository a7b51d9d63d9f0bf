/*
 * Serializable data pairing an animation name and message with pause flags.
 */
using UnityEngine;

[System.Serializable]
public class BusStop
{
	public string animation;
	public CustomTarget message;
	public bool forcePause;
	public bool forcePauseOnlyOnce = false;
}
