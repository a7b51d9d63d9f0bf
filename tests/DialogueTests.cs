/*
 * Tests dialogues, tutorials and localization in the ArmjobDungeon level built by Scenes.Build,
 * mostly through the HUDController, LocalizationManager, DialogueManager and TutorialManager
 * singletons. Dialogue text is typed out over time, so each test runs the host for set spans and
 * presses the HUD's quit button to finish typing or close a line, then checks panels, labels,
 * sprites and the game state, which is cinematic while text shows and playing afterwards.
 * InSpanish switches CurrentUICulture for the length of a load so the Spanish tables are chosen,
 * and puts it back even if the load throws.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>Dialogues, tutorials and localization in the start's level (JOBS.md 18-20).</summary>
public class DialogueTests : EngineTest
{
	/// <summary>
	/// Half a second of running lets the level's singletons wake before the HUD is returned.
	/// </summary>
	static HUDController Level()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.5f);
		return HUDController.GetInstance();
	}

	/// <summary>Runs load with the machine's language set to Spanish.</summary>
	static T InSpanish<T>(Func<T> load)
	{
		// Kept so the finally block can restore the culture for the tests that expect English.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
		// Only the load runs under Spanish; values it picked stay after the culture is restored.
		try { return load(); }
		finally { CultureInfo.CurrentUICulture = culture; }
	}

	/// <summary>
	/// The first UILabel under a panel holds that panel's line.
	/// </summary>
	static UILabel Text(GameObject panel) { return (UILabel) panel.GetComponentInChildren(typeof(UILabel)); }

	static UISprite Sprite(GameObject go) { return (UISprite) go.GetComponent(typeof(UISprite)); }

	static GameObject PauseButton(HUDController hud) { return hud.transform.Find("PauseButton").gameObject; }

	/// <summary>
	/// One press, then a wait; the default half second gives the next line time to open or the
	/// panel time to close.
	/// </summary>
	static void Press(HUDController hud, float wait = 0.5f)
	{
		hud.OnQuitButtonPressed();
		Host.Run(wait);
	}

	[Fact]
	public void GenericDialogueTypesItsTextInACinematicAndEndsItWhenClosed()
	{
		HUDController hud = Level();
		LocalizationManager localization = LocalizationManager.GetInstance();
		GameManager game = GameManager.GetInstance();

		localization.ShowDialogue(localization.genericDialogues.BoxWasEmpty);
		// Half a second is enough to open the panel but not to finish typing, as the next checks
		// show.
		Host.Run(0.5f);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, game.currentGameState);
		Assert.True(hud.leftDialogueGo.activeSelf);
		Assert.False(hud.rightDialogueGo.activeSelf);
		string typed = Text(hud.leftDialogueGo).text;
		// The shown text must be a non-empty, strictly shorter prefix of the full line, showing
		// typing is still under way.
		Assert.True(typed.Length > 0 && typed.Length < "There is nothing inside.".Length, typed);
		Assert.StartsWith(typed, "There is nothing inside.");
		Assert.Equal("Hazel", hud.leftCharacterSprite.spriteName);
		Assert.Equal("Hazel", hud.leftCharacterNameLabel.text);
		// The pause button fades to zero alpha while a dialogue shows and returns to 1 once it
		// closes.
		Assert.Equal(0.0f, Sprite(PauseButton(hud)).alpha);

		Host.Run(1.0f);
		Assert.Equal("There is nothing inside.", Text(hud.leftDialogueGo).text);
		Assert.False(hud.CanShowPauseMenu());
		// The one-second wait lets the cinematic end after the close.
		Press(hud, 1.0f);
		Assert.False(hud.leftDialogueGo.activeSelf);
		Assert.Equal(EGameState.eSTATE_PLAYING, game.currentGameState);
		Assert.Equal(1.0f, Sprite(PauseButton(hud)).alpha);
		Assert.True(hud.CanShowPauseMenu());
		Assert.Empty(errors);
	}

	[Fact]
	public void SpanishMachineReadsTheSpanishTables()
	{
		// Level is passed as the Func, so the level loads and the HUD is resolved under Spanish.
		HUDController hud = InSpanish(Level);
		LocalizationManager localization = LocalizationManager.GetInstance();
		PauseMenuController menu = (PauseMenuController) UnityEngine.Object.FindObjectOfType(typeof(PauseMenuController));

		localization.ShowDialogue(localization.genericDialogues.BoxWasEmpty);
		// Two seconds let the Spanish line finish typing.
		Host.Run(2.0f);
		Assert.Equal("No hay nada dentro.", Text(hud.leftDialogueGo).text);
		Assert.Equal("Objetos", menu.pauseMenuTextLabels.itemsPanelTitle.text);
		Assert.Equal("Mazmorra de Armjob", menu.pauseMenuTextLabels.mapPanelSubtitle.text);
		Assert.Equal("Moneda antigua", TreasuresManager.GetInstance().GetTreasureName("Treasure01"));
		Assert.Empty(errors);
	}

	[Fact]
	public void LocalizationPicksTablesByLevelTypeAndHashesTheGenericDialogues()
	{
		Level();
		LocalizationManager localization = LocalizationManager.GetInstance();
		// Table names join a base with a language suffix, here "_eng".
		Assert.Equal("armjob_eng", localization.dialoguesLocalization.currentLanguage);
		Assert.Equal("menus_eng", localization.menusLocalization.currentLanguage);
		// Each generic dialogue field holds Animator.StringToHash of its own name.
		Assert.Equal(Animator.StringToHash("BusyHands"), localization.genericDialogues.BusyHands);
		Assert.Equal(Animator.StringToHash("ObjectTooBig"), localization.genericDialogues.ObjectTooBig);

		// A planet level has its own dialogue table; the other three are shared.
		LevelManager.GetInstance().levelType = ELevelType.ePLANET;
		// InitLocalization picks the planet table again with the language it already has.
		localization.InitLocalization();
		Assert.Equal("armjob_planet_eng", localization.dialoguesLocalization.currentLanguage);
		GameManager.GetInstance().currentLanguage = SystemLanguage.Spanish;
		// Awake, unlike InitLocalization alone here, takes up the new GameManager language.
		localization.Awake();
		Assert.Equal("armjob_planet_spa", localization.dialoguesLocalization.currentLanguage);
		Assert.Equal("tutorials_spa", localization.tutorialsLocalization.currentLanguage);
	}

	[Fact]
	public void MainMenuLabelsReadTheMainMenuTable()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("MainMenu");
		// No host run: the labels already hold their text right after LoadLevel.
		MainMenuLocalization labels = (MainMenuLocalization) UnityEngine.Object.FindObjectOfType(typeof(MainMenuLocalization));
		Assert.Equal("New game", labels.newGameButtonLabel.text);
		Assert.Equal("Your saved game will be deleted.", labels.deleteSavedGameLabel.text);

		// The lambda returns 0 only to fit InSpanish's Func<T>.
		InSpanish(() => { Application.LoadLevel("MainMenu"); return 0; });
		labels = (MainMenuLocalization) UnityEngine.Object.FindObjectOfType(typeof(MainMenuLocalization));
		Assert.Equal("Nueva partida", labels.newGameButtonLabel.text);
		Assert.Equal("¿Empezar una partida nueva?", labels.newGamePanelTitle.text);

		// The credits and the prologue read their own tables the same way.
		GameObject texts = new GameObject("Texts");
		// Inactive first, so the components wait to wake until their fields are set and the object
		// is turned on under Spanish.
		texts.SetActive(false);
		CreditsLocalization credits = texts.AddComponent<CreditsLocalization>();
		PrologueLocalization prologue = texts.AddComponent<PrologueLocalization>();
		credits.creditsLocalization = new LocalizationUtility();
		credits.creditsLabel = texts.AddComponent<UILabel>();
		prologue.prologueLocalization = new LocalizationUtility();
		prologue.prologueLabel = new GameObject("Prologue").AddComponent<UILabel>();
		InSpanish(() => { texts.SetActive(true); return 0; });
		Assert.Equal("¡Gracias por jugar!", credits.creditsLabel.text);
		Assert.StartsWith("Lejos de casa, Hazel aterriza", prologue.prologueLabel.text);
		// The prologue text spans more than one line.
		Assert.Contains("\n", prologue.prologueLabel.text);
		Assert.Empty(errors);
	}

	[Fact]
	public void SequenceShowsEachActorInItsPanelAndSendsTheLastLinesMessage()
	{
		HUDController hud = Level();
		// The receiver counts how often its "Done" message arrives.
		HudTests.Receiver receiver = (HudTests.Receiver) Make("Receiver", typeof(HudTests.Receiver)).GetComponent(typeof(HudTests.Receiver));
		DialogueManager dialogues = DialogueManager.GetInstance();

		// The CustomTarget fires only after the last line, so the count stays 0 while the first
		// line closes.
		dialogues.AddSequence(new[] { "Armjob_D01", "Armjob_D02" }, new CustomTarget(receiver.gameObject, "Done"));
		dialogues.StartDialogues();
		Host.Run(0.5f);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, GameManager.GetInstance().currentGameState);
		// A press after a tenth of a second finishes typing at once, so the full line is already
		// there.
		Press(hud, 0.1f);
		Assert.Equal("These tunnels go deep. I need to find a way through.", Text(hud.leftDialogueGo).text);
		Press(hud);
		Assert.False(hud.leftDialogueGo.activeSelf);
		Assert.Equal(0, receiver.calls);

		// The other actor: the right panel, with the attitude in the portrait.
		Host.Run(0.5f);
		Assert.True(hud.rightDialogueGo.activeSelf);
		Assert.Equal("DoctorDietrich_angry", hud.rightCharacterSprite.spriteName);
		Assert.Equal("Dr. Dietrich", hud.rightCharacterNameLabel.text);
		Host.Run(1.0f);
		Assert.Equal("You should not be down here!", Text(hud.rightDialogueGo).text);
		Press(hud);
		Assert.False(hud.rightDialogueGo.activeSelf);
		// One call in all once the last line closes.
		Assert.Equal(1, receiver.calls);
		Assert.False(dialogues.IsShowingDialogue());
		Assert.Empty(errors);
	}

	[Fact]
	public void SameActorLinesShareThePanelAndTheBackgroundOnlySkipsTyping()
	{
		HUDController hud = Level();
		DialogueManager dialogues = DialogueManager.GetInstance();
		dialogues.AddSequence(new[] { "BoxWasEmpty", "BusyHands" });
		dialogues.StartDialogues();
		Host.Run(0.4f);
		// The first background press finishes the typing at once.
		hud.OnBackgroundPressed();
		Assert.Equal("There is nothing inside.", Text(hud.leftDialogueGo).text);
		hud.OnBackgroundPressed();
		Host.Run(0.2f);
		// The next line types into the panel that stayed open.
		Assert.True(hud.leftDialogueGo.activeSelf);
		// After the second press the next line, from the same actor, is being typed into the panel
		// that stayed open.
		Assert.True(Text(hud.leftDialogueGo).text.Length < "My hands are full.".Length);
		Host.Run(1.0f);
		Assert.Equal("My hands are full.", Text(hud.leftDialogueGo).text);
		Press(hud);
		Assert.False(hud.leftDialogueGo.activeSelf);
		Assert.False(dialogues.IsShowingDialogue());
	}

	[Fact]
	public void UnknownDialogueOrTutorialIdIsANullReference()
	{
		Level();
		// An id missing from its table surfaces as a NullReferenceException from the add call.
		Assert.Throws<NullReferenceException>(() => DialogueManager.GetInstance().AddDialogue("Armjob_D99", true, null));
		Assert.Throws<NullReferenceException>(() => TutorialManager.GetInstance().AddTutorial("GotNothing", true, null));
	}

	[Fact]
	public void TutorialsShowTitleCaptionItemAndQuitIconOneAfterAnother()
	{
		HUDController hud = Level();
		GameManager game = GameManager.GetInstance();
		TutorialManager tutorials = TutorialManager.GetInstance();
		// The GameManager gets EndCinematic only after the last tutorial, so the game stays
		// cinematic between the two.
		tutorials.AddSequence(new[] { "GotAuto3D", "GotGrabber" }, new CustomTarget(game.gameObject, "EndCinematic"));
		tutorials.StartTutorials();
		Host.Run(0.5f);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, game.currentGameState);
		Assert.True(hud.leftTutorialGo.activeSelf);
		Assert.Equal("3D glasses", hud.currentTutorialTitleLabel.text);
		Assert.Equal("3DGlasses", hud.tutorialSprite.spriteName);
		// Tutorials shown from a sequence put the Ok_Icon sprite on the quit button.
		Assert.Equal("Ok_Icon", Sprite(hud.TutorialQuitButton).spriteName);
		Press(hud, 0.1f);
		Assert.Equal("You got the 3D glasses! Use them on a nearby enemy to find its weak spots.", hud.currentTutorialTextLabel.text);
		// This press closes the first tutorial; the next half second lets the second one open.
		Press(hud);
		Host.Run(0.5f);
		Assert.Equal("Magnetic glove", hud.currentTutorialTitleLabel.text);
		Assert.Equal("Grabber", hud.tutorialSprite.spriteName);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, game.currentGameState);
		Press(hud, 0.1f);
		Press(hud);
		Assert.False(hud.leftTutorialGo.activeSelf);
		Assert.Equal(EGameState.eSTATE_PLAYING, game.currentGameState);
		Assert.Empty(errors);
	}

	[Fact]
	public void TutorialOfA3DItemHasNoSpriteAndAnOpenEndedOneThePauseIcon()
	{
		HUDController hud = Level();
		// Passing false shows the panel on its own; the item "Item3D" leaves the tutorial sprite
		// disabled.
		hud.OnShowTutorialPanel(new Tutorial { titletext = "Title", captiontext = "Caption", item = "Item3D" }, false);
		Host.Run(0.5f);
		Assert.False(hud.tutorialSprite.enabled);
		Assert.Equal("PauseIcon", Sprite(hud.TutorialQuitButton).spriteName);
		Assert.Equal("Title", hud.currentTutorialTitleLabel.text);
		// While this panel is open, no new dialogue panel may be shown.
		Assert.False(hud.CanShowNewDialoguePanel());
	}
}
