using UnityEngine;

/// <summary>
/// Serializable trigger events for enter, stay and exit, valued 0 to 2.
/// </summary>
[System.Serializable]
public enum ETriggerEvent {
	eON_ENTER, eON_STAY, eON_EXIT
}
