using UnityEngine;

/// <summary>
/// Serializable pause menu panel types, with ePANELS_COUNT equal to 6, the number of panels.
/// </summary>
[System.Serializable]
public enum EPauseMenuPanelType {

	eHELP_PANEL,
	eITEMS_PANEL,
	eMAP_PANEL,
	eOPTIONS_PANEL,
	eSTATISTICS_PANEL,
	eTREASURES_PANEL,

	ePANELS_COUNT
}
