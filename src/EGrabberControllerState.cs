using UnityEngine;

/// <summary>
/// Serializable grabber controller states, with eSTATE_COUNT equal to 5, the number before it.
/// </summary>
[System.Serializable]
public enum EGrabberControllerState
{
	eSTATE_DISABLED, eSTATE_SELECT, eSTATE_ACTIVATION, eSTATE_PLAY, eSTATE_FALLING, eSTATE_COUNT
}
