/*
 * Sets the localization table to credits_spa when the system language is Spanish and to
 * credits_eng otherwise, then fills the label with that table's "Credits" entry.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CreditsLocalization : MonoBehaviour {

	public LocalizationUtility creditsLocalization;
	public UILabel creditsLabel;
	
	public void Awake () {
		if (Application.systemLanguage == SystemLanguage.Spanish)
			creditsLocalization.currentLanguage = "credits_spa";
		else
			creditsLocalization.currentLanguage = "credits_eng";
		
		creditsLabel.text = creditsLocalization.Get("Credits");
	}

}
