/*
 * Serializable gate door states, including a state for opened and waiting to close.
 */
using UnityEngine;

[System.Serializable]
internal enum EGateState {
    eDOORS_CLOSED,
    eDOORS_CLOSING,
    eDOORS_OPENED,
    eDOORS_OPENING,
    eDOORS_OPENED_WAITING_FOR_CLOSING
}
