/*
 * Serializable enum naming six directions: forward, back, right, left, up and down.
 */
using UnityEngine;

[System.Serializable]
public enum EDirections {
    eFORWARD,
    eBACK,
    eRIGHT,
    eLEFT,
    eUP,
    eDOWN
}
