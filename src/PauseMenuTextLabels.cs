/*
 * Serializable group of references to the pause menu's labels, organised by panel: items, map,
 * treasures, credits, help and options.
 */
using UnityEngine;

[System.Serializable]
public class PauseMenuTextLabels 
{
	//items panel
	public UILabel itemsPanelTitle;
	//map panel
	public UILabel mapPanelTitle, mapPanelSubtitle, mapPanelMessage, mapPanelKeyPlayer, mapPanelKeyObjective;
	/// <summary>
	/// The only non-label reference here, grouped with the map panel.
	/// </summary>
	public UISprite planetMapSprite;

	//treasure panel
	public UILabel treasuresPanelTitle;

	//credits panel
	public UILabel creditsPanelTitle, creditsPanelSubtitle;
	public UILabel productionLabel, gameDesignLabel, storyLabel, leadProgrammerLabel,
		additionalProgrammingLabel, leadArtistLabel, planetsArtistLabel, characterModellerLabel,
			conceptArtLabel, additionalArtLabel, hudArtistLabel, musicLabel, everydayGuyLabel;
		
	//help panel
	public UILabel helpPanelTitle, helpPanelSubtitle, helpPanelMessage;
	//options panel
	public UILabel optionsPanelTitle, optionsPanelSubtitle, optionsPanelMessage, optionsPanelSubmessage;
}
