using UnityEngine;

/// <summary>
/// Serializable list of three Metron boss attack sequences, valued 0 to 2.
/// </summary>
[System.Serializable]
public enum EMetronBossAttackSequence {
	eATTACK_SEQUENCE_1, eATTACK_SEQUENCE_2, eATTACK_SEQUENCE_3, 
}
