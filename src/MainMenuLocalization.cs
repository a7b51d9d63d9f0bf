/*
 * Picks the main menu string table from the system language, Spanish or otherwise English, and
 * fills the four menu labels from it.
 */
using UnityEngine;

//------------------------------------------------
//
// Class: MainMenuLocalization
//
// Description:  Sets the localized texts of the main menu labels depending on the system language.
//  
//------------------------------------------------

[System.Serializable]
public class MainMenuLocalization : MonoBehaviour 
{
	public LocalizationUtility mainMenuLocalization;
	public UILabel newGameButtonLabel;
	public UILabel continueGameButtonLabel;
	public UILabel newGamePanelTitle;
	public UILabel deleteSavedGameLabel;
	
	public MainMenuLocalization () {}
	
	virtual public void Awake()
	{
		if( Application.systemLanguage == SystemLanguage.Spanish)
			mainMenuLocalization.currentLanguage = "mainmenu_spa";
		else
			mainMenuLocalization.currentLanguage = "mainmenu_eng";
		
			// Each label gets the string stored under its key; for example, the NewGame key fills
			// the new game button.
			newGameButtonLabel.text = mainMenuLocalization.Get("NewGame");
			continueGameButtonLabel.text = mainMenuLocalization.Get("ContinueGame");
			newGamePanelTitle.text = mainMenuLocalization.Get("NewGamePanel");
			deleteSavedGameLabel.text = mainMenuLocalization.Get("DeleteSavedGameAlert");
	}
}
