using UnityEngine;

/// <summary>
/// Serializable item controller states, off, standby and on, valued 0 to 2.
/// </summary>
[System.Serializable]
public enum EItemControllerState
{
	eSTATE_OFF,
	eSTATE_STANDBY,
	eSTATE_ON
}
