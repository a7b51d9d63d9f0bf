using UnityEngine;

/// <summary>
/// Serializable level kinds: dungeon, planet, travel and cinematic sequence.
/// </summary>
[System.Serializable]
public enum ELevelType {
    eDUNGEON, ePLANET, eTRAVEL, eCINEMATIC_SEQUENCE
}
