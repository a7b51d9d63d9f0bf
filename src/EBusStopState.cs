using UnityEngine;

/// <summary>
/// State of the animation an AI plays at a waypoint stop.
/// </summary>
[System.Serializable]
public enum EBusStopState
{
	NOT_PLAYED,
	PLAYING,
	PAUSED
}
