using UnityEngine;

/// <summary>
/// Serializable path cycle modes, with ePATH_CYCLE_COUNT equal to 4, which counts ePATH_CYCLE_NONE.
/// </summary>
[System.Serializable]
public enum EPathCycle {
	ePATH_CYCLE_NONE,
	ePATH_CYCLE_LOOP,
	ePATH_CYCLE_PING_PONG,
	ePATH_CYCLE_ONE_WAY,
	ePATH_CYCLE_COUNT
}
