using UnityEngine;

/// <summary>
/// Serializable rail point types that mark the begin or end point.
/// </summary>
[System.Serializable]
public enum ERailPointType {
	BEGIN_POINT,
	END_POINT
}
