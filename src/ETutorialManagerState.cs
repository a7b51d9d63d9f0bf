using UnityEngine;

/// <summary>
/// Serializable tutorial manager states: idle, showing a tutorial, or waiting to show one.
/// </summary>
[System.Serializable]
internal enum ETutorialManagerState {
	eIDLE,
	eSHOWING_TUTO,
	eWAITING_FOR_SHOWING_TUTO
};
