/*
 * Chooses the prologue string table by system language, Spanish or otherwise English, then fills
 * the prologue label.
 */
using UnityEngine;

//------------------------------------------------
//
// Class: PrologueLocalization
//
// Description:  Sets the localized prologue text depending on the system language.
//  
//------------------------------------------------

[System.Serializable]
public class PrologueLocalization : MonoBehaviour 
{
	public LocalizationUtility prologueLocalization;
	public UILabel prologueLabel;
	
	public PrologueLocalization () {}
	
	virtual public void Awake()
	{
		if( Application.systemLanguage == SystemLanguage.Spanish)
			prologueLocalization.currentLanguage = "prologue_spa";
		else
			prologueLocalization.currentLanguage = "prologue_eng";
		
			// Runs after the table is chosen above, so the label takes the Prologue entry of the
			// chosen language.
			prologueLabel.text = prologueLocalization.Get("Prologue");
	}
}
