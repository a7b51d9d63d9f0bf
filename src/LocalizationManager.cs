using System;

using UnityEngine;

/// <summary>
/// Generic dialogues ID.
/// </summary>
[Serializable]
public class GenericDialoguesID
{
	/// <summary>
	/// Each field holds an Animator.StringToHash of its own name, set in InitGenericDialogues.
	/// </summary>
	public int BoxAlreadyChecked;
	public int BoxWasEmpty;
	public int SwitchBlocked;
	public int ObjectTooBig;
	public int FailedItemActivation;
	public int BusyHands;
}

/// <summary>
/// Localization manager.
/// </summary>
[Serializable]
public class LocalizationManager : MonoBehaviour {
	
	/// <summary>
	/// The instance.
	/// </summary>
	[NonSerialized]
	private static LocalizationManager instance;

	/// <summary>
	/// The current language.
	/// </summary>
	private SystemLanguage currentLanguage;

	/// <summary>
	/// Name of the dialogues text asset.
	/// </summary>
	private string dialoguesTextAssetName;

	/// <summary>
	/// Name of the menus text asset.
	/// </summary>
	private string menusTextAssetName;

	/// <summary>
	/// Name of the tutorials text asset.
	/// </summary>
	private string tutorialsTextAssetName;

	/// <summary>
	/// Name of the treasures text asset.
	/// </summary>
	private string treasuresTextAssetName;

	/// <summary>
	/// The dialogues localization utility object.
	/// </summary>
	public LocalizationUtility dialoguesLocalization;

	/// <summary>
	/// The menus localization utility object.
	/// </summary>
	public LocalizationUtility menusLocalization;

	/// <summary>
	/// The tutorials localization utility object.
	/// </summary>
	public LocalizationUtility tutorialsLocalization;

	/// <summary>
	/// The treasures localization utility object.
	/// </summary>
	public LocalizationUtility treasuresLocalization;

	/// <summary>
	/// The generic dialogues.
	/// </summary>
	public GenericDialoguesID genericDialogues;

	/// <summary>
	/// The game manager.
	/// </summary>
	private GameManager gameManager = null;

	/// <summary>
	/// The dialogue manager.
	/// </summary>
	private DialogueManager dialogueManager = null;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns></returns>
	public static LocalizationManager GetInstance()
	{
		// Unity's overloaded bool test treats a destroyed component as missing, so a stale
		// reference is looked up again.
		if (!instance) {
			instance = (LocalizationManager) FindObjectOfType(typeof(LocalizationManager));
			if (!instance) {
				GameObject container = new GameObject("LocalizationManager");
				instance = (LocalizationManager) container.AddComponent(typeof(LocalizationManager));
			}
		}
	
		return instance;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake()
	{
		// Get references
		gameManager = GameManager.GetInstance();
		// The DialogueManager reference is fetched in Awake, so it is in place before ShowDialogue
		// can be called.
		dialogueManager = DialogueManager.GetInstance();

		// Init the localizator
		currentLanguage = gameManager.currentLanguage;

		// Language is read from GameManager, which set it in its own Awake from the system
		// language.
		InitLocalization();
		InitGenericDialogues();
	}

	/// <summary>
	/// Init the localization system.
	/// </summary>
	public virtual void InitLocalization()
	{
		// Only the part before the first underscore of the dialogue file name is kept. For
		// example, "town_x" gives "town".
		string[] split = DialogueManager.GetInstance().XMLFile.name.Split(char.Parse("_"));

		// Spanish is the only non-English choice. Every other language uses the English files.
		if (currentLanguage == SystemLanguage.Spanish) {
			// Spanish
			if (LevelManager.GetInstance().levelType == ELevelType.ePLANET)
				dialoguesTextAssetName = split[0] + "_planet_" + "spa";
			else
				dialoguesTextAssetName = split[0] + "_" + "spa";

			menusTextAssetName = "menus" + "_" + "spa";
			tutorialsTextAssetName = "tutorials" + "_" + "spa";
			treasuresTextAssetName = "treasures" + "_" + "spa";
		} else {
			// By default, all languages should default to English if they are unavailable
			// English
			if (LevelManager.GetInstance().levelType == ELevelType.ePLANET)
				dialoguesTextAssetName = split[0] + "_planet_" + "eng";
			else
				dialoguesTextAssetName = split[0] + "_" + "eng";

			menusTextAssetName = "menus" + "_" + "eng";
			tutorialsTextAssetName = "tutorials" + "_" + "eng";
			treasuresTextAssetName = "treasures" + "_" + "eng";
		}

		// The asset names are stored in currentLanguage, and all four utilities must be set in the
		// inspector.
		dialoguesLocalization.currentLanguage = dialoguesTextAssetName;
		menusLocalization.currentLanguage = menusTextAssetName;
		tutorialsLocalization.currentLanguage = tutorialsTextAssetName;
		treasuresLocalization.currentLanguage = treasuresTextAssetName;
	}

	/// <summary>
	/// Inits the generic dialogues.
	/// </summary>
	public virtual void InitGenericDialogues()
	{
		// These hashes act as dialogue IDs, so the dialogue data must use the same hashed names.
		genericDialogues.BoxAlreadyChecked = Animator.StringToHash("BoxAlreadyChecked");
		genericDialogues.BoxWasEmpty = Animator.StringToHash("BoxWasEmpty");
		genericDialogues.SwitchBlocked = Animator.StringToHash("SwitchBlocked");
		genericDialogues.ObjectTooBig = Animator.StringToHash("ObjectTooBig");
		genericDialogues.FailedItemActivation = Animator.StringToHash("FailedItemActivation");
		genericDialogues.BusyHands = Animator.StringToHash("BusyHands");
	}

	/// <summary>
	/// Shows a generic dialogue.
	/// </summary>
	public virtual void ShowDialogue(int dialogueID)
	{
		// Dialogue runs as a cinematic. EndCinematic is called on GameManager when the dialogue
		// finishes.
		gameManager.BeginCinematic();
		dialogueManager.AddDialogue(dialogueID, true, new CustomTarget(gameManager.gameObject, "EndCinematic"));
		dialogueManager.StartDialogues();
	}
}
