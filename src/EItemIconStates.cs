using UnityEngine;

/// <summary>
/// Serializable icon availability states, with eITEM_ICON_STATES_COUNT equal to 3, the real states.
/// </summary>
[System.Serializable]
internal enum EItemIconStates
{
    eUNAVAILABLE,
    eAVAILABLE_BUT_UNEQUIPED,
    eAVAILABLE_AND_EQUIPED,

    eITEM_ICON_STATES_COUNT
}
