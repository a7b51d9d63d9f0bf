using UnityEngine;

/// <summary>
/// Serializable Thesauro boss states running from idle through flying and landing to corpse, where
/// eSTATE_IDLE is 0 and so the default.
/// </summary>
[System.Serializable]
public enum EThesauroBossState {
	eSTATE_IDLE,
	eSTATE_INITIAL_TAUNT,
	eSTATE_LOOKING_FOR_TARGET,
	eSTATE_WALKING_TO_TARGET,
	eSTATE_TAUNT,
	eSTATE_RUNNING_TO_TARGET,
	eSTATE_POST_HIT_TARGET,
	eSTATE_LIFTING,
	eSTATE_FLYING,
	eSTATE_LANDING,
	eSTATE_CORPSE
}
