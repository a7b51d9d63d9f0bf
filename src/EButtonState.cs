/*
 * Serializable button states, with eSTATE_COUNT equal to 4, the number of real states before it.
 */
using UnityEngine;

[System.Serializable]
internal enum EButtonState {
    eSTATE_OFF,
    eSTATE_SWITCHING_ON,
    eSTATE_ON,
    eSTATE_SWITCHING_OFF,

    eSTATE_COUNT
}
