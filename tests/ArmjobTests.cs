/*
 * Each test loads the ArmjobDungeon level, builds one room's objects by hand, wires their fields
 * as an inspector would, then drives the game with `Host.Run` (time) and `SendMessage` (the events
 * that triggers, animations and other scripts would send). The asserts check game state, AI state,
 * gate flags, dialogue and transforms at chosen moments. The static helpers at the bottom are
 * shared with other test classes. `Level` must run before anything else is created, so every
 * object is made in the loaded scene. `errors` is checked last in each test, so any error logged
 * along the way fails it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The Armjob planet's level scripts (job 31) in the ArmjobDungeon level, each room's objects added as its inspector held them.</summary>
public class ArmjobTests : EngineTest
{
	[Fact]
	public void Room1EntryCinematicRunsTheDoctorsTalkBetweenTheGates()
	{
		Level();
		// DD gets two waypoints, so it has a route to walk; the guards get one each and stay in
		// place.
		GameObject dd = Enemy("DD", new Vector3(-3, 0, 6), new Vector3(-3, 0, 10)), e1 = Enemy("E1", new Vector3(3, 0, 6)), e2 = Enemy("E2", new Vector3(3, 0, 9));
		Armjob_Room1EntryCinematic c = Add<Armjob_Room1EntryCinematic>("Room1");
		c.gateController1 = Gate("Gate1", true); c.gateController2 = Gate("Gate2", false);
		c.doctorDietrich = dd; c.enemy1 = e1; c.enemy2 = e2; c.doctorDietrichTalkingAnimation = "Talk";
		c.doctorDietrichdialogueIds = new[] { "Armjob_D02", "Armjob_D01" };
		// The 0.2 s lets the scripts start; the assert shows the cinematic has already put E1 in
		// forced idle before it is triggered.
		Host.Run(0.2f);
		Assert.Equal(EAIState.eSTATE_FORCED_IDLE, AI(e1).currentState);

		c.SendMessage("OnTriggerCinematic");
		// After 0.3 s the cinematic owns the game: gate 1 is closed behind the player and DD has
		// left forced idle to walk.
		Host.Run(0.3f);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, State());
		Assert.False(c.gateController1.isOpened);
		Assert.NotEqual(EAIState.eSTATE_FORCED_IDLE, AI(dd).currentState);
		// DD's bus stops: the door, then his turn, which starts his talk.
		c.SendMessage("OnOpenDoor2");
		// The door message opens gate 2 before the turn message starts the talk, matching the
		// order the asserts below check.
		c.SendMessage("OnTurnLeft180Completed");
		Assert.True(c.gateController2.isOpened);
		Assert.Equal(EAIState.eSTATE_PLAY_CINEMATIC_ACTION, AI(dd).currentState);
		Assert.True(dd.GetComponent<Animator>().GetBool("Talk"));
		// `Talk` taps through both dialogue ids; only then are DD and E1 sent their turn-back
		// action, which releases E1.
		Talk();
		Act(dd, "TurnRight180");
		Act(e1, "TurnRight180");
		Assert.NotEqual(EAIState.eSTATE_FORCED_IDLE, AI(e1).currentState);
		// Timing window: gate 2 is still open 2.8 s after the turns and closed by 3.4 s; DD is
		// still active then and gone by 5.0 s.
		Host.Run(2.8f);
		Assert.True(c.gateController2.isOpened);
		Host.Run(0.6f);
		Assert.False(c.gateController2.isOpened);
		Assert.True(dd.activeSelf);
		Host.Run(1.6f);
		Assert.False(dd.activeSelf);
		// Ending the cinematic must hand the camera back to third person.
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		Assert.Empty(errors);
	}

	[Fact]
	public void Room3SpikesOpenOnlyWhenEnemiesToKillAreDead()
	{
		Level();
		// The spikes start opened, so the false assert after the presentation shows that cinematic
		// closed them.
		AnimatedGateController spikes = Gate("Spikes", true);
		Armjob_Room3GatingPresentationCinematic presentation = Add<Armjob_Room3GatingPresentationCinematic>("Presentation");
		presentation.gatingSpikes = spikes;
		Armjob_Room3GatingSolvedCinematic solved = Add<Armjob_Room3GatingSolvedCinematic>("Solved");
		// `enemiesToKill` equals the two enemies below, so the second death is the one that solves
		// the room.
		solved.gatingSpikes = spikes; solved.enemiesToKill = 2;
		GameObject[] enemies = { Enemy("T-S 1", new Vector3(2, 0, 5)), Enemy("T-S 2", new Vector3(-2, 0, 5)) };
		// Each death is routed to the solved cinematic's `OnEnemyKilled`, which counts toward
		// `enemiesToKill`.
		foreach (GameObject e in enemies) AI(e).combat.messagesOnDeath = new[] { new CustomTarget(solved.gameObject, "OnEnemyKilled") };
		Host.Run(0.2f);
		presentation.SendMessage("OnTriggerCinematic");
		Host.Run(0.5f);
		Assert.False(spikes.isOpened);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, State());
		// 0.5 + 2.5 = 3 s after the trigger, the presentation has ended and play is back.
		Host.Run(2.5f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());

		Kill(enemies[0]);
		// A destroyed Unity object converts to false, so this checks the dead enemy was removed.
		Assert.False(enemies[0]);
		Assert.False(spikes.isOpened);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Kill(enemies[1]);
		// Count reaches 2: the spikes open at once and the solved cinematic starts, ending within
		// 3 s.
		Assert.True(spikes.isOpened);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, State());
		Host.Run(3f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Assert.Empty(errors);
	}

	[Fact]
	public void Room4And4BPuzzlesLinkTheRaisedPlatformsAndOpenTheGates()
	{
		Level();
		Armjob_Room4Puzzle room4 = Add<Armjob_Room4Puzzle>("Room4");
		room4.dialogueTrigger1 = new GameObject("DialogueTrigger1"); room4.dialogueTrigger2 = new GameObject("DialogueTrigger2");
		// Starts inactive so the assert below proves `OnDialogue1Shown` is what turns it on.
		room4.dialogueTrigger2.SetActive(false);
		Armjob_Room4PuzzleSolvedCinematic solved4 = Add<Armjob_Room4PuzzleSolvedCinematic>("Solved4");
		solved4.puasControllers = new[] { Gate("Pua1", false), Gate("Pua2", false) };
		Host.Run(0.2f);
		room4.SendMessage("OnDialogue1Shown");
		Assert.True(room4.dialogueTrigger2.activeSelf);
		solved4.SendMessage("OnTriggerCinematic");
		Host.Run(0.3f);
		Assert.True(solved4.puasControllers[0].isOpened && solved4.puasControllers[1].isOpened);

		// 4B: the floating blocks tell the puzzle when they are up or going down.
		Armjob_Room4BPuzzle puzzle = Add<Armjob_Room4BPuzzle>("Room4B");
		// Every public field declared on the 4B puzzle gets a fresh object carrying a component of
		// the field's type; this only works while each such field is a component type.
		foreach (FieldInfo f in typeof(Armjob_Room4BPuzzle).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			f.SetValue(puzzle, new GameObject(f.Name).AddComponent(f.FieldType));
		FloatingBlock[] blocks = new FloatingBlock[4];
		for (int i = 0; i < 4; i++) {
			blocks[i] = Add<FloatingBlock>("Block" + (i + 1));
			// Moves take 0.5 s each way, so each 0.7 s run lets a move finish and its messages
			// fire.
			blocks[i].durationToDestination = blocks[i].durationToOrigin = 0.5f;
			blocks[i].onPlatformInPlaceMessages = new[] { new CustomTarget(puzzle.gameObject, "OnPlatform" + (i + 1) + "InPlace") };
			blocks[i].onPlatformGoingDownMessages = new[] { new CustomTarget(puzzle.gameObject, "OnPlatform" + (i + 1) + "GoingDown") };
		}
		blocks[0].SendMessage("OnMoveToDestination");
		blocks[3].SendMessage("OnMoveToDestination");
		Host.Run(0.7f);
		// Block 1 has reached its raised height of 3 (to three decimals).
		Assert.Equal(3.0f, blocks[0].transform.position.y, 3);
		// With blocks 1 and 4 up, the links P0→P1 and P5→P4 are set while P1→P2 and P4→P3 stay
		// empty until a neighbour rises.
		Assert.Same(puzzle.matchTargetFromP0ToP1, puzzle.jumpSpotFromP0ToP1.jumpMatchTarget);
		Assert.Same(puzzle.matchTargetFromP5ToP4, puzzle.jumpSpotFromP5ToP4.jumpMatchTarget);
		Assert.Null(puzzle.jumpSpotFromP1ToP2.jumpMatchTarget);
		Assert.Null(puzzle.jumpSpotFromP4ToP3.jumpMatchTarget);
		blocks[1].SendMessage("OnMoveToDestination");
		Host.Run(0.7f);
		// Raising block 2 links P2→P1, but P2→P3 stays empty because block 3 is still down.
		Assert.Same(puzzle.matchTargetFromP2ToP1, puzzle.jumpSpotFromP2ToP1.jumpMatchTarget);
		Assert.Null(puzzle.jumpSpotFromP2ToP3.jumpMatchTarget);
		blocks[0].SendMessage("OnMoveToOrigin");
		// No time runs here: the going-down message must clear block 1's links immediately.
		Assert.Null(puzzle.jumpSpotFromP0ToP1.jumpMatchTarget);
		Assert.Null(puzzle.jumpSpotFromP1ToP2.jumpMatchTarget);

		Armjob_Room4BPuzzleSolvedCinematic solved = Add<Armjob_Room4BPuzzleSolvedCinematic>("Solved4B");
		solved.spikesGate = Gate("Spikes4B", false); solved.gateDialogueTrigger = new GameObject("GateDialogue");
		solved.spikesDialogueTrigger = new GameObject("SpikesDialogue"); solved.dialoguesAfterCinematic = new[] { "Armjob_D01" };
		// 0.1 s lets the solved cinematic start before it is triggered.
		Host.Run(0.1f);
		solved.SendMessage("OnTriggerCinematic");
		Host.Run(0.3f);
		Assert.True(solved.spikesGate.isOpened);
		Assert.False(solved.gateDialogueTrigger.activeSelf || solved.spikesDialogueTrigger.activeSelf);
		// The cinematic opens the spikes, hides both dialogue triggers and shows
		// `dialoguesAfterCinematic`; play resumes once `Talk` has closed it.
		Assert.True(DialogueManager.GetInstance().IsShowingDialogue());
		Talk();
		Host.Run(0.1f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Assert.Empty(errors);
	}

	[Fact]
	public void Room5BossFightFromMeetingTheDoctorToThePortal()
	{
		Level();
		GameObject txl = Enemy("T-XL", new Vector3(1.5f, 0, 2.5f)), dd = Enemy("DD", new Vector3(-3, 0, 6), new Vector3(-3, 0, 10));
		// `Make` builds the bar with a sprite; the two child sprites are set as background and
		// foreground.
		BossLifeBarController bar = Make("BossBar", typeof(UISlicedSprite), typeof(BossLifeBarController)).GetComponent<BossLifeBarController>();
		bar.background = Make("Background", typeof(UISprite)); bar.foreground = Make("Foreground", typeof(UISprite));
		// Hidden until the fight: the assert after the meeting checks it was shown with a full
		// scale of 1.
		bar.gameObject.SetActive(false);
		txl.AddComponent<ArmjobBossLifeController>().lifeBarController = bar;
		Armjob_Room5MeetingTheDoctor meeting = Add<Armjob_Room5MeetingTheDoctor>("Meeting");
		meeting.TXLEnemy = txl; meeting.DDEnemy = dd; meeting.portal = Particles("Portal");
		meeting.portalParticles = Particles("PortalParticles"); meeting.portalParticlesFlare = Particles("PortalFlare");
		meeting.levelMusic = Music("LevelMusic", true); meeting.combatMusic = Music("CombatMusic", false);
		meeting.DDEnemyTalkAnimation = "Talk"; meeting.dialogues1 = new[] { "Armjob_D02" };
		meeting.dialogues2 = new[] { "Armjob_D01" };
		meeting.cameraTravelling2 = Add<CameraTravelling>("DDWalkTravelling");
		Armjob_Room5AfterFinalBossCinematic after = Add<Armjob_Room5AfterFinalBossCinematic>("AfterBattle");
		// The shaker is added on the same object as the after-battle cinematic, with its fields
		// filled the same way.
		Script<ScriptedCameraShaker>(after.gameObject);
		after.portalTrigger = Make("PortalTrigger", typeof(BoxCollider)).GetComponent<BoxCollider>();
		after.portalTrigger.enabled = false; after.portal = meeting.portal;
		after.earthquakeParticles = new GameObject("Earthquake");
		after.earthquakeParticles.SetActive(false);
		after.shakeAudioSource = after.gameObject.AddComponent<AudioSource>();
		// Two markers, far at (6, 0, -6) and near at (0, 0, 1); the cinematic is expected to pick
		// the nearest.
		after.targetPositions = new[] { At("FarMarker", 6, 0, -6), At("NearMarker", 0, 0, 1) };
		after.dialogues = new[] { "Armjob_D01" };
		Armjob_Room5Puzzle puzzle = Add<Armjob_Room5Puzzle>("Room5");
		puzzle.cinematicOnCombatEnded = after; puzzle.playerSpawnPoint = At("Room6Spawn", 10, 0, 10);
		AI(txl).combat.messagesOnDeath = new[] { new CustomTarget(puzzle.gameObject, "OnCombatEnded") };
		Host.Run(0.2f);
		Assert.Equal(EAIState.eSTATE_FORCED_IDLE, AI(txl).currentState);

		meeting.SendMessage("OnTriggerCinematic");
		Host.Run(0.1f);
		Assert.True(dd.GetComponent<Animator>().GetBool("Talk"));
		Talk();
		Host.Run(0.1f);
		Assert.Equal(EAIState.eSTATE_FOLLOW_WPT, AI(dd).currentState);
		// Reaching the hologram hides DD, swaps the portal effects and makes the combat music the
		// main theme.
		meeting.SendMessage("OnDDReachedHologram");
		Assert.False(dd.activeSelf);
		Assert.True(meeting.portalParticles.isPlaying && !meeting.portal.isPlaying);
		Assert.True(meeting.combatMusic.isMainTheme && !meeting.levelMusic.isMainTheme);
		Host.Run(0.1f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Assert.True(AI(txl).combat.hasDetectedTarget);
		Assert.True(bar.gameObject.activeSelf);
		Assert.Equal(1.0f, bar.transform.localScale.x);
		// 1.1 s later the portal particles have stopped.
		Host.Run(1.1f);
		Assert.False(meeting.portalParticles.isPlaying);
		txl.SendMessage("OnHit", 5);
		Host.Run(0.5f);
		// One hit of 5 must shrink the bar to between 0.7 and 0.8 of its width within 0.5 s.
		Assert.InRange(bar.transform.localScale.x, 0.7f, 0.8f);

		Kill(txl);
		// `Kill` already ran 1.2 s; 1.6 s more is still play, and by another 0.6 s the
		// after-battle cinematic has started with the portal.
		Host.Run(1.6f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Host.Run(0.6f);
		Assert.True(after.portal.isPlaying);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, State());
		// The player is within reach of the nearest marker: it stops there, the shake and the dialogue follow.
		Host.Run(2.2f);
		Assert.True(DialogueManager.GetInstance().IsShowingDialogue());
		Talk();
		Host.Run(0.2f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Assert.True(after.portalTrigger.enabled && after.earthquakeParticles.activeSelf);
		puzzle.SendMessage("OnPlayerEntersPortal");
		// Entering the portal moves the player to the spawn point at once, with no time run.
		Assert.Equal(new Vector3(10, 0, 10), GameUtils.playerTransform.position);
		Assert.Empty(errors);
	}

	[Fact]
	public void Part2DoctorLeavesOnHisShipAndHazelsEscapeEndsTheLevel()
	{
		Level();
		Animation arms = new GameObject("ArmjobArms").AddComponent<Animation>();
		// The shaker goes onto a new object first, then the level script is added to that same
		// object.
		ArmjobPlanetPt2_LevelScript level = Script<ArmjobPlanetPt2_LevelScript>(Script<ScriptedCameraShaker>(new GameObject("LevelScript")).gameObject);
		level.armjobArmAnimation = arms; level.startCameraTransform = At("StartCamera", 0, 20, -20);
		GameObject e1 = Enemy("E1", new Vector3(3, 0, 6), new Vector3(3, 0, 9)), e2 = Enemy("E2", new Vector3(-3, 0, 6), new Vector3(-3, 0, 9));
		GameObject ship = At("Ship", 0, 0, 20).gameObject;
		ArmjobPlanetPart2_DoctorDietrichLeavingCinematic leaving = Add<ArmjobPlanetPart2_DoctorDietrichLeavingCinematic>("DDLeaving");
		leaving.shipEvil = ship; leaving.shipAnimation = ship.AddComponent<Animation>(); leaving.armjobArmsAnimation = arms;
		leaving.shipAudioSource = leaving.shipMotorsAudioSource = ship.AddComponent<AudioSource>();
		// Two paths chain: lift-off from (0, 0, 20) to (0, 10, 20), then the hit path from there
		// up and away.
		leaving.ShipEvilElevationPath = Path("Elevation", ship, new Vector3(0, 0, 20), new Vector3(0, 10, 20));
		leaving.ShipEvilHitPath = Path("Hit", ship, new Vector3(0, 10, 20), new Vector3(0, 30, 40));
		leaving.OnEvilPathLeavingCT = Travelling("ShipLeaving", new Vector3(0, 5, 0));
		leaving.enemy1 = e1; leaving.enemy2 = e2; leaving.enemySurpriseAnimation = "Surprise";
		leaving.playerDestination = At("Destination", 0, 0, 0.5f); leaving.dialogues = new[] { "Armjob_D02" };
		leaving.dialogues2 = new[] { "Armjob_D01" };
		// One short step is enough: the arms' idle punch must already be playing.
		Host.Step(0.01f);
		Assert.True(arms.IsPlaying("idlePunch01"));
		Host.Run(0.2f);

		leaving.SendMessage("OnTriggerCinematic");
		Host.Run(0.2f);
		Talk();
		Host.Run(1.2f);
		Assert.True(leaving.shipAnimation.IsPlaying("close"));
		Host.Run(1.0f);
		// About 2.4 s after the trigger the ship has risen above 2 on the lift-off path.
		Assert.True(ship.transform.position.y > 2);
		// Hit by the punch 1.9 s after the lift-off ends: the ship spins away, shrinking 0.1 a second.
		Host.Run(3.0f);
		Assert.True(e1.GetComponent<Animator>().GetBool("Surprise"));
		float scale = ship.transform.localScale.x;
		Assert.InRange(scale, 0.5f, 1.0f);
		Host.Run(2.0f);
		// Shrinking 0.1 a second for 2 s gives a drop of 0.2, checked within 0.02 either side.
		Assert.InRange(ship.transform.localScale.x, scale - 0.22f, scale - 0.18f);
		Host.Run(7.0f);
		Assert.True(DialogueManager.GetInstance().IsShowingDialogue());
		Talk();
		Host.Run(0.2f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		// Once the last dialogue ends, play resumes and E1 is released from forced idle.
		Assert.NotEqual(EAIState.eSTATE_FORCED_IDLE, AI(e1).currentState);

		ArmjobPlanetPart2_HazelEscape escape = Add<ArmjobPlanetPart2_HazelEscape>("HazelEscape");
		escape.enemy1 = e1; escape.enemy2 = e2; escape.nextLevelName = "MainMenu";
		escape.playerDestination = At("Exit", 0, 0, 10);
		// A 2 s travelling, unlike the 1 s default.
		escape.cameraTravelling = Travelling("EscapeTravelling", new Vector3(0, 6, -6), 2);
		Host.Run(0.2f);
		escape.SendMessage("OnTriggerCinematic");
		// E2 is held in forced idle at 1.3 s after the trigger and released by 1.7 s.
		Host.Run(1.3f);
		Assert.Equal(EAIState.eSTATE_FORCED_IDLE, AI(e2).currentState);
		Host.Run(0.4f);
		Assert.NotEqual(EAIState.eSTATE_FORCED_IDLE, AI(e2).currentState);
		Host.Run(2.0f);
		// The escape loads the loading screen with MainMenu queued as the next level.
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Assert.Equal("MainMenu", GameManager.GetInstance().levelToLoad);
		Assert.Empty(errors);
	}

	// ---- helpers (LuhPlanetTests uses them too) ----

	internal static void Level()
	{
		// The builder is set before the load, so the load builds the scene through `Scenes.Build`.
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.1f);
	}

	internal static EGameState State() { return GameManager.GetInstance().currentGameState; }

	internal static T Add<T>(string name) where T : Component { return Script<T>(new GameObject(name)); }

	/// <summary>Adds the script with its serialized fields as the inspector leaves them: empty arrays, plain objects.</summary>
	internal static T Script<T>(GameObject go) where T : Component
	{
		T script = go.AddComponent<T>();
		// Inherited public fields are filled too. Value-type fields are never null and are
		// skipped.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.GetValue(script) == null && !f.IsDefined(typeof(NonSerializedAttribute))) {
				// Null arrays become empty ones; null serializable plain classes with a
				// parameterless constructor get a new instance; strings and Unity object
				// references stay null.
				if (f.FieldType.IsArray) f.SetValue(script, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsDefined(typeof(SerializableAttribute)) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(script, Activator.CreateInstance(f.FieldType));
			}
		return script;
	}

	internal static Transform At(string name, float x, float y, float z)
	{
		Transform t = new GameObject(name).transform;
		t.position = new Vector3(x, y, z);
		return t;
	}

	internal static AnimatedGateController Gate(string name, bool opened)
	{
		// The gate needs an Animation to play its open and close clips.
		GameObject go = Make(name, typeof(Animation));
		AnimatedGateController gate = go.AddComponent<AnimatedGateController>();
		// `isOpened` is preset so a test can start a gate either open or closed.
		gate.animationOn = "open"; gate.animationOff = "close"; gate.isOpened = opened;
		return gate;
	}

	internal static ParticleSystem Particles(string name) { return new GameObject(name).AddComponent<ParticleSystem>(); }

	static MusicSource Music(string name, bool main)
	{
		MusicSource music = Make(name, typeof(AudioSource)).AddComponent<MusicSource>();
		music.isMainTheme = main;
		return music;
	}

	internal static ToTransformCameraTravelling Travelling(string name, Vector3 shot, float time = 1)
	{
		ToTransformCameraTravelling travelling = Add<ToTransformCameraTravelling>(name);
		// The camera's end shot is a separate marker named after the travelling.
		travelling.travellingTime = time; travelling.finalTransform = At(name + "Shot", shot.x, shot.y, shot.z);
		return travelling;
	}

	static iTweenPathController Path(string name, GameObject target, params Vector3[] nodes)
	{
		GameObject go = new GameObject(name);
		iTweenPathController controller = Script<iTweenPathController>(go);
		// The controller's object must already carry an `iTweenPath` here; its name matches the
		// object name so `GetPath` can find it by name.
		go.GetComponent<iTweenPath>().pathName = name;
		go.GetComponent<iTweenPath>().nodes = new List<Vector3>(nodes);
		// Each path takes 3 s and moves `target`.
		controller.duration = 3; controller.targetToMove = target;
		return controller;
	}

	/// <summary>A patrolling enemy (T-S) spawned at the first waypoint, looping over them.</summary>
	internal static GameObject Enemy(string name, params Vector3[] waypoints)
	{
		GameObject e = new GameObject(name);
		e.SetActive(false);
		e.tag = "Enemy"; e.layer = LayerMask.NameToLayer("Enemies");
		AIPatrolController ai = e.AddComponent<AIPatrolController>();
		e.AddComponent<Animator>();
		e.AddComponent<EnemyAudioClips>();
		e.GetComponent<AIMotorMecanim>().animationType = EAnimationType.eGENERIC;
		ai.characterType = ECharacterType.eCHARACTER_T_S;
		Tracker tracker = e.GetComponent<Tracker>();
		tracker.cycleType = EPathCycle.ePATH_CYCLE_LOOP;
		// Each waypoint gets its own marker transform at its position.
		tracker.waypoints = Array.ConvertAll(waypoints, p => new Waypoint { mTransform = At(name + "Waypoint", p.x, p.y, p.z) });
		ai.combat.hitParticlesFX = new GameObject("HitFX"); ai.combat.deathParticlesFX = new GameObject("DeathFX");
		e.SetActive(true);
		return e;
	}

	internal static AIPatrolController AI(GameObject enemy) { return enemy.GetComponent<AIPatrolController>(); }

	/// <summary>The animator controller's part in a scripted action: its state plays, then blends back to idle.</summary>
	internal static void Act(GameObject character, string action)
	{
		Animator animator = character.GetComponent<Animator>();
		// The script must have requested the action through the animator bool before the test
		// plays its state.
		Assert.True(animator.GetBool(action));
		animator.Play("Base Layer." + action);
		Host.Run(0.2f);
		// 0.2 s in the action state, then a 0.1 s blend to idle and another 0.2 s, so the script
		// sees the action end.
		animator.CrossFade("Base Layer.Idle", 0.1f);
		Host.Run(0.2f);
	}

	/// <summary>A mortal hit, then the dying animation to its end.</summary>
	internal static void Kill(GameObject enemy)
	{
		// The last hit is reset first, then a hit of 1000 must kill; the dying state is forced and
		// 1.2 s run so its end is reached.
		AI(enemy).ResetLastHit();
		enemy.SendMessage("OnHit", 1000);
		enemy.GetComponent<Animator>().Play("Base Layer.Dying");
		Host.Run(1.2f);
	}

	/// <summary>Taps through the dialogues showing until the dialogue manager is idle again.</summary>
	internal static void Talk()
	{
		HUDController hud = HUDController.GetInstance();
		// At most 100 taps of 0.2 s each, so up to 20 s; if a dialogue is still showing after
		// that, the assert fails.
		for (int i = 0; i < 100 && DialogueManager.GetInstance().IsShowingDialogue(); i++) {
			Host.Run(0.2f);
			hud.SendMessage("OnBackgroundPressed");
		}
		Assert.False(DialogueManager.GetInstance().IsShowingDialogue());
	}
}
