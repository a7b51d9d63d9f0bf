/*
 * Exercises the debug tooling in a level built by the Level helper. Level registers a scene
 * builder that adds a GUI object, a patrol robot, a menu under an inactive holder, a spawn point
 * and a DebugManager whose isDebugBuild flag each test chooses, then loads the first level and
 * runs it for a second. Tests drive the menu and manager through SendMessage, advance time with
 * Host.Step or Host.Run, and check positions, labels, time scale, items, game state and audio.
 * After loading, Level chains the log callback so each message reaches both the manager's
 * HandleLog and the base class's errors list, which most tests require to be empty.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The debug menu and tools (JOBS.md 38) in the start's level, with the debug build flag on and off.</summary>
public class DebugTests : EngineTest
{
	/// <summary>
	/// Position given to the DebugSpawnLocation object; a debug build is expected to put the player
	/// here, while the release build leaves it at the origin.
	/// </summary>
	static readonly Vector3 DebugSpawn = new Vector3(5, 0, 5);

	[Fact]
	public void DebugBuildShowsFpsAndLogMovesTheSpawnAndShowsTriggers()
	{
		DebugManager manager = Level(true);
		// Unity appends "(Clone)" to instantiated copies, so this finds the live menu and not the
		// template, which GameObject.Find skips anyway because its holder is inactive.
		GameObject menu = GameObject.Find("DebugMenu(Clone)");
		Assert.Same(manager.transform, menu.transform.parent);
		// debugMenu is the "Buttons" child wired in Level; it starts hidden until ShowDebugMenu
		// toggles it.
		Assert.False(C<DebugMenuController>(menu).debugMenu.activeSelf);
		Assert.Equal(DebugSpawn, GameUtils.playerTransform.position);
		// Level's builder clears the Triggers bit from the camera mask, so a nonzero result shows
		// the debug build turned it back on; << binds tighter than &, so this reads mask & (1 <<
		// layer).
		Assert.NotEqual(0, Camera.main.cullingMask & 1 << LayerMask.NameToLayer("Triggers"));
		menu.SendMessage("PrintPlayerPosition");
		// Vector3.ToString prints one decimal, giving "(5.0, 0.0, 5.0)", and each log entry ends
		// with a newline.
		Assert.StartsWith("Player World Position: (5.0, 0.0, 5.0)\n", Label("Log").text);
		// Twenty steps of 1/32 s are 0.625 s of game time, enough to finish one measuring window
		// at 32 frames per second.
		Frames(1 / 32f, 20);
		Assert.Equal("32", Label("FramesPerSecond").text);
		// 32 fps falls in the green band, while the 16 fps case in the slow-motion test falls in
		// red.
		Assert.Equal(Color.green, Label("FramesPerSecond").color);
		Assert.Empty(errors);
	}

	[Fact]
	public void MenuButtonsUnlockItemsSwitchToolsWipeTheSaveAndRestartTheLevel()
	{
		DebugManager manager = Level(true);
		GameObject menu = GameObject.Find("DebugMenu(Clone)");
		ItemsManager items = ItemsManager.GetInstance();
		// Each item goes through two menu steps: the first makes it available but not equippable,
		// the second makes it equippable; the 3D glasses' messages use the name "Auto3D".
		foreach (EItemType item in new[] { EItemType.eITEM_3DGLASSES, EItemType.eITEM_GRABBER }) {
			string name = item == EItemType.eITEM_GRABBER ? "Grabber" : "Auto3D";
			menu.SendMessage("Make" + name + "Available");
			Assert.True(items.IsItemAvailable(item) && !items.CanEquipItem(item));
			menu.SendMessage("LearnToUse" + name);
			Assert.True(items.CanEquipItem(item));
		}
		// Slow motion drops Time.timeScale to 0.1 on the first send and restores 1 on the second.
		Switch(menu, "SwitchSlowMotion", () => Time.timeScale == 0.1f, () => Time.timeScale == 1.0f);
		// The only AIPatrolController is the robot that Enemy() added in Level, and its GameObject
		// is what SwitchEnabledEnemies turns off and on.
		GameObject gui = GameObject.Find("GUI"), robot = ((Component) Object.FindObjectOfType(typeof(AIPatrolController))).gameObject;
		// Turning the GUI off also writes a log line, which the Log label shows first.
		Switch(menu, "SwitchGUI", () => !gui.activeSelf && Label("Log").text.StartsWith("Disabled GUI\n"), () => gui.activeSelf);
		Switch(menu, "SwitchEnabledEnemies", () => !robot.activeSelf, () => robot.activeSelf);
		GameObject buttons = C<DebugMenuController>(menu).debugMenu;
		Switch(menu, "ShowDebugMenu", () => buttons.activeSelf, () => !buttons.activeSelf);

		// A save key set just before the wipe, so its absence afterwards shows DeletePlayerPrefs
		// reached PlayerPrefs.
		PlayerPrefs.SetInt("CurrentAdventureState", 3);
		manager.SendMessage("DeletePlayerPrefs");
		Assert.False(PlayerPrefs.HasKey("CurrentAdventureState"));
		Assert.Empty(errors);

		// Moving the player away first means the spawn check after the restart shows the spawn was
		// applied again rather than left over.
		GameUtils.playerTransform.position = new Vector3(1, 0, 9);
		menu.SendMessage("RestartLevel");
		// The restart reloads the scene, so Level's builder runs again and makes a fresh manager;
		// one second lets the load finish.
		Host.Run(1.0f);
		// Unity's bool conversion is false for a destroyed object, so this checks the old manager
		// went away with the reload.
		Assert.False(manager);
		// The singleton accessor has to hand back the newly built manager, not the destroyed one.
		Assert.Same(Object.FindObjectOfType(typeof(DebugManager)), DebugManager.GetInstance());
		Assert.Equal(DebugSpawn, GameUtils.playerTransform.position);
		GameObject.Find("DebugMenu(Clone)").SendMessage("PrintPlayerPosition");
		// The Log label lists the newest entry first: the position printed after the reload comes
		// before the restart's own line, which survived the reload.
		Assert.StartsWith("Player World Position: (5.0, 0.0, 5.0)\nRestarting Level\n", Label("Log").text);
		// debugLog is static, so it keeps every handled message across the reload.
		Assert.DoesNotContain("Exception", DebugManager.debugLog);
	}

	[Fact]
	public void ReleaseBuildRemovesTheManagerAndLeavesTheLevelAsItWas()
	{
		// With the flag off the manager is expected to remove itself, so Level returns null here
		// and the result is ignored.
		Level(false);
		Assert.Null(GameObject.Find("DebugManager"));
		Assert.Null(Object.FindObjectOfType(typeof(DebugMenuController)));
		Assert.Equal(Vector3.zero, GameUtils.playerTransform.position);
		// The camera mask keeps the Triggers bit that the scene builder cleared.
		Assert.Equal(0, Camera.main.cullingMask & 1 << LayerMask.NameToLayer("Triggers"));
		// It never took the log (and, destroyed in its Awake, had no OnDisable to clear ours).
		Debug.LogError("still ours");
		// debugLog keeps the empty value that Level assigned before loading.
		Assert.Equal("", DebugManager.debugLog);
		// Assert.Single returns the sole element, so the errors list holds exactly this one
		// message.
		Assert.Equal("still ours", Assert.Single(errors));
	}

	[Fact]
	public void FpsCountsRealFramesInSlowMotionInColourBands()
	{
		DebugManager manager = Level(true);
		UILabel fps = Label("FramesPerSecond");
		// Ten steps of 1/16 s are 0.625 s, enough to finish one window at 16 fps, a rate shown in
		// red.
		Frames(1 / 16f, 10);
		Assert.Equal("16", fps.text);
		Assert.Equal(Color.red, fps.color);
		// Slow motion starts at its minimum; at half speed the half-second window takes a real second.
		manager.SwitchSlowMotion();
		// One frame lets the toggle take effect before Time.timeScale is read.
		Frames(1 / 32f, 1);
		Assert.Equal(0.1f, Time.timeScale);
		// SlowMotion sits on the manager's GameObject, and its slowMotionScale sets Time.timeScale
		// on the following frames.
		C<SlowMotion>(manager.gameObject).slowMotionScale = 0.5f;
		// A hundred frames of 1/32 s still read 32, because the counter measures real frames
		// rather than scaled game time.
		Frames(1 / 32f, 100);
		Assert.Equal("32", fps.text);
		Assert.Equal(Color.green, fps.color);
		// 500 is out of range; the next frame shows Time.timeScale at 100, so the scale is held to
		// at most 100.
		C<SlowMotion>(manager.gameObject).slowMotionScale = 500;
		Frames(1 / 32f, 1);
		Assert.Equal(100, Time.timeScale);
		Assert.Empty(errors);
	}

	[Fact]
	public void DebugInputShowsTheGenericDialogueAndMutes()
	{
		DebugManager manager = Level(true);
		// BeginCinematic is sent to the manager, which the next check shows switches the game to
		// the cinematic state.
		manager.SendMessage("BeginCinematic");
		Host.Run(0.5f);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, GameManager.GetInstance().currentGameState);
		HUDController hud = HUDController.GetInstance();
		// A press during the cinematic leaves the full empty-box line in the left panel one frame
		// later; the second press closes it, and a second later play resumes.
		hud.OnQuitButtonPressed();
		Host.Step(1 / 30f);
		Assert.Equal("There is nothing inside.", ((UILabel) hud.leftDialogueGo.GetComponentInChildren(typeof(UILabel))).text);
		hud.OnQuitButtonPressed();
		Host.Run(1.0f);
		Assert.Equal(EGameState.eSTATE_PLAYING, GameManager.GetInstance().currentGameState);

		// Mute pauses the AudioListener, zeroes its volume and records the state in manager.mute.
		manager.SendMessage("Mute");
		Assert.True(AudioListener.pause);
		Assert.Equal(0, AudioListener.volume);
		Assert.True(manager.mute);
		Assert.Empty(errors);
	}

	[Fact]
	public void DebugInputWakesAndKillsTheMetronBossAndKillsTheThesauroBoss()
	{
		AIMetronBossController metron = null;
		AIThesauroBossController thesauro = null;
		MetronBoss_LevelScript metronLevel = null;
		// The bosses are built inside the scene builder, before the DebugManager is added, and the
		// captured locals and out parameter carry them back to the test.
		DebugManager manager = Level(true, () => { metron = MetronBoss(out metronLevel); thesauro = ThesauroBoss(); });
		Animator anim = C<Animator>(metron.gameObject);
		// Both the core and the life bar start inactive, so their being active shows this message
		// turned them on.
		manager.SendMessage("MetronBossFullActive");
		Assert.True(metron.blinkingCore.activeSelf && metron.lifeBarController.gameObject.activeSelf);
		Assert.True(anim.GetBool("WakeUp"));
		manager.SendMessage("MetronBossDead");
		// Three and a half seconds let the death sequence reach the last explosion and the death
		// cinematic.
		Host.Run(3.5f);
		Assert.True(anim.GetBool("Dead"));
		Assert.True(metronLevel.metronDeathExplosion5.activeSelf);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, GameManager.GetInstance().currentGameState);

		manager.SendMessage("ThesauroBossDead");
		Host.Run(3.0f);
		Assert.False(thesauro);
		// FindObjectsOfType ignores inactive objects, so the explosion template under the inactive
		// BossPrefabs holder is not among the three counted.
		Assert.Equal(3, Object.FindObjectsOfType(typeof(ParticleEmitter)).Length);
		// The one aftermath dialogue id set in ThesauroBoss is expected to be showing after the
		// death.
		Assert.True(DialogueManager.GetInstance().IsShowingDialogue());
		Assert.Empty(errors);
	}

	// ---- helpers ----

	/// <summary>The start's level with the debug tools added after it (flag as given): the DebugManager with its menu prefab
	/// (under an inactive holder, as an asset), the "GUI", an enemy and the debug spawn point. Runs 1 s.</summary>
	DebugManager Level(bool debugBuild, Action more = null)
	{
		// debugLog is static and outlives each test, so it is reset before every load.
		DebugManager.debugLog = "";
		Host.SetScreenSize(1024, 768);
		// The builder runs on every load of the scene, including the reload from RestartLevel,
		// adding the debug objects after the standard scene each time.
		Host.SceneBuilder = name => {
			Scenes.Build(name);
			Camera.main.cullingMask = ~(1 << LayerMask.NameToLayer("Triggers"));
			Make("GUI");
			Enemy();
			// The menu sits under an inactive "Prefabs" object, so it never wakes, as with a
			// prefab asset, and only the copy made from it runs.
			GameObject menu = Child("DebugMenu", Off(Make("Prefabs")), typeof(DebugMenuController));
			Child("FramesPerSecond", menu, typeof(UILabel));
			Child("Log", menu, typeof(UILabel));
			C<DebugMenuController>(menu).debugMenu = Child("Buttons", menu);
			GameObject spawn = Make("DebugSpawnLocation", typeof(DebugSpawnLocation));
			spawn.transform.position = DebugSpawn;
			// Extra objects from the caller go in before the manager, so they already exist when
			// it is created.
			more?.Invoke();
			DebugManager manager = C<DebugManager>(Make("DebugManager", typeof(DebugManager), typeof(DebugInput)));
			manager.isDebugBuild = debugBuild;
			manager.debugMenu = menu;
			manager.debugSpawnLocation = spawn;
		};
		// Loading the first level invokes the builder; the second of run time lets the new objects
		// wake and start.
		Application.LoadLevel(Scenes.FirstLevel);
		Host.Run(1.0f);
		DebugManager manager = (DebugManager) Object.FindObjectOfType(typeof(DebugManager));
		// In a release build no manager remains, so there is no HandleLog to chain and null is
		// returned.
		if (!manager) return null;
		// The manager took the log callback (the base class's error list): forward to it and keep the list.
		Assert.DoesNotContain("Exception", DebugManager.debugLog);
		// Messages go first to the manager's HandleLog, which fills debugLog and the Log label,
		// and then errors and exceptions are also added to the errors list the tests check.
		Application.RegisterLogCallback((message, stack, type) => {
			manager.HandleLog(message, stack, type);
			if (type == LogType.Error || type == LogType.Exception) errors.Add(message);
		});
		return manager;
	}

	/// <summary>A switch button: once turns it to `on`, twice back to `off` (each checked a frame later).</summary>
	static void Switch(GameObject menu, string message, Func<bool> on, Func<bool> off)
	{
		// Each send is followed by one 1/32 s frame before the check, and the message name labels
		// a failing assert.
		menu.SendMessage(message);
		Frames(1 / 32f, 1);
		Assert.True(on(), message);
		menu.SendMessage(message);
		Frames(1 / 32f, 1);
		Assert.True(off(), message);
	}

	/// <summary>
	/// Steps the host count times with the same delta; for example 20 × 1/32 s is 0.625 s.
	/// </summary>
	static void Frames(float seconds, int count) { for (int i = 0; i < count; i++) Host.Step(seconds); }

	static GameObject Child(string name, GameObject parent, params Type[] types)
	{
		GameObject go = Make(name, types);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Finds an active object by name and returns its UILabel, so it reads the live menu's labels.
	/// </summary>
	static UILabel Label(string name) { return C<UILabel>(GameObject.Find(name)); }

	static T C<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }

	/// <summary>
	/// Deactivates and returns the same object, so a call can be wrapped inline.
	/// </summary>
	static GameObject Off(GameObject go) { go.SetActive(false); return go; }

	/// <summary>A patrol robot far from the player, at its one waypoint.</summary>
	static AIPatrolController Enemy()
	{
		GameObject e = Make("Robot", typeof(CapsuleCollider), typeof(AIPatrolController), typeof(Animator), typeof(EnemyAudioClips));
		e.layer = LayerMask.NameToLayer("Enemies");
		C<AIMotorMecanim>(e).animationType = EAnimationType.eGENERIC;
		AIPatrolController ai = C<AIPatrolController>(e);
		ai.characterType = ECharacterType.eCHARACTER_T_S;
		// One waypoint 30 m out along z keeps the robot far from the player at the origin.
		C<Tracker>(e).waypoints = new[] { new Waypoint { mTransform = Make("Waypoint").transform } };
		C<Tracker>(e).waypoints[0].mTransform.position = new Vector3(0, 0, 30);
		ai.combat.hitParticlesFX = Make("HitFX");
		ai.combat.deathParticlesFX = Make("DeathFX");
		return ai;
	}

	/// <summary>The Metron boss with what its Awake, Update and these two calls touch; its level script stays asleep (the
	/// boss runs its coroutine).</summary>
	static AIMetronBossController MetronBoss(out MetronBoss_LevelScript level)
	{
		GameObject boss = Make("TempusFugit", typeof(Animator), typeof(MetronBossAudioClips), typeof(AudioSource), typeof(AIMetronBossController));
		Child("Body", boss, typeof(SkinnedMeshRenderer));
		AIMetronBossController ai = C<AIMetronBossController>(boss);
		// One AudioSource serves as both the effects and the voice source.
		ai.sfxAudioSource = ai.voiceAudioSource = C<AudioSource>(boss);
		ai.leftArmParticles = ai.leftArmLightingParticles = ai.rightArmParticles = ai.rightArmLightingParticles = C<ParticleSystem>(Make("ArmFx", typeof(ParticleSystem)));
		// All seven hit predictor fields point to the same object.
		ai.hitPredictor1 = ai.hitPredictor2 = ai.hitPredictor3 = ai.hitPredictor4 = ai.hitPredictor5 = ai.hitPredictor6 = ai.hitPredictor7 = Make("Predictors");
		ai.blinkingCore = Off(Make("BlinkingCore"));
		ai.lifeBarController = Bar();
		level = ai.levelScript = C<MetronBoss_LevelScript>(Off(Make("LevelScript", typeof(MetronBoss_LevelScript))));
		level.tempusFugitIsDeadCinematic = C<Cinematic>(Make("DeathCinematic", typeof(Cinematic)));
		// No start messages and no waiting for the player to stop, so the death cinematic can
		// begin at once.
		level.tempusFugitIsDeadCinematic.startCinematicMessages = new CustomTarget[0];
		level.tempusFugitIsDeadCinematic.waitToPlayUntilPlayerStoped = false;
		level.metronDeathExplosion1 = level.metronDeathExplosion2 = level.metronDeathExplosion3 = level.metronDeathExplosion4 = Make("Explosions");
		// Only the fifth explosion starts inactive, so its turning active shows that the death
		// sequence reached its end.
		level.metronDeathExplosion5 = Off(Make("LastExplosion"));
		return ai;
	}

	/// <summary>The Thesauro boss and its level script with what they touch up to the boss's end.</summary>
	static AIThesauroBossController ThesauroBoss()
	{
		GameObject boss = Make("Thesauro", typeof(Animator), typeof(AIThesauroBossController));
		AIThesauroBossController ai = C<AIThesauroBossController>(boss);
		ai.audioClips = new ThesauroBossAudioClips();
		ai.movementAudioSource = ai.sfxAudioSource = ai.voiceAudioSource = C<AudioSource>(Child("Audio", boss, typeof(AudioSource)));
		ai.lifeBarController = Bar();
		// The explosion is a child of an inactive holder, so it only runs where a copy of it is
		// made.
		ai.weaponDestroyExplosion = ai.deathExplosion = Child("Explosion", Off(Make("BossPrefabs")), typeof(ParticleEmitter));
		GameObject go = Make("ThesauroLevel", typeof(ParticleSystem), typeof(AudioSource), typeof(MusicSource), typeof(ThesauroBoss_LevelScript));
		ThesauroBoss_LevelScript level = ai.levelScript = C<ThesauroBoss_LevelScript>(go);
		level.portalParticles = level.portalParticlesFlare = C<ParticleSystem>(go);
		level.levelMusic = level.combatMusic = level.aftermathMusic = C<MusicSource>(go);
		level.aftermathDialogues = new[] { "Armjob_D01" };
		return ai;
	}

	static BossLifeBarController Bar()
	{
		// The bar starts inactive, so a boss can be seen to show it.
		BossLifeBarController controller = C<BossLifeBarController>(Off(Make("BossBar", typeof(UISlicedSprite), typeof(BossLifeBarController))));
		controller.background = controller.foreground = Make("BarSprites");
		return controller;
	}
}
