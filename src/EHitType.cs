using UnityEngine;

/// <summary>
/// Serializable hit kinds, where a regular hit is 0 and an explosion hit is 1.
/// </summary>
[System.Serializable]
public enum EHitType
{
	eREGULAR_HIT, eEXPLOSION_HIT
}
