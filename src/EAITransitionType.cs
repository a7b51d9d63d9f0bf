using UnityEngine;

/// <summary>
/// How an AI moves on to a waypoint. No value is read anywhere yet: Waypoint only stores it.
/// </summary>
[System.Serializable]
public enum EAITransitionType
{
}
