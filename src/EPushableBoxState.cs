using UnityEngine;

/// <summary>
/// Serializable pushable box states, where moving is 0 and stopped is 1.
/// </summary>
[System.Serializable]
internal enum EPushableBoxState 
{
	eSTATE_MOVING,
	eSTATE_STOPPED
}
