/*
 * Drives level flow through a simulated engine host. Each test sets the adventure state
 * GameManager hands over, then loads a scene whose SceneBuilder adds the test's own objects. It
 * advances simulated time with Host.Run/Step and checks game state, adventure state, PlayerPrefs
 * save keys, player position and health, and the HUD fade alpha. The singletons (GameManager,
 * LevelManager, ItemsManager) are read through GetInstance after each load. SceneBuilder and
 * GameManager's handed state must be set before Application.LoadLevel, because the level reads
 * them while it is being built. Every test ends by requiring the inherited errors collection to be
 * empty.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 4-7: level start, end of level and saving, checkpoints/death/respawn, cinematic-sequence and
/// travel levels; in the dungeon of example/Scenes.cs (plus what a test adds to it) and small scenes built here.</summary>
public class LevelFlowTests : EngineTest
{
	/// <summary>
	/// One 30 fps step, used for the single frame after a load and for each touch phase.
	/// </summary>
	const float Frame = 1.0f / 30.0f;

	/// <summary>
	/// Row one hands eNULL, so the level plays its own default state and the player starts at the
	/// origin; row two matches the added spawn, so the player starts at (4,0,-4).
	/// </summary>
	[Theory]
	// handed state, the level's state, early/late objects active, glasses available/equipable, glove available/equipable, spawn x
	[InlineData(EAdventureState.eNULL, EAdventureState.eARMJOB_PLANET_PART_1, true, false, false, false, false, false, 0)]
	[InlineData(EAdventureState.eLEARNING_TO_USE_3D_GLASSES, EAdventureState.eLEARNING_TO_USE_3D_GLASSES, true, false, true, false, false, false, 4)]
	[InlineData(EAdventureState.eFIRST_USE_MAGNETIC_GLOVE, EAdventureState.eFIRST_USE_MAGNETIC_GLOVE, false, true, true, true, true, true, 0)]
	public void LevelStartPlaysAtTheHandedOrDefaultStateAndSetsUpObjectsItemsAndSpawn(EAdventureState handed, EAdventureState state,
		bool early, bool late, bool glasses, bool glassesEquipable, bool glove, bool gloveEquipable, float spawnX)
	{
		GameObject earlyObject = null, lateObject = null;
		// Starts from cinematic so the check below shows that level start itself switched the game
		// to playing.
		GameManager.GetInstance().currentGameState = EGameState.eSTATE_CINEMATIC;
		// The lambda runs inside the SceneBuilder only for the first level, so these objects exist
		// before the level's start-up code runs.
		PlayerController player = Level(handed, () => {
			earlyObject = AdventureObject("Early", EAdventureState.eARMJOB_PLANET_PART_1, EAdventureState.eFIRST_USE_3D_GLASSES);
			lateObject = AdventureObject("Late", EAdventureState.eMETRON_PLANET_BEFORE_DUNGEON, EAdventureState.eFIRST_USE_MAGNETIC_GLOVE);
			GameObject spawn = Make("SpawnWhileLearning3D", typeof(PlayerSpawnLocation));
			spawn.transform.position = new Vector3(4, 0, -4);
			((PlayerSpawnLocation) spawn.GetComponent(typeof(PlayerSpawnLocation))).adventureState = EAdventureState.eLEARNING_TO_USE_3D_GLASSES;
		});
		ItemsManager items = ItemsManager.GetInstance();
		Assert.Equal(EGameState.eSTATE_PLAYING, GameManager.GetInstance().currentGameState);
		Assert.Equal(state, LevelManager.GetInstance().currentAdventureState);
		Assert.Equal(early, earlyObject.activeSelf);
		Assert.Equal(late, lateObject.activeSelf);
		Assert.Equal(glasses, items.IsItemAvailable(EItemType.eITEM_3DGLASSES));
		Assert.Equal(glassesEquipable, items.CanEquipItem(EItemType.eITEM_3DGLASSES));
		Assert.Equal(glove, items.IsItemAvailable(EItemType.eITEM_GRABBER));
		Assert.Equal(gloveEquipable, items.CanEquipItem(EItemType.eITEM_GRABBER));
		// spawnX is reused, negated, for z: 4 gives (4,0,-4), the added spawn's position.
		Assert.Equal(new Vector3(spawnX, 0, -spawnX), player.transform.position);

		// The HUD fades in from black over 2.5 s.
		Host.Run(1.25f);
		// At 1.25 s the 2.5 s fade is halfway, so alpha lies strictly between black and clear.
		Assert.InRange(FadeAlpha(), 0.1f, 0.9f);
		// 1.25 + 1.3 = 2.55 s, which is past the end of the fade, so alpha must be 0 to three
		// decimals.
		Host.Run(1.3f);
		Assert.Equal(0.0f, FadeAlpha(), 3);
		Assert.Empty(errors);
	}

	[Fact]
	public void OnlyThePlayerEnteringTheLevelLoaderFadesOutSavesAndGoesThroughTheLoadingScreen()
	{
		PlayerController player = Level(EAdventureState.eLEARNING_TO_USE_3D_GLASSES);
		LevelLoader loader = (LevelLoader) Object.FindObjectOfType(typeof(LevelLoader));
		loader.nextLevelName = Scenes.FirstLevel;
		loader.nextAdventureState = EAdventureState.eFIRST_USE_3D_GLASSES;

		// A crate pushed into the exit is not the player: nothing happens.
		GameObject crate = Make("Crate", typeof(BoxCollider), typeof(Rigidbody));
		((Rigidbody) crate.GetComponent(typeof(Rigidbody))).isKinematic = true;
		crate.transform.position = loader.transform.position;
		// 2.6 s is longer than the whole exit sequence below, so any reaction to the crate would
		// have shown by now.
		Host.Run(2.6f);
		Assert.Equal(EGameState.eSTATE_PLAYING, GameManager.GetInstance().currentGameState);
		Assert.False(PlayerPrefs.HasKey("SavedGame"));
		Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);

		player.transform.position = loader.transform.position;
		// A single frame is enough for the trigger to switch the game to cinematic.
		Host.Step(Frame);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, GameManager.GetInstance().currentGameState);
		// Most of the fade-out has run but nothing is saved yet; saving happens with the switch to
		// the loading screen.
		Host.Run(0.9f);
		Assert.True(FadeAlpha() > 0.8f);
		Assert.False(PlayerPrefs.HasKey("SavedGame"));
		Host.Run(0.2f);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		// The save records the loader's target level and state, not the level being left.
		Assert.Equal(1, PlayerPrefs.GetInt("SavedGame"));
		Assert.Equal(Scenes.FirstLevel, PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal((int) EAdventureState.eFIRST_USE_3D_GLASSES, PlayerPrefs.GetInt("CurrentAdventureState"));
		// The loading screen lasts about a second and then loads the saved level with the saved
		// state.
		Host.Run(1.1f);
		Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
		Assert.Equal(EAdventureState.eFIRST_USE_3D_GLASSES, LevelManager.GetInstance().currentAdventureState);
		Assert.Empty(errors);
	}

	[Fact]
	public void TheLevelLoaderSavesItsOwnLevelAndStateOrFallsBackOnTheLevelsDefaults()
	{
		const EAdventureState Default = EAdventureState.eLEARNING_TO_USE_MAGNETIC_GLOVE, Own = EAdventureState.eFIRST_USE_3D_GLASSES;
		// Both useDefault and an empty name fall back on the default state even though the loader
		// has its own; eNULL keeps the loader's name but takes the default state.
		var cases = new[] {
			(useDefault: true, name: "MainMenuDemo", state: Own, savedLevel: "MainMenu", savedState: Default),
			(useDefault: false, name: "", state: Own, savedLevel: "MainMenu", savedState: Default),
			(useDefault: false, name: "MainMenuDemo", state: EAdventureState.eNULL, savedLevel: "MainMenuDemo", savedState: Default),
			(useDefault: false, name: "MainMenuDemo", state: Own, savedLevel: "MainMenuDemo", savedState: Own) };
		foreach (var c in cases) {
			// Clearing every key makes each case read only what its own exit wrote.
			PlayerPrefs.DeleteAll();
			// Reloading per case gives a fresh loader and LevelManager, so no setting carries over
			// from the previous case.
			PlayerController player = Level(EAdventureState.eNULL);
			// Set after the load so the override replaces whatever the scene configured.
			LevelManager.GetInstance().defaultNextAdventureState = Default;
			LevelLoader loader = (LevelLoader) Object.FindObjectOfType(typeof(LevelLoader));
			loader.useDefaultNextLevel = c.useDefault;
			loader.nextLevelName = c.name;
			loader.nextAdventureState = c.state;
			player.transform.position = loader.transform.position;
			Host.Run(0.2f);
			Assert.Equal(c.savedLevel, PlayerPrefs.GetString("CurrentLevel"));
			Assert.Equal((int) c.savedState, PlayerPrefs.GetInt("CurrentAdventureState"));
		}
		Assert.Empty(errors);
	}

	[Fact]
	public void ADeadPlayerComesBackAtTheLastCheckpointWithFullHealthAfterTheFades()
	{
		GameObject second = null;
		// This test's own checkpoint sits away from the dungeon's start, so a respawn there is
		// distinguishable.
		PlayerController player = Level(EAdventureState.eNULL, () => second = Checkpoint(new Vector3(6, 0, 6)));
		player.transform.position = new Vector3(6, 0, 6);
		// Standing inside the trigger box makes this checkpoint the player's current one.
		Host.Run(2.6f);
		Assert.Same(second.transform, player.checkpointLocation);

		// A hard landing with 5 health left kills; the animator controller would play the death clip.
		player.transform.position = new Vector3(9, 0, 9);
		// Any fall hit dealing at least 5 damage is lethal from here.
		player.combat.health = 5;
		player.SendMessage("OnFallHit");
		Assert.Equal(EPlayerState.eSTATE_DYING, player.currentState);
		((Animator) player.GetComponent(typeof(Animator))).Play("Base Layer.Dying");
		// After the dying clip the player is a corpse, still at the death spot, behind a mostly
		// black fade.
		Host.Run(4.3f);
		Assert.Equal(EPlayerState.eSTATE_CORPSE, player.currentState);
		Assert.Equal(new Vector3(9, 0, 9), player.transform.position);
		Assert.True(FadeAlpha() > 0.5f);
		// The revive moves the player to the checkpoint, not the death spot, and restores full
		// health.
		Host.Run(0.4f);
		Assert.Equal(EPlayerState.eSTATE_LOCOMOTION, player.currentState);
		Assert.Equal(new Vector3(6, 0, 6), player.transform.position);
		Assert.Equal(player.combat.healthMax, player.combat.health);
		// Then the fade clears over the following seconds.
		Host.Run(3.0f);
		Assert.Equal(0.0f, FadeAlpha(), 3);
		Assert.Empty(errors);
	}

	[Fact]
	public void RespawnTakesTheDamageAndPutsThePlayerBackAtItsSpawnWhileLethalDamageKills()
	{
		GameObject checkpoint = null;
		PlayerController player = Level(EAdventureState.eNULL, () => checkpoint = Checkpoint(new Vector3(6, 0, 6)));
		Transform camera = GameUtils.cameraController.transform;
		player.transform.position = new Vector3(6, 0, 6);
		// Two seconds inside the trigger set the checkpoint; the camera position is taken only
		// afterwards.
		Host.Run(2.0f);
		Assert.Same(checkpoint.transform, player.checkpointLocation);
		Vector3 above = camera.position;

		// The player drops into a pit: the camera stays where it was.
		player.SendMessage("OnRespawn", 30);
		Assert.Equal(70, player.combat.health);
		player.transform.position = new Vector3(6, -10, 6);
		// During the respawn delay the camera holds its pre-fall position while the body keeps
		// falling.
		Host.Run(4.4f);
		Assert.Equal(above, camera.position);
		Assert.Equal(new Vector3(6, -10, 6), player.transform.position);
		Host.Run(0.3f);
		// The return goes to spawnLocation, not the checkpoint, and health stays at 70 with no
		// refill.
		Assert.Equal(player.spawnLocation.position, player.transform.position);
		Assert.Equal(70, player.combat.health);
		Host.Run(2.0f);
		// The camera then follows the player back, moving more than 5 units.
		Assert.True((camera.position - above).magnitude > 5.0f);

		// Damage it can't survive kills it where it is instead.
		player.SendMessage("OnRespawn", 80);
		Assert.Equal(-10, player.combat.health);
		Assert.Equal(EPlayerState.eSTATE_DYING, player.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void ADoubleTapEndsACinematicSequenceLevelButNotATravelLevelAndTheirTextsAreLocalized()
	{
		foreach (ELevelType type in new[] { ELevelType.eTRAVEL, ELevelType.eCINEMATIC_SEQUENCE }) {
			UILabel prologue = null, credits = null;
			// Only "Sequence" is built here; other names go to Scenes.Build, so the loading screen
			// and first level still build normally.
			Host.SceneBuilder = name => {
				if (name != "Sequence") { Scenes.Build(name); return; }
				LevelManager level = (LevelManager) Make("LevelManager", typeof(LevelManager)).GetComponent(typeof(LevelManager));
				level.levelType = type;
				level.defaultNextLevelName = Scenes.FirstLevel;
				level.defaultNextAdventureState = EAdventureState.eLEARNING_TO_USE_3D_GLASSES;
				Make("InputManager", typeof(InputManager));
				GameObject texts = Make("Texts", typeof(PrologueLocalization), typeof(CreditsLocalization));
				PrologueLocalization p = (PrologueLocalization) texts.GetComponent(typeof(PrologueLocalization));
				// Fresh localization utilities are enough to fill both labels within one frame.
				p.prologueLocalization = new LocalizationUtility();
				p.prologueLabel = prologue = (UILabel) Make("Prologue", typeof(UILabel)).GetComponent(typeof(UILabel));
				CreditsLocalization c = (CreditsLocalization) texts.GetComponent(typeof(CreditsLocalization));
				c.creditsLocalization = new LocalizationUtility();
				c.creditsLabel = credits = (UILabel) Make("Credits", typeof(UILabel)).GetComponent(typeof(UILabel));
			};
			Application.LoadLevel("Sequence");
			Host.Step(Frame);
			Assert.StartsWith("Far from home", prologue.text);
			Assert.StartsWith("Thank you for playing", credits.text);

			// A single tap, even after 0.5 s, must not leave the level.
			Tap(1);
			Host.Run(0.5f);
			Assert.Equal("Sequence", Application.loadedLevelName);
			Tap(2);
			Host.Run(0.2f);
			// A travel level ignores the double tap too, so the loading checks are skipped for it.
			if (type == ELevelType.eTRAVEL) { Assert.Equal("Sequence", Application.loadedLevelName); continue; }
			Assert.Equal("LoadingScreen", Application.loadedLevelName);
			Host.Run(1.1f);
			Assert.Equal(Scenes.FirstLevel, Application.loadedLevelName);
			// The cinematic level hands on its default next state, just as a level exit does.
			Assert.Equal(EAdventureState.eLEARNING_TO_USE_3D_GLASSES, LevelManager.GetInstance().currentAdventureState);
		}
		Assert.Empty(errors);
	}

	// ---- helpers ----

	/// <summary>Loads the dungeon with the state GameManager hands over, the test's objects added to its scene.</summary>
	static PlayerController Level(EAdventureState handed, Action extras = null)
	{
		// Must be set before the load, because level start reads the handed state.
		GameManager.GetInstance().nextAdventureState = handed;
		// Replaced on every call; extras run only for the first level, not for the loading screen
		// or other scenes.
		Host.SceneBuilder = name => { Scenes.Build(name); if (name == Scenes.FirstLevel) extras?.Invoke(); };
		Application.LoadLevel(Scenes.FirstLevel);
		// One frame lets the level's start-up code run before anything is checked.
		Host.Step(Frame);
		return GameUtils.playerController;
	}

	/// <summary>A checkpoint (a 2 m trigger box) that brings the player back to its own place.</summary>
	static GameObject Checkpoint(Vector3 at)
	{
		GameObject go = Make("Checkpoint", typeof(BoxCollider), typeof(CheckpointTrigger));
		go.transform.position = at;
		((BoxCollider) go.GetComponent(typeof(BoxCollider))).size = new Vector3(2, 4, 2);
		((CheckpointTrigger) go.GetComponent(typeof(CheckpointTrigger))).checkpointLocation = go.transform;
		return go;
	}

	/// <summary>
	/// Makes an object that the level activates only when its adventure state falls in the min..max
	/// range.
	/// </summary>
	static GameObject AdventureObject(string name, EAdventureState min, EAdventureState max)
	{
		GameObject go = Make(name, typeof(AdventureDependentActiveObject));
		AdventureDependentActiveObject range = (AdventureDependentActiveObject) go.GetComponent(typeof(AdventureDependentActiveObject));
		// Both bounds are set to each caller's pair, such as
		// eARMJOB_PLANET_PART_1..eFIRST_USE_3D_GLASSES for Early.
		range.minAdventureState = min;
		range.maxAdventureState = max;
		return go;
	}

	/// <summary>The HUD's black fade sprite's opacity.</summary>
	static float FadeAlpha() { return ((UISprite) GameObject.Find("Fade").GetComponent(typeof(UISprite))).color.a; }

	/// <summary>A finger down and up again at the screen's middle, counted as the given tap of a series.</summary>
	static void Tap(int tapCount)
	{
		// Each phase gets its own frame, so input code sees a press frame and then a release
		// frame.
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended }) {
			Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(Screen.width / 2, Screen.height / 2), tapCount = tapCount, phase = phase });
			Host.Step(Frame);
		}
		// Called with no touches, so later frames see no finger and the tap is not repeated.
		Host.SetTouches();
	}
}
