/*
 * Drives the main menu: Awake reads PlayerPrefs to choose between resuming a saved level and
 * starting the default one, and hides the continue buttons when there is no save key. Each choice
 * shows the fade panel and starts a one-second timer whose callback, NewGame or ContinueGame,
 * loads the level held in levelToLoad. Starting a new game over an existing save first shows a
 * confirmation panel; confirming wipes all prefs and writes a fresh save for the default level.
 */
using UnityEngine;
using System;

//------------------------------------------------
//
// Class: MainMenuController
//
// Description: Handles the behavior of all the buttons in the main menu screen.
//
// Revision History:
// 2011/10/18: Created
//------------------------------------------------

[System.Serializable]
public class MainMenuController : MonoBehaviour
{
	public string defaultLevelToLoad;
	private string levelToLoad;
	/// <summary>
	/// Only read from prefs when a save exists; ContinueGame passes it to LoadSavedLevel.
	/// </summary>
	private EAdventureState adventureState;
	
	public GameObject continueGameButton;
	public GameObject continueGameInitialHighlight;
	public GameObject newGameButton;
	public GameObject confirmNewGamePanel;
	public Collider confirmNewGameButton;
	public Collider cancelNewGameButton;
	public GameObject fadeOutPanel;
	
	private bool savedGame;
	
	private TimerUtility continueGameSelectedTimer;
	private TimerUtility newGameSelectedTimer;
	
	private GameManager gameManager;
	
	public MainMenuController()
	{
		defaultLevelToLoad = string.Empty;
		levelToLoad = string.Empty;
	}
	
	virtual public void Awake()
	{
		gameManager = GameManager.GetInstance();
		
		savedGame = PlayerPrefs.HasKey("SavedGame");
		
		if (savedGame)
		{
			levelToLoad = PlayerPrefs.GetString("CurrentLevel");
			adventureState = (EAdventureState)PlayerPrefs.GetInt("CurrentAdventureState");
		}
		else
		{
			levelToLoad = defaultLevelToLoad;
			continueGameButton.SetActive(false);
			continueGameInitialHighlight.SetActive(false);
			
		}
		
		// The confirm and cancel colliders stay disabled until EnableConfirmNewGamePanel switches
		// them on.
		confirmNewGameButton.enabled = false;
		cancelNewGameButton.enabled = false;
		
		continueGameSelectedTimer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		continueGameSelectedTimer.AddCallback(new TimerUtility.Callback(ContinueGame));
		continueGameSelectedTimer.SetTimerDuration(1f);
		
		newGameSelectedTimer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		newGameSelectedTimer.AddCallback(new TimerUtility.Callback(NewGame));
		newGameSelectedTimer.SetTimerDuration(1f);
	}
	
	virtual public void OnContinueGame()
	{
		fadeOutPanel.SetActive(true);
		
		continueGameSelectedTimer.StartTimer();
	}
	
	virtual public void OnNewGame()
	{
		// With a save present, a new game must be confirmed, because confirming erases that save.
		if (savedGame)
		{
			continueGameButton.SetActive(false);
			newGameButton.SetActive(false);
			
			EnableConfirmNewGamePanel(true);
		}
		else
		{
			fadeOutPanel.SetActive(true);
		
			newGameSelectedTimer.StartTimer();
		}
	}
	
	virtual public void OnNewGameConfirmed()
	{
		confirmNewGamePanel.SetActive(false);
		
		  // All prefs are deleted before SaveGame so the fresh save starts from an empty store;
		  // levelToLoad then points at the default level for NewGame.
		  PlayerPrefs.DeleteAll();
		  gameManager.SaveGame(defaultLevelToLoad, EAdventureState.eARMJOB_PLANET_PART_1);
		  levelToLoad = defaultLevelToLoad;
		
		fadeOutPanel.SetActive(true);

		newGameSelectedTimer.SetTimerDuration(1f);
		newGameSelectedTimer.StartTimer();
	}
	
	virtual public void OnNewGameCanceled()
	{
		continueGameButton.SetActive(true);
		newGameButton.SetActive(true);
		
		EnableConfirmNewGamePanel(false);
	}
	
	virtual public void EnableConfirmNewGamePanel(bool enable)
	{
		confirmNewGameButton.enabled = enable;
		cancelNewGameButton.enabled = enable;
		
		Component[] tweenColorArray = confirmNewGamePanel.GetComponentsInChildren(typeof(TweenColor));
		// Plays every TweenColor under the panel forward when enabling and in reverse when
		// disabling.
		for (int i = 0, c = tweenColorArray.Length; i < c; ++i)
			((TweenColor)tweenColorArray[i]).Play(enable);
	}
	
	virtual public void OnLevelSelection()
	{
		// Clears every saved pref before the fixed demo menu level is loaded.
		levelToLoad = "MainMenuDemo";
		PlayerPrefs.DeleteAll();
		
		fadeOutPanel.SetActive(true);
		
		newGameSelectedTimer.SetTimerDuration(1f);
		newGameSelectedTimer.StartTimer();
	}

	virtual public void NewGame()
	{
		Application.LoadLevel(levelToLoad);
	}
	
	virtual public void ContinueGame()
	{
		gameManager.LoadSavedLevel(levelToLoad, adventureState);
	}
}
