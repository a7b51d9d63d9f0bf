using UnityEngine;

/// <summary>
/// Progress of a two-way (open/close) animation; the PENDING states remember a request made
/// while the other direction was still playing.
/// </summary>
[System.Serializable]
public enum EAnimationState
{
	eDONE,
	eOPENING,
	eCLOSING,
	eOPENING_BUT_PENDING_TO_CLOSE,
	eCLOSING_BUT_PENDING_TO_OPEN
}
