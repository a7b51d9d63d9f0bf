using UnityEngine;

/// <summary>
/// Serializable launch types, straight or parabolic, with eLAUNCH_COUNT equal to 2.
/// </summary>
[System.Serializable]
public enum ELaunchType {
	eSTRAIGHT_LAUNCH,
	ePARABOLIC_LAUNCH,

	eLAUNCH_COUNT
}
