using UnityEngine;

/// <summary>
/// Serializable Metron boss states, where eSTATE_OFF is 0 and so the default value.
/// </summary>
[System.Serializable]
public enum EMetronBossState {
	eSTATE_OFF, 
	eSTATE_IDLE, 
	eSTATE_RECOVER, 
	eSTATE_ATTACK,
	eSTATE_ANIMATION_DRIVEN
}
