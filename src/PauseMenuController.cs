/*
 * Runs a pause menu. Showing it pauses the game, plays a set of tweens forward and turns on the
 * current tab; hiding plays the tweens backward. The fade callback OnMenuFadedInEvent alternates,
 * so its second call finishes closing through OnMenuFadedOutEvent, which disables the panels and
 * resumes play. Tab changes go through SwitchPauseMenuPanel, then SetPauseMenuPanel, then
 * ActivatePauseMenuUIPanel, which toggles a tab's UIPanel, its child colliders, its header thumb
 * and the map or treasures controller. Start must run first: it gathers the singletons and scene
 * objects every other method uses, then fills labels from localization and from an XML map list
 * matched by level name.
 */
using System;
using System.Xml;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class PauseMenuController : MonoBehaviour {
	/// <summary>
	/// Set true by ShowMenu and cleared only by OnMenuFadedOutEvent. HideMenu leaves it true, so it
	/// stays true while the menu fades out.
	/// </summary>
	public	bool 							isShowing		= false;
	/// <summary>
	/// Flips on each OnMenuFadedInEvent call. OnPauseButtonEvent hides the menu only when this and
	/// isShowing are both true, so a press during the fade-in is ignored.
	/// </summary>
	private	bool							isFadedIn		= false;
	
	public	GameObject						backgroundPanel;
	public	GameObject						foregroundPanel;

	public	UITweener						pauseButtonRotationTweener;
	public	UITweener						backgroundGridSpriteTweener;
	public	UITweener						backgroundWhiteSpriteTweener;
	public	UITweener						foregroundSpriteTweener;
	public	UITweener						panelsTweener;
	private TimerUtility					tweenerTimer;
	/// <summary>
	/// Keeps its reference after DeactivateThumbTween runs, so the next turn-off calls Play(false)
	/// on it again before replacing it.
	/// </summary>
	private UITweener						thumbTweenToDeactivate;
	
	/// <summary>
	/// Indexed by (int)EPauseMenuPanelType, as are panelsHeaders.icons and thumbs. Each array needs
	/// an entry for every panel type, in enum order.
	/// </summary>
	public	UIPanel[]						pauseMenuPanels;

	/// <summary>
	/// Survives hide and show, so the menu reopens on the last tab chosen. It starts on the items
	/// tab.
	/// </summary>
	private	EPauseMenuPanelType				currentPanel = EPauseMenuPanelType.eITEMS_PANEL;
	public	PanelsHeaders					panelsHeaders;
	public	PauseMenuTextLabels				pauseMenuTextLabels;

	private LocalizationUtility				localization;
	
	private	LocalizationManager				localizationManager;
	private	MapPanelController				mapPanelController;
	private	TreasuresPanelController		treasuresPanelController;
	private	MusicSource[]					backgroundMusicAudioSources;

	/// <summary>
	/// Resource path handed to XMLParser.Parse in ParseXML.
	/// </summary>
	private static string		 			XMLFile = "XML/maps";
	
	private	LevelManager					levelManager;
	private GameManager						gameManager;
	private	HUDController					hudController;

	private	string							levelName;

    public virtual void Start() {
		levelManager = LevelManager.GetInstance();
		gameManager = GameManager.GetInstance();
		
		hudController = HUDController.GetInstance();

		localizationManager = LocalizationManager.GetInstance();
		localization = localizationManager.menusLocalization;
		
		// The timer is added at runtime to this same GameObject and drives the delayed thumb
		// reversal in SetPauseMenuPanel.
		tweenerTimer = (TimerUtility) this.gameObject.AddComponent(typeof(TimerUtility));
		
		backgroundMusicAudioSources = (MusicSource[]) FindObjectsOfType(typeof(MusicSource));

		mapPanelController = (MapPanelController) FindObjectOfType(typeof(MapPanelController));
		treasuresPanelController = (TreasuresPanelController) FindObjectOfType(typeof(TreasuresPanelController));

		isShowing = false;
		isFadedIn = false;
		
		OnMenuFadedOutEvent();

		// Plays the panels tween backward so it starts from its reversed side before the first
		// ShowMenu.
		panelsTweener.Play(false);
		
		// Turns off all six tabs, with their colliders, and sends each an OnHideEvent. These calls
		// need mapPanelController and treasuresPanelController, which were found above.
		ActivatePauseMenuUIPanel(EPauseMenuPanelType.eHELP_PANEL, false);
		ActivatePauseMenuUIPanel(EPauseMenuPanelType.eITEMS_PANEL, false);
		ActivatePauseMenuUIPanel(EPauseMenuPanelType.eMAP_PANEL, false);
		ActivatePauseMenuUIPanel(EPauseMenuPanelType.eOPTIONS_PANEL, false);
		ActivatePauseMenuUIPanel(EPauseMenuPanelType.eSTATISTICS_PANEL, false);
		ActivatePauseMenuUIPanel(EPauseMenuPanelType.eTREASURES_PANEL, false);

        // Must be set before ParseXML, which matches map nodes against it. OnQuitOkButtonEvent
        // also uses it as the save key.
        levelName =  Application.loadedLevelName;
		
		InitPauseMenuLocalization();
		ParseXML();


    }
	
	public	virtual void	ShowMenu() {
		// The game is paused before any panel is enabled. The open tab is whatever currentPanel
		// holds.
		gameManager.PauseGame();

		((UIPanel)backgroundPanel.GetComponent(typeof(UIPanel))).enabled = true;
		((UIPanel)foregroundPanel.GetComponent(typeof(UIPanel))).enabled = true;
		SetPauseMenuPanel(currentPanel, true);
		pauseButtonRotationTweener.Play(true);
		backgroundGridSpriteTweener.Play(true);
		backgroundWhiteSpriteTweener.Play(true);
		foregroundSpriteTweener.Play(true);
		panelsTweener.Play(true);
		isShowing = true;
		
		// Only sources flagged as the main theme switch to their pause playback.
		foreach(MusicSource musicSource in backgroundMusicAudioSources)
				if (musicSource.isMainTheme)
					musicSource.PlayOnPause();
		
	}
	
	/// <summary>
	/// Only reverses the tweens. The panels stay enabled and the game stays paused until the
	/// fade-in callback's second call runs OnMenuFadedOutEvent.
	/// </summary>
	public	virtual void	HideMenu() {
		pauseButtonRotationTweener.Play(false);
		backgroundGridSpriteTweener.Play(false);
		backgroundWhiteSpriteTweener.Play(false);
		foregroundSpriteTweener.Play(false);
		panelsTweener.Play(false);
	}

	public	virtual void	SwitchPauseMenuPanel(EPauseMenuPanelType oldPanelTypeId, EPauseMenuPanelType newPanelTypeId) {
		// Choosing the tab that is already open does nothing. currentPanel changes only after the
		// old tab is off and the new one is on.
		if(oldPanelTypeId != newPanelTypeId)
		{
			SetPauseMenuPanel(oldPanelTypeId, false);
			SetPauseMenuPanel(newPanelTypeId, true);
			currentPanel = newPanelTypeId;
		}
	}

	public	virtual void	SetPauseMenuPanel(EPauseMenuPanelType panelTypeId, bool turnOn) {
		UITweener iconTween;
		UITweener thumbTween;
		
		// Icons are read through their TweenScale and thumbs through their TweenColor, both found
		// at the index of the panel type.
		iconTween = (TweenScale) panelsHeaders.icons[(int) panelTypeId].GetComponent(typeof(TweenScale));
		thumbTween = (TweenColor) panelsHeaders.thumbs[(int) panelTypeId].GetComponent(typeof(TweenColor));

		ActivatePauseMenuUIPanel(panelTypeId, turnOn);

		iconTween.Play(turnOn);
		// When a panel turns off, its thumb tween is not reversed at once. A timer reverses it
		// after one tween duration. Only one pending thumb is held in thumbTweenToDeactivate, so a
		// second turn-off before the timer fires reverses the first at once and replaces it.
		if(!turnOn)
		{
			if (thumbTweenToDeactivate)
				thumbTweenToDeactivate.Play(false);
			thumbTweenToDeactivate = thumbTween;
	        tweenerTimer.AddCallback(DeactivateThumbTween);
	        tweenerTimer.SetTimerDuration(thumbTween.duration);
	        tweenerTimer.StartTimer();
		}
		else
			thumbTween.Play(turnOn);
	}

	/// <summary>
	/// Timer callback. It reverses the held thumb tween, then resets the timer so it does not fire
	/// again.
	/// </summary>
	public	virtual void	DeactivateThumbTween() {
		thumbTweenToDeactivate.Play(false);
		tweenerTimer.ResetTimer();
	}
	
	public virtual void	ActivatePauseMenuUIPanel(EPauseMenuPanelType panelTypeId, bool turnOn) {
		// Disabling the colliders along with the UIPanel stops hidden tabs from receiving raycast
		// clicks.
		pauseMenuPanels[(int) panelTypeId].enabled = turnOn;
		Component[] panelColliders = pauseMenuPanels[(int) panelTypeId].GetComponentsInChildren(typeof(Collider));
		foreach(Collider panelCollider in panelColliders)
		{
			panelCollider.enabled = turnOn;
		}
		// The thumb object is only ever activated here, never deactivated. A tab being turned off
		// keeps its thumb active for the delayed colour reversal.
		if (turnOn)
			panelsHeaders.thumbs[(int) panelTypeId].SetActive(turnOn);
		if(panelTypeId == EPauseMenuPanelType.eMAP_PANEL)
		{
			mapPanelController.SetActive(turnOn);
		}
		if(panelTypeId == EPauseMenuPanelType.eTREASURES_PANEL)
		{
			treasuresPanelController.SetActive(turnOn);
		}
		// BroadcastMessage reaches the panel and all its children. DontRequireReceiver keeps
		// objects without a handler from raising an error.
		if (turnOn)
			pauseMenuPanels[(int) panelTypeId].BroadcastMessage("OnShowEvent", SendMessageOptions.DontRequireReceiver);
		else
			pauseMenuPanels[(int) panelTypeId].BroadcastMessage("OnHideEvent", SendMessageOptions.DontRequireReceiver);
	}

	
	/// <summary>
	/// Forces the map controller on after opening the menu, even when currentPanel is a different
	/// tab.
	/// </summary>
	public	virtual void	OnForcedPause() {
		ShowMenu();
		mapPanelController.SetActive(true);
	}
	
	public	virtual void	OnPauseButtonEvent() {
		
		// A press while opening or closing does nothing. If the menu is showing but not faded in,
		// neither branch runs; if it is fading out, isShowing is still true.
		if (isShowing && isFadedIn)
			HideMenu();
		else if (!isShowing && hudController.CanShowPauseMenu())
			ShowMenu();
	}
	
	/// <summary>
	/// Relies on strict alternation. A call after a show sets isFadedIn. The next call, after a
	/// hide, clears it and finishes closing.
	/// </summary>
	public	virtual void	OnMenuFadedInEvent() {
		if (!isFadedIn)
			isFadedIn = true;
		else
		{
		  isFadedIn = false;
		  OnMenuFadedOutEvent();
		}
	}
	
	/// <summary>
	/// This method disables both UIPanels and the open tab's panel with its colliders, clears
	/// isShowing and resumes the game. Start calls it too, so play begins unpaused with the menu
	/// hidden.
	/// </summary>
	public	virtual void	OnMenuFadedOutEvent() {
		
		((UIPanel)backgroundPanel.GetComponent(typeof(UIPanel))).enabled = false;
		((UIPanel)foregroundPanel.GetComponent(typeof(UIPanel))).enabled = false;
		// Only currentPanel needs turning off, because SwitchPauseMenuPanel already turned off
		// each tab it left.
		ActivatePauseMenuUIPanel(currentPanel, false);
		
		isShowing = false;
		
		gameManager.ResumeGame();
		hudController.OnHidedPauseMenu();
	}

	public	virtual void	OnQuitOkButtonEvent() {
        // Saves under the level name captured in Start, then loads the main menu scene.
        gameManager.SaveGame(levelName, levelManager.currentAdventureState);
        Application.LoadLevel("MainMenu");
	}

	public virtual void	OnFacebookButtonEvent() {
		// Each link handler passes a fixed address to Application.OpenURL, which hands it to the
		// platform to open.
		Application.OpenURL("https://www.facebook.com/pages/exampledev");
	}
	
	public virtual void	OnHazzleDazzleButtonEvent() {
		Application.OpenURL("http://www.hazeldazzle.exampledev.example/");
	}
	
	public virtual void	OnTwitterButtonEvent() {
		Application.OpenURL("https://twitter.com/exampledev");
	}
	
	public virtual void	OnSelteRaButtonEvent() {
		Application.OpenURL("http://exampledev.example/");
	}
	
	public virtual void	OnYoutubeButtonEvent() {
		Application.OpenURL("http://www.youtube.com/user/exampledev/feed");
	}

	public	virtual void	InitPauseMenuLocalization() {

		// Each label's localization key is its GameObject's name, so renaming a label object in
		// the scene changes which string it receives.
		pauseMenuTextLabels.itemsPanelTitle.text = localization.Get(pauseMenuTextLabels.itemsPanelTitle.gameObject.name);
		pauseMenuTextLabels.mapPanelTitle.text = localization.Get(pauseMenuTextLabels.mapPanelTitle.gameObject.name);		
		pauseMenuTextLabels.mapPanelKeyPlayer.text = localization.Get(pauseMenuTextLabels.mapPanelKeyPlayer.gameObject.name);
		pauseMenuTextLabels.mapPanelKeyObjective.text = localization.Get(pauseMenuTextLabels.mapPanelKeyObjective.gameObject.name);

		pauseMenuTextLabels.treasuresPanelTitle.text = localization.Get(pauseMenuTextLabels.treasuresPanelTitle.gameObject.name);

		pauseMenuTextLabels.creditsPanelTitle.text = localization.Get(pauseMenuTextLabels.creditsPanelTitle.gameObject.name);
		pauseMenuTextLabels.creditsPanelSubtitle.text = localization.Get(pauseMenuTextLabels.creditsPanelSubtitle.gameObject.name);
		pauseMenuTextLabels.productionLabel.text = localization.Get(pauseMenuTextLabels.productionLabel.gameObject.name);
		pauseMenuTextLabels.gameDesignLabel.text = localization.Get(pauseMenuTextLabels.gameDesignLabel.gameObject.name);
		pauseMenuTextLabels.storyLabel.text = localization.Get(pauseMenuTextLabels.storyLabel.gameObject.name);
		pauseMenuTextLabels.leadProgrammerLabel.text = localization.Get(pauseMenuTextLabels.leadProgrammerLabel.gameObject.name);
		pauseMenuTextLabels.additionalProgrammingLabel.text = localization.Get(pauseMenuTextLabels.additionalProgrammingLabel.gameObject.name);
		pauseMenuTextLabels.leadArtistLabel.text = localization.Get(pauseMenuTextLabels.leadArtistLabel.gameObject.name);
		pauseMenuTextLabels.planetsArtistLabel.text = localization.Get(pauseMenuTextLabels.planetsArtistLabel.gameObject.name);
		pauseMenuTextLabels.characterModellerLabel.text = localization.Get(pauseMenuTextLabels.characterModellerLabel.gameObject.name);
		pauseMenuTextLabels.conceptArtLabel.text = localization.Get(pauseMenuTextLabels.conceptArtLabel.gameObject.name);
		pauseMenuTextLabels.additionalArtLabel.text = localization.Get(pauseMenuTextLabels.additionalArtLabel.gameObject.name);
		pauseMenuTextLabels.hudArtistLabel.text = localization.Get(pauseMenuTextLabels.hudArtistLabel.gameObject.name);
		pauseMenuTextLabels.musicLabel.text = localization.Get(pauseMenuTextLabels.musicLabel.gameObject.name);
		pauseMenuTextLabels.everydayGuyLabel.text = localization.Get(pauseMenuTextLabels.everydayGuyLabel.gameObject.name);
	
		pauseMenuTextLabels.helpPanelTitle.text = localization.Get(pauseMenuTextLabels.helpPanelTitle.gameObject.name);
		pauseMenuTextLabels.helpPanelSubtitle.text = localization.Get(pauseMenuTextLabels.helpPanelSubtitle.gameObject.name);
		pauseMenuTextLabels.helpPanelMessage.text = localization.Get(pauseMenuTextLabels.helpPanelMessage.gameObject.name);
		
		pauseMenuTextLabels.optionsPanelTitle.text = localization.Get(pauseMenuTextLabels.optionsPanelTitle.gameObject.name);
		pauseMenuTextLabels.optionsPanelSubtitle.text = localization.Get(pauseMenuTextLabels.optionsPanelSubtitle.gameObject.name);
		pauseMenuTextLabels.optionsPanelMessage.text = localization.Get(pauseMenuTextLabels.optionsPanelMessage.gameObject.name);
		pauseMenuTextLabels.optionsPanelSubmessage.text = localization.Get(pauseMenuTextLabels.optionsPanelSubmessage.gameObject.name);
	}

	public 	virtual void	ParseXML() {
		XmlNode		xmlMap;
		// The file is parsed on every call, and every node the enumerator yields is visited.
		IEnumerator mapsEnumerator = XMLParser.Parse(XMLFile);
		XmlAttributeCollection Attributes;
		
		while (mapsEnumerator.MoveNext()) {
			xmlMap = (XmlNode) mapsEnumerator.Current;
			Attributes = xmlMap.Attributes;
			// Each node is expected to have a level_name attribute. The loop does not break, so
			// when several nodes match the level, the last one sets the labels.
			if (levelName == Attributes["level_name"].Value) {
				pauseMenuTextLabels.mapPanelSubtitle.text = localization.Get(Attributes["map_name"].Value);
				pauseMenuTextLabels.mapPanelMessage.text = localization.Get(Attributes["map_description"].Value);
				// The map sprite is replaced only on planet levels; other level types keep the
				// sprite set in the scene.
				if (levelManager.levelType == ELevelType.ePLANET)
					pauseMenuTextLabels.planetMapSprite.spriteName = Attributes["sprite_name"].Value;
			}
		}
	}
	
	public 	virtual void 	OnWeaponsPanelButtonEvent() {
		// The weapons button opens the items tab.
		SwitchPauseMenuPanel(currentPanel, EPauseMenuPanelType.eITEMS_PANEL);
	}

	public	virtual void	OnMapPanelButtonEvent() {
		SwitchPauseMenuPanel(currentPanel, EPauseMenuPanelType.eMAP_PANEL);
	}
	
	public	virtual void	OnTreasuresPanelButtonEvent() {
		SwitchPauseMenuPanel(currentPanel, EPauseMenuPanelType.eTREASURES_PANEL);
	}
	
	public	virtual void	OnStatisticsPanelButtonEvent() {
		SwitchPauseMenuPanel(currentPanel, EPauseMenuPanelType.eSTATISTICS_PANEL);
	}
	
	public	virtual void	OnHelpPanelButtonEvent() {
		SwitchPauseMenuPanel(currentPanel, EPauseMenuPanelType.eHELP_PANEL);
	}
	
	public	virtual void	OnOptionsPanelButtonEvent() {
		SwitchPauseMenuPanel(currentPanel, EPauseMenuPanelType.eOPTIONS_PANEL);
	}
}
