/*
 * Drives the dungeon level through a simulated host and checks the treasure boxes and the pause
 * menu by sending the messages the UI would send. Each test starts with Level(), which loads the
 * level, runs it for half a second and returns its pause menu controller. Helpers build boxes,
 * close HUD panels and pick menu panels by enum index. Time moves only through Host.Run and
 * Host.Step, so each assertion reads state after a fixed span of simulated time. Saved progress is
 * checked through PlayerPrefs keys, and every test ends by asserting that no error was collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Treasures and the pause menu in the start's level (JOBS.md 21-22).</summary>
public class PauseMenuTests : EngineTest, IDisposable
{
	// A test that ends paused must not leave the (static) listener paused for the next one.
	public new void Dispose()
	{
		// The class lists IDisposable again, so the interface maps to this hiding method rather
		// than the base one, and it still chains to base.Dispose() after the reset.
		AudioListener.pause = false;
		base.Dispose();
	}

	static PauseMenuController Level()
	{
		// The builder is set before the load, so the LoadLevel call below goes through it.
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		// The half-second run lets the level's objects start before the menu is looked up; the
		// cast gives null if the level has no PauseMenuController.
		Host.Run(0.5f);
		return (PauseMenuController) Object.FindObjectOfType(typeof(PauseMenuController));
	}

	/// <summary>A box as the level holds one: its open animation and, with a treasure id, the treasure (with its
	/// particles playing) and its location; the treasure's id is set before it wakes.</summary>
	static AnimatedBoxController Box(string treasureId)
	{
		GameObject box = new GameObject("Box");
		box.AddComponent<Animation>();
		box.AddComponent<BoxCollider>();
		AnimatedBoxController controller = box.AddComponent<AnimatedBoxController>();
		// With a null id the box has no location and no treasure, which is the empty-box case.
		if (treasureId == null) return controller;
		GameObject location = new GameObject("TreasureLocation");
		location.AddComponent<TreasureLocation>();
		location.transform.parent = box.transform;
		GameObject treasure = new GameObject("Treasure");
		// The treasure stays inactive until its id is assigned, so its Treasure component wakes
		// with the id already set.
		treasure.SetActive(false);
		new GameObject("Particles").AddComponent<ParticleSystem>().transform.parent = treasure.transform;
		// Passing true is needed because the treasure is still inactive; the particles are started
		// here so a test can see the box turn them off.
		treasure.GetComponentsInChildren<ParticleSystem>(true)[0].Play();
		controller.treasure = treasure.AddComponent<Treasure>();
		controller.treasure.id = treasureId;
		treasure.SetActive(true);
		return controller;
	}

	/// <summary>
	/// Finds only active children, so the treasure must be active for index 0 to exist.
	/// </summary>
	static bool Particles(AnimatedBoxController box) { return box.treasure.GetComponentsInChildren<ParticleSystem>()[0].isPlaying; }

	/// <summary>
	/// The first UILabel under the left dialogue object holds the line being shown.
	/// </summary>
	static UILabel DialogueText(HUDController hud) { return (UILabel) hud.leftDialogueGo.GetComponentInChildren(typeof(UILabel)); }

	/// <summary>Presses the HUD's quit button twice: the typing ends, then the panel closes.</summary>
	static void Close(HUDController hud)
	{
		hud.OnQuitButtonPressed();
		// The short run lets the first press end the typing before the second press; the
		// half-second run gives the panel time to close.
		Host.Run(0.1f);
		hud.OnQuitButtonPressed();
		Host.Run(0.5f);
	}

	/// <summary>
	/// The panels array is indexed by the enum's integer value, so its order must match
	/// EPauseMenuPanelType.
	/// </summary>
	static UIPanel Panel(PauseMenuController menu, EPauseMenuPanelType type) { return menu.pauseMenuPanels[(int) type]; }

	[Fact]
	public void OpeningABoxSavesItsTreasureAndShowsItsTutorial()
	{
		Level();
		AnimatedBoxController box = Box("Treasure01"), empty = Box(null);
		HUDController hud = HUDController.GetInstance();
		GameManager game = GameManager.GetInstance();
		// One small step lets the new boxes start before the particles are checked.
		Host.Step(0.01f);
		Assert.True(Particles(box));

		box.SendMessage("BeginInteraction");
		Host.Run(1.5f);
		// The save lands between 1.5 s and 2.5 s after the interaction, so the key must be missing
		// at the first check and set at the second.
		Assert.False(PlayerPrefs.HasKey("HasTreasure_Treasure01"));
		Host.Run(1.0f);
		Assert.Equal(1, PlayerPrefs.GetInt("HasTreasure_Treasure01"));
		Assert.Equal("Treasure01", PlayerPrefs.GetString("LastTreasureFound"));
		Assert.False(Particles(box));
		Assert.Equal(EGameState.eSTATE_CINEMATIC, game.currentGameState);
		Assert.True(hud.leftTutorialGo.activeSelf);
		Assert.Equal("Treasure found", hud.currentTutorialTitleLabel.text);
		Assert.Equal("Treasure01", hud.tutorialSprite.spriteName);
		// The full tutorial text is read only after Close, because the first press ends the
		// typing.
		Close(hud);
		Assert.Equal("You found an old coin. See it in the treasures panel of the pause menu.", hud.currentTutorialTextLabel.text);
		Assert.False(hud.leftTutorialGo.activeSelf);
		Assert.Equal(EGameState.eSTATE_PLAYING, game.currentGameState);

		// Opened again, and an empty box: the generic lines.
		box.SendMessage("BeginInteraction");
		Host.Run(1.5f);
		// A box whose treasure is already saved shows the generic line instead of the tutorial.
		Assert.Equal("I already looked in this box.", DialogueText(hud).text);
		Close(hud);
		empty.SendMessage("BeginInteraction");
		Host.Run(2.5f);
		Assert.Equal("There is nothing inside.", DialogueText(hud).text);
		Close(hud);
		Assert.Equal(EGameState.eSTATE_PLAYING, game.currentGameState);
		Assert.Empty(errors);

		// The next load: the box is open and the treasure's particles are off.
		Application.LoadLevel("ArmjobDungeon");
		// The box is built right after the load and before any run, so it starts with the new
		// level; the saved HasTreasure key outlives the load and the box must come up open and
		// disabled.
		box = Box("Treasure01");
		Host.Run(0.5f);
		Assert.False(box.enabled);
		Assert.True(box.animation.IsPlaying("box_open"));
		Assert.False(Particles(box));
		Assert.Empty(errors);
	}

	[Fact]
	public void PauseButtonPausesTheGameAndClosingResumesItAsItWas()
	{
		PauseMenuController menu = Level();
		GameManager game = GameManager.GetInstance();
		ItemController item = (ItemController) Object.FindObjectOfType(typeof(ItemController));
		GameObject mover = new GameObject("Mover");
		// A linear one-second tween to x = 10 acts as a clock: at timeScale 0.5, one second of run
		// is half a second of tween time, so x should be near 5, hence the 4 to 6 range.
		iTween.MoveTo(mover, iTween.Hash("position", new Vector3(10, 0, 0), "time", 1.0f, "easetype", iTween.EaseType.linear));
		TimerUtility timer = (TimerUtility) Make("Timer", typeof(TimerUtility)).GetComponent(typeof(TimerUtility));
		timer.SetGameplayTimer();
		timer.SetTimerDuration(1.5);
		timer.StartTimer();
		Time.timeScale = 0.5f;
		Host.Run(1.0f);
		float x = mover.transform.position.x;
		Assert.InRange(x, 4.0f, 6.0f);

		menu.SendMessage("OnPauseButtonEvent");
		// The menu opens at once on the message, before any time runs.
		Assert.Equal(0.0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.Equal(EGameState.eSTATE_PAUSED, game.currentGameState);
		Assert.True(item.paused);
		Assert.True(menu.foregroundPanel.GetComponent<UIPanel>().enabled);
		Assert.True(Panel(menu, EPauseMenuPanelType.eITEMS_PANEL).enabled);
		// A press while it fades in is ignored.
		Host.Run(0.1f);
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(1.0f);
		Assert.True(menu.isShowing);
		// Full alpha on the foreground sprite shows the fade-in finished despite the second press.
		Assert.Equal(1.0f, ((UIWidget) menu.foregroundSpriteTweener.GetComponent(typeof(UIWidget))).alpha);
		// At timeScale 0 the mover must not move at all during the paused second.
		Assert.Equal(x, mover.transform.position.x);
		Assert.False(timer.Finished);

		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		Assert.False(menu.isShowing);
		Assert.False(menu.foregroundPanel.GetComponent<UIPanel>().enabled);
		// Closing restores the earlier 0.5, not a default of 1.
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Equal(EGameState.eSTATE_PLAYING, game.currentGameState);
		Assert.False(item.paused);
		Assert.False(timer.Finished);
		Host.Run(1.0f);
		// Tween time: 0.5 s before the pause, 0.25 s during the half-second close and 0.5 s in
		// this run, 1.25 s in all, so the one-second move has ended exactly at 10, checked to 3
		// decimals.
		Assert.Equal(10.0f, mover.transform.position.x, 3);
		Assert.True(timer.Finished);
		Assert.Empty(errors);
	}

	[Fact]
	public void PauseButtonIsRefusedWhileADialogueShows()
	{
		PauseMenuController menu = Level();
		HUDController hud = HUDController.GetInstance();
		LocalizationManager localization = LocalizationManager.GetInstance();
		// The dialogue puts the game in the cinematic state, in which the pause press is refused.
		localization.ShowDialogue(localization.genericDialogues.BusyHands);
		Host.Run(0.5f);
		menu.SendMessage("OnPauseButtonEvent");
		Assert.False(menu.isShowing);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, GameManager.GetInstance().currentGameState);
		Close(hud);
		// Once the dialogue is closed, the same press opens the menu with no time run.
		menu.SendMessage("OnPauseButtonEvent");
		Assert.True(menu.isShowing);
		Assert.Empty(errors);
	}

	[Fact]
	public void PanelButtonsSwitchPanelsAndTheTreasuresPanelShowsWhatWasFound()
	{
		PauseMenuController menu = Level();
		// The keys are set before the menu opens, so the treasures panel reads them when first
		// shown.
		PlayerPrefs.SetInt("HasTreasure_Treasure01", 1);
		PlayerPrefs.SetString("LastTreasureFound", "Treasure01");
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		UIPanel items = Panel(menu, EPauseMenuPanelType.eITEMS_PANEL), treasures = Panel(menu, EPauseMenuPanelType.eTREASURES_PANEL);
		UIWidget itemsThumb = (UIWidget) menu.panelsHeaders.thumbs[(int) EPauseMenuPanelType.eITEMS_PANEL].GetComponent(typeof(UIWidget));
		Assert.Equal(1.0f, itemsThumb.alpha);

		menu.SendMessage("OnTreasuresPanelButtonEvent");
		Host.Run(0.1f);
		Assert.False(items.enabled);
		Assert.True(treasures.enabled);
		// The panels switch at once, but the old tab's thumb is still at full alpha after 0.1 s
		// and fades to 0 within the next half second.
		Assert.Equal(1.0f, itemsThumb.alpha);
		Host.Run(0.5f);
		Assert.Equal(0.0f, itemsThumb.alpha);

		TreasuresPanelController panel = (TreasuresPanelController) treasures.GetComponent(typeof(TreasuresPanelController));
		// Treasure02 has no key set, so it must show the locked sprite and have its collider off.
		Transform found = treasures.transform.Find("Treasure01"), locked = treasures.transform.Find("Treasure02");
		Assert.Equal("Treasure01", found.GetComponent<UISprite>().spriteName);
		Assert.Equal("Treasure_Locked", locked.GetComponent<UISprite>().spriteName);
		Assert.True(found.collider.enabled);
		Assert.False(locked.collider.enabled);
		Assert.Equal("Old coin", panel.nameLabel.text);
		Assert.Equal("A worn coin from a forgotten time.", panel.descriptionLabel.text);
		Assert.Equal(Color.white, found.GetComponent<UISprite>().color);

		// The same tab again does nothing; another one turns the treasures off.
		menu.SendMessage("OnTreasuresPanelButtonEvent");
		Assert.True(treasures.enabled);
		menu.SendMessage("OnHelpPanelButtonEvent");
		Assert.False(treasures.enabled);
		// Switching tabs also turns off the colliders of the treasures that were selectable.
		Assert.False(found.collider.enabled);
		Assert.True(Panel(menu, EPauseMenuPanelType.eHELP_PANEL).enabled);
		Assert.Empty(errors);
	}

	[Fact]
	public void HidingTheMenuTurnsTheOpenTabOffWithItsColliders()
	{
		PauseMenuController menu = Level();
		PlayerPrefs.SetInt("HasTreasure_Treasure01", 1);
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		menu.SendMessage("OnTreasuresPanelButtonEvent");
		Host.Run(0.5f);
		UIPanel treasures = Panel(menu, EPauseMenuPanelType.eTREASURES_PANEL);
		Collider found = treasures.transform.Find("Treasure01").collider;
		Assert.True(treasures.enabled && found.enabled);

		// Hiding the whole menu must turn off the open tab's panel and its colliders, not just the
		// foreground.
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		Assert.False(menu.isShowing);
		Assert.False(treasures.enabled);
		Assert.False(found.enabled);
		// Shown again, the tab opens with its collider.
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		Assert.True(treasures.enabled && found.enabled);
		Assert.Empty(errors);
	}

	[Fact]
	public void MapPanelCentresOnThePlayerAndIsDraggedAndPinched()
	{
		PauseMenuController menu = Level();
		// With the player at (3, 0, 4), the centred map camera is expected at (3, 30, 4), 30 units
		// above.
		GameUtils.playerTransform.position = new Vector3(3, 0, 4);
		MapPanelController map = (MapPanelController) Panel(menu, EPauseMenuPanelType.eMAP_PANEL).GetComponent(typeof(MapPanelController));
		// The forced pause (the app going to the background) turns the map on whatever the tab.
		menu.SendMessage("OnForcedPause");
		Assert.True(map.mapCamera.activeSelf);
		// The map camera turns on while the map panel itself stays off.
		Assert.False(Panel(menu, EPauseMenuPanelType.eMAP_PANEL).enabled);
		Host.Run(0.5f);
		menu.SendMessage("OnMapPanelButtonEvent");
		// One frame at 30 fps is enough for the subtitle and the camera position to be set.
		Host.Step(1.0f / 30);
		Assert.Equal("Armjob dungeon", menu.pauseMenuTextLabels.mapPanelSubtitle.text);
		Camera camera = map.mapCamera.camera;
		Assert.True(map.mapCamera.activeSelf && camera.enabled);
		Assert.Equal(new Vector3(3, 30, 4), camera.transform.position);

		// A finger dragged right moves the view left (the map follows the finger).
		Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(400, 300) });
		Host.Step(1.0f / 30);
		// Five moves of 20 px drag the finger 100 px right; the camera x ending below 0, from 3,
		// shows the view moving against the finger.
		for (int i = 1; i <= 5; i++) {
			Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(400 + 20 * i, 300), deltaPosition = new Vector2(20, 0) });
			Host.Step(1.0f / 30);
		}
		// Calling with no touches lifts the finger before the half-second run.
		Host.SetTouches();
		Host.Run(0.5f);
		Assert.True(camera.transform.position.x < 0.0f);
		Assert.Equal(30.0f, camera.transform.position.y);

		// Two fingers spreading apart zoom in.
		float size = camera.orthographicSize;
		// The fingers start 100 px apart and each step moves each one 10 px outward, ending 300 px
		// apart after ten steps.
		for (int i = 1; i <= 10; i++) {
			Host.SetTouches(
				new Touch { fingerId = 0, phase = TouchPhase.Moved, position = new Vector2(400 - 10 * i, 300), deltaPosition = new Vector2(-10, 0) },
				new Touch { fingerId = 1, phase = TouchPhase.Moved, position = new Vector2(500 + 10 * i, 300), deltaPosition = new Vector2(10, 0) });
			Host.Step(1.0f / 30);
		}
		Host.SetTouches();
		// The size must shrink by at least 0.5 and stay at or above the camera's minimum.
		Assert.InRange(camera.orthographicSize, map.mapCamera.GetComponent<MapCameraController>().minOrthographicSize, size - 0.5f);
		Assert.Empty(errors);
	}

	[Fact]
	public void MapShownAgainPutsTheObjectiveSymbolAtTheSameHeight()
	{
		PauseMenuController menu = Level();
		MapPanelController map = (MapPanelController) Panel(menu, EPauseMenuPanelType.eMAP_PANEL).GetComponent(typeof(MapPanelController));
		Transform objective = map.mapCamera.GetComponent<MapCameraController>().mapSymbols.objectiveSymbolPrefab.transform;
		// The symbol's position is recorded before the map is ever shown.
		Vector3 placed = objective.position;
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		menu.SendMessage("OnMapPanelButtonEvent");
		Host.Run(0.5f);
		// The map camera is 30 up: the symbol sits 10 below it.
		Assert.Equal(placed + new Vector3(0, 20, 0), objective.position);
		// Hiding and showing the map again must keep the same +20 offset instead of raising the
		// symbol a second time.
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		Assert.False(map.mapCamera.activeSelf);
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		Assert.True(map.mapCamera.camera.enabled);
		Assert.Equal(placed + new Vector3(0, 20, 0), objective.position);
		Assert.Empty(errors);
	}

	[Fact]
	public void QuitSavesTheLevelAndLoadsTheMainMenuAndLinksOpenTheirPages()
	{
		PauseMenuController menu = Level();
		List<string> log = new List<string>();
		// The callback records every message and still adds errors and exceptions to errors, so
		// the final check keeps working while it is registered.
		Application.RegisterLogCallback((message, stack, type) => {
			log.Add(message);
			if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
		});
		foreach (string button in new[] { "OnFacebookButtonEvent", "OnTwitterButtonEvent", "OnYoutubeButtonEvent", "OnSelteRaButtonEvent", "OnHazzleDazzleButtonEvent" })
			menu.SendMessage(button);
		// Each of the five link buttons must log one OpenURL line for an http address.
		Assert.Equal(5, log.FindAll(m => m.StartsWith("OpenURL http")).Count);
		Assert.Contains("OpenURL https://twitter.com/exampledev", log);

		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(0.5f);
		menu.SendMessage("OnQuitOkButtonEvent");
		// One small step is enough for the main menu load to complete.
		Host.Step(0.01f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Quitting saves the current level, the adventure state and the saved-game flag before
		// leaving.
		Assert.Equal("ArmjobDungeon", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal((int) EAdventureState.eARMJOB_PLANET_PART_1, PlayerPrefs.GetInt("CurrentAdventureState"));
		Assert.Equal(1, PlayerPrefs.GetInt("SavedGame"));
		Assert.NotNull(Object.FindObjectOfType(typeof(MainMenuController)));

		// The quit left the game paused; the next level starts it again.
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.5f);
		Assert.Equal(EGameState.eSTATE_PLAYING, GameManager.GetInstance().currentGameState);
		// The time scale is back to 1, not the 0 the pause set.
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Empty(errors);
	}
}
