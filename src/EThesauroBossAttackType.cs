using UnityEngine;

/// <summary>
/// Serializable Thesauro boss attack types, three values numbered 0 to 2.
/// </summary>
[System.Serializable]
public enum EThesauroBossAttackType {
	eATTACK_1,
	eATTACK_2,
	eATTACK_3,
}
