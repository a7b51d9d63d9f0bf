using UnityEngine;

/// <summary>
/// Serializable choice between two Thesauro boss behaviours, valued 0 and 1.
/// </summary>
[System.Serializable]
public enum EThesauroBossBehaviour {
	eBEHAVIOUR_1,
	eBEHAVIOUR_2
}
