using UnityEngine;

/// <summary>
/// Serializable pickable object sizes, with eTYPE_COUNT equal to 3 after small, normal and big.
/// </summary>
[System.Serializable]
public enum EPickableObjectType
{
	eTYPE_SMALL, eTYPE_NORMAL, eTYPE_BIG, eTYPE_COUNT
}
