using UnityEngine;

/// <summary>
/// Serializable item icon states, off, semi and on, valued 0 to 2.
/// </summary>
[System.Serializable]
public enum EItemIconState
{
	eSTATE_OFF,
	eSTATE_SEMI,
	eSTATE_ON
}
