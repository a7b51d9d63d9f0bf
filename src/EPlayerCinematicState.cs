using UnityEngine;

/// <summary>
/// Serializable player cinematic states, with eCINEMATIC_COUNT equal to 3, which counts the idle
/// state.
/// </summary>
[System.Serializable]
public enum EPlayerCinematicState {	
	eCINEMATIC_IDLE,
	eCINEMATIC_MOVEMENT,
	eCINEMATIC_ACTION,
	eCINEMATIC_COUNT
}
