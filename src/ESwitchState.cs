using UnityEngine;

/// <summary>
/// Serializable switch states with switching phases, with eSTATE_COUNT equal to 4.
/// </summary>
[System.Serializable]
public enum ESwitchState
{
	eSTATE_OFF,
	eSTATE_SWITCHING_ON,
    eSTATE_ON,
	eSTATE_SWITCHING_OFF,

	eSTATE_COUNT
}
