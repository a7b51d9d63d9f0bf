using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static EAIState;

/// <summary>Jobs 26 and 27: patrolling enemies and Luh, in the level the start builds.</summary>
public class EnemyTests : EngineTest
{
	/// <summary>A receiver for the messages scenes wire to CustomTargets; records each one it gets.</summary>
	public class Probe : MonoBehaviour
	{
		public readonly List<string> got = new List<string>();
		void Killed() { got.Add("Killed"); }
		void Respawned() { got.Add("Respawned"); }
		void Stopped() { got.Add("Stopped"); }
		void Ended() { got.Add("Ended"); }
		void On() { got.Add("On"); }
		void Off() { got.Add("Off"); }
		void Begun() { got.Add("Begun"); }
		void TimedOut() { got.Add("TimedOut"); }
		void Released() { got.Add("Released"); }
		void Destroyed() { got.Add("Destroyed"); }
		void Full() { got.Add("Full"); }
		void InPlace() { got.Add("InPlace"); }
		void GoingDown() { got.Add("GoingDown"); }
	}

	/// <summary>Loads the start's level (the player at the origin, facing +z) and steps a frame.</summary>
	public static PlayerController Level()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		Host.Step(1 / 30.0f);
		return GameUtils.playerController;
	}

	public static Probe NewProbe() { return new GameObject("Probe").AddComponent<Probe>(); }

	/// <summary>An object made inactive, so its scripts wake once the test has set them up (as a scene loads).</summary>
	public static T Inactive<T>(string name, Vector3 at) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = at;
		return go.AddComponent<T>();
	}

	/// <summary>An inactive T_S enemy (20 health, weapon in front) patrolling the waypoints in a loop, or staying put at one,
	/// spawned at the first facing the origin; a generic character moves by its Rigidbody's velocity.</summary>
	internal static AIPatrolController Enemy(bool generic, params Vector3[] waypoints)
	{
		AIPatrolController ai = Inactive<AIPatrolController>("Enemy", waypoints[0]);
		GameObject e = ai.gameObject;
		e.tag = "Enemy";
		e.layer = LayerMask.NameToLayer("Enemies");
		e.AddComponent<Animator>();
		e.AddComponent<EnemyAudioClips>();
		e.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		ai.characterType = ECharacterType.eCHARACTER_T_S;
		e.GetComponent<AIMotorMecanim>().animationType = generic ? EAnimationType.eGENERIC : EAnimationType.eHUMANOID;
		Tracker tracker = e.GetComponent<Tracker>();
		tracker.cycleType = waypoints.Length > 1 ? EPathCycle.ePATH_CYCLE_LOOP : EPathCycle.ePATH_CYCLE_NONE;
		tracker.waypoints = Array.ConvertAll(waypoints, p => new Waypoint { mTransform = new GameObject("Waypoint").transform });
		for (int i = 0; i < waypoints.Length; i++) {
			tracker.waypoints[i].mTransform.position = waypoints[i];
			tracker.waypoints[i].mTransform.LookAt(Vector3.zero);
		}
		ai.combat.hitParticlesFX = new GameObject("HitFX");
		ai.combat.deathParticlesFX = new GameObject("DeathFX");
		GameObject weapon = Make("Weapon", typeof(EnemyWeaponController), typeof(BoxCollider));
		weapon.transform.parent = e.transform;
		weapon.transform.localPosition = new Vector3(0, 1, 0.8f);
		weapon.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 1);
		return ai;
	}

	static bool Until(AIPatrolController ai, EAIState state, float seconds)
	{
		for (int i = 0; i < seconds * 30 && ai.currentState != state; i++) Host.Step(1 / 30.0f);
		return ai.currentState == state;
	}

	/// <summary>The enemy's animator plays the state, then leaves it with a transition to Idle.</summary>
	static void Ends(AIPatrolController ai, string state)
	{
		ai.GetComponent<Animator>().Play("Base Layer." + state);
		ai.GetComponent<Animator>().CrossFade("Base Layer.Idle", 0.1f);
		Host.Run(0.2f);
	}

	[Fact]
	public void PatrolsDetectsTheNearPlayerChasesAndHurtsItInsideTheHitWindow()
	{
		PlayerController player = Level();
		AIPatrolController ai = Enemy(true, new Vector3(0, 0, 8), new Vector3(3, 0, 8));
		ai.combat.chasePlayer = true;
		ai.gameObject.SetActive(true);
		Tracker tracker = ai.GetComponent<Tracker>();
		Animator animator = ai.GetComponent<Animator>();
		Host.Run(1);
		Assert.Equal(eSTATE_FOLLOW_WPT, ai.currentState);
		Assert.Equal(1, tracker.currentWpt);
		Assert.InRange(ai.transform.position.x, 0.2f, 1.5f);
		// It walks to the second waypoint, then the loop takes it back to the first.
		for (int i = 0; i < 180 && tracker.currentWpt != 0; i++) Host.Step(1 / 30.0f);
		Assert.InRange(ai.transform.position.x, 2.5f, 3.5f);

		// The player 3 m ahead is seen: sight widens, and after the reaction it chases until in reach.
		GameUtils.playerTransform.position = ai.transform.position + ai.transform.forward * 3;
		animator.Play("Base Layer.DetectTarget");
		Assert.True(Until(ai, eSTATE_DETECT_TARGET, 0.4f));
		Assert.Equal(9, ai.combat.fovDistance);
		Assert.True(Until(ai, eSTATE_CHASE, 1));
		Assert.True(Until(ai, eSTATE_ATTACK, 2));
		// Its weapon touches the player, but only the T_S window (0.4-0.6 of the Attack clip) hurts.
		animator.Play("Base Layer.Attack");
		Host.Run(0.35f);
		Assert.Equal(100, player.combat.health);
		Host.Run(0.3f);
		Assert.Equal(99, player.combat.health);
		// The Attack clip's transition out ends the attack; back at Idle it goes for the player again.
		Ends(ai, "Attack");
		Assert.Contains(ai.currentState, new[] { eSTATE_CHASE, eSTATE_ATTACK });
		Assert.Empty(errors);
	}

	[Fact]
	public void ForcedToStopAWalkingGenericEnemyHaltsAtOnce()
	{
		Level();
		AIPatrolController ai = Enemy(true, new Vector3(0, 0, 8), new Vector3(3, 0, 8));
		ai.gameObject.SetActive(true);
		Host.Run(1);
		Assert.Equal(eSTATE_FOLLOW_WPT, ai.currentState);
		ai.SetState(eSTATE_FORCED_IDLE);
		Host.Step(1 / 30.0f);
		Assert.True(ai.GetComponent<Animator>().GetFloat("Speed") <= 0);
		Vector3 at = ai.transform.position;
		Host.Run(1);
		Assert.True(Vector3.Distance(at, ai.transform.position) < 0.05f);
		Assert.Empty(errors);
	}

	[Fact]
	public void TheDetectReactionWaitsForItsAnimationAndAHarmlessEnemyWithNoBusStopYetIdles()
	{
		Level();
		AIPatrolController ai = Enemy(false, new Vector3(0, 0, 3));
		ai.combat.isDangerous = false;
		GameUtils.playerTransform.position = new Vector3(0, 0, -20);
		ai.gameObject.SetActive(true);
		Animator animator = ai.GetComponent<Animator>();
		animator.Play("Base Layer.Idle");
		Host.Run(1);
		// The player 3 m ahead: the looping idle is past 0.8 of its length, yet the reaction waits for its own clip.
		GameUtils.playerTransform.position = Vector3.zero;
		Assert.True(Until(ai, eSTATE_DETECT_TARGET, 0.4f));
		Host.Run(0.2f);
		Assert.Equal(eSTATE_DETECT_TARGET, ai.currentState);
		animator.Play("Base Layer.DetectTarget");
		Host.Run(1);
		Assert.Equal(eSTATE_IDLE, ai.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void HitsKillItThenItDiesSendsItsDeathMessagesAndItsSpawnerSpawnsAnother()
	{
		Level();
		Probe probe = NewProbe();
		AIPatrolController template = Enemy(false, new Vector3(0, 0, 8));
		template.combat.messagesOnDeath = PropsTests.To(probe, "Killed");
		Make("Selector", typeof(ObjectSelector)).transform.parent = template.transform;
		EnemySpawner spawner = Inactive<EnemySpawner>("Spawner", new Vector3(2, 0, 6));
		spawner.enemyToSpawn = template.gameObject;
		spawner.spawnLocation = spawner.transform;
		spawner.messagesOnRespawnEnemy = PropsTests.To(probe, "Respawned");
		spawner.gameObject.SetActive(true);
		Host.Step(1 / 30.0f);
		AIPatrolController ai = spawner.enemySpawnedController;
		Assert.Equal(new Vector3(2, 0, 6), ai.transform.position);
		ai.OnHit(5);
		Assert.Equal(eSTATE_HIT, ai.currentState);
		Assert.Equal(15, ai.combat.health);
		Ends(ai, "Hit");
		Assert.Equal(eSTATE_IDLE, ai.currentState);
		ai.OnTrapHit();
		Assert.Equal(eSTATE_DYING, ai.currentState);
		Assert.Equal(LayerMask.NameToLayer("Corpses"), ai.gameObject.layer);
		Assert.Equal(LayerMask.NameToLayer("Corpses"), ai.GetComponentInChildren(typeof(ObjectSelector)).gameObject.layer);
		// The death clip plays to its end: the death effect, the enemy gone, its messages, and a new one.
		ai.GetComponent<Animator>().Play("Base Layer.Dying");
		Host.Run(0.9f);
		Assert.True(ai);
		Host.Run(0.2f);
		Assert.False(ai);
		Assert.True(GameObject.Find("DeathFX(Clone)"));
		Assert.Equal(new[] { "Respawned", "Killed", "Respawned" }, probe.got);
		Assert.Equal(20, spawner.enemySpawnedController.combat.health);
		Assert.Empty(errors);
	}

	[Fact]
	public void OneSwingLandsOnceJumpsAlwaysLandAndTheHitOrDyingStateShieldsItFromOtherHits()
	{
		PlayerController player = Level();
		AIPatrolController ai = Enemy(false, new Vector3(0, 0, 8));
		ai.gameObject.SetActive(true);
		Host.Step(1 / 30.0f);
		Animator swing = player.GetComponent<Animator>();
		ai.OnHit(2);
		ai.OnHit(2);
		ai.OnDashHit(2);
		ai.OnExplosionHit(2);
		ai.OnBulletHit();
		Assert.Equal(18, ai.combat.health);
		swing.Play("Base Layer.Jump");
		ai.OnHit(2);
		ai.OnHit(2);
		Assert.Equal(14, ai.combat.health);
		Ends(ai, "Hit");
		// A dash in the same player state as the last hit doesn't land; in a new one it does.
		ai.OnDashHit(2);
		Assert.Equal(14, ai.combat.health);
		swing.Play("Base Layer.Dash");
		ai.OnDashHit(2);
		Ends(ai, "Hit");
		ai.OnExplosionHit(3);
		Ends(ai, "Hit");
		ai.OnBulletHit();
		Assert.Equal(8, ai.combat.health);
		Ends(ai, "Hit");
		ai.OnExplosionHit(8);
		Assert.Equal(eSTATE_DYING, ai.currentState);
		swing.Play("Base Layer.Idle");
		ai.OnHit(2);
		ai.OnTrapHit();
		Assert.Equal(0, ai.combat.health);
		Assert.Empty(errors);
	}

	[Fact]
	public void ABusStopSendsItsMessageAndPausesUntilResumedOnlyOnceAndACinematicActionReportsItsEnd()
	{
		Level();
		Probe probe = NewProbe();
		AIPatrolController ai = Enemy(false, new Vector3(-6, 0, 8), new Vector3(-6, 0, 10));
		Tracker tracker = ai.GetComponent<Tracker>();
		tracker.busStops = true;
		BusStop stop = new BusStop { animation = "LookAround", message = new CustomTarget(probe.gameObject, "Stopped"), forcePause = true, forcePauseOnlyOnce = true };
		tracker.busStopsPlaylist = new[] { null, stop };
		ai.gameObject.SetActive(true);
		Host.Run(0.1f);
		ai.transform.position = new Vector3(-6, 0, 10);
		Host.Run(0.1f);
		Assert.Equal(eSTATE_PLAY_ACTION, ai.currentState);
		Assert.True(ai.GetComponent<Animator>().GetBool("LookAround"));
		Ends(ai, "LookAround");
		Assert.Equal(new[] { "Stopped" }, probe.got);
		Host.Run(1);
		Assert.Equal(EBusStopState.PAUSED, tracker.currentBusStopState);
		Assert.Equal(eSTATE_PLAY_ACTION, ai.currentState);
		ai.ResumeBusStop();
		Host.Run(0.2f);
		Assert.Equal(eSTATE_FOLLOW_WPT, ai.currentState);
		Assert.Equal(0, tracker.currentWpt);
		Assert.False(stop.forcePause);

		// A level's cinematic has it play an action; the action's transition out reports the end.
		ai.PlayCinematicAction("TurnRight180", new CustomTarget(probe.gameObject, "Ended"));
		Host.Step(1 / 30.0f);
		Assert.Equal(eSTATE_PLAY_CINEMATIC_ACTION, ai.currentState);
		ai.GetComponent<Animator>().Play("Base Layer.TurnRight180");
		Host.Step(1 / 30.0f);
		Assert.False(ai.GetComponent<Animator>().GetBool("TurnRight180"));
		Ends(ai, "TurnRight180");
		Assert.Equal(new[] { "Stopped", "Ended" }, probe.got);
		Assert.Equal(eSTATE_FOLLOW_WPT, ai.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void AShooterTakesAimAndItsBulletHurtsThePlayerButNotItsShooter()
	{
		PlayerController player = Level();
		AIPatrolController ai = Enemy(false, new Vector3(0, 0, 3.5f));
		Attack attack = ai.GetComponent<Attack>();
		attack.attackType = EAIAttackType.eSHOOT_ATTACK;
		attack.attackMaxDist = 6;
		attack.damageInflicted = 3;
		attack.bulletPrefab = Make("Bullet", typeof(ProjectileController));
		attack.bulletPrefab.transform.position = new Vector3(0, -50, 0);
		ai.gameObject.SetActive(true);
		ai.GetComponent<Animator>().Play("Base Layer.DetectTarget");
		Assert.True(Until(ai, eSTATE_ATTACK, 2));
		ai.GetComponent<Animator>().Play("Base Layer.Attack");
		Host.Run(0.4f);
		GameObject shot = GameObject.Find("Bullet(Clone)");
		Assert.True(shot.transform.position.z < 2.6f);
		Assert.Equal(100, player.combat.health);
		for (int i = 0; i < 30 && shot; i++) Host.Step(1 / 30.0f);
		Assert.False(shot);
		Assert.Equal(97, player.combat.health);
		Host.Run(0.3f);
		Assert.Null(GameObject.Find("Bullet(Clone)"));
		Assert.Empty(errors);
	}

	[Fact]
	public void ItPatrolsPingPongOrOneWayAndLosesAPlayerWhoLeavesItsSight()
	{
		Level();
		AIPatrolController ai = Enemy(false, new Vector3(0, 0, 10), new Vector3(3, 0, 10), new Vector3(6, 0, 10));
		Tracker tracker = ai.GetComponent<Tracker>();
		tracker.cycleType = EPathCycle.ePATH_CYCLE_PING_PONG;
		ai.gameObject.SetActive(true);
		Host.Run(0.1f);
		// Put on each waypoint it heads for, it goes 1, 2, then back 1, 0, 1.
		List<int> visited = new List<int>();
		for (int i = 0; i < 5; i++) {
			visited.Add(tracker.currentWpt);
			ai.transform.position = tracker.currentWptPos;
			Host.Run(0.1f);
		}
		Assert.Equal(new[] { 1, 2, 1, 0, 1 }, visited);
		// The player on its way, 2.5 m ahead, then gone far: lost, its sight shrinks back and it patrols again.
		GameUtils.playerTransform.position = new Vector3(5.5f, 0, 10);
		ai.GetComponent<Animator>().Play("Base Layer.DetectTarget");
		Assert.True(Until(ai, eSTATE_TAKE_AIM, 2));
		GameUtils.playerTransform.position = new Vector3(0, 0, -10);
		Host.Run(0.2f);
		Assert.Equal(eSTATE_LOST_TARGET, ai.currentState);
		Assert.Equal(4, ai.combat.fovDistance);
		Ends(ai, "LostTarget");
		Assert.Equal(eSTATE_FOLLOW_WPT, ai.currentState);
		// One way: after the last waypoint it stops for good.
		tracker.cycleType = EPathCycle.ePATH_CYCLE_ONE_WAY;
		for (int i = 0; i < 3; i++) {
			ai.transform.position = tracker.currentWptPos;
			Host.Run(0.1f);
		}
		Assert.Equal(eSTATE_FORCED_IDLE, ai.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void AWallBetweenItAndThePlayerBlocksItsSightAndOneElsewhereDoesNot()
	{
		Level();
		AIPatrolController ai = Enemy(false, new Vector3(0, 0, 8));
		ai.gameObject.SetActive(true);
		Host.Step(1 / 30.0f);
		BoxCollider wall = Make("Wall", typeof(BoxCollider)).GetComponent<BoxCollider>();
		wall.gameObject.layer = LayerMask.NameToLayer("Dungeon");
		// Off to its side, between it and the player.
		wall.transform.position = new Vector3(1, 1.5f, 7);
		GameUtils.playerTransform.position = new Vector3(2, 0, 6);
		Assert.False(ai.SeesTarget(ESeeMethod.eALL_AROUND));
		// Ahead of it, with the player behind it.
		wall.transform.position = new Vector3(0, 1.5f, 7);
		GameUtils.playerTransform.position = new Vector3(0, 0, 10);
		Assert.True(ai.SeesTarget(ESeeMethod.eALL_AROUND));
		Assert.Empty(errors);
	}

	/// <summary>An enemy, awake, with that many weak spots, their effect, and body parts of those names.</summary>
	static AIPatrolController WithSpots(int count, GameObject effect, params string[] names)
	{
		AIPatrolController ai = Enemy(false, new Vector3(0, 0, 8));
		ai.GetComponent<WeakSpots>().weakSpotsCount = count;
		ai.GetComponent<WeakSpots>().weakSpotParticleEffect = effect;
		foreach (string name in names) new GameObject(name).transform.parent = ai.transform;
		ai.gameObject.SetActive(true);
		Host.Step(1 / 30.0f);
		return ai;
	}

	[Fact]
	public void Auto3DMarksTheWeakSpotsTheXmlNamesThenLeavesItStunnedForAWhile()
	{
		Level();
		AIPatrolController ai = WithSpots(2, new GameObject("SpotFX"), "WeakSpot01", "Head", "WeakSpot02");
		WeakSpots spots = ai.GetComponent<WeakSpots>();
		ai.SetAuto3DObjectiveState();
		List<string> names = new List<string> { spots.currentWeakSpots[0].spot.name, spots.currentWeakSpots[1].spot.name };
		names.Sort();
		Assert.Equal(new[] { "WeakSpot01", "WeakSpot02" }, names);
		Assert.Same(spots.currentWeakSpots[1].spot.transform, spots.currentWeakSpots[1].effect.transform.parent);
		ai.SetStateBackFromAuto3DObjectiveState(eSTATE_STUNNED);
		Assert.Null(spots.currentWeakSpots[0].spot);
		Assert.False(spots.currentWeakSpots[0].effect.activeSelf);
		Host.Run(4.8f);
		Assert.Equal(eSTATE_STUNNED, ai.currentState);
		Host.Run(0.4f);
		Assert.Equal(eSTATE_IDLE, ai.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void MoreWeakSpotsThanTheXmlNamesAndNoEffectMarkEachNameOnce()
	{
		Level();
		AIPatrolController ai = WithSpots(3, null, "WeakSpot01", "WeakSpot02");
		WeakSpots spots = ai.GetComponent<WeakSpots>();
		// Marking them would never end if a slot waited for a name not yet drawn.
		System.Threading.Tasks.Task marking = System.Threading.Tasks.Task.Run(() => ai.SetAuto3DObjectiveState());
		Assert.True(System.Threading.SpinWait.SpinUntil(() => marking.IsCompleted, 5000) && marking.IsCompletedSuccessfully);
		Assert.Equal(2, spots.currentWeakSpots.Length);
		Assert.NotEqual(spots.currentWeakSpots[0].spot.name, spots.currentWeakSpots[1].spot.name);
		Assert.Empty(errors);
	}

	[Fact]
	public void RespawnersPutBackWhereTheObjectWasAtStartAndAnEnemyStartsItsPatrolOver()
	{
		Level();
		Transform room = new GameObject("Room").transform;
		Respawner box = new GameObject("Box").AddComponent<Respawner>();
		box.transform.parent = room;
		box.transform.position = new Vector3(1, 0, 2);
		Host.Step(1 / 30.0f);
		box.transform.parent = null;
		box.transform.position = new Vector3(5, 3, 5);
		box.transform.rotation = Quaternion.Euler(0, 90, 0);
		box.transform.localScale = new Vector3(2, 2, 2);
		box.ApplyRespawn();
		Assert.Same(room, box.transform.parent);
		Assert.Equal(new Vector3(1, 0, 2), box.transform.position);
		Assert.Equal(Quaternion.identity, box.transform.rotation);
		Assert.Equal(Vector3.one, box.transform.localScale);

		AIPatrolController ai = Enemy(false, new Vector3(-5, 0, 8), new Vector3(-5, 0, 10), new Vector3(-5, 0, 12));
		ai.gameObject.AddComponent<EnemyRespawner>();
		ai.gameObject.SetActive(true);
		Host.Step(1 / 30.0f);
		ai.transform.position = new Vector3(-5, 0, 10);
		Host.Run(0.2f);
		ai.GetComponent<EnemyRespawner>().ApplyRespawn();
		Assert.Equal(new Vector3(-5, 0, 8), ai.transform.position);
		Assert.Equal(0, ai.GetComponent<Tracker>().currentWpt);
		Assert.Equal(eSTATE_IDLE, ai.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void LuhFollowsThePlayerAroundAnObstacleAndTeleportsBackBesideItWhenFar()
	{
		PlayerController player = Level();
		AILuhController luh = Inactive<AILuhController>("Luh", new Vector3(0, 1.2f, 10));
		luh.gameObject.AddComponent<Rigidbody>();
		luh.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
		new GameObject("LuhBody").transform.parent = luh.transform;
		AILuhObstacle rock = Inactive<AILuhObstacle>("Rock", new Vector3(0.5f, 1.2f, 5));
		rock.influenceRadius = 1.5f;
		luh.gameObject.SetActive(true);
		rock.gameObject.SetActive(true);
		// A level script hands it the player to follow: it flies to it, swerving away from the rock.
		luh.OnFollowing(player.transform);
		Host.Run(2);
		Assert.InRange(luh.transform.position.z, 4, 7);
		Assert.True(luh.transform.position.x < -0.2f);
		Host.Run(3);
		Assert.InRange(Vector3.Distance(luh.transform.position, player.transform.position), 1, 2);
		Assert.True(luh.rigidbody.velocity.magnitude < 0.2f);
		// The player 20 m away: Luh flies through things to its side, then is solid again.
		player.transform.position = new Vector3(20, 0, 0);
		Host.Step(1 / 30.0f);
		Assert.True(luh.collider.isTrigger);
		Host.Run(0.6f);
		Assert.False(luh.collider.isTrigger);
		Assert.True(Vector3.Distance(new Vector3(20.5f, 1.2f, 0.5f), luh.transform.position) < 0.01f);
		Assert.Empty(errors);
	}
}
