using UnityEngine;

/// <summary>
/// Serializable choice of Metron boss hand, where left is 0 and right is 1.
/// </summary>
[System.Serializable]
public enum EMetronBossHand {
	eLEFT_HAND, eRIGHT_HAND
}
