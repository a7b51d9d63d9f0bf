using UnityEngine;

/// <summary>
/// Serializable ShowingType, where dialogue is 0 and tutorial is 1.
/// </summary>
[System.Serializable]
internal enum ShowingType {
    DIALOGUE, TUTORIAL
};
