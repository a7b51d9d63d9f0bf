/*
 * Drives the front end through scene loads. OpenMenu points Host.SceneBuilder at Scenes.Build,
 * loads MainMenu and steps one frame so the menu's scripts run, then Press sends the message a
 * button would and Host.Run advances time. The save lives in PlayerPrefs under SavedGame,
 * CurrentLevel and CurrentAdventureState, which the base class wipes before each test. Timed
 * checks bracket a one-second wait: after 0.9 s the old scene is still loaded, and after 0.2 s
 * more (1.1 s in all) the target scene is.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-3: the main menu, the demo menu and the loading screen, in the scenes of example/Scenes.cs.</summary>
public class FrontEndTests : EngineTest
{
	/// <summary>
	/// One frame at 30 frames a second, the step taken after a load so the new scene's scripts run
	/// once.
	/// </summary>
	const float Frame = 1.0f / 30.0f;

	[Fact]
	public void NewGameWithoutASaveHidesContinueAndStartsTheDefaultLevelAtItsOwnState()
	{
		MainMenuController menu = OpenMenu();
		// With no SavedGame key, both continue and its initial highlight start hidden.
		Assert.False(menu.continueGameButton.activeSelf);
		Assert.False(menu.continueGameInitialHighlight.activeSelf);
		Assert.Equal("New game", Label(menu.newGameButton.transform, "Label").text);
		Assert.Equal("Continue", Label(menu.continueGameButton.transform, "Label").text);
		Assert.Equal("Start a new game?", Label(menu.confirmNewGamePanel.transform, "Title").text);

		Press(menu.gameObject, "OnNewGame");
		// 0.9 s is short of the one-second wait, so the fade panel is nearly opaque while MainMenu
		// is still the loaded level.
		Host.Run(0.9f);
		Assert.True(menu.fadeOutPanel.activeSelf);
		Assert.True(((UISprite) menu.fadeOutPanel.GetComponent(typeof(UISprite))).color.a > 0.8f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
		// A new game passes no state (eNULL), yet the level still starts at eARMJOB_PLANET_PART_1.
		Assert.Equal(EAdventureState.eNULL, GameManager.GetInstance().nextAdventureState);
		Assert.Equal(EAdventureState.eARMJOB_PLANET_PART_1, LevelManager.GetInstance().currentAdventureState);
		// A new game with no save writes no SavedGame key.
		Assert.False(PlayerPrefs.HasKey("SavedGame"));
		Assert.Empty(errors);
	}

	[Theory]
	[InlineData(Scenes.FirstLevel, EAdventureState.eLEARNING_TO_USE_3D_GLASSES)]
	[InlineData("MainMenuDemo", EAdventureState.eFIRST_USE_MAGNETIC_GLOVE)]
	public void ContinueLoadsTheSavedLevelAtTheSavedStateASecondLater(string level, EAdventureState state)
	{
		Save(level, state);
		MainMenuController menu = OpenMenu();
		Assert.True(menu.continueGameButton.activeSelf);

		Press(menu.gameObject, "OnContinueGame");
		Assert.True(menu.fadeOutPanel.activeSelf);
		Host.Run(0.9f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(state, GameManager.GetInstance().nextAdventureState);
		// Only the first level is checked for a LevelManager state; the demo menu case checks only
		// GameManager's nextAdventureState.
		if (level == Scenes.FirstLevel) Assert.Equal(state, LevelManager.GetInstance().currentAdventureState);
		Assert.Empty(errors);
	}

	[Fact]
	public void NewGameOverASaveAsksFirstCancelKeepsItAndConfirmWipesItAndStartsOver()
	{
		Save("MainMenuDemo", EAdventureState.eFIRST_USE_MAGNETIC_GLOVE);
		PlayerPrefs.SetInt("HasTreasure_Treasure01", 1);
		MainMenuController menu = OpenMenu();
		UISprite ok = (UISprite) menu.confirmNewGameButton.GetComponent(typeof(UISprite));
		// Before any press the confirm button is disabled; 0.6 s after OnNewGame it and cancel are
		// enabled and its sprite is fully opaque.
		Assert.False(menu.confirmNewGameButton.enabled);

		Press(menu.gameObject, "OnNewGame");
		Host.Run(0.6f);
		Assert.False(menu.continueGameButton.activeSelf);
		Assert.False(menu.newGameButton.activeSelf);
		Assert.True(menu.confirmNewGameButton.enabled && menu.cancelNewGameButton.enabled);
		Assert.Equal(1.0f, ok.color.a, 3);
		Assert.False(menu.fadeOutPanel.activeSelf);

		// Cancelling brings both menu buttons back, disables and hides confirm, and leaves the
		// saved state as it was.
		Press(menu.gameObject, "OnNewGameCanceled");
		Host.Run(0.6f);
		Assert.True(menu.continueGameButton.activeSelf && menu.newGameButton.activeSelf);
		Assert.False(menu.confirmNewGameButton.enabled || menu.cancelNewGameButton.enabled);
		Assert.Equal(0.0f, ok.color.a, 3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal((int) EAdventureState.eFIRST_USE_MAGNETIC_GLOVE, PlayerPrefs.GetInt("CurrentAdventureState"));

		Press(menu.gameObject, "OnNewGame");
		// Confirming with no wait after OnNewGame already hides the panel, deletes the treasure
		// key and writes a new save at the first level's starting state.
		Press(menu.gameObject, "OnNewGameConfirmed");
		Assert.False(menu.confirmNewGamePanel.activeSelf);
		Assert.False(PlayerPrefs.HasKey("HasTreasure_Treasure01"));
		Assert.Equal(1, PlayerPrefs.GetInt("SavedGame"));
		Assert.Equal(Scenes.FirstLevel, PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal((int) EAdventureState.eARMJOB_PLANET_PART_1, PlayerPrefs.GetInt("CurrentAdventureState"));
		Host.Run(1.1f);
		Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
		Assert.Equal(EAdventureState.eARMJOB_PLANET_PART_1, LevelManager.GetInstance().currentAdventureState);
		Assert.Empty(errors);
	}

	[Fact]
	public void LevelSelectionWipesTheSaveAndTheDemoMenuGoesBackOrEndsTheDemo()
	{
		Save(Scenes.FirstLevel, EAdventureState.eFIRST_USE_3D_GLASSES);
		Press(OpenMenu().gameObject, "OnLevelSelection");
		// Level selection deletes SavedGame at once, before its load.
		Assert.False(PlayerPrefs.HasKey("SavedGame"));
		Host.Run(1.1f);
		Assert.Equal("MainMenuDemo", Application.loadedLevelName);

		// The demo menu is a travel level: it ends at once, without a fade, through the loading screen.
		Press(GameObject.Find("DemoMenu"), "GoBackToMainMenu");
		Host.Step(Frame);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		// Going back stores MainMenu as CurrentLevel, which the loading screen then loads after
		// its second.
		Assert.Equal("MainMenu", PlayerPrefs.GetString("CurrentLevel"));
		Host.Run(1.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		Press(GameObject.Find("MainMenu"), "OnLevelSelection");
		Host.Run(1.1f);
		PlayerPrefs.SetInt("HasTreasure_Treasure01", 1);
		// EndDemo reaches MainMenu within one frame and deletes the treasure key; continue stays
		// hidden because level selection already deleted the save.
		Press(GameObject.Find("DemoMenu"), "EndDemo");
		Host.Step(Frame);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("HasTreasure_Treasure01"));
		Assert.False(((MainMenuController) Object.FindObjectOfType(typeof(MainMenuController))).continueGameButton.activeSelf);
		Assert.Empty(errors);
	}

	[Fact]
	public void LoadingScreenPutsTimeBackAndLoadsTheLevelToLoadASecondLater()
	{
		Host.SceneBuilder = Scenes.Build;
		GameManager.GetInstance().SaveGame(Scenes.FirstLevel, EAdventureState.eFIRST_USE_3D_GLASSES);
		// A freeze left behind by the last scene would hold the scaled one-second wait for ever.
		Time.timeScale = 0.0f;
		// timeScale is 0 here, and one frame into LoadingScreen it reads 1 again.
		Application.LoadLevel("LoadingScreen");
		Host.Step(Frame);
		Assert.Equal(1.0f, Time.timeScale);
		Host.Run(0.9f);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
		Assert.Equal(EAdventureState.eFIRST_USE_3D_GLASSES, LevelManager.GetInstance().currentAdventureState);
		Assert.Empty(errors);
	}

	// ---- helpers ----

	static void Save(string level, EAdventureState state)
	{
		// Writes the same three keys the menu reads; SavedGame set to 1 is what shows the continue
		// button.
		PlayerPrefs.SetInt("SavedGame", 1);
		PlayerPrefs.SetString("CurrentLevel", level);
		PlayerPrefs.SetInt("CurrentAdventureState", (int) state);
	}

	static MainMenuController OpenMenu()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("MainMenu");
		Host.Step(Frame);
		return (MainMenuController) Object.FindObjectOfType(typeof(MainMenuController));
	}

	/// <summary>What an NGUI button does: sends its message to the object whose script handles it.</summary>
	static void Press(GameObject target, string message) { target.SendMessage(message); }

	static UILabel Label(Transform parent, string name) { return (UILabel) parent.Find(name).GetComponent(typeof(UILabel)); }
}
