using UnityEngine;

[System.Serializable]
public enum ECameraMode {
    eMODE_THIRDPERSON,
    eMODE_PLANET,
    eMODE_AUTO3D,
    eMODE_GRABBER,
    eMODE_CINEMATIC,
    eMODE_TRANSITION, // This mode is only used to make the transition from one mode to another. It is only an intermediate state.
    /// <summary>
    /// Equals six, the number of modes above it, so it must stay last.
    /// </summary>
    eMODE_COUNT
}
