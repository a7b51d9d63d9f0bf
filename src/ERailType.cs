using UnityEngine;

/// <summary>
/// Serializable rail types, one for each axis: X, Y or Z.
/// </summary>
[System.Serializable]
public enum ERailType {	
	eRAIL_OVER_X,
	eRAIL_OVER_Y,
	eRAIL_OVER_Z
}
