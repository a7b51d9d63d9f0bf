/*
 * Tests for the Thesauro planet and its final boss, each assembled from scripts, cinematics, gates
 * and dialogues under the root transform r that Level returns. One long test plays the whole boss
 * fight from the portal to the end of the level. Three short tests start from Boss(), a minimal
 * idle, shielded boss, and each checks one case. Three dungeon tests and a planet part wire puzzle
 * scripts to their cinematics through fields and messages, then drive them with SendMessage, Use,
 * StepTo, Explode and Talk. The tests activate r last, then advance time with Host and assert gate
 * states, the game state, showing dialogue, health and queued dialogue.
 */
using System;
using UnityEngine;
using Xunit;
using static MetronTests;

/// <summary>The Thesauro planet, its dungeon parts and the final boss, built into the start's level.</summary>
public class ThesauroTests : EngineTest
{
	[Fact]
	public void BossFightFromThePortalToTheCredits()
	{
		Transform r = Level();
		ThesauroBoss_LevelScript level = C<ThesauroBoss_LevelScript>(Obj("LevelScript", r, typeof(ThesauroBoss_LevelScript)));
		// The chained assignment makes one particle system serve both portal fields.
		level.portalParticles = level.portalParticlesFlare = Add<ParticleSystem>(r);
		level.levelMusic = Add<MusicSource>(r, typeof(AudioSource));
		level.combatMusic = Add<MusicSource>(r, typeof(AudioSource));
		level.aftermathMusic = Add<MusicSource>(r, typeof(AudioSource));
		// Barrier indices follow the planets order used for the switches below: Armjob, Luh,
		// Metron, Thesauro.
		AnimatedGateController[] barriers = { Gate(r, true), Gate(r, true), Gate(r, true), Gate(r, true) };
		level.armjobSpikesBarrier = barriers[0]; level.luhSpikesBarrier = barriers[1]; level.metronSpikesBarrier = barriers[2]; level.thesauroSpikesBarrier = barriers[3];
		level.failImpactsHelp = Say("FailedImpacts");
		level.successfulRushesHelp = Say("Rushes");
		level.dialoguesPlanetsHelp = Say("PlanetsHelp");
		level.aftermathDialogues = Say("Aftermath");
		ThesauroBoss_ShieldDeactivationCinematic shield = Cine<ThesauroBoss_ShieldDeactivationCinematic>(r);
		level.shieldDeactivation = shield;
		GameObject go = Obj("Thesauro", r, typeof(BoxCollider), typeof(Animator), typeof(AudioSource), typeof(AIThesauroBossController));
		go.layer = LayerMask.NameToLayer("Enemies");
		go.transform.position = new Vector3(0, 0, 6);
		Animator anim = C<Animator>(go);
		// One controller serves the cinematic, the level script and the local ai.
		AIThesauroBossController ai = shield.thesauroBoss = level.thesauroBoss = C<AIThesauroBossController>(go);
		ai.levelScript = level;
		ai.audioClips = new ThesauroBossAudioClips();
		// A single AudioSource plays the movement, effects and voice sounds.
		ai.movementAudioSource = ai.sfxAudioSource = ai.voiceAudioSource = C<AudioSource>(go);
		ai.defensiveBarrier = Add<ThesauroBossDefensiveBarrier>(go.transform, typeof(BoxCollider));
		ai.defensiveBarrier.thesauroBossController = ai;
		// The 3 x 2 x 3 barrier box surrounds the boss, which the test's explosions, 2 m to either
		// side of its centre, are expected to hit.
		ai.defensiveBarrier.transform.localScale = new Vector3(3, 2, 3);
		ai.landedParticles = ai.weaponDestroyExplosion = ai.deathExplosion = new GameObject("Fx");
		ai.leftWeaponTransform = ai.leftWeaponShooterTransform = On("LeftGun", go.transform).transform;
		ai.rightWeaponTransform = ai.rightWeaponShooterTransform = On("RightGun", go.transform).transform;
		ai.centralWeaponShooterTransform = go.transform;
		ai.centralWeaponParticles = Obj("CentralGunFx", r);
		ai.missilePrefab = ai.centralMissilePrefab = On("Missile", null, typeof(SphereCollider), typeof(ProjectileController));
		// The missile template is parked 50 m below, so it touches nothing in play.
		ai.missilePrefab.transform.position = Vector3.down * 50;
		ai.fakeTransform = On("Fake", r).transform;
		// The boss's own point is at (7, 0, 6), due +x of it, so heading there reads about 90
		// degrees, which the 80 to 100 check expects.
		ai.fakeTransform.position = new Vector3(7, 0, 6);
		// The bar starts at 400, and each hit below takes 100 off its x scale: 300, 200, 100, then
		// 0.
		ai.lifeBarController = Bar(r, 400);
		ThesauroBossCombatZone zone = Add<ThesauroBossCombatZone>(r, typeof(BoxCollider));
		zone.thesauroBossController = ai;
		C<BoxCollider>(zone.gameObject).size = new Vector3(24, 4, 24);
		C<BoxCollider>(zone.gameObject).isTrigger = true;
		string[] planets = { "Armjob", "Luh", "Metron", "Thesauro" };
		GameObject[] switches = new GameObject[4];
		// The switches stand at x -6, -2, 2 and 6; for example, i = 1 puts one at -2 that sends
		// "OnUsedLuhSwitch" to the level script.
		for (int i = 0; i < 4; i++) switches[i] = Switch(r, -6 + 4 * i, level, "OnUsed" + planets[i] + "Switch");
		go.SetActive(true);
		level.gameObject.SetActive(true);
		// The boss and level script are activated before the root r, which is activated last.
		r.gameObject.SetActive(true);
		anim.Play("Base Layer.Idle");

		// The portal opens at 0.8 s and closes at 2 s; the combat starts its music.
		Host.Run(1);
		Assert.True(level.portalParticles.isPlaying);
		Host.Run(1.2f);
		Assert.False(level.portalParticles.isPlaying);
		level.SendMessage("BeginCombat");
		Host.Run(1);
		// One second after BeginCombat, the combat music's source is at volume 0.5 and the boss is
		// aiming and no longer idle.
		Assert.Equal(0.5f, C<AudioSource>(level.combatMusic.gameObject).volume, 2);
		Assert.True(anim.GetBool("Aim") && ai.currentState != EThesauroBossState.eSTATE_IDLE);
		// The player out of the combat zone: it heads for its own point; back in, for the player.
		GameUtils.player.transform.position = new Vector3(0, 0, -20);
		Host.Run(4);
		Assert.InRange(go.transform.eulerAngles.y, 80, 100);
		GameUtils.player.transform.position = Vector3.zero;
		Host.Run(4);
		Assert.InRange(go.transform.eulerAngles.y, 185, 215);
		// Its shield hurts the player on a rush.
		go.transform.position = new Vector3(0, 0, 1.5f);
		Host.Run(0.2f);
		Assert.True(GameUtils.playerController.GetHealth() < 100 && ai.currentState == EThesauroBossState.eSTATE_POST_HIT_TARGET);
		go.transform.position = new Vector3(0, 0, 6);
		// Two explosions on the shield: the help dialogues, then the planets' help, the boss frozen meanwhile.
		Explode(go.transform.position + Vector3.left * 2);
		Explode(go.transform.position + Vector3.right * 2);
		// While the dialogues show, the animator speed is 0; after Talk, which reports at least
		// two lines, it is back to 1 and play resumes.
		Assert.True(Showing && anim.speed == 0);
		Assert.True(Talk() >= 2);
		Assert.True(anim.speed == 1 && Game == EGameState.eSTATE_PLAYING);

		for (int hit = 1; hit <= 4; hit++) {
			// A planet's switch closes the other three barriers and drops the shield: the boss lifts.
			Use(switches[hit - 1]);
			// Only the used planet's barrier stays open; for example, hit 2 leaves barriers[1]
			// open and the other three closed.
			for (int i = 0; i < 4; i++) Assert.Equal(i == hit - 1, barriers[i].isOpened);
			Assert.False(ai.defensiveBarrier.gameObject.activeSelf || ai.shieldOn);
			Assert.True(ai.currentState == EThesauroBossState.eSTATE_LIFTING && Game == EGameState.eSTATE_PLAYING);
			// Only on the first pass is switch 0 used a second time; locked, it shows a dialogue
			// that Talk closes.
			if (hit == 1) {
				// Used twice: locked, it says so.
				Use(switches[0]);
				Assert.Equal("Hazel", HUDController.GetInstance().leftCharacterNameLabel.text);
				Assert.True(Showing);
				Talk();
			}
			anim.Play("Base Layer.Flying");
			float health = GameUtils.playerController.GetHealth();
			// The first flight runs 5 s, long enough for a 3 s shot to land; later flights run
			// only 0.5 s.
			Host.Run(hit == 1 ? 5 : 0.5f);
			// Flying, it shoots at the player every 3 s.
			Assert.Equal(EThesauroBossState.eSTATE_FLYING, ai.currentState);
			if (hit == 1) Assert.True(GameUtils.playerController.GetHealth() <= health - ai.missileDamage);
			// An explosion with the shield down costs a hit point and a gun a time, opens all the barriers,
			// and the shield comes back after the shake.
			Explode(go.transform.position + Vector3.left * 2);
			Host.Run(1);
			// For example, hit 1 leaves the bar at 100 * 3 = 300; the precision of 0 allows
			// rounding.
			Assert.Equal(100 * (4 - hit), ai.lifeBarController.transform.localScale.x, 0);
			// The fourth hit skips the barrier, gun and shield checks and goes to the death
			// sequence below.
			if (hit == 4) break;
			Assert.True(Array.TrueForAll(barriers, b => b.isOpened));
			// By this check, after hit 1 both guns remain, hit 2 leaves only the right, and hit 3
			// removes both and shows the central particles.
			Assert.True(ai.leftWeaponTransform == (hit < 2) && ai.rightWeaponTransform == (hit < 3) && ai.centralWeaponParticles.activeSelf == (hit == 3));
			Host.Run(1.2f);
			// The shield returns 1.2 s after the hit's one-second check.
			Assert.True(ai.defensiveBarrier.gameObject.activeSelf && ai.shieldOn);
			anim.Play("Base Layer.Landing");
			Host.Run(0.5f);
			anim.Play("Base Layer.Idle");
			Host.Run(0.2f);
			Assert.NotEqual(EThesauroBossState.eSTATE_LANDING, ai.currentState);
		}
		// The mortal hit: after the shake it blows up, the aftermath plays, then the level ends.
		Host.Run(2.6f);
		// go == true uses UnityEngine.Object's conversion, so this passes only once the boss
		// object is destroyed.
		Assert.False(go == true);
		Assert.Equal(0.9f, C<AudioSource>(level.aftermathMusic.gameObject).volume, 2);
		Assert.True(Showing);
		Assert.Equal(2, Talk());
		Host.Run(1);
		// One second after the aftermath's two lines, the CurrentLevel preference reads
		// "MainMenu".
		Assert.Equal("MainMenu", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Empty(errors);
	}

	/// <summary>The boss at (0, 0, 6) in the start's level, idle and shielded, with both guns and its level script.</summary>
	static AIThesauroBossController Boss()
	{
		Transform r = Level();
		ThesauroBoss_LevelScript level = Add<ThesauroBoss_LevelScript>(r);
		level.portalParticles = level.portalParticlesFlare = Add<ParticleSystem>(r);
		level.levelMusic = Add<MusicSource>(r, typeof(AudioSource));
		level.combatMusic = Add<MusicSource>(r, typeof(AudioSource));
		level.aftermathMusic = Add<MusicSource>(r, typeof(AudioSource));
		// All four barrier fields share one gate, since these tests use no planet switches.
		level.armjobSpikesBarrier = level.luhSpikesBarrier = level.metronSpikesBarrier = level.thesauroSpikesBarrier = Gate(r);
		level.aftermathDialogues = Say("Aftermath");
		GameObject go = Obj("Thesauro", r, typeof(Animator), typeof(AudioSource), typeof(AIThesauroBossController));
		go.transform.position = new Vector3(0, 0, 6);
		AIThesauroBossController ai = level.thesauroBoss = C<AIThesauroBossController>(go);
		ai.levelScript = level;
		ai.audioClips = new ThesauroBossAudioClips();
		ai.movementAudioSource = ai.sfxAudioSource = ai.voiceAudioSource = C<AudioSource>(go);
		ai.defensiveBarrier = Add<ThesauroBossDefensiveBarrier>(go.transform);
		ai.landedParticles = ai.weaponDestroyExplosion = ai.deathExplosion = new GameObject("Fx");
		ai.leftWeaponTransform = On("LeftGun", go.transform).transform;
		ai.rightWeaponTransform = On("RightGun", go.transform).transform;
		ai.centralWeaponParticles = Obj("CentralGunFx", r);
		ai.fakeTransform = On("Fake", r).transform;
		ai.lifeBarController = Bar(r, 400);
		go.SetActive(true);
		r.gameObject.SetActive(true);
		// One 1/30 s frame is stepped before returning, so callers start from a running boss.
		Host.Step(1 / 30f);
		return ai;
	}

	[Fact]
	public void TheBossChargingAcrossHeadingZeroKeepsCharging()
	{
		AIThesauroBossController ai = Boss();
		// At yaw -3 (that is, 357), with the player about 2.9 degrees to the right (atan2(0.5,
		// 10)), the turn toward the player crosses heading 0.
		ai.transform.rotation = Quaternion.Euler(0, -3, 0);
		GameUtils.playerTransform.position = new Vector3(0.5f, 0, 16);
		ai.GetComponent<Animator>().Play("Base Layer.Run");
		ai.currentState = EThesauroBossState.eSTATE_RUNNING_TO_TARGET;
		Host.Run(0.5f);
		Assert.Equal(EThesauroBossState.eSTATE_RUNNING_TO_TARGET, ai.currentState);
		// Still running after 0.5 s, and past z 6.5, the boss kept charging instead of stopping at
		// the wrap from 357 to 2.9.
		Assert.True(ai.transform.position.z > 6.5f);
		Assert.Empty(errors);
	}

	[Fact]
	public void TwoHitsDuringTheShakeCostOneGunEach()
	{
		AIThesauroBossController ai = Boss();
		ai.defensiveBarrier.TurnOff();
		ai.OnExplosionHit();
		Host.Run(1);
		// After one hit and 1 s, both guns remain.
		Assert.True(ai.leftWeaponTransform && ai.rightWeaponTransform);
		ai.OnExplosionHit();
		Host.Step(1 / 30f);
		// The second and third hits land one frame apart, both inside the shake that follows the
		// second.
		ai.OnExplosionHit();
		Host.Run(1);
		// Each of the two hits cost one gun: both are gone and the central particles show.
		Assert.False(ai.leftWeaponTransform || ai.rightWeaponTransform);
		Assert.True(ai.centralWeaponParticles.activeSelf);
		Assert.Empty(errors);
	}

	[Fact]
	public void TheBossBlownUpWhileTheGameIsPausedIsDefeatedOnce()
	{
		AIThesauroBossController ai = Boss();
		// Two aftermath lines, taken as the first element of two separate Say arrays.
		ai.levelScript.aftermathDialogues = new[] { Say("Aftermath1")[0], Say("Aftermath2")[0] };
		ai.DeathExplosion();
		GameManager.GetInstance().PauseGame();
		Host.Run(0.5f);
		GameManager.GetInstance().ResumeGame();
		Host.Run(0.5f);
		Assert.False(ai);
		// The first line shows and only the second waits: the aftermath was queued once.
		object queue = typeof(DialogueManager).GetField("dialogQueue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(DialogueManager.GetInstance());
		// With the first line showing, a single queued item means the aftermath was queued once,
		// not twice around the pause.
		Assert.Single((System.Collections.Queue) queue);
		Assert.Empty(errors);
	}

	/// <summary>
	/// A jump spot with the box collider it needs as a trigger volume.
	/// </summary>
	static JumpTrigger JumpSpot(Transform r) { return Add<JumpTrigger>(r, typeof(BoxCollider)); }
	/// <summary>
	/// A floating platform with a box collider, returned as its GameObject for fields that take
	/// one.
	/// </summary>
	static GameObject Platform(Transform r) { return Add<FlotatingObjectController>(r, typeof(BoxCollider)).gameObject; }

	[Fact]
	public void Dungeon1Room2ButtonTwiceOpensTheGateRoom3FieldsThenPumpCleanTheWater()
	{
		Transform r = Level();
		ThesauroPart1_Room2Puzzle room2 = Add<ThesauroPart1_Room2Puzzle>(r);
		room2.dialoguesOnFirstButtonPressed = Say("PressAgain");
		ThesauroPart1_Room2PuzzleSovledCinematic opened = Cine<ThesauroPart1_Room2PuzzleSovledCinematic>(r);
		opened.gate = Gate(r);
		room2.cinematicOnPuzzleSovled = opened;
		AnimatedButtonController button = Add<AnimatedButtonController>(r, typeof(BoxCollider), typeof(Animation));
		button.transform.position = new Vector3(4, 0, 0);
		C<BoxCollider>(button.gameObject).isTrigger = true;
		button.hasTimer = true;
		button.timer = 1;
		button.customTargetsOnPressed = new[] { new CustomTarget(room2.gameObject, "ButtonPressed") };
		// Released and timed-out share one empty array, so only a press reaches the room 2 puzzle.
		button.customTargetsOnReleased = button.customTargetsOnTimedOut = new CustomTarget[0];
		ThesauroPart1_Room3Puzzle room3 = Add<ThesauroPart1_Room3Puzzle>(r);
		// Both field slots share one object, and both laser slots one laser, so a single check
		// covers each pair.
		room3.electricField1 = room3.electricField2 = On("ElectricFields", r);
		room3.laserGates1 = room3.laserGates2 = Laser(r, true);
		DestroyableObject pump = Add<DestroyableObject>(r, typeof(MeshCollider));
		pump.transform.position = new Vector3(-10, 0, 10);
		pump.messagesOnDestroyed = new[] { new CustomTarget(room3.gameObject, "OnToxicWaterPumpDestroyed") };
		room3.toxicwaterPump = pump.gameObject;
		ThesauroPart1_Room3ElectricFieldDisabled fieldsOff = Cine<ThesauroPart1_Room3ElectricFieldDisabled>(r);
		fieldsOff.puzzleScript = room3;
		ThesauroPart1_Room3PuzzleSolvedCinematic clean = Cine<ThesauroPart1_Room3PuzzleSolvedCinematic>(r);
		clean.cleanWaterRenderer = C<MeshRenderer>(Obj("CleanWater", r, typeof(MeshRenderer)));
		clean.toxicWaterRenderer = Add<MeshRenderer>(r);
		clean.toxicWaterFountain1 = clean.toxicWaterFountain2 = clean.toxicWaterFountain3 = clean.toxicWaterFountain4 = Add<ParticleEmitter>(r);
		clean.toxicWaterFountain1Audio = clean.toxicWaterFountain2Audio = Add<AudioSource>(r);
		clean.onWaterCleanDialogues = Say("WaterClean");
		clean.exitGate = Gate(r);
		room3.puzzleSolvedCinematic = clean;
		r.gameObject.SetActive(true);
		Host.Run(0.5f);
		// Room 2: the first press talks, the second (the timed button back up) opens the gate.
		StepTo(button.gameObject);
		Assert.True(Showing);
		Talk();
		GameUtils.player.transform.position = Vector3.zero;
		Host.Run(2);
		// Two seconds off the button covers its 1 s timer, yet the gate stays shut until the
		// second press.
		Assert.False(opened.gate.isOpened);
		StepTo(button.gameObject);
		Host.Run(0.5f);
		Assert.True(opened.gate.isOpened && !Showing);
		// Room 3: the pump cannot be hit through its fields; with them down, an explosion destroys it and the water cleans.
		Explode(pump.transform.position + Vector3.left);
		// The pump is still there after an explosion 1 m from it while its fields are up.
		Assert.True(pump == true);
		fieldsOff.OnTriggerCinematic();
		Host.Run(0.5f);
		Assert.False(room3.electricField1.activeSelf || room3.laserGates1.isOn);
		Explode(pump.transform.position + Vector3.left);
		// With the fields down, the same explosion destroys the pump; the clean water shows and
		// the first fountain stops emitting.
		Assert.True(pump == false && clean.cleanWaterRenderer.gameObject.activeSelf && !clean.toxicWaterFountain1.emit);
		Host.Run(5);
		// Five seconds later the toxic water's alpha has faded to 0.
		Assert.Equal(0, clean.toxicWaterRenderer.material.color.a, 2);
		Talk();
		Assert.True(clean.exitGate.isOpened && Game == EGameState.eSTATE_PLAYING);
		Assert.Empty(errors);
	}

	[Fact]
	public void Dungeon2SwitchesLiftPlatformsPumpCleansAndThirdRobotPresentsTheSpawner()
	{
		Transform r = Level();
		ThesauroPart2_MainPuzzle main = Add<ThesauroPart2_MainPuzzle>(r);
		ThesauroPart2_Moving1stPlatformCinematic first = Cine<ThesauroPart2_Moving1stPlatformCinematic>(r);
		first.platform = Platform(r);
		first.jumpSpotToDeactivate = On("JumpSpot", r);
		first.gate1 = Gate(r);
		first.gate2 = Gate(r);
		// Three sequences; the first has a 1.3 s animation, inside the 2 s run after switch 1.
		first.sequences = new[] { new ComposedCinematic.Sequence { animationDuration = 1.3f }, new ComposedCinematic.Sequence(), new ComposedCinematic.Sequence() };
		ThesauroPart2_Moving2ndPlatformCinematic second = Cine<ThesauroPart2_Moving2ndPlatformCinematic>(r);
		second.platform = Platform(r);
		(second.platformCollider = C<BoxCollider>(second.platform)).enabled = false;
		second.previousPlatformJumpsSpot = JumpSpot(r);
		second.previousJumpSpotMatchTarget = Add<MatchTarget>(r);
		second.gate = Gate(r);
		ThesauroPart2_MainPuzzleSolvedCinematic solved = Cine<ThesauroPart2_MainPuzzleSolvedCinematic>(r);
		solved.toxicWaterRenderers = new Renderer[] { Add<MeshRenderer>(r) };
		solved.cleanWaterRenderers = new Renderer[] { C<MeshRenderer>(Obj("CleanWater", r, typeof(MeshRenderer))) };
		solved.toxicWaterFountains = new[] { Add<ParticleEmitter>(r) };
		solved.onWaterCleanDialogues = Say("WaterClean");
		ThesauroPart2_OpenExitGateCinematic exit = Cine<ThesauroPart2_OpenExitGateCinematic>(r);
		exit.exitGate = Gate(r);
		solved.nextCinematic = exit;
		main.cinematicOnPressButton1 = first;
		main.cinematicOnPressButton2 = second;
		main.cinematicOnPuzzleCompleted = solved;
		GameObject switch1 = Switch(r, 0, main, "OnSwitch1Pressed"), switch2 = Switch(r, 4, main, "OnSwitch2Pressed");
		ThesauroDungeonPart2_Room3Puzzle room3 = Add<ThesauroDungeonPart2_Room3Puzzle>(r, typeof(BoxCollider));
		room3.transform.position = new Vector3(0, 0, 20);
		C<BoxCollider>(room3.gameObject).isTrigger = true;
		room3.door1Transform = room3.door2Transform = On("Doors", r).transform;
		room3.exitGate = Gate(r);
		SimpleCinematic presentation = Cine<SimpleCinematic>(r);
		presentation.timeAfterAnimation = 2;
		presentation.endCinematicMessages = new[] { new CustomTarget(room3.gameObject, "ResumeSuspendedGameplay") };
		room3.spawnerPuzzlePresentation = presentation;
		EnemySpawner spawner = room3.enemySpawner = Add<EnemySpawner>(r, typeof(DestroyableObject));
		spawner.transform.position = new Vector3(0, 0, 30);
		spawner.enemyToSpawn = Enemy(r);
		spawner.spawnLocation = spawner.transform;
		spawner.meshRenderers = new MeshRenderer[4];
		// Each of the four spawner renderers gets two materials.
		for (int i = 0; i < 4; i++) (spawner.meshRenderers[i] = Add<MeshRenderer>(r)).materials = new[] { new Material(), new Material() };
		spawner.messagesOnRespawnEnemy = new[] { new CustomTarget(room3.gameObject, "OnEnemySpawned") };
		ThesauroPart2_EnemySpawnerDestroyedCinematic spawnerDown = Cine<ThesauroPart2_EnemySpawnerDestroyedCinematic>(r);
		ThesauroPart2_OpenExitCinematic openExit = Cine<ThesauroPart2_OpenExitCinematic>(r);
		openExit.exitGate = Gate(r);
		spawnerDown.nextCinematic = openExit;
		// makeItDisappearOnDestroy is false, so the spawner object survives the hit, and its
		// isActive can be checked afterwards.
		C<DestroyableObject>(spawner.gameObject).makeItDisappearOnDestroy = false;
		C<DestroyableObject>(spawner.gameObject).messagesOnDestroyed = new[] { new CustomTarget(room3.gameObject, "OnEnemySpawnerDestroyed"), new CustomTarget(spawnerDown.gameObject, "OnTriggerCinematic") };
		r.gameObject.SetActive(true);
		Host.Run(0.5f);
		// Switch 1: the first platform lifts 4 and floats, its jump spot goes, then both gates open.
		Use(switch1);
		Host.Run(2);
		Assert.Equal(4, first.platform.transform.position.y, 1);
		Assert.True(!first.jumpSpotToDeactivate.activeSelf && first.gate1.isOpened && first.gate2.isOpened && Game == EGameState.eSTATE_PLAYING);
		// Switch 2: the next platform lifts; once the camera is back its collider, jump target and gate return.
		Use(switch2);
		Host.Run(1.5f);
		Assert.True(second.platformCollider.enabled && second.gate.isOpened);
		Assert.Same(second.previousJumpSpotMatchTarget, second.previousPlatformJumpsSpot.jumpMatchTarget);
		// The pump destroyed: the toxic water fades and goes, the dialogues, then the exit's cinematic.
		main.SendMessage("OnToxicWaterPumpDestroyed");
		Host.Run(5.5f);
		Assert.True(!solved.toxicWaterRenderers[0].gameObject.activeSelf && solved.cleanWaterRenderers[0].gameObject.activeSelf && Showing);
		Talk();
		Assert.True(exit.exitGate.isOpened && Game == EGameState.eSTATE_PLAYING);
		// Three different robots through the doors (a removed one is replaced): each hunts; the third suspends play.
		for (int i = 1; i <= 3; i++) {
			Vector3 doors = room3.door1Transform.position;
			// The spawned robot is put inside room 3's trigger at (0, 0, 20), which moves the
			// doors and sets it chasing.
			spawner.enemySpawned.transform.position = room3.transform.position;
			Host.Run(1);
			Assert.True(doors != room3.door1Transform.position && spawner.enemySpawnedController.combat.chasePlayer);
			// Only the third robot suspends play, shown by the paused audio listener.
			Assert.Equal(i == 3, AudioListener.pause);
			// The first two are destroyed, and each gets 1 s to be replaced.
			if (i < 3) { UnityEngine.Object.Destroy(spawner.enemySpawned); Host.Run(1); }
		}
		Host.Run(2);
		// The presentation's 2 s after its animation ends with ResumeSuspendedGameplay, which
		// unpauses audio.
		Assert.False(AudioListener.pause);
		// The spawner destroyed: its room's gate opens, and its cinematic chain opens the exit and resumes play.
		C<DestroyableObject>(spawner.gameObject).Hit(1);
		Host.Run(1);
		Assert.True(room3.exitGate.isOpened && openExit.exitGate.isOpened && !spawner.isActive && !AudioListener.pause);
		Assert.Empty(errors);
	}

	[Fact]
	public void Dungeon3BridgeButtonsRoomXSpawnersKillsAndPlanetTurbines()
	{
		Transform r = Level();
		ThesauroDungeonPart3_BridgePuzzle bridge = C<ThesauroDungeonPart3_BridgePuzzle>(Obj("BridgePuzzle", r, typeof(ThesauroDungeonPart3_BridgePuzzle)));
		bridge.southFloatingPlatform = Platform(r);
		bridge.northFloatingPlatform = Platform(r);
		// Each side's four jump-spot fields, and each side's four match-target fields, share one
		// object, so checking spot 4 is the same as checking spot 1.
		bridge.southJumpSpot1 = bridge.southJumpSpot2 = bridge.southJumpSpot3 = bridge.southJumpSpot4 = JumpSpot(r);
		bridge.northJumpSpot1 = bridge.northJumpSpot2 = bridge.northJumpSpot3 = bridge.northJumpSpot4 = JumpSpot(r);
		bridge.southMatchTarget1 = bridge.southMatchTarget2 = bridge.southMatchTarget3 = bridge.southMatchTarget4 = Add<MatchTarget>(r);
		bridge.northMatchTarget1 = bridge.northMatchTarget2 = bridge.northMatchTarget3 = bridge.northMatchTarget4 = Add<MatchTarget>(r);
		// These targets are set before activation, yet read null after 0.5 s, so the bridge clears
		// them itself.
		bridge.southJumpSpot1.jumpMatchTarget = bridge.southMatchTarget1;
		bridge.northJumpSpot1.jumpMatchTarget = bridge.northMatchTarget1;
		ThesauroPart3_RoomXPuzzle roomX = Add<ThesauroPart3_RoomXPuzzle>(r);
		ThesauroPart2_OpenExitGateCinematic solved = Cine<ThesauroPart2_OpenExitGateCinematic>(r);
		solved.exitGate = Gate(r);
		roomX.solvedPuzzleCinematic = solved;
		ThesauroPart3_RoomXEntryRoomCinematic entry = Cine<ThesauroPart3_RoomXEntryRoomCinematic>(r);
		entry.gate1 = entry.gate2 = Gate(r, true);
		entry.sequences = new[] { new ComposedCinematic.Sequence { animationDuration = 0.5f }, new ComposedCinematic.Sequence { animationDuration = 0.5f } };
		EnemySpawner spawner = Add<EnemySpawner>(r);
		spawner.isActive = false;
		spawner.enemyToSpawn = Enemy(r);
		spawner.spawnLocation = r;
		spawner.messagesOnRespawnEnemy = new CustomTarget[0];
		entry.enemySpawners = new[] { spawner };
		ThesauroDungeonPt3_LevelScript level = Add<ThesauroDungeonPt3_LevelScript>(r);
		level.dialoguesBeforeGrabberPuzzle = On("GrabberPuzzleDialogues", r);
		ThesauroPlanetPt2_LevelScript turbines = Add<ThesauroPlanetPt2_LevelScript>(r);
		turbines.laserGates = Laser(r, true);
		ThesauroPlanetPart3_OnDeactivatedTurbine3 turbine3 = Cine<ThesauroPlanetPart3_OnDeactivatedTurbine3>(r);
		turbine3.gates = Gate(r);
		turbine3.dialogue = On("Dialogue", r);
		turbine3.levelLoader = Obj("LevelLoader", r);
		bridge.gameObject.SetActive(true);
		r.gameObject.SetActive(true);
		Host.Run(0.5f);
		// Neither side's jump spots have targets till its button is pressed.
		Assert.Null(bridge.southJumpSpot1.jumpMatchTarget);
		Assert.Null(bridge.northJumpSpot1.jumpMatchTarget);
		bridge.SendMessage("OnNorthButtonPressed");
		Assert.Same(bridge.northMatchTarget1, bridge.northJumpSpot1.jumpMatchTarget);
		// The south button lifts its platform 2.4 and gives its jump spots their targets; released, both go.
		bridge.SendMessage("OnSouthButtonPressed");
		Assert.Same(bridge.southMatchTarget1, bridge.southJumpSpot4.jumpMatchTarget);
		Host.Run(1.5f);
		// The south platform rises 2.4 within 1.5 s, and is back at 0 within 1 s of release.
		Assert.Equal(2.4f, bridge.southFloatingPlatform.transform.position.y, 2);
		bridge.SendMessage("OnSouthButtonReleased");
		Assert.Null(bridge.southJumpSpot1.jumpMatchTarget);
		Host.Run(1);
		Assert.Equal(0, bridge.southFloatingPlatform.transform.position.y, 2);
		// Room X: the entry closes the gates and wakes the spawners; two destroyed solve it, a third report changes nothing.
		entry.OnTriggerCinematic();
		Host.Run(2);
		// Two 0.5 s sequences end within 2 s: the shared gate is closed, the spawner is active
		// with its enemy out, and play continues.
		Assert.True(!entry.gate1.isOpened && spawner.isActive && spawner.enemySpawned.activeSelf && Game == EGameState.eSTATE_PLAYING);
		roomX.SendMessage("OnEnemySpawnerDestroyed");
		Assert.Equal(EGameState.eSTATE_PLAYING, Game);
		roomX.SendMessage("OnEnemySpawnerDestroyed");
		// The second report starts the solved cinematic, which opens the exit gate within 0.5 s.
		Assert.Equal(EGameState.eSTATE_CINEMATIC, Game);
		Host.Run(0.5f);
		Assert.True(solved.exitGate.isOpened);
		roomX.SendMessage("OnEnemySpawnerDestroyed");
		// A third report leaves the game playing.
		Assert.Equal(EGameState.eSTATE_PLAYING, Game);
		// Two kills bring the grabber puzzle's dialogues.
		level.SendMessage("EnemyKilled");
		// One kill is not enough; the second kill activates the grabber puzzle's dialogues.
		Assert.False(level.dialoguesBeforeGrabberPuzzle.activeSelf);
		level.SendMessage("EnemyKilled");
		Assert.True(level.dialoguesBeforeGrabberPuzzle.activeSelf);
		// The planet: the lasers go with the second turbine; the third opens the gates and the exit.
		turbines.SendMessage("TurbineTurnOff");
		// After one turbine the lasers are still on; after the second turbine and the third's
		// cinematic, they are off and the gates and level loader are active.
		Assert.True(turbines.laserGates.isOn);
		turbines.SendMessage("TurbineTurnOff");
		turbine3.OnTriggerCinematic();
		Host.Run(0.5f);
		Assert.True(!turbines.laserGates.isOn && turbine3.gates.isOpened && turbine3.levelLoader.activeSelf && !turbine3.dialogue.activeSelf);
		Assert.Empty(errors);
	}
}
