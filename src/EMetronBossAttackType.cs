using UnityEngine;

/// <summary>
/// Serializable list of three Metron boss attack types, valued 0 to 2.
/// </summary>
[System.Serializable]
public enum EMetronBossAttackType {
	eATTACK_1, eATTACK_2, eATTACK_3, 
}
