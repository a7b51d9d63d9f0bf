/*
 * Seven serializable states; eSTATE_INIT is zero, an unset field's value.
 */
using UnityEngine;

[System.Serializable]
public enum EAuto3DControllerState
{
	eSTATE_INIT,
	eSTATE_DISABLED,
	eSTATE_ACTIVATION,
	eSTATE_SELECT,
	eSTATE_PLAY,
	eSTATE_SNAP_PUZZLE,
	eSTATE_DEACTIVATION_DELAY
}
