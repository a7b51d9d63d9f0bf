/*
 * Builds Metron's planet, dungeon rooms and boss out of bare GameObjects inside the ArmjobDungeon
 * level, and plays them in simulated time. Level returns an inactive room root; objects are made
 * under it with Obj, On and Add, their fields wired, and the root activated last, so in Unity the
 * components' Awake and OnEnable run only once everything is set. Cine, Switch, Gate, Laser, Enemy
 * and Bar build common pieces with defaults, and Say writes test dialogues into the
 * DialogueManager. StepTo, Use, Explode and Talk act for the player, and the boss test also jumps
 * the animator to named states by hand between checks.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The Metron planet, its dungeon rooms and its boss, built into the start's level (the helpers serve ThesauroTests too).</summary>
public class MetronTests : EngineTest
{
	/// <summary>
	/// Two dialogue ids used wherever a script needs some dialogue; Planet passes them to Say.
	/// </summary>
	internal static readonly string[] Lines = { "Armjob_D01", "Armjob_D02" };

	/// <summary>The start's level in that adventure state, and an inactive room root to activate once its objects are set.</summary>
	internal static Transform Level(EAdventureState state = EAdventureState.eNULL)
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.2f);
		// The default, eNULL, leaves the adventure state as the level loaded it.
		if (state != EAdventureState.eNULL) LevelManager.GetInstance().currentAdventureState = state;
		// The root has no parent and starts inactive, so whatever is built under it stays asleep
		// until the test activates it.
		return Obj("Room", null).transform;
	}

	internal static GameObject Obj(string name, Transform parent, params Type[] types)
	{
		GameObject go = new GameObject(name);
		// Deactivated before anything is added, so the components added below are awoken only once
		// this object and all its parents are active.
		go.SetActive(false);
		// A null or destroyed parent leaves the object at the scene root; a child is placed at its
		// parent's origin.
		if (parent) { go.transform.parent = parent; go.transform.localPosition = Vector3.zero; }
		foreach (Type t in types) go.AddComponent(t);
		return go;
	}

	internal static GameObject On(string name, Transform parent, params Type[] types) { GameObject go = Obj(name, parent, types); go.SetActive(true); return go; }
	internal static T C<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }
	/// <summary>
	/// The object is named after T, and the extra types are added before T itself. For example,
	/// Add&lt;MusicSource&gt;(r, typeof(AudioSource)) adds AudioSource, then MusicSource.
	/// </summary>
	internal static T Add<T>(Transform parent, params Type[] more) where T : Component { return C<T>(On(typeof(T).Name, parent, more.Append(typeof(T)).ToArray())); }
	internal static EGameState Game { get { return GameManager.GetInstance().currentGameState; } }
	internal static bool Showing { get { return DialogueManager.GetInstance().IsShowingDialogue(); } }

	/// <summary>A cinematic without start/end messages, playing its animation a moment after it starts (as after a travelling).</summary>
	internal static T Cine<T>(Transform parent) where T : Cinematic
	{
		T c = Add<T>(parent);
		// Both message lists share one empty array, so a cinematic notifies nothing unless its
		// list is set again after this, as the boss test does for the defeated cinematic.
		c.startCinematicMessages = c.endCinematicMessages = new CustomTarget[0];
		c.waitToPlayUntilPlayerStoped = false;
		// Only SimpleCinematic types get the 0.1 s delay; other cinematics keep their own timing.
		if (c is SimpleCinematic simple) simple.timeBeforeAnimation = 0.1f;
		return c;
	}

	/// <summary>Reads the dialogues shown to their end with the HUD's quit button; returns the presses.</summary>
	internal static int Talk()
	{
		int n = 0;
		// Runs at most 20 rounds of 1 s with two quit presses each, stopping as soon as no
		// dialogue shows, then 0.5 s more. Two rounds thus take 2.5 s of simulated time. A
		// dialogue still up after 20 rounds simply ends the loop.
		for (; n < 20 && Showing; n++) {
			Host.Run(1);
			HUDController.GetInstance().OnQuitButtonPressed();
			HUDController.GetInstance().OnQuitButtonPressed();
		}
		Host.Run(0.5f);
		return n;
	}

	/// <summary>A one-line dialogue of the level's dialogue file (not in Resources), by its id.</summary>
	internal static string[] Say(string id)
	{
		// Reads DialogueManager's private dialogues table by reflection. The key is the Animator
		// hash of the id, and any entry already under that hash is replaced.
		Hashtable table = (Hashtable) typeof(DialogueManager).GetField("dialogues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DialogueManager.GetInstance());
		// The text is the id itself, so a test knows what will be shown; the returned array fits
		// the scripts' dialogue fields.
		table[Animator.StringToHash(id)] = new Dialogue { id = Animator.StringToHash(id), actor = "Luh", name = "Luh", attitude = "", align = "right", text = id };
		return new[] { id };
	}

	/// <summary>An inactive robot template with a patrol point.</summary>
	internal static GameObject Enemy(Transform parent)
	{
		// Left inactive so that whoever spawns the robot, such as Room 6's entry cinematic,
		// decides when it wakes.
		GameObject e = Obj("Robot", parent, typeof(CapsuleCollider), typeof(AIPatrolController), typeof(Animator), typeof(EnemyAudioClips));
		e.tag = "Enemy";
		e.layer = LayerMask.NameToLayer("Enemies");
		// The generic animation type and a single waypoint at the parent's transform are set
		// before any Awake can run.
		e.GetComponent<AIMotorMecanim>().animationType = EAnimationType.eGENERIC;
		AIPatrolController ai = C<AIPatrolController>(e);
		ai.characterType = ECharacterType.eCHARACTER_T_S;
		e.GetComponent<Tracker>().waypoints = new[] { new Waypoint { mTransform = parent } };
		// One FX object serves as both the hit and the death particles.
		ai.combat.hitParticlesFX = ai.combat.deathParticlesFX = new GameObject("FX");
		return e;
	}

	internal static LaserGateController Laser(Transform parent, bool on)
	{
		LaserGateController laser = C<LaserGateController>(Obj("Laser", parent, typeof(LaserGateController)));
		// isOn and an empty barrier list are set while the object is inactive, so the gate's
		// start-up sees them once its hierarchy is active.
		laser.isOn = on;
		laser.barriers = new GameObject[0];
		laser.gameObject.SetActive(true);
		return laser;
	}

	internal static AnimatedGateController Gate(Transform parent, bool opened = false)
	{
		AnimatedGateController gate = C<AnimatedGateController>(Obj("Gate", parent, typeof(Animation), typeof(AnimatedGateController)));
		gate.animationOn = "open";
		gate.animationOff = "close";
		// The gate's starting state is set before activation, so it wakes already open or closed.
		gate.isOpened = opened;
		gate.gameObject.SetActive(true);
		return gate;
	}

	/// <summary>A switch sending the message when turned on (and off too, unlocked, if toggling).</summary>
	internal static GameObject Switch(Transform parent, float x, Component target, string message, bool toggling = false)
	{
		AnimatedSwitchController s = Add<AnimatedSwitchController>(parent, typeof(BoxCollider), typeof(Animation));
		// Every switch stands at z = 3, at the given x.
		s.transform.position = new Vector3(x, 0, 3);
		s.messagesOnInteractionBegin = new CustomTarget[0];
		s.messagesOnTurnedOn = new[] { new CustomTarget(target.gameObject, message) };
		// A toggling switch shares one array for on and off, so both turns send the message and
		// the switch stays usable. Otherwise turning off sends nothing, and the switch locks after
		// its first use.
		s.messagesOnTurnedOff = toggling ? s.messagesOnTurnedOn : new CustomTarget[0];
		s.lockOnUsed = !toggling;
		return s.gameObject;
	}

	/// <summary>The player is put at the object (the motor's walk is the player's job).</summary>
	internal static void StepTo(GameObject go, float back = 0)
	{
		// back moves the player that many metres toward -z from the object; 0.3 s then lets
		// triggers react.
		GameUtils.player.transform.position = go.transform.position + Vector3.back * back;
		Host.Run(0.3f);
	}

	/// <summary>The player taps an interactive object beside it (InputManager's message) and uses it.</summary>
	internal static void Use(GameObject go)
	{
		StepTo(go, 1);
		// Sent as InputManager would after a tap, with the player 1 m in front of the object; 1.5
		// s then covers the use.
		GameUtils.player.SendMessage("OnSelectedInteractiveObject", go);
		Host.Run(1.5f);
	}

	/// <summary>An explosive blowing up at the point (its fuse tween's end).</summary>
	internal static void Explode(Vector3 at)
	{
		GameObject bomb = Obj("Explosive", null, typeof(SphereCollider), typeof(AudioSource), typeof(ExplosiveController));
		bomb.transform.position = at;
		On("Mesh", bomb.transform, typeof(MeshRenderer), typeof(Light));
		C<ExplosiveController>(bomb).explosionParticles = new GameObject("Blast");
		// Activated only after the mesh child and the particles are set. One 1/30 s step runs its
		// start-up before Explode is sent, and one more step follows before the caller checks.
		bomb.SetActive(true);
		Host.Step(1 / 30f);
		bomb.SendMessage("Explode");
		Host.Step(1 / 30f);
	}

	/// <summary>A boss's life bar, hidden, full at the width.</summary>
	internal static BossLifeBarController Bar(Transform r, float width)
	{
		BossLifeBarController bar = C<BossLifeBarController>(Obj("BossBar", r, typeof(UISlicedSprite), typeof(BossLifeBarController)));
		// The x scale is the full width; the boss test reads 300 at full life and 100 less per
		// core hit.
		bar.transform.localScale = new Vector3(width, 20, 1);
		// Background and foreground are one and the same inactive sprite object.
		bar.background = bar.foreground = Obj("BarSprite", r, typeof(UISprite));
		return bar;
	}

	// ---- the boss ----

	static MetronBossTerminalController Lit()
	{
		MetronBossTerminalController lit = null;
		foreach (MetronBossTerminalController t in Object.FindObjectsOfType(typeof(MetronBossTerminalController)))
			if (t.bulbLight.enabled) { Assert.Null(lit); lit = t; }
		return lit;
	}

	/// <summary>A terminal lights (steady, not yet blinking): the player walks into its trigger and solves its puzzle with the glasses.</summary>
	static void Stun()
	{
		// Waits up to 8 s (80 runs of 0.1 s) for a lit terminal that is not in deactivation. Lit
		// is re-evaluated on every check.
		for (int i = 0; i < 80 && !(Lit() && !Lit().isInDeactivation); i++) Host.Run(0.1f);
		StepTo(Lit().gameObject);
		// Standing in the terminal's 3 m trigger must have made its Auto3DPuzzleController the
		// Auto3DController's objective; Assert.Same checks that it is this terminal's own.
		Auto3DPuzzleController puzzle = ((Auto3DController) Object.FindObjectOfType(typeof(Auto3DController))).objectivePuzzleController;
		Assert.Same(Lit().GetComponentInChildren(typeof(Auto3DPuzzleController)), puzzle);
		// What Auto3DController does once the pieces are aligned and the glasses are taken off.
		puzzle.Resolved();
		puzzle.NotifyDeactivationAndSolved();
		// The player returns to the origin, at least 5 m from any terminal, before play goes on.
		GameUtils.player.transform.position = Vector3.zero;
		Host.Run(0.3f);
	}

	/// <summary>
	/// Three buttons wake the boss step by step, its hand hurts the player, and idle time brings
	/// the glasses help. Three rounds of stun, hand hit and core blast then take its 300-wide bar
	/// to zero, before the death cinematic leads back to the main menu.
	/// </summary>
	[Fact]
	public void BossWakesOnThreeButtonsFightsInPatternsAndFallsAfterThreeCoreHits()
	{
		Transform r = Level();
		GameObject go = On("TempusFugit", r, typeof(Animator), typeof(MetronBossTerminalsManager), typeof(MetronBossAudioClips), typeof(AudioSource), typeof(AIMetronBossController));
		go.transform.position = new Vector3(0, 0, 10);
		On("Body", go.transform, typeof(SkinnedMeshRenderer));
		AIMetronBossController ai = C<AIMetronBossController>(go);
		Animator anim = C<Animator>(go);
		// The boss's five audio sources share one object, as do its four particle systems, its
		// four gears and six of its seven predictors. A check on one of them therefore stands for
		// its group.
		ai.engineAudioSource = ai.gearsAudioSource = ai.sfxAudioSource = ai.voiceAudioSource = ai.loopAudioSource = C<AudioSource>(go);
		ai.leftArmParticles = ai.leftArmLightingParticles = ai.rightArmParticles = ai.rightArmLightingParticles = Add<ParticleSystem>(r);
		ai.leftBaseGear03 = ai.leftBaseGear04 = ai.rightBaseGear01 = ai.rightBaseGear02 = Add<RotatingPlatform>(r);
		// The shared gear starts off; waking the boss is expected to turn it on.
		ai.leftBaseGear03.isOn = false;
		ai.hitPredictor1 = On("Predictor1", r);
		ai.hitPredictor2 = ai.hitPredictor3 = ai.hitPredictor4 = ai.hitPredictor5 = ai.hitPredictor6 = ai.hitPredictor7 = On("Predictors", r);
		ai.laserBarriers = On("LaserBarriers", r);
		ai.blinkingCore = Obj("BlinkingCore", r);
		GameObject bar = (ai.lifeBarController = Bar(r, 300)).gameObject;
		C<MetronBossTerminalsManager>(go).changeActiveTerminalTime = 4;
		MetronBossWeaponController hand = Add<MetronBossWeaponController>(go.transform, typeof(BoxCollider), typeof(AudioSource));
		hand.mAnimator = anim;
		hand.hitByPlayerParticlesFX = new GameObject("HitFx");
		GameObject core = Add<MetronBossWeakSpotController>(go.transform, typeof(BoxCollider)).gameObject;
		core.layer = LayerMask.NameToLayer("Enemies");
		core.transform.position = new Vector3(0, 1, 10);
		// The level script is created inactive and activated only after all its references and
		// cinematics are set.
		MetronBoss_LevelScript level = C<MetronBoss_LevelScript>(Obj("LevelScript", r, typeof(MetronBoss_LevelScript)));
		ai.levelScript = level;
		level.metronBoss = ai;
		level.dialoguesOnFirstButtonPressed = level.dialoguesOnSecondButtonPressed = level.dialoguesOnLastButtonPressed = level.dialoguesHelpAuto3D = level.dialoguesHelpHands = Lines;
		MetronBoss_FirstButtonPressed first = Cine<MetronBoss_FirstButtonPressed>(r);
		MetronBoss_SecondButtonPressed second = Cine<MetronBoss_SecondButtonPressed>(r);
		MetronBoss_LastButtonPressed last = Cine<MetronBoss_LastButtonPressed>(r);
		first.metronBoss = second.metronBoss = last.metronBoss = ai;
		last.levelScript = level;
		level.firstButtonPressedCinematic = first; level.secondButtonPressedCinematic = second; level.lastButtonPressedCinematic = last;
		MetronBoss_DefeatedCinematic defeated = Cine<MetronBoss_DefeatedCinematic>(r);
		defeated.dialoguesAfterCinematic = Lines;
		// The defeated cinematic's end message, set after Cine cleared it, triggers the death
		// cinematic.
		defeated.endCinematicMessages = new[] { new CustomTarget(Cine<MetronBoss_DeathCinematic>(r).gameObject, "OnTriggerCinematic") };
		level.tempusFugitIsDeadCinematic = defeated;
		// Five separate blast objects, so the staged death explosions can be told apart by index.
		GameObject[] blasts = { On("Blast", r), On("Blast", r), On("Blast", r), On("Blast", r), On("Blast", r) };
		level.metronDeathExplosion1 = blasts[0]; level.metronDeathExplosion2 = blasts[1]; level.metronDeathExplosion3 = blasts[2];
		level.metronDeathExplosion4 = blasts[3]; level.metronDeathExplosion5 = blasts[4];
		level.introMusic = Add<MusicSource>(r, typeof(AudioSource));
		level.combatMusic = Add<MusicSource>(r, typeof(AudioSource));
		for (int i = 0; i < 3; i++) {
			MetronBossTerminalController t = Add<MetronBossTerminalController>(r, typeof(AudioSource));
			// Terminals stand at x = -8, 0, 8 on z = 5. Each has three bulb materials, a light, a
			// glasses puzzle reporting OnAuto3DPuzzleSolved to the level script, and a 3 m trigger
			// box.
			t.transform.position = new Vector3(-8 + 8 * i, 0, 5);
			t.bulbMeshRenderer = Add<MeshRenderer>(t.transform);
			t.bulbMeshRenderer.materials = new[] { new Material(), new Material(), new Material() };
			t.bulbLight = Add<Light>(t.transform);
			Auto3DPuzzleController puzzle = Add<Auto3DPuzzleController>(t.transform);
			puzzle.puzzleName = "Auto3DPuzzle01";
			puzzle.objective = On("Objective", t.transform);
			puzzle.messagesOnPuzzleSolved = new[] { new CustomTarget(level.gameObject, "OnAuto3DPuzzleSolved") };
			Auto3DPuzzleTrigger trigger = Add<Auto3DPuzzleTrigger>(t.transform, typeof(BoxCollider));
			trigger.puzzleObjective = puzzle;
			C<BoxCollider>(trigger.gameObject).size = new Vector3(3, 3, 3);
		}
		AnimatedButtonController[] buttons = new AnimatedButtonController[3];
		for (int i = 0; i < 3; i++) {
			AnimatedButtonController b = buttons[i] = Add<AnimatedButtonController>(r, typeof(BoxCollider), typeof(Animation));
			// Buttons stand at x = -6, 0, 6 on z = -6; only a press reports, to OnButtonActivated.
			b.transform.position = new Vector3(-6 + 6 * i, 0, -6);
			C<BoxCollider>(b.gameObject).isTrigger = true;
			b.customTargetsOnPressed = new[] { new CustomTarget(level.gameObject, "OnButtonActivated") };
			b.customTargetsOnReleased = b.customTargetsOnTimedOut = new CustomTarget[0];
		}
		// The level script is activated before the root so everything wakes together; the animator
		// then starts in its Off state.
		level.gameObject.SetActive(true);
		r.gameObject.SetActive(true);
		anim.Play("Base Layer.Off");
		Host.Run(0.5f);

		// Each button: its dialogues, then its cinematic wakes the boss a step more.
		string[] steps = { "Semiactivated01", "Semiactivated02", "WakeUp" };
		// Button i leaves exactly steps[i] set among the three animator bools. For example, i = 1
		// sets Semiactivated02 and clears the other two.
		for (int i = 0; i < 3; i++) {
			StepTo(buttons[i].gameObject);
			Assert.Equal(EGameState.eSTATE_CINEMATIC, Game);
			Talk();
			Host.Run(4);
			Assert.Equal(EGameState.eSTATE_PLAYING, Game);
			for (int j = 0; j < 3; j++) Assert.Equal(i == j, anim.GetBool(steps[j]));
		}
		Assert.True(ai.leftBaseGear03.isOn && ai.leftArmParticles.isPlaying && ai.blinkingCore.activeSelf && bar.activeSelf);
		// Waking swaps the music: the combat music plays at 0.5 volume and the intro is silenced.
		Assert.Equal(0.5f, C<AudioSource>(level.combatMusic.gameObject).volume, 2);
		Assert.Equal(0.0f, C<AudioSource>(level.introMusic.gameObject).volume, 2);
		GameUtils.player.transform.position = Vector3.zero;
		// The player is moved away, and the boss is sent to idle by both message and animation;
		// 0.5 s later it attacks.
		ai.SendMessage("SetIdleState");
		anim.Play("Base Layer.Idle");
		Host.Run(0.5f);
		Assert.Equal(EMetronBossState.eSTATE_ATTACK, ai.currentState);

		// Its hand striking the player hurts it.
		anim.Play("Base Layer.Attack01");
		Host.Run(0.1f);
		// The hand is put on the player during Attack01, which must cost exactly the boss's
		// damageInflicted out of 100 health.
		hand.transform.position = GameUtils.player.transform.position;
		Host.Run(0.2f);
		Assert.Equal(100 - ai.damageInflicted, GameUtils.playerController.GetHealth());
		// 30 s of play without a solved terminal: the glasses help, the boss frozen until it is read.
		Host.Run(25);
		Assert.False(Showing);
		Host.Run(5);
		Assert.True(Showing && anim.speed == 0);
		Talk();
		Assert.True(anim.speed == 1 && Game == EGameState.eSTATE_PLAYING);

		// Three rounds. Stun leaves no terminal lit and the boss animation-driven with
		// StunnedHandsDown set.
		for (int hits = 1; hits <= 3; hits++) {
			Stun();
			Assert.Null(Lit());
			Assert.True(ai.currentState == EMetronBossState.eSTATE_ANIMATION_DRIVEN && anim.GetBool("StunnedHandsDown"));
			anim.Play("Base Layer.StunnedHandsDown");
			if (hits == 1) {
				// A stun wasted (10 s without a hand hit) makes the next one show the hands help, once.
				Host.Run(10.5f);
				Assert.NotEqual(EMetronBossState.eSTATE_ANIMATION_DRIVEN, ai.currentState);
				Stun();
				Assert.True(Showing && anim.speed == 0);
				Talk();
			}
			Assert.False(Showing);
			Host.Run(0.2f);
			// Only a stunned hand is a solid boss target: the player's strike on it exposes the core.
			Assert.True(hand.CompareTag("Boss") && !hand.collider.isTrigger);
			// The strike sends OnHit with 1 to the hand: HitHand is set and the laser barriers
			// drop.
			hand.SendMessage("OnHit", 1);
			Assert.True(anim.GetBool("HitHand") && !ai.laserBarriers.activeSelf);
			anim.Play("Base Layer.StunnedCoreExposed");
			Host.Run(0.5f);
			// Two explosions on the core: the second, during the hit, costs nothing.
			Explode(core.transform.position + Vector3.left);
			if (hits < 3) Explode(core.transform.position + Vector3.right);
			Host.Run(0.5f);
			// Each round takes 100 off the 300-wide bar, leaving 200, then 100, then 0, compared
			// at whole units.
			Assert.Equal(100 * (3 - hits), bar.transform.localScale.x, 0);
			// The third round has a single explosion and stops here, leaving the boss dying.
			if (hits == 3) break;
			// Each hit moves it to its next pattern: attack 2, then the three in turn.
			Assert.Equal((EMetronBossAttackSequence) hits, ai.currentAttackSequence);
			// Hit and recovery are played by hand. After Recover the state is recover, and back at
			// Idle the lasers return and a terminal lights again.
			anim.Play("Base Layer.HitWeakSpot");
			Host.Run(0.2f);
			anim.CrossFade("Base Layer.Recover", 0.2f);
			Host.Run(0.3f);
			Assert.Equal(EMetronBossState.eSTATE_RECOVER, ai.currentState);
			anim.CrossFade("Base Layer.Idle", 0.2f);
			Host.Run(0.5f);
			Assert.True(ai.laserBarriers.activeSelf && Lit());
			Host.Run(3);
			// Three seconds later the boss wants to attack. Predictor 2, shared with predictors 3
			// to 7, shows only after the first round's pattern change.
			Assert.True(anim.GetBool("ShouldAttack") && ai.hitPredictor2.activeSelf == (hits == 1));
		}
		// Its death: the cinematic, five staged explosions, the dialogues, then the level ends.
		Assert.True(anim.GetBool("Dead") && Game == EGameState.eSTATE_CINEMATIC);
		Host.Run(1.4f);
		// The explosions are staged in time: by 1.4 s the second is out but not the third, and 2.5
		// s later the fifth is out and the dialogues are up.
		Assert.True(blasts[1].activeSelf && !blasts[2].activeSelf);
		Host.Run(2.5f);
		Assert.True(blasts[4].activeSelf && Showing);
		Talk();
		// The level's end saves MainMenu as the current level and leaves ArmjobDungeon.
		Host.Run(3);
		Assert.Equal("MainMenu", PlayerPrefs.GetString("CurrentLevel"));
		Assert.NotEqual("ArmjobDungeon", Application.loadedLevelName);
		Assert.Empty(errors);
	}

	// ---- the planet ----

	static MetronPlanet_LevelScript Planet(EAdventureState state)
	{
		Transform r = Level(state);
		// The Metron planet's dialogue file and its planet tables; the rest of the start's level stays a dungeon.
		DialogueManager.GetInstance().XMLFile = (TextAsset) Resources.Load("XML/metron_dialogues");
		// InitLocalization runs while levelType is ePLANET; the type is set back to dungeon before
		// the XML is parsed.
		LevelManager.GetInstance().levelType = ELevelType.ePLANET;
		LocalizationManager.GetInstance().InitLocalization();
		LevelManager.GetInstance().levelType = ELevelType.eDUNGEON;
		DialogueManager.GetInstance().ParseXML();
		// Say then overwrites the two shared ids, so their shown text is the id.
		foreach (string id in Lines) Say(id);
		On("Body", Add<AILuhController>(r, typeof(Rigidbody), typeof(SphereCollider)).transform);
		MetronPlanet_LevelScript level = C<MetronPlanet_LevelScript>(Obj("LevelScript", r, typeof(MetronPlanet_LevelScript)));
		level.rotatingPlatforms = On("RotatingPlatforms", r);
		Add<RotatingPlatform>(level.rotatingPlatforms.transform).isOn = false;
		level.barriersPlatform1 = Add<MetronPlanetPlatformBarrier>(r);
		level.barriersPlatform2 = Add<MetronPlanetPlatformBarrier>(r);
		level.onEnemiesKilledDialogues = Lines;
		level.dialogueKeyClueTrigger = On("KeyClue", r);
		level.dialogueKeyTrigger = On("KeyDialogue", r);
		level.dialogueClockTrigger = On("ClockDialogue", r);
		level.auto3DPuzzleTrigger = On("Auto3DPuzzleTrigger", r);
		level.nextLevelLoaderTrigger = On("NextLevel", r);
		level.clockMechanism = On("Mechanism", r);
		level.clockKey = On("Key", r, typeof(BoxCollider), typeof(RotateOverAxis));
		level.clockKeyFinalTransform = On("KeyHole", r).transform;
		level.clockMinutesHand = Add<MetronMinutesClockHandController>(r);
		level.clockHoursHand = Add<MetronHoursClockHandController>(r);
		level.clockMinutesHand.clockHourHand = level.clockHoursHand;
		level.clockHoursHand.levelScripting = level.gameObject;
		level.clockTickLoop = Obj("TickLoop", r);
		// There are two platforms. Switch i, at x = -4 + 8i, sends
		// OnPlayerActivatedSwitchPlatform(i + 1), so the switch at -4 sends ...1 and the one at 4
		// sends ...2. Its cinematic's robot comes from the hatch to a patrol start at (6i, 0, 6).
		for (int i = 0; i < 2; i++) {
			MetronPlanet_OnPlatformSwitchCinemtic c = Cine<MetronPlanet_OnPlatformSwitchCinemtic>(r);
			// Each cinematic is switched off while it is wired and back on once its fields are
			// set.
			c.gameObject.SetActive(false);
			c.clockMechanism = level.clockMechanism;
			c.clockMechanismBaloon = c.hatch = On("Hatch", r);
			c.enemy = Enemy(r);
			c.enemyTransformOrigin = c.hatch.transform;
			c.enemyTransformDestiny = On("PatrolStart", r).transform;
			c.enemyTransformDestiny.position = new Vector3(6 * i, 0, 6);
			c.barriers = i == 0 ? level.barriersPlatform1 : level.barriersPlatform2;
			c.rotatingPlatforms = level.rotatingPlatforms;
			c.gameObject.SetActive(true);
			Switch(r, -4 + 8 * i, level, "OnPlayerActivatedSwitchPlatform" + (i + 1));
			if (i == 0) level.cinematicOnSwitchPlatform1 = c; else level.cinematicOnSwitchPlatform2 = c;
		}
		MetronPlanet_ReadyToUseBalarCinematic ready = Cine<MetronPlanet_ReadyToUseBalarCinematic>(r);
		ready.cinematicDialogues = Lines;
		// The ready cinematic's end message enables the glasses puzzle on the level script.
		ready.messageOnEnded = new CustomTarget(level.gameObject, "OnEnableAuto3DPuzzle");
		level.readyToUseAuto3DCinematic = ready;
		MetronPlanet_OnClockInTimeCinematic inTime = Cine<MetronPlanet_OnClockInTimeCinematic>(r);
		inTime.messageOnFocusCompleted = new CustomTarget(level.gameObject, "SetClockInTime");
		level.cinematicOnSetClockInTime = inTime;
		MetronPlanet_OnCucutOpenCinematic cucut = Cine<MetronPlanet_OnCucutOpenCinematic>(r);
		On("Lock", (cucut.cucutDoorA = On("DoorA", r)).transform);
		On("Lock", (cucut.cucutDoorB = On("DoorB", r)).transform);
		cucut.hoursClockHand = level.clockHoursHand;
		cucut.minutesClockHand = level.clockMinutesHand;
		cucut.dialoguesAfterCinematic = Lines;
		cucut.messageOnEnded = new CustomTarget();
		level.cinematicOnOpenCucutGate = cucut;
		level.gameObject.SetActive(true);
		r.gameObject.SetActive(true);
		Host.Run(0.5f);
		return level;
	}

	/// <summary>
	/// Reads the first RotatingPlatform under the platforms root; Planet adds exactly one, switched
	/// off.
	/// </summary>
	static bool Turning(MetronPlanet_LevelScript level) { return ((RotatingPlatform) level.rotatingPlatforms.GetComponentInChildren(typeof(RotatingPlatform))).isOn; }

	/// <summary>
	/// Each switch turns the platforms, closes its barrier and brings a robot, and killing the
	/// robot reopens the barrier. After both, the key, the lock, the glasses puzzle and the clock
	/// open the cucut doors and the exit.
	/// </summary>
	[Fact]
	public void PlanetSwitchesKillsKeyAndClockOpenTheWayOn()
	{
		MetronPlanet_LevelScript level = Planet(EAdventureState.eFIRST_USE_3D_GLASSES);
		var c1 = (MetronPlanet_OnPlatformSwitchCinemtic) level.cinematicOnSwitchPlatform1;
		// The first switch in FindObjectsOfType's order is used as platform 1's.
		GameObject[] switches = Object.FindObjectsOfType(typeof(AnimatedSwitchController)).Select(s => ((Component) s).gameObject).ToArray();
		Assert.False(level.dialogueKeyTrigger.activeSelf || level.auto3DPuzzleTrigger.activeSelf || level.nextLevelLoaderTrigger.activeSelf || level.clockKey.collider.enabled);
		// The first switch: the mechanism sinks, the barrier closes, a robot rises, and one platform of two is told.
		Use(switches[0]);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, Game);
		Host.Run(5);
		Assert.True(Turning(level) && c1.enemy.activeSelf && !level.barriersPlatform1.isOpened && Showing);
		Assert.Equal("One platform is set. Now the other one!", ((UILabel) HUDController.GetInstance().rightDialogueGo.GetComponentInChildren(typeof(UILabel))).text);
		// The mechanism sinks to y = -1.75, and the robot reaches z = 6, its patrol start (0, 0,
		// 6).
		Assert.Equal(-1.75f, level.clockMechanism.transform.position.y, 2);
		Assert.Equal(6, c1.enemy.transform.position.z, 1);
		Talk();
		Assert.Equal(EGameState.eSTATE_PLAYING, Game);
		// Used twice: locked, it says so.
		Use(switches[0]);
		Assert.True(Showing && HUDController.GetInstance().leftDialogueGo.activeSelf);
		Assert.Equal("Hazel", HUDController.GetInstance().leftCharacterNameLabel.text);
		Talk();
		// The closed barrier sits at z = 1 and is back at z = 0 a second after the robot's death
		// message.
		Assert.Equal(1, level.barriersPlatform1.transform.position.z, 2);
		level.SendMessage("OnEnemyKilledPlatform1");
		Host.Run(1);
		Assert.True(level.barriersPlatform1.isOpened && !Showing);
		Assert.Equal(0, level.barriersPlatform1.transform.position.z, 2);
		// The second switch: both platforms told, the key's dialogue replaces the clue, and no line.
		Use(switches[1]);
		Host.Run(5);
		Assert.True(level.dialogueKeyTrigger.activeSelf && !level.dialogueKeyClueTrigger.activeSelf && !Showing && Game == EGameState.eSTATE_PLAYING);
		level.SendMessage("OnEnemyKilledPlatform2");
		Host.Run(1);
		// The second kill opens its barrier and brings dialogue, after which the key's collider is
		// enabled for pickup.
		Assert.True(level.barriersPlatform2.isOpened && Showing);
		Talk();
		Assert.True(level.clockKey.collider.enabled);
		// The key picked up sinks the mechanism away; used, it turns in the lock and the glasses puzzle opens.
		level.SendMessage("OnKeyPickedUp");
		level.SendMessage("OnUseKey");
		// After pickup and use, 3.3 s puts the key at (0, 0, -1), within 1 cm, turned 90 degrees
		// around z.
		Host.Run(3.3f);
		Assert.True((level.clockKey.transform.position - Vector3.back).magnitude < 0.01f);
		Assert.Equal(90, level.clockKey.transform.eulerAngles.z, 1);
		Talk();
		Assert.True(level.auto3DPuzzleTrigger.activeSelf && level.dialogueClockTrigger.activeSelf);
		// The puzzle solved: the hands catch up with the time (an hour a 0.3 s), the doors open, the exit works.
		level.SendMessage("OnAuto3DPuzzleSolved");
		Assert.False(level.auto3DPuzzleTrigger.activeSelf);
		Host.Run(0.2f);
		Assert.InRange(level.clockHoursHand.hourOffset, 0, 11);
		// The wait scales with the hour offset: at 4 hours it is 0.3 × 4 + 0.5 = 1.7 s until the
		// tick loop and the exit trigger are on.
		Host.Run(0.3f * level.clockHoursHand.hourOffset + 0.5f);
		Assert.True(level.clockTickLoop.activeSelf && level.nextLevelLoaderTrigger.activeSelf);
		Host.Run(0.5f);
		MetronPlanet_OnCucutOpenCinematic cucut = (MetronPlanet_OnCucutOpenCinematic) level.cinematicOnOpenCucutGate;
		// The cucut doors end at 160 and 200 degrees around y.
		Assert.Equal(160, cucut.cucutDoorA.transform.eulerAngles.y, 1);
		Assert.Equal(200, cucut.cucutDoorB.transform.eulerAngles.y, 1);
		Talk();
		Assert.Equal(EGameState.eSTATE_PLAYING, Game);
		Host.Run(12);
		// 12 s after the doors' dialogue, the mechanism is switched off.
		Assert.False(level.clockMechanism.activeSelf);
		Assert.Empty(errors);
	}

	/// <summary>
	/// The adventure state chosen when the level loads decides how the planet starts.
	/// </summary>
	[Fact]
	public void PlanetStartsByAdventureState()
	{
		// Back before the dungeon: the barriers close again and the clock stays stopped.
		MetronPlanet_LevelScript level = Planet(EAdventureState.eMETRON_PLANET_BEFORE_DUNGEON);
		Assert.False(level.barriersPlatform1.isOpened || level.barriersPlatform2.isOpened || Turning(level));
		Assert.Equal(0, level.clockHoursHand.transform.eulerAngles.z);
		// Once the clock is grabbed: the platforms turn and the hour hand shows the time.
		level = Planet(EAdventureState.eMETRON_PLANET_CLOCK_BEEN_GRABBED);
		DateTime now = DateTime.Now;
		// The expected hour-hand angle is 30 degrees per hour of a 12-hour dial minus 90, plus
		// half a degree per minute and 1/120 degree per second; at 3:20:00 that is 3 × 30 − 90 +
		// 10 = 10.
		float hour = (now.Hour % 12) * 30 - 90 + now.Minute * 0.5f + now.Second / 120.0f;
		// Adding 720 before mod 360 wraps a small negative gap, so -0.5 becomes 359.5; anything
		// within 1 degree on either side passes.
		float off = (level.clockHoursHand.transform.eulerAngles.z - hour + 720) % 360;
		Assert.True(off < 1 || off > 359);
		Assert.True(level.barriersPlatform1.isOpened && Turning(level));
		Assert.Empty(errors);
	}

	// ---- the dungeon ----

	static MetronClockController Clock(Transform r)
	{
		MetronClockController clock = Add<MetronClockController>(r, typeof(AudioSource));
		// The clock's own AudioSource is its audioSource; the hands are separate active objects
		// under the root.
		clock.audioSource = C<AudioSource>(clock.gameObject);
		clock.minuteClockHand = On("MinuteHand", r);
		clock.hourClockHand = On("HourHand", r);
		return clock;
	}

	/// <summary>
	/// A MeshCollider whose enabled flag stands for its jump spot being on or off.
	/// </summary>
	static MeshCollider JumpSpot(Transform r, bool on) { MeshCollider m = Add<MeshCollider>(r); m.enabled = on; return m; }

	/// <summary>
	/// Room 4: two plugs pushed into their goals solve the puzzle. Its cinematic turns the hour
	/// hand, swaps the jump spots and spawns one robot.
	/// </summary>
	[Fact]
	public void Room4TwoPlugsInPlaceTurnTheHourHandAndSpawnTheRobot()
	{
		Transform r = Level();
		Metron_Room4Puzzle puzzle = Add<Metron_Room4Puzzle>(r);
		puzzle.enemyToSpawn1 = Obj("Robot1", r);
		puzzle.enemyToSpawn2 = Obj("Robot2", r);
		Metron_Room4PuzzleSolvedCinematic solved = Cine<Metron_Room4PuzzleSolvedCinematic>(r);
		solved.dialogues = Lines;
		solved.clockController = Clock(r);
		solved.room4Puzzle = puzzle;
		solved.jumpSpotsToActivate = new[] { JumpSpot(r, false) };
		solved.jumpSpotsToDeactivate = new[] { JumpSpot(r, true) };
		solved.sequences = new[] { new ComposedCinematic.Sequence { endOnAnimationDuration = false }, new ComposedCinematic.Sequence { animationDuration = 3.2f } };
		puzzle.puzzleSolvedCinematic = solved;
		GameObject[] plugs = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			PushableBoxController plug = C<PushableBoxController>(Obj("Plug", r, typeof(BoxCollider), typeof(Rigidbody), typeof(PushableBoxController)));
			plug.puzzleController = puzzle.gameObject;
			plug.messagesOnReachGoal = new CustomTarget[0];
			// Gravity is off, so the plugs move only where the test puts them.
			plug.rigidbody.useGravity = false;
			// The solid body the goal knows, under the box that moves.
			GameObject body = On("Body", plug.transform, typeof(BoxCollider));
			body.tag = "PushableObject";
			plug.transform.position = new Vector3(5 * i, 0.5f, 4);
			PushableBoxGoal goal = Add<PushableBoxGoal>(r, typeof(BoxCollider));
			goal.transform.position = new Vector3(5 * i, 0.5f, 8);
			// The goal watches the tagged body child, not the plug's root.
			goal.objectiveBox = body;
			plug.gameObject.SetActive(true);
			plugs[i] = plug.gameObject;
		}
		puzzle.puzzlePlug01 = plugs[0];
		puzzle.puzzlePlug02 = plugs[1];
		r.gameObject.SetActive(true);
		Host.Run(0.5f);
		// One plug pushed into its goal snaps in place: not yet solved.
		plugs[0].transform.position += Vector3.forward * 3.8f;
		Host.Run(1.5f);
		// 3.8 m forward leaves the plug at z = 7.8; within 1.5 s it is snapped to the goal's z =
		// 8.
		Assert.Equal(8, plugs[0].transform.position.z, 2);
		Assert.True(puzzle.gameObject.activeSelf && Game == EGameState.eSTATE_PLAYING);
		// Both: the dialogues, then the hour hand turns 45 degrees and the jump spots swap; then the robot.
		plugs[1].transform.position += Vector3.forward * 3.8f;
		Host.Run(1.5f);
		// With both plugs in, the puzzle object switches off and dialogue opens.
		Assert.True(!puzzle.gameObject.activeSelf && Showing);
		Talk();
		Host.Run(4);
		// After the dialogue, 4 s covers the cinematic's 3.2 s second sequence. The hour hand ends
		// at 45 degrees around y, and only the first robot is spawned.
		Assert.Equal(45, solved.clockController.hourClockHand.transform.eulerAngles.y, 1);
		Assert.True(solved.jumpSpotsToActivate[0].enabled && !solved.jumpSpotsToDeactivate[0].enabled);
		Assert.True(puzzle.enemyToSpawn1.activeSelf && !puzzle.enemyToSpawn2.activeSelf && Game == EGameState.eSTATE_PLAYING);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Room 6 closes its lasers and spawns a robot on entry, then reopens after two kills. Room 9's
	/// shrine heals the player fully, and its dialogue leads to the laser door going off.
	/// </summary>
	[Fact]
	public void Room6LasersCloseOnEntryAndOpenOnTwoKillsRoom9ShrineOpensItsDoor()
	{
		Transform r = Level();
		Metron_Room6Puzzle room6 = Add<Metron_Room6Puzzle>(r);
		Metron_Room6EntryCinematic entry = Cine<Metron_Room6EntryCinematic>(r);
		// The room's lasers and the entry cinematic's are the same two, both off at the start.
		entry.laserDoor1 = room6.laserDoors1 = Laser(r, false);
		entry.laserDoor2 = room6.laserDoors2 = Laser(r, false);
		entry.dialogues = Lines;
		entry.enemiesToSpawn = new[] { C<AIPatrolController>(Enemy(r)) };
		entry.cameraTriggerTransfrom = On("CameraTrigger", r).transform;
		room6.onPlayerEntryCinematic = entry;
		Metron_Room9Puzzle room9 = Add<Metron_Room9Puzzle>(r);
		room9.dialoguesOnEndedHealthRecover = Say("Recovered");
		Metron_Room9LaserDoorsCinematic doors = Cine<Metron_Room9LaserDoorsCinematic>(r);
		room9.laserDoorCinematic = doors;
		doors.laserDoor = Laser(r, true);
		On("Body", (doors.luhNPC = Add<AILuhController>(r, typeof(Rigidbody), typeof(SphereCollider))).transform);
		doors.luhTarget = r;
		doors.dialogues = Say("DoorsOpen");
		HealthShrine shrine = Add<HealthShrine>(r, typeof(BoxCollider));
		C<BoxCollider>(shrine.gameObject).isTrigger = true;
		shrine.transform.position = new Vector3(10, 0, 0);
		shrine.recoverySpeed = 50;
		shrine.messageOnFullyRecovered = new CustomTarget(room9.gameObject, "PlayerFullyRecovered");
		r.gameObject.SetActive(true);
		Host.Run(0.5f);
		// Room 6: the entry (a trigger's message) closes the lasers and brings the robots, idle, once.
		room6.SendMessage("OnPlayerEntry");
		Host.Run(0.2f);
		Assert.True(room6.laserDoors1.isOn && room6.laserDoors2.gameObject.activeSelf && entry.enemiesToSpawn[0].gameObject.activeSelf);
		Host.Run(1);
		Talk();
		Assert.Equal(EGameState.eSTATE_PLAYING, Game);
		Assert.Equal(EAIState.eSTATE_IDLE, entry.enemiesToSpawn[0].currentState);
		// The camera trigger ends scaled to 30 on x.
		Assert.Equal(30, entry.cameraTriggerTransfrom.localScale.x);
		// A second entry must not replay the cinematic.
		room6.SendMessage("OnPlayerEntry");
		Assert.Equal(EGameState.eSTATE_PLAYING, Game);
		// One kill leaves the lasers on; the second opens both and hides the second gate.
		room6.SendMessage("OnEnemyKilled");
		Assert.True(room6.laserDoors1.isOn);
		room6.SendMessage("OnEnemyKilled");
		Assert.False(room6.laserDoors1.isOn || room6.laserDoors2.isOn || room6.laserDoors2.gameObject.activeSelf);
		// Room 9: healed to full in the shrine, the dialogues, then the laser door's cinematic turns it off.
		GameUtils.playerController.combat.health = 50;
		StepTo(shrine.gameObject);
		Host.Run(1.2f);
		// With health at 50 in a shrine with recoverySpeed 50, full health of 100 and the
		// recovered dialogue are expected after 1.2 s.
		Assert.True(GameUtils.playerController.GetHealth() == 100 && Showing);
		Talk();
		// After the recovery dialogue the laser door is off; a second Talk reads the doors
		// cinematic's dialogue before play resumes.
		Assert.False(doors.laserDoor.isOn);
		Talk();
		Assert.Equal(EGameState.eSTATE_PLAYING, Game);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Room 8's toggling switches turn their laser gates off and on. Its solved cinematic, started
	/// directly, turns the hour hand, sets the flame timings and enables a jump spot.
	/// </summary>
	[Fact]
	public void Room8SwitchesToggleTheirGatesAndItsSolvedCinematicTurnsTheClockAndFlames()
	{
		Transform r = Level();
		Metron_Room8Puzzle room8 = Add<Metron_Room8Puzzle>(r);
		room8.firstLaserGate = Laser(r, true);
		room8.secondLaserGate = Laser(r, true);
		// Both switches toggle, so they send their message on every turn and never lock.
		GameObject first = Switch(r, 0, room8, "OnUsedFirstSwitch", true);
		Switch(r, 4, room8, "OnUsedSecondSwitch", true);
		Metron_Room8PuzzleSolvedCinematic solved8 = Cine<Metron_Room8PuzzleSolvedCinematic>(r);
		solved8.clockController = Clock(r);
		// All three flame traps are one object, so checking flameTrap01 checks them all.
		solved8.flameTrap01 = solved8.flameTrap02 = solved8.flameTrap03 = Add<FlamesTrap>(r, typeof(ParticleEmitter));
		solved8.flameTrap01.leakActionSource = solved8.flameTrap01.leakLoopSource = Add<AudioSource>(r);
		solved8.jumpSpotsToActivate = new[] { JumpSpot(r, false) };
		solved8.jumpSpotsToDeactivate = new MeshCollider[0];
		r.gameObject.SetActive(true);
		Host.Run(0.5f);
		// Room 8: each switch toggles its gate; used twice, it turns it back on.
		Use(first);
		Assert.False(room8.firstLaserGate.isOn || !room8.secondLaserGate.isOn);
		Use(first);
		Assert.True(room8.firstLaserGate.isOn);
		solved8.OnTriggerCinematic();
		// 14.5 s after the direct start, the hour hand is at 264.5 degrees around y, and the
		// flames run 5 on and 0.1 off.
		Host.Run(14.5f);
		Assert.Equal(264.5f, solved8.clockController.hourClockHand.transform.eulerAngles.y, 1);
		Assert.True(solved8.flameTrap01.maxTimeOn == 5 && solved8.flameTrap01.maxTimeOff == 0.1f && solved8.jumpSpotsToActivate[0].enabled);
		Assert.Equal(EGameState.eSTATE_PLAYING, Game);
		Assert.Empty(errors);
	}
}
