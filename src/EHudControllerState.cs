using UnityEngine;

/// <summary>
/// Serializable HUD states: hidden, shown, and the two tweens between them.
/// </summary>
[System.Serializable]
internal enum EHudControllerState
{
	eHIDED, eTWEENING_FOR_SHOWING, eSHOWING, eTWEENING_FOR_HIDDING
};
