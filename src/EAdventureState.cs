using UnityEngine;

/// <summary>
/// Story progress. Saves keep it as an int and LevelManager compares it with >=, so the values
/// are in story order and new ones may only be appended.
/// </summary>
[System.Serializable]
public enum EAdventureState
{
	/// <summary>
	/// No state: a level falls back to its own default.
	/// </summary>
	eNULL,
	eARMJOB_PLANET_PART_1,
	eLEARNING_TO_USE_3D_GLASSES,
	eFIRST_USE_3D_GLASSES,
	eMETRON_PLANET_BEFORE_DUNGEON,
	eMETRON_PLANET_CLOCK_BEEN_GRABBED,
	eLEARNING_TO_USE_MAGNETIC_GLOVE,
	eFIRST_USE_MAGNETIC_GLOVE
}
