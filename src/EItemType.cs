using UnityEngine;

/// <summary>
/// Serializable item types, where eITEM_NONE is 0 and eITEM_COUNT equals 4.
/// </summary>
[System.Serializable]
public enum EItemType {
	eITEM_NONE,
	eITEM_3DGLASSES,
	eITEM_GRABBER,
	eITEM_BAGANOZ,
	eITEM_COUNT
}
