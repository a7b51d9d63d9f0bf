/*
 * Tests for interactive props: switches, floor buttons, doors and gates, laser gates, health
 * shrines, bombs and destructible walls, moving, rotating and carousel platforms, floating blocks,
 * floaters and scrolling materials, each placed in the level that EnemyTests.Level builds. Each
 * test builds its objects inactive with Box, Mark or EnemyTests.Inactive, sets their fields, and
 * only then activates them. It then advances simulated time with Host.Run or Host.Step and checks
 * states, positions, health and the messages a Probe records in order. Message lists are
 * CustomTarget arrays aimed at that probe, so probe.got shows which events fired and when. Every
 * test except the wall-clip one ends by asserting that the shared errors list stayed empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Probe = EnemyTests.Probe;

/// <summary>Jobs 28 and 30: interactive props and platforms, in the level the start builds.</summary>
public class PropsTests : EngineTest
{
	/// <summary>An inactive object with its scripts and a 1 m box collider standing on its origin.</summary>
	internal static T Box<T>(string name, Vector3 at, bool trigger, params Type[] more) where T : Component
	{
		// The object stays inactive, so callers can set fields before SetActive(true); the extra
		// components go on before the collider is added.
		T t = EnemyTests.Inactive<T>(name, at);
		foreach (Type type in more) t.gameObject.AddComponent(type);
		BoxCollider box = t.gameObject.AddComponent<BoxCollider>();
		// A BoxCollider defaults to a 1 m cube, so a centre at y 0.5 puts its bottom face on the
		// given point and its top at 1 m.
		box.center = new Vector3(0, 0.5f, 0);
		box.isTrigger = trigger;
		return t;
	}

	/// <summary>
	/// Gives a one-element array, so each event sends exactly one named message to the probe's
	/// object.
	/// </summary>
	internal static CustomTarget[] To(Probe probe, string message) { return new[] { new CustomTarget(probe.gameObject, message) }; }

	/// <summary>
	/// Creates a bare transform at a world point, used as a waypoint or reset point for platforms
	/// and carousels.
	/// </summary>
	internal static Transform Mark(string name, Vector3 at)
	{
		Transform t = new GameObject(name).transform;
		t.position = at;
		return t;
	}

	/// <summary>
	/// Projects the world point through the main camera, then holds a one-finger, single-tap touch
	/// there for one 1/30 s frame as Began and one as Ended.
	/// </summary>
	static void Tap(Vector3 world)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended }) {
			Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(s.x, s.y), tapCount = 1, phase = phase });
			Host.Step(1 / 30.0f);
		}
		// Clearing the touches keeps later frames from seeing a stale touch.
		Host.SetTouches();
	}

	[Fact]
	public void ATappedSwitchTurnsOnSendingItsMessagesThenIsLockedAndSaysSo()
	{
		PlayerController player = EnemyTests.Level();
		Probe probe = EnemyTests.NewProbe();
		AnimatedSwitchController lever = Box<AnimatedSwitchController>("Switch", new Vector3(0, 0, 3), false, typeof(Animation));
		lever.messagesOnInteractionBegin = To(probe, "Begun");
		lever.messagesOnTurnedOn = To(probe, "On");
		lever.messagesOnTurnedOff = To(probe, "Off");
		lever.gameObject.SetActive(true);
		// The player runs to the tapped switch (put there: no root motion here); reaching it begins the interaction.
		Tap(lever.transform.position + Vector3.up * 0.5f);
		Assert.Equal(EPlayerState.eSTATE_RUN_TO_TARGET, player.currentState);
		// At z 2.3 the player stands 0.7 m in front of the lever at z 3, which is close enough
		// that reaching it begins the interaction.
		player.transform.position = new Vector3(0, 0, 2.3f);
		Host.Run(0.2f);
		Assert.Equal(ESwitchState.eSTATE_SWITCHING_ON, lever.currentState);
		Assert.Equal(new[] { "Begun" }, probe.got);
		// After 0.6 s in all, the switching-on phase has ended, and "On" follows "Begun" exactly
		// once.
		Host.Run(0.4f);
		Assert.Equal(ESwitchState.eSTATE_ON, lever.currentState);
		Assert.Equal(new[] { "Begun", "On" }, probe.got);
		// Used once, it is locked: it only says so.
		lever.BeginInteraction();
		Host.Run(0.5f);
		Assert.True(DialogueManager.GetInstance().IsShowingDialogue());
		Assert.Equal(ESwitchState.eSTATE_ON, lever.currentState);
		// The count stays 2 because the locked lever sent neither "On" nor "Off" again.
		Assert.Equal(2, probe.got.Count);

		// One that doesn't lock, on a timer, turns itself off.
		AnimatedSwitchController timed = Box<AnimatedSwitchController>("TimedSwitch", new Vector3(4, 0, 3), false, typeof(Animation));
		timed.lockOnUsed = false;
		timed.hasTimer = true;
		timed.timer = 1;
		// The chained assignment gives both lists the same empty array, so only this switch's
		// "Off" reaches the probe.
		timed.messagesOnInteractionBegin = timed.messagesOnTurnedOn = new CustomTarget[0];
		timed.messagesOnTurnedOff = To(probe, "Off");
		timed.gameObject.SetActive(true);
		timed.BeginInteraction();
		// Timer 1 plus the switching time means it is still on at 1.4 s; by 2.1 s it has switched
		// off.
		Host.Run(1.4f);
		Assert.Equal(ESwitchState.eSTATE_ON, timed.currentState);
		Host.Run(0.7f);
		Assert.Equal(ESwitchState.eSTATE_OFF, timed.currentState);
		// Index 2 is the third message the probe has received, after the first lever's "Begun" and
		// "On".
		Assert.Equal("Off", probe.got[2]);
		Assert.Empty(errors);
	}

	[Fact]
	public void AFloorButtonIsPressedByThePlayerOnlyThenTimesOutAndIsReleased()
	{
		PlayerController player = EnemyTests.Level();
		Probe probe = EnemyTests.NewProbe();
		AnimatedButtonController button = Box<AnimatedButtonController>("Button", new Vector3(3, 0, 0), true, typeof(Animation));
		button.hasTimer = true;
		button.timer = 1;
		button.customTargetsOnPressed = To(probe, "On");
		button.customTargetsOnReleased = To(probe, "Released");
		button.customTargetsOnTimedOut = To(probe, "TimedOut");
		button.gameObject.SetActive(true);
		// A rigidbody crate stands on the button, and no message follows it, so only the player
		// presses the button.
		Box<Rigidbody>("Crate", new Vector3(3, 0, 0), false).gameObject.SetActive(true);
		Host.Run(0.2f);
		Assert.Empty(probe.got);
		player.transform.position = new Vector3(3, 0, 0);
		Host.Run(1.2f);
		Assert.Equal(new[] { "On" }, probe.got);
		// Stepping off the pressed button starts its timer; it times out, then is released once its clip has played.
		player.transform.position = Vector3.zero;
		// With timer 1, nothing has timed out at 0.9 s after stepping off, and "TimedOut" has
		// arrived by 1.2 s.
		Host.Run(0.9f);
		Assert.Equal(new[] { "On" }, probe.got);
		Host.Run(0.3f);
		Assert.Equal(new[] { "On", "TimedOut" }, probe.got);
		Host.Run(1);
		Assert.Equal(new[] { "On", "TimedOut", "Released" }, probe.got);
		// Without a timer, stepping off releases it at once.
		button.hasTimer = false;
		player.transform.position = new Vector3(3, 0, 0);
		Host.Run(1.2f);
		player.transform.position = Vector3.zero;
		Host.Run(1.2f);
		Assert.Equal(new[] { "On", "TimedOut", "Released", "On", "Released" }, probe.got);
		Assert.Empty(errors);
	}

	[Fact]
	public void DoorsOpenForThePlayerFromTheirFrontAndCloseAfterItLeavesAndAGateRunsAQueuedClose()
	{
		PlayerController player = EnemyTests.Level();
		AnimatedGateController doors = Box<AnimatedGateController>("Doors", new Vector3(-4, 0, 0), true, typeof(Animation));
		doors.animationOn = "doors_open";
		doors.animationOff = "doors_close";
		AutomaticDoorsController automatic = doors.gameObject.AddComponent<AutomaticDoorsController>();
		((BoxCollider) doors.collider).size = new Vector3(1, 1, 3);
		// With back entry off, the player inside the trigger at z -1 does not open the doors; at z
		// +1 they open.
		automatic.backEntryActivated = false;
		automatic.timeToWaitBeforeClosing = 0.5f;
		doors.gameObject.SetActive(true);
		player.transform.position = new Vector3(-4, 0, -1);
		Host.Run(0.3f);
		Assert.False(doors.isOpened);
		player.transform.position = new Vector3(-4, 0, 1);
		Host.Run(0.1f);
		Assert.True(doors.isOpened && doors.IsPlaying());
		Host.Run(0.3f);
		player.transform.position = Vector3.zero;
		// With a 0.5 s wait before closing, the doors are still open 0.5 s after the player leaves
		// and closed 0.2 s later.
		Host.Run(0.5f);
		Assert.True(doors.isOpened);
		Host.Run(0.2f);
		Assert.False(doors.isOpened);
		// Left while still opening, they close after their wait all the same.
		Host.Run(0.5f);
		player.transform.position = new Vector3(-4, 0, 1);
		Host.Run(0.1f);
		Assert.True(doors.isOpened && doors.IsPlaying());
		player.transform.position = Vector3.zero;
		Host.Run(1);
		Assert.False(doors.isOpened);

		// A gate told to close while opening closes once open; its blocking collider follows at once.
		AnimatedGateController gate = Box<AnimatedGateController>("Gate", new Vector3(6, 0, 6), false, typeof(Animation), typeof(BlockingCollider));
		gate.animationOn = "gate_open";
		gate.animationOff = "gate_close";
		gate.gameObject.SetActive(true);
		// The blocking collider turns into a trigger as soon as the gate starts opening, before
		// any clip has played.
		gate.SendMessage("OnOpen");
		Assert.True(gate.collider.isTrigger);
		Host.Run(0.5f);
		gate.SendMessage("OnClose");
		// Closing makes the collider solid at once, but isOpened stays true until the opening
		// finishes; 0.7 s later the gate is closed and its closing clip is playing.
		Assert.False(gate.collider.isTrigger);
		Assert.True(gate.isOpened);
		Host.Run(0.7f);
		Assert.False(gate.isOpened);
		Assert.True(gate.IsPlaying());
		Assert.Empty(errors);
	}

	[Fact]
	public void ALaserGateHurtsTillTurnedOffWithItsBarriersAndAShrineHealsThePlayerInsideAndTellsWhenFull()
	{
		PlayerController player = EnemyTests.Level();
		Probe probe = EnemyTests.NewProbe();
		LaserGateController laser = Box<LaserGateController>("Laser", new Vector3(0, 0, -4), false);
		laser.barriers = new[] { new GameObject("Barrier") };
		laser.gameObject.SetActive(true);
		player.transform.position = new Vector3(0, 0, -4);
		Host.Run(0.1f);
		// Standing in the laser for 0.1 s leaves the player at 98 health.
		Assert.Equal(98, player.combat.health);
		laser.TurnOff();
		// TurnOff deactivates the gate's own object and each of its barriers; TurnOn reactivates
		// them all.
		Assert.False(laser.gameObject.activeSelf || laser.barriers[0].activeSelf);
		laser.TurnOn();
		Assert.True(laser.gameObject.activeSelf && laser.barriers[0].activeSelf);

		player.combat.health = 50;
		HealthShrine shrine = Box<HealthShrine>("Shrine", new Vector3(5, 0, 5), true);
		shrine.recoverySpeed = 100;
		shrine.messageOnFullyRecovered = new CustomTarget(probe.gameObject, "Full");
		shrine.gameObject.SetActive(true);
		// The shrine is 5 m away, so 0.2 s there leaves health unchanged at 50.
		Host.Run(0.2f);
		Assert.Equal(50, player.combat.health);
		player.transform.position = new Vector3(5, 0, 5);
		Host.Run(0.2f);
		// At recoverySpeed 100, 0.2 s inside adds about 20, which gives roughly 70, inside the 60
		// to 80 range.
		Assert.InRange(player.combat.health, 60, 80);
		Host.Run(0.5f);
		// Health refills to 100 again after being set to 90, yet the probe holds one "Full", so
		// the shrine does not repeat the message on a second fill.
		player.combat.health = 90;
		Host.Run(0.2f);
		Assert.Equal(100, player.combat.health);
		Assert.Equal(new[] { "Full" }, probe.got);
		Assert.Empty(errors);
	}

	[Fact]
	public void APickedUpBombExplodesOnItsFuseHurtingWhatIsInReachAndBreakingAWallThenRespawns()
	{
		PlayerController player = EnemyTests.Level();
		Probe probe = EnemyTests.NewProbe();
		DestroyableObject wall = Box<DestroyableObject>("Wall", new Vector3(1, 0, 3), false, typeof(Animation));
		wall.life = 3;
		wall.hitParticles = new GameObject("Sparks");
		wall.messagesOnDestroyed = To(probe, "Destroyed");
		DestroyableObject far = Box<DestroyableObject>("FarWall", new Vector3(6, 0, 6), false);
		AIPatrolController enemy = EnemyTests.Enemy(false, new Vector3(-1, 0, 3));
		foreach (Component c in new Component[] { wall, far, enemy }) c.gameObject.SetActive(true);
		// The bomb's template, far below, and its spawner, which puts a copy half a metre above itself.
		GameObject bomb = Make("Bomb", typeof(SphereCollider), typeof(ExplosiveController));
		// The template sits 50 m below the scene, out of reach of anything the explosion tests.
		bomb.transform.position = new Vector3(0, -50, 0);
		bomb.GetComponent<ExplosiveController>().explosionParticles = new GameObject("Blast");
		Make("Mesh", typeof(MeshRenderer), typeof(RotateOverAxis)).transform.parent = bomb.transform;
		Make("Light", typeof(Light)).transform.parent = bomb.transform;
		ExplosivesSpawner spawner = EnemyTests.Inactive<ExplosivesSpawner>("BombSpawner", new Vector3(0, 0, 2));
		spawner.objectToSpawn = bomb;
		spawner.gameObject.SetActive(true);
		Host.Step(1 / 30.0f);
		GameObject copy = GameObject.Find("Bomb(Clone)");
		// The copy appears 0.5 m above the spawner at (0, 0, 2), parented under "DynamicObjects".
		Assert.True(Vector3.Distance(new Vector3(0, 0.5f, 2), copy.transform.position) < 0.01f);
		Assert.Equal("DynamicObjects", copy.transform.parent.name);

		wall.Hit(1);
		// One hit on a 3-life wall starts its first damage clip.
		Assert.True(wall.animation.IsPlaying("DestroyPart1"));
		Transform mesh = copy.transform.Find("Mesh");
		Quaternion before = mesh.rotation;
		Host.Step(0.1f);
		// The spin over 0.1 s before pickup is the idle baseline for the armed comparison below.
		float idleSpin = Quaternion.Angle(before, mesh.rotation);
		copy.SendMessage("PickedUpObject");
		Host.Run(9.2f);
		before = mesh.rotation;
		Host.Step(0.1f);
		// Armed, the bomb spins faster and faster until it goes off.
		Assert.True(Quaternion.Angle(before, mesh.rotation) > 2 * idleSpin);
		Host.Step(0.1f);
		// A UnityEngine.Object converts to false once destroyed, so this checks that the wall
		// still stands 0.1 s before the blast.
		Assert.True(wall);
		Host.Run(0.2f);
		Assert.Equal(98, player.combat.health);
		// The blast reaches the player and the enemy near the wall, but not the far wall at (6, 0,
		// 6).
		Assert.Equal(18, enemy.combat.health);
		Assert.False(wall);
		Assert.Equal(new[] { "Destroyed" }, probe.got);
		Assert.True(far);
		Assert.False(copy.collider.enabled);
		Host.Run(1.1f);
		// The disabled collider and the restored unit scale show the copy has respawned 1.1 s
		// after exploding.
		Assert.True(copy.collider.enabled && copy.transform.localScale == Vector3.one);
		Assert.Empty(errors);
	}

	[Fact]
	public void ABombThatGoesOffOnImpactLateInItsFuseExplodesOnce()
	{
		EnemyTests.Level();
		DestroyableObject wall = Box<DestroyableObject>("Wall", new Vector3(1, 0, 3), false);
		wall.life = 5;
		wall.gameObject.SetActive(true);
		GameObject bomb = Make("Bomb", typeof(SphereCollider), typeof(ExplosiveController));
		bomb.transform.position = new Vector3(0, 0, 2);
		bomb.GetComponent<ExplosiveController>().explosionParticles = new GameObject("Blast");
		Make("Mesh", typeof(MeshRenderer), typeof(RotateOverAxis)).transform.parent = bomb.transform;
		Make("Light", typeof(Light)).transform.parent = bomb.transform;
		Host.Step(1 / 30.0f);
		bomb.SendMessage("PickedUpObject");
		Host.Run(9);
		// It hits something half a second before its swell would end it.
		bomb.SendMessage("OnHitSomething");
		Host.Run(0.7f);
		// The wall drops from 5 to 3, the loss of one blast, not two.
		Assert.Equal(3, wall.life);
		Host.Run(0.5f);
		Assert.True(bomb.collider.enabled);
		// By now the bomb's collider is enabled again and no "Blast(Clone)" object exists.
		Assert.Null(GameObject.Find("Blast(Clone)"));
		Assert.Empty(errors);
	}

	[Fact]
	public void AWallWithNoHitParticlesStillPlaysItsHitClip()
	{
		EnemyTests.Level();
		DestroyableObject wall = Box<DestroyableObject>("Wall", new Vector3(1, 0, 3), false, typeof(Animation));
		wall.life = 3;
		wall.gameObject.SetActive(true);
		wall.Hit(1);
		Assert.True(wall.animation.IsPlaying("DestroyPart1"));
	}

	[Fact]
	public void PlatformsMoveTurnAndCarryThePlayerUntilTurnedOffAndCarouselsCycle()
	{
		PlayerController player = EnemyTests.Level();
		// A lift under the player, swinging 4 m along x every 4 s; a turning part hears when it changes direction.
		MovingPlatform lift = Box<MovingPlatform>("Lift", new Vector3(0, -0.9f, 0), false);
		((BoxCollider) lift.collider).size = new Vector3(2, 1, 2);
		lift.speed = 0.25f;
		lift.originTarget = Mark("From", lift.transform.position);
		lift.destinationTarget = Mark("To", new Vector3(4, -0.9f, 0));
		RotatingPlatform wheel = EnemyTests.Inactive<RotatingPlatform>("Wheel", new Vector3(0, 1, 0));
		wheel.transform.parent = lift.transform;
		lift.gameObject.SetActive(true);
		wheel.gameObject.SetActive(true);
		Host.Step(1 / 30.0f);
		Assert.Equal("MovingPlatform", lift.tag);
		// After one frame on it, the lift is tagged and the player is parented to it, which is why
		// the player's x tracks the lift's to three places.
		Assert.Same(lift.transform, player.transform.parent);
		lift.TurnOn();
		Host.Run(1);
		Assert.InRange(lift.transform.position.x, 1.8f, 2.2f);
		Assert.Equal(lift.transform.position.x, player.transform.position.x, 3);
		// Near the end of the swing the wheel's desired speed flips from 5 to -5.
		Assert.Equal(5, wheel.desiredRotationSpeed);
		Host.Run(1);
		Assert.InRange(lift.transform.position.x, 3.9f, 4.0f);
		Assert.Equal(-5, wheel.desiredRotationSpeed);
		Assert.NotEqual(Quaternion.identity, wheel.transform.localRotation);
		lift.TurnOff();
		Host.Run(0.5f);
		// Turned off at x near 4, the lift stays there for the next half second.
		Assert.InRange(lift.transform.position.x, 3.9f, 4.0f);

		// Two belts moving along z: the one past the reset point goes behind the other.
		CarouselPlatform a = Box<CarouselPlatform>("BeltA", new Vector3(0, 0, 20), false), b = Box<CarouselPlatform>("BeltB", new Vector3(0, 0, 16), false);
		CarouselCycleController cycle = EnemyTests.Inactive<CarouselCycleController>("Belts", Vector3.zero);
		foreach (CarouselPlatform belt in new[] { a, b }) {
			((BoxCollider) belt.collider).size = new Vector3(2, 1, 4);
			belt.localMovementDirection = EDirections.eFORWARD;
			belt.transportationSpeed = 2;
		}
		cycle.carouselPlatformA = a;
		cycle.carouselPlatformB = b;
		cycle.cycleResetPoint = Mark("Reset", new Vector3(0, 0, 22));
		foreach (Component c in new Component[] { a, b, cycle }) c.gameObject.SetActive(true);
		Host.Run(0.5f);
		// At speed 2, 0.5 s moves belt A from z 20 to 21.
		Assert.Equal(21, a.transform.position.z, 1);
		Host.Run(0.6f);
		// Over another 0.6 s, A reaches about 22.2, past the reset at 22, and drops behind B,
		// which is at about 18.2, so A ends at about 14.2, 4 m back.
		Assert.Equal(b.transform.position.z - 4, a.transform.position.z, 3);
		Assert.Empty(errors);
	}

	[Fact]
	public void FloatingBlocksReportInPlaceAndGoingDownFloatersStopAndTexturesScroll()
	{
		EnemyTests.Level();
		Probe probe = EnemyTests.NewProbe();
		FloatingBlock block = EnemyTests.Inactive<FloatingBlock>("Block", new Vector3(8, 0, 0));
		block.durationToDestination = block.durationToOrigin = 1;
		block.onPlatformInPlaceMessages = To(probe, "InPlace");
		block.onPlatformGoingDownMessages = To(probe, "GoingDown");
		block.gameObject.SetActive(true);
		block.OnMoveToDestination();
		Host.Run(1.1f);
		// A duration of 1 lifts the block 3 m, from (8, 0, 0) to (8, 3, 0), within 1.1 s and sends
		// "InPlace" on arrival.
		Assert.Equal(new Vector3(8, 3, 0), block.transform.position);
		Assert.Equal(new[] { "InPlace" }, probe.got);
		block.OnMoveToOrigin();
		// "GoingDown" is sent when the block starts back, before any time passes.
		Assert.Equal(new[] { "InPlace", "GoingDown" }, probe.got);
		Host.Run(1.1f);
		Assert.Equal(new Vector3(8, 0, 0), block.transform.position);

		FlotatingObjectController floater = EnemyTests.Inactive<FlotatingObjectController>("Floater", new Vector3(-8, 1, 0));
		floater.flotationOffset = 0.5f;
		floater.maxActivationDelay = 0;
		MaterialOffsetController lava = Box<MaterialOffsetController>("Lava", Vector3.zero, false, typeof(MeshRenderer));
		lava.renderer.materials = new[] { new Material() };
		lava.speedOffset = new Vector2(0.5f, 0);
		MaterialAnimatedTexture fire = Box<MaterialAnimatedTexture>("Fire", Vector3.zero, false, typeof(MeshRenderer));
		foreach (Component c in new Component[] { floater, lava, fire }) c.gameObject.SetActive(true);
		Host.Run(1);
		// With offset 0.5 and no activation delay, after 1 s it floats just under y 1.5, its start
		// plus the offset.
		Assert.InRange(floater.transform.position.y, 1.45f, 1.5f);
		floater.SendMessage("TurnOff");
		Vector3 stopped = floater.transform.position;
		Host.Run(0.5f);
		Assert.Equal(stopped, floater.transform.position);
		// Lava scrolls 0.5 a second; the 2x2 fire sheet shows frame (10 fps * time) mod 4, top row first.
		Assert.Equal(0.75f, Offset(lava.renderer.materials[0]).x, 2);
		// For example, at a time of 1.23 s the frame is 12 % 4 = 0, which gives offset (0, 0.5);
		// frame 3 gives (0.5, 0).
		int frame = (int) (Time.time * 10) % 4;
		Assert.Equal(new Vector2(frame % 2 * 0.5f, 0.5f - frame / 2 * 0.5f), Offset(fire.renderer.material));
		Assert.Empty(errors);
	}

	/// <summary>The _MainTex offset a script gave the material (the stand-in has no getter: src never reads one).</summary>
	static Vector2 Offset(Material m)
	{
		// The dictionary is read by reflection, and its indexer throws KeyNotFoundException if no
		// script set _MainTex.
		FieldInfo offsets = typeof(Material).GetField("offsets", BindingFlags.NonPublic | BindingFlags.Instance);
		return ((Dictionary<string, Vector2>) offsets.GetValue(m))["_MainTex"];
	}
}
