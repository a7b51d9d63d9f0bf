using UnityEngine;

/// <summary>
/// Serializable player states, actions first and then hit, dying and corpse, with eSTATE_COUNT
/// equal to 14, one more than eSTATE_CORPSE.
/// </summary>
[System.Serializable]
public enum EPlayerState {
	eSTATE_LOCOMOTION,
	eSTATE_JUMP,
	eSTATE_FALL,
	eSTATE_CINEMATIC,
	eSTATE_RUN_TO_TARGET,
	eSTATE_INTERACTION,
	eSTATE_THROW_OBJECT,
	eSTATE_PUSH,
	eSTATE_RUN_TO_DASH_ATTACK,
	eSTATE_COMBO_ATTACK,
	eSTATE_USING_ITEM,
	
	eSTATE_HIT,
	eSTATE_DYING,
	eSTATE_CORPSE,
	
	eSTATE_COUNT
}
