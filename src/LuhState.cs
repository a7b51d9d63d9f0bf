using UnityEngine;

/// <summary>
/// Serializable LuhState values: idle, following or teleporting, valued 0 to 2.
/// </summary>
[System.Serializable]
internal enum LuhState {
	IDLE,
	FOLLOWING,
	TELEPORTING
}
