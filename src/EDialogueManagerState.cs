/*
 * Serializable dialogue manager states: idle, showing a dialog, or waiting to show one.
 */
using UnityEngine;

[System.Serializable]
internal enum EDialogueManagerState {
	eIDLE,
	eSHOWING_DIALOG,
	eWAITING_FOR_SHOWING_DIALOG
};
