using UnityEngine;

/// <summary>
/// How AIPatrolController.SeesTarget checks sight: in every direction, or only inside the field
/// of view angle.
/// </summary>
[System.Serializable]
public enum ESeeMethod
{
	eALL_AROUND,
	eINSIDE_FOVANGLE
}
