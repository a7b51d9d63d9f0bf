using UnityEngine;

/// <summary>
/// Serializable camera transition modes, with eTRANSITION_COUNT equal to 3 after travelling,
/// blending and cut.
/// </summary>
[System.Serializable]
public enum ETransitionMode {
    eTRANSITION_TRAVELLING,
    eTRANSITION_BLENDING,
    eTRANSITION_CUT,
    eTRANSITION_COUNT
}
