using System;
using UnityEngine;
using Xunit;
using S = EPlayerState;
using static EPlayerState;
using static UnityEngine.TouchPhase;

/// <summary>Stands in for an enemy's (or a puzzle's) receiver: records what the player's code sends it.</summary>
public class HitCounter : MonoBehaviour
{
	public int damage;
	public GameObject goalBox;
	void OnHit(int amount) { damage += amount; }
	void ReachedGoalPosition(GameObject box) { goalBox = box; }
}

/// <summary>A level that counts the double taps its input manager hands it.</summary>
public class DoubleTapCounter : LevelManager
{
	public int doubleTaps;
	public override System.Collections.IEnumerator OnDoubleTap(Vector3 touchPosition) { doubleTaps++; yield break; }
}

/// <summary>The player's jobs in the level the start builds. The Animator has no controller: the tests play its states
/// as the player's would. There is no root motion, gravity or collision response: the tests move what must get somewhere.</summary>
public class PlayerTests : EngineTest
{
	const float Frame = 1.0f / 30.0f;
	const string Hand = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/Bip001 R Finger0";

	static PlayerController Level(Action tweak = null)
	{
		Host.SceneBuilder = name => { Scenes.Build(name); if (tweak != null) tweak(); };
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.5f);
		return GameUtils.playerController;
	}

	static Animator Anim { get { return GameUtils.player.GetComponent<Animator>(); } }
	static void Play(string state) { Anim.Play("Base Layer." + state); }
	static void Is(S state) { Assert.Equal(state, GameUtils.playerController.currentState); }
	static void Step() { Host.Step(Frame); }
	static Transform Body { get { return GameUtils.playerTransform; } }
	static Vector2 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	/// <summary>One frame with one finger in that phase; the finger is gone after it ends.</summary>
	static void Finger(TouchPhase phase, Vector2 position, Vector2 delta = default(Vector2), int taps = 1)
	{
		Host.SetTouches(new Touch { position = position, deltaPosition = delta, deltaTime = Frame, tapCount = taps, phase = phase });
		Host.Step(Frame);
		if (phase == Ended) Host.SetTouches();
	}

	static void Tap(Vector2 p) { Finger(Began, p); Finger(Ended, p); }
	static void TapOn(Component c, float height = 1) { Tap(OnScreen(c.transform.position + Vector3.up * height)); }

	/// <summary>A quick swipe to the right, low on the screen.</summary>
	static void Swipe()
	{
		Finger(Began, new Vector2(150, 100));
		for (int i = 1; i <= 4; i++) Finger(Moved, new Vector2(150 + 60 * i, 100), new Vector2(60, 0));
		Finger(Ended, new Vector2(390, 100));
	}

	/// <summary>A finger put down and held still (until lifted); the player moves by step a frame (its root motion).</summary>
	static void Hold(Vector2 p, int frames, float step = 0, Func<bool> until = null)
	{
		Finger(Began, p);
		for (int i = 0; i < frames && (until == null || !until()); i++) { Body.position += Body.forward * step; Finger(Stationary, p); }
	}

	/// <summary>The player runs (root motion) while in that state.</summary>
	static void RunWhile(S state)
	{
		for (int i = 0; i < 90 && GameUtils.playerController.currentState == state; i++) { Body.position += Body.forward * 0.1f; Step(); }
	}

	static GameObject Box(string name, string layer, Vector3 position, Vector3 size, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, size.y * 0.5f, 0);
		box.size = size;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static GameObject On(GameObject go) { go.SetActive(true); return go; }

	static HitCounter Enemy(Vector3 position)
	{
		GameObject enemy = On(Box("Enemy", "Enemies", position, new Vector3(0.8f, 2, 0.8f), typeof(HitCounter)));
		enemy.tag = "Enemy";
		return enemy.GetComponent<HitCounter>();
	}

	/// <summary>Ends a combo the way the controller does: out of the attack state with nothing buffered.</summary>
	static void EndAttack(string state)
	{
		Play(state);
		Host.Run(0.9f);
		Anim.CrossFade("Base Layer.Idle", 0.1f);
		Host.Run(0.2f);
	}

	// ---- job 8: touch input ----

	[Fact]
	public void TouchesReachTheLevelAsPressTapSwipeAndPinch()
	{
		PlayerController player = Level();
		LevelManager level = LevelManager.GetInstance();
		InputManager input = InputManager.GetInstance();
		HitCounter enemy = Enemy(new Vector3(0.5f, 0, 1));
		Vector2 gui = GameObject.Find("GUI_Camera").camera.WorldToScreenPoint(GameObject.Find("PauseButton").transform.position);
		Vector2 onEnemy = OnScreen(enemy.transform.position + Vector3.up);
		// A touch on the HUD is a GUI press; one on the world clears it. A press held past tabMaxTime is no tap.
		Finger(Began, gui);
		Assert.True(level.isPressingGUI);
		Finger(Began, onEnemy);
		Assert.False(level.isPressingGUI);
		Hold(onEnemy, 12);
		Finger(Ended, onEnemy);
		Is(eSTATE_LOCOMOTION);

		// A quick swipe is a finger gesture: a combo attack.
		Swipe();
		Is(eSTATE_COMBO_ATTACK);
		Assert.True(Anim.GetBool("BufferedComboAttack"));
		Assert.Null(player.combat.targetEnemy);
		EndAttack("Attack1");
		Is(eSTATE_LOCOMOTION);

		// A quick release is a tap: the enemy under it is attacked.
		Tap(onEnemy);
		Is(eSTATE_COMBO_ATTACK);
		Assert.Same(enemy.gameObject, player.combat.targetEnemy);

		// Two fingers moving apart raise the pinch speed; closing lowers it.
		float gap = 100;
		Action<TouchPhase, float> fingers = (phase, move) => {
			gap += move;
			Host.SetTouches(new Touch { position = new Vector2(500 - gap, 300), deltaPosition = new Vector2(-move, 0), phase = phase },
				new Touch { fingerId = 1, position = new Vector2(500 + gap, 300), deltaPosition = new Vector2(move, 0), phase = phase });
			Step();
		};
		fingers(Began, 0);
		for (int i = 0; i < 3; i++) fingers(Moved, 20);
		Assert.True(input.IsDoingPinch());
		Assert.True(input.GetPinchSpeed() > 1);
		for (int i = 0; i < 6; i++) fingers(Moved, -20);
		float closing = input.GetPinchSpeed();
		Assert.True(closing < -1);
		// Without fingers it dies away.
		Host.SetTouches();
		Host.Run(1);
		Assert.InRange(input.GetPinchSpeed(), closing * 0.01f, 0);
		Assert.Empty(errors);
	}

	[Fact]
	public void DoubleTapEndsOnlyACinematicSequenceLevel()
	{
		Host.SceneBuilder = Scenes.Build;
		Make("GameManager", typeof(GameManager));
		GameObject go = new GameObject("LevelManager");
		go.SetActive(false);
		LevelManager level = go.AddComponent<LevelManager>();
		level.levelType = ELevelType.eTRAVEL;
		level.defaultNextLevelName = "MainMenu";
		On(go);
		Make("InputManager", typeof(InputManager));
		Step();
		// In a travel level a double tap does nothing, nor does a single tap in a cinematic sequence.
		Finger(Ended, new Vector2(500, 400), taps: 2);
		Host.Run(0.3f);
		level.levelType = ELevelType.eCINEMATIC_SEQUENCE;
		Finger(Ended, new Vector2(500, 400));
		Host.Run(0.3f);
		Assert.Equal("", Application.loadedLevelName);
		Finger(Ended, new Vector2(500, 400), taps: 2);
		Host.Run(0.3f);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		Assert.Equal("MainMenu", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Empty(errors);
	}

	[Fact]
	public void ASecondTapHeldForSomeFramesIsOneDoubleTap()
	{
		Make("GameManager", typeof(GameManager));
		GameObject go = new GameObject("LevelManager");
		go.SetActive(false);
		DoubleTapCounter level = go.AddComponent<DoubleTapCounter>();
		level.levelType = ELevelType.eCINEMATIC_SEQUENCE;
		On(go);
		Make("InputManager", typeof(InputManager));
		Step();
		Vector2 p = new Vector2(500, 400);
		Finger(Began, p, taps: 2);
		for (int i = 0; i < 5; i++) Finger(Stationary, p, taps: 2);
		Finger(Ended, p, taps: 2);
		Assert.Equal(1, level.doubleTaps);
		Assert.Empty(errors);
	}

	// ---- job 9: moving, jumping, falling, platforms, pushing ----

	[Fact]
	public void AHeldFingerTurnsThePlayerAndSetsItsSpeedOutsideTheDeadZone()
	{
		Level();
		Vector2 player = OnScreen(Body.position);
		// 200 px right: it turns right and runs; released, it stops.
		Hold(player + new Vector2(200, 0), 30);
		Assert.Equal(90, Body.eulerAngles.y, 1);
		Assert.Equal(1, Anim.GetFloat("Speed"), 2);
		Finger(Ended, player + new Vector2(200, 0));
		Host.Run(0.5f);
		Assert.True(Anim.GetFloat("Speed") <= 0);
		// Inside the 45 px dead zone it neither turns nor runs.
		Hold(player + new Vector2(-30, -30), 30);
		Assert.Equal(90, Body.eulerAngles.y, 1);
		Assert.True(Anim.GetFloat("Speed") <= 0);
		// Up and to the left on screen, held a little: it turns that way and walks.
		Hold(player + new Vector2(-100, 100), 10);
		Assert.Equal(315, Body.eulerAngles.y, 1);
		Assert.InRange(Anim.GetFloat("Speed"), 0.1f, 0.9f);
		Assert.Empty(errors);
	}

	[Fact]
	public void OnAPlanetTheMotorPullsThePlayerToTheGroundAndUprightsIt()
	{
		Level(() => {
			GameObject.Find("LevelManager").GetComponent<LevelManager>().levelType = ELevelType.ePLANET;
			GameObject.Find("Floor").layer = LayerMask.NameToLayer("Planet");
		});
		Assert.False(Body.rigidbody.useGravity);
		Body.rotation = Quaternion.Euler(0, 0, 30);
		for (int i = 0; i < 45; i++) {
			// Pulled along its own down (the ground holds it up).
			Body.rigidbody.velocity = Body.position = Vector3.zero;
			Step();
			Assert.True(Vector3.Dot(Body.rigidbody.velocity, Body.up) < -0.2f);
		}
		Assert.True(Vector3.Angle(Body.up, Vector3.up) < 3);
		// (Not asserted clean: this dungeon's pause menu has no planet map.)
	}

	static JumpTrigger JumpSpot(Vector3 position, MatchTarget target)
	{
		JumpTrigger spot = On(Box("JumpSpot", "Default", position, new Vector3(2, 1, 0.4f), typeof(JumpTrigger))).GetComponent<JumpTrigger>();
		spot.jumpMatchTarget = target;
		return spot;
	}

	[Fact]
	public void RunningIntoAJumpSpotJumpsToItsTarget()
	{
		PlayerController player = Level();
		GameObject landing = new GameObject("Landing");
		landing.SetActive(false);
		landing.transform.position = new Vector3(0, 1, 3);
		landing.AddComponent<MatchTarget>().positionXYZWeight = Vector3.one;
		JumpTrigger spot = JumpSpot(new Vector3(0, 0, 1), On(landing).GetComponent<MatchTarget>());
		Play("Locomotion");
		// Too slow, or running across it: no jump.
		Vector2 ahead = OnScreen(new Vector3(0, 0, 5)), across = OnScreen(new Vector3(-5, 0, 0.4f));
		Body.position = new Vector3(0, 0, 0.35f);
		Hold(ahead, 3);
		Hold(across, 30);
		Finger(Ended, across);
		Is(eSTATE_LOCOMOTION);

		// Running at it: the jump starts and the jump state lands the player on the target.
		Body.position = Vector3.zero;
		Hold(ahead, 30, 0.03f, () => player.currentState != eSTATE_LOCOMOTION);
		Is(eSTATE_JUMP);
		Assert.True(Anim.GetBool("ShouldJump"));
		Assert.True(spot.mCollider.isTrigger);
		Play("Jump");
		Host.Run(0.7f);
		Assert.Equal(new Vector3(0, 1, 3), Body.position);
		Assert.False(spot.mCollider.isTrigger);
		Play("Locomotion");
		Step();
		Is(eSTATE_LOCOMOTION);
		Assert.False(Anim.GetBool("ShouldJump"));
		Assert.Empty(errors);
	}

	/// <summary>Off a ledge of that height through a jump spot without target; the player falls (the test moves it
	/// down, as gravity would) and lands.</summary>
	static void FallFrom(float height)
	{
		On(Box("Ledge", "Dungeon", new Vector3(0, 0, -2), new Vector3(4, height, 4)));
		JumpSpot(new Vector3(0, height, 0.2f), null);
		Body.position = new Vector3(0, height, -0.6f);
		Play("Locomotion");
		Vector2 ahead = OnScreen(new Vector3(0, height, 5));
		Hold(ahead, 30, 0.03f, () => GameUtils.playerController.currentState != eSTATE_LOCOMOTION);
		Finger(Ended, ahead);
		Is(eSTATE_FALL);
		Play("Jump");
		for (int i = 0; i < 10; i++) { Body.position += Vector3.forward * 0.25f; Step(); }
		Assert.True(Anim.GetBool("Fall"));
		Play("Fall");
		for (int i = 0; i < 40 && Anim.GetBool("Fall"); i++) { Body.position += Vector3.down * 0.2f; Body.rigidbody.velocity = Vector3.zero; Step(); }
	}

	[Fact]
	public void AFallEndsInARollOrAHardLandingThatCostsHealth()
	{
		PlayerController player = Level();
		FallFrom(4);
		Assert.True(Anim.GetBool("HardLanding"));
		Assert.Equal(95, player.combat.health);
		Assert.True(player.combat.isUntouchable);
		Play("HardLand");
		Step();
		Is(eSTATE_LOCOMOTION);
		Assert.False(Anim.GetBool("HardLanding"));

		player = Level();
		FallFrom(1.5f);
		Assert.True(Anim.GetBool("Roll"));
		Assert.Equal(100, player.combat.health);
		Assert.Empty(errors);
	}

	[Fact]
	public void FallingOrJumpingOntoAnEnemyHitsIt()
	{
		Level();
		HitCounter enemy = Enemy(new Vector3(3, 0, 0));
		Play("Fall");
		Body.position = new Vector3(3, 1.5f, 0);
		Step();
		Assert.Equal(100, enemy.damage);
		Assert.True(Anim.GetBool("Roll"));
		Body.position = Vector3.zero;
		Step();
		Play("Jump");
		Body.position = new Vector3(3, 1.5f, 0);
		Step();
		Assert.Equal(101, enemy.damage);
		Assert.Empty(errors);
	}

	[Fact]
	public void PlatformsUnderThePlayerCarryIt()
	{
		Level();
		MovingPlatform lift = On(Box("Lift", "Dungeon", new Vector3(0, -0.25f, 0), new Vector3(2, 0.3f, 2), typeof(MovingPlatform))).GetComponent<MovingPlatform>();
		lift.originTarget = new GameObject("Origin").transform;
		lift.destinationTarget = new GameObject("Destination").transform;
		lift.originTarget.position = lift.transform.position;
		lift.destinationTarget.position = new Vector3(0, -0.25f, 6);
		lift.speed = 0.25f;
		Step();
		lift.TurnOn();
		Host.Run(1);
		Assert.Same(lift.transform, Body.parent);
		Assert.Equal(3, Body.position.z, 1);

		// Stepping off, it is let go; onto a spinning disc, it turns with it; onto a carousel, it is carried.
		Body.parent = null;
		Body.position = new Vector3(8, 0, 0);
		Step();
		Assert.Null(Body.parent);
		RotatingPlatform disc = On(Box("Disc", "Dungeon", new Vector3(-5, -0.25f, 0), new Vector3(3, 0.3f, 3), typeof(RotatingPlatform))).GetComponent<RotatingPlatform>();
		disc.rotationAxis = Vector3.up;
		Body.position = new Vector3(-4, 0, 0);
		Host.Run(1);
		Assert.Same(disc.transform, Body.parent);
		Assert.Equal(disc.transform.eulerAngles.y, Body.eulerAngles.y, 1);
		Assert.Equal(1, Vector3.Distance(new Vector3(-5, 0, 0), Body.position), 2);
		Body.parent = null;
		CarouselPlatform belt = On(Box("Belt", "Dungeon", new Vector3(8, -0.25f, 8), new Vector3(3, 0.3f, 3), typeof(CarouselPlatform))).GetComponent<CarouselPlatform>();
		belt.transportationSpeed = 2;
		belt.localMovementDirection = EDirections.eLEFT;
		Body.position = new Vector3(8, 0, 8);
		Host.Run(1);
		Assert.Same(belt.transform, Body.parent);
		Assert.InRange(Body.position.x, 6, 6.1f);
		Assert.Empty(errors);
	}

	[Fact]
	public void PushingABoxToItsGoalSnapsItAndTellsThePuzzle()
	{
		Level();
		HitCounter puzzle = Make("Puzzle", typeof(HitCounter)).GetComponent<HitCounter>();
		// The crate: a trigger box around a solid body (tagged, the goal's objective), with a contact point on each side.
		GameObject crate = Box("Crate", "Default", new Vector3(0, 0, 2), new Vector3(1.6f, 1, 1.6f), typeof(Rigidbody), typeof(PushableBoxController));
		PushableBoxController box = crate.GetComponent<PushableBoxController>();
		box.puzzleController = puzzle.gameObject;
		box.messagesOnReachGoal = new CustomTarget[0];
		GameObject body = On(Box("Body", "Default", crate.transform.position, Vector3.one));
		body.transform.parent = crate.transform;
		body.tag = "PushableObject";
		box.contactPoints = new PushableBoxContactPoint[4];
		for (int i = 0; i < 4; i++) {
			GameObject point = Box("Contact", "Default", crate.transform.position + Quaternion.Euler(0, 90 * i, 0) * Vector3.forward * 0.8f, Vector3.zero);
			point.transform.parent = crate.transform;
			box.contactPoints[i] = On(point).AddComponent<PushableBoxContactPoint>();
		}
		On(crate);
		On(Box("Goal", "Default", new Vector3(0, 0, 4.5f), new Vector3(0.4f, 1, 0.4f), typeof(PushableBoxGoal))).GetComponent<PushableBoxGoal>().objectiveBox = body;
		// Walking into its back face starts the push; the start-push state hands over to the box.
		Vector2 ahead = OnScreen(new Vector3(0, 0, 6));
		Play("Locomotion");
		Hold(ahead, 40, 0.05f, () => Anim.GetBool("Pushing"));
		Assert.True(Anim.GetBool("Pushing"));
		Assert.False(crate.collider.isTrigger);
		Play("StartPush");
		Hold(ahead, 10);
		Assert.Equal(0, Vector3.Distance(new Vector3(0, 0, 1.2f), Body.position), 3);
		Anim.CrossFade("Base Layer.Push", 0.2f);
		Hold(ahead, 8);
		Assert.Equal(0, crate.rigidbody.drag);
		Assert.Equal(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX, crate.rigidbody.constraints);

		// Pushed (the test moves both) onto the goal: the box snaps to it and the puzzle hears of it.
		for (int i = 0; i < 60 && Anim.GetBool("Pushing"); i++) {
			Body.position += Vector3.forward * 0.05f;
			crate.transform.position += Vector3.forward * 0.05f;
			Finger(Stationary, ahead);
		}
		Assert.False(Anim.GetBool("Pushing"));
		Assert.True(crate.collider.isTrigger);
		Finger(Ended, ahead);
		Host.Run(1.2f);
		Assert.Equal(new Vector3(0, 0, 4.5f), crate.transform.position);
		Assert.Same(crate, puzzle.goalBox);
		Assert.False(box.enabled);
		Assert.Empty(errors);
	}

	// ---- job 10: tapping the world ----

	static AnimatedSwitchController Switch(Vector3 position)
	{
		GameObject go = Box("Switch", "InteractiveObjects", position, new Vector3(0.5f, 1, 0.5f), typeof(Animation), typeof(AnimatedSwitchController));
		AnimatedSwitchController s = go.GetComponent<AnimatedSwitchController>();
		s.messagesOnInteractionBegin = s.messagesOnTurnedOn = s.messagesOnTurnedOff = new CustomTarget[0];
		return On(go).GetComponent<AnimatedSwitchController>();
	}

	[Fact]
	public void TappingTheWorldAttacksEnemiesAndWalksToAndUsesObjects()
	{
		PlayerController player = Level();
		HitCounter near = Enemy(new Vector3(0.5f, 0, 1)), far = Enemy(new Vector3(3, 0, 4));
		// A near enemy: a combo on the spot.
		TapOn(near);
		Is(eSTATE_COMBO_ATTACK);
		Assert.True(Anim.GetBool("BufferedComboAttack"));
		EndAttack("Attack1");
		// A far one: run at it, then dash from 2.75 m.
		TapOn(far);
		Is(eSTATE_RUN_TO_DASH_ATTACK);
		RunWhile(eSTATE_RUN_TO_DASH_ATTACK);
		Is(eSTATE_COMBO_ATTACK);
		Assert.True(Anim.GetBool("ReadyToDashAttack"));
		Assert.InRange(Vector3.Distance(Body.position, far.transform.position), 2.4f, 2.75f);
		EndAttack("DashAttack");
		Is(eSTATE_LOCOMOTION);

		// An interactive object: walked to, then used.
		AnimatedSwitchController lever = Switch(new Vector3(-3, 0, 2));
		TapOn(lever, 0.5f);
		Is(eSTATE_RUN_TO_TARGET);
		RunWhile(eSTATE_RUN_TO_TARGET);
		Step();
		Assert.True(Vector3.Distance(Body.position, lever.transform.position) <= 1.2f);
		Assert.Equal(ESwitchState.eSTATE_SWITCHING_ON, lever.currentState);

		// A lit Auto3D target is used; a tap on the HUD does nothing in the world.
		Auto3DTarget target = On(Box("Target01", "Auto3DTargets", new Vector3(2, 0, -1), new Vector3(0.5f, 1, 0.5f), typeof(Auto3DTarget))).GetComponent<Auto3DTarget>();
		Step();
		target.Init();
		target.on = true;
		TapOn(target, 0.5f);
		Assert.True(target.used);
		// A tap on the HUD's pause button acts on the HUD only, not on the enemy seen behind it.
		Ray ray = Camera.main.ScreenPointToRay(new Vector2(962, 714));
		Enemy(ray.GetPoint(-ray.origin.y / ray.direction.y));
		Tap(new Vector2(962, 714));
		Assert.True(LevelManager.GetInstance().isPressingGUI);
		Is(eSTATE_INTERACTION);
		Assert.Null(player.combat.targetEnemy);
		Assert.Empty(errors);
	}

	[Fact]
	public void TapsFollowSelectorsAndIgnoreTooHighEnemiesAndCinematics()
	{
		PlayerController player = Level();
		// A selector stands for the object it references.
		AnimatedSwitchController lever = Switch(new Vector3(-3, 0, 2));
		On(Box("Selector", "Default", new Vector3(3, 0, 3), Vector3.one, typeof(ObjectSelector))).GetComponent<ObjectSelector>().objectReferenced = lever.gameObject;
		Tap(OnScreen(new Vector3(3, 0.5f, 3)));
		Is(eSTATE_RUN_TO_TARGET);
		Assert.Same(lever.gameObject, player.interactiveTarget);
		// A tap on bare ground stops the run.
		Tap(OnScreen(new Vector3(0, 0, 3)));
		Is(eSTATE_LOCOMOTION);

		// An enemy on a ledge is not targeted; during a cinematic no tap acts.
		HitCounter high = Enemy(new Vector3(0.5f, 0.5f, 1));
		TapOn(high);
		Is(eSTATE_LOCOMOTION);
		Assert.Null(player.combat.targetEnemy);
		high.transform.position = new Vector3(0.5f, 0, 1);
		GameManager.GetInstance().currentGameState = EGameState.eSTATE_CINEMATIC;
		TapOn(high);
		Is(eSTATE_LOCOMOTION);
		Assert.Empty(errors);
	}

	// ---- job 11: combo, dash and weapon hits ----

	[Fact]
	public void ComboAttacksChainAndTheWeaponHitsOnlyInsideEachWindow()
	{
		PlayerController player = Level();
		ComboController combo = player.GetComponent<ComboController>();
		HitCounter enemy = Enemy(new Vector3(0.5f, 0, 1));
		// The sword in the right hand, reaching forward.
		GameObject sword = new GameObject("Sword");
		sword.transform.parent = Body.Find(Hand);
		sword.transform.localPosition = new Vector3(0, -0.9f, 0.6f);
		sword.AddComponent<WeaponController>();
		TapOn(enemy);
		Play("Attack1");
		Host.Run(0.5f);
		// Auto-aim has turned the player at the enemy; before the hit window the sword does nothing.
		Assert.InRange(Body.eulerAngles.y, 20, 40);
		Assert.False(combo.isInHitFrame);
		Assert.Equal(0, enemy.damage);
		Host.Run(0.15f);
		Assert.True(combo.isInHitFrame);
		Assert.True(enemy.damage > 0);
		Host.Run(0.3f);
		int afterFirst = enemy.damage;
		Assert.False(combo.isInHitFrame);

		// A swipe buffers the next attack: Attack1 goes on to Attack2, which hits in its own window.
		Swipe();
		Anim.CrossFade("Base Layer.Attack2", 0.1f);
		Host.Run(0.2f);
		Is(eSTATE_COMBO_ATTACK);
		Assert.False(Anim.GetBool("BufferedComboAttack"));
		Host.Run(0.3f);
		Assert.True(enemy.damage > afterFirst);
		// Nothing buffered: leaving Attack2 ends the combo. Attack3 never buffers another.
		Anim.CrossFade("Base Layer.Idle", 0.1f);
		Host.Run(0.2f);
		Is(eSTATE_LOCOMOTION);
		Play("Attack3");
		player.OnComboAttack();
		Step();
		player.OnComboAttack();
		Assert.False(Anim.GetBool("BufferedComboAttack"));

		// Auto-aim drops a target that gets out of its 3 m reach.
		TapOn(enemy);
		Assert.Same(enemy.gameObject, player.combat.targetEnemy);
		enemy.transform.position = new Vector3(0, 0, 5);
		Step();
		Assert.Null(player.combat.targetEnemy);
		Assert.Empty(errors);
	}

	// ---- job 12: taking damage ----

	static DangerousObject Spikes(Vector3 position, EHitType type, int damage)
	{
		DangerousObject spikes = Box("Spikes", "Default", position, new Vector3(1, 1, 0.5f), typeof(DangerousObject)).GetComponent<DangerousObject>();
		spikes.hitType = type;
		spikes.damageInflicted = damage;
		return On(spikes.gameObject).GetComponent<DangerousObject>();
	}

	[Fact]
	public void AHitCostsHealthKnocksBackFreezesShakesAndBlinksThenDeathAtZero()
	{
		PlayerController player = Level();
		Material skin = player.skinnedMeshrenderer.materials[0];
		DangerousObject spikes = Spikes(new Vector3(0, 0, 0.6f), EHitType.eREGULAR_HIT, 30);
		Step();
		Assert.Equal(70, player.combat.health);
		Is(eSTATE_HIT);
		Assert.True(Anim.GetBool("Hit"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(EGameState.eSTATE_PAUSED, GameManager.GetInstance().currentGameState);
		Play("Hit");
		Host.Run(0.2f);
		// The freeze is over; the camera shakes, the player is pushed back 1 m and blinks.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(EGameState.eSTATE_PLAYING, GameManager.GetInstance().currentGameState);
		Assert.True(Camera.main.transform.localPosition.magnitude > 0.001f);
		float alpha = 1;
		for (int i = 0; i < 9; i++) { Step(); alpha = Mathf.Min(alpha, skin.color.a); }
		Assert.Equal(-1, Body.position.z, 1);
		Assert.True(alpha < 0.5f);
		Is(eSTATE_LOCOMOTION);
		// Untouchable for 2 s: the spikes touching again do nothing; then the blinking stops.
		spikes.transform.position = new Vector3(0, 0, -0.4f);
		Host.Run(1.2f);
		Assert.Equal(70, player.combat.health);
		Assert.True(Camera.main.transform.localPosition.magnitude < 0.001f);
		Host.Run(1);
		Assert.False(player.combat.isUntouchable);
		for (int i = 0; i < 6; i++, Step()) Assert.Equal(Color.white, skin.color);

		// A hit that takes the last health kills: dying, then a corpse once the death clip plays.
		spikes.damageInflicted = 80;
		spikes.transform.position = Body.position + new Vector3(0, 0, 5);
		Step();
		spikes.transform.position = Body.position + new Vector3(0, 0, 0.6f);
		Host.Run(0.2f);
		Is(eSTATE_DYING);
		Assert.True(Anim.GetBool("Die"));
		Assert.False(player.IsAlive());
		Play("Dying");
		Step();
		Is(eSTATE_CORPSE);
		Assert.Empty(errors);
	}

	[Fact]
	public void BulletsExplosionsAndFlamesHurtByTheirOwnRules()
	{
		PlayerController player = Level();
		// A bullet flying into the player hits like a blow (it cannot be blocked mid-strike).
		GameObject bullet = new GameObject("Bullet");
		bullet.transform.position = new Vector3(0, 1, 3);
		bullet.AddComponent<ProjectileController>().SetShootProperties(null, Vector3.back, 7);
		player.GetComponent<ComboController>().isInHitFrame = true;
		Host.Run(0.5f);
		Assert.Equal(93, player.combat.health);
		Is(eSTATE_HIT);
		Assert.False(bullet);
		Play("Hit");
		Host.Run(2.5f);
		Play("Idle");

		// An explosion: a hit without knock-back, untouchable 0.8 s longer.
		Vector3 at = Body.position;
		Spikes(at + new Vector3(0, 0, 0.6f), EHitType.eEXPLOSION_HIT, 4);
		Step();
		Assert.Equal(89, player.combat.health);
		Assert.True(Anim.GetBool("ExplosionHit"));
		Assert.Equal(2.8f, player.combat.untouchableTimer, 1);
		Play("HitOnJump");
		Host.Run(0.5f);
		Assert.Equal(at, Body.position);
		Host.Run(2.5f);

		// Flames (the engine's particle collision): a trap hit. While invisible, blows and bullets miss.
		GameObject flames = Box("Flames", "Default", new Vector3(5, 0, 5), Vector3.one, typeof(ParticleEmitter), typeof(AudioSource), typeof(FlamesTrap));
		flames.GetComponent<FlamesTrap>().leakLoopSource = flames.GetComponent<AudioSource>();
		Body.gameObject.SendMessage("OnParticleCollision", On(flames));
		Assert.Equal(79, player.combat.health);
		Is(eSTATE_HIT);
		Play("Idle");
		Host.Run(2.5f);
		player.invisible = true;
		player.OnHit(flames, 5, true);
		player.OnBulletHit(flames, 5);
		Assert.Equal(79, player.combat.health);
		// Mid-strike, a stoppable blow misses too.
		player.invisible = false;
		player.GetComponent<ComboController>().isInHitFrame = true;
		player.OnHit(flames, 5, false);
		Assert.Equal(79, player.combat.health);
		Assert.Empty(errors);
	}

	// ---- job 13: picking up and throwing ----

	static PickableObject Pickable(Vector3 position, EPickableObjectType type)
	{
		GameObject go = Box("Rock", "InteractiveObjects", position, Vector3.one * 0.4f, typeof(PickableObject));
		go.GetComponent<PickableObject>().objectType = type;
		go.GetComponent<PickableObject>().messagesOnPickedUp = new CustomTarget[0];
		return On(go).GetComponent<PickableObject>();
	}

	[Fact]
	public void APickedUpObjectGoesToTheHandAndIsThrownToTheTappedPoint()
	{
		PlayerController player = Level();
		PickableObject rock = Pickable(new Vector3(2, 0, 2), EPickableObjectType.eTYPE_SMALL);
		TapOn(rock, 0.2f);
		RunWhile(eSTATE_RUN_TO_TARGET);
		Step();
		Assert.True(player.HasObject());
		Assert.Same(Body.Find(Hand), rock.transform.parent);
		Assert.Equal(LayerMask.NameToLayer("PickedUpObjects"), rock.gameObject.layer);
		// Holding it, a swipe makes no attack and a tap on an enemy throws at it.
		HitCounter enemy = Enemy(new Vector3(-2, 0, 4));
		player.OnComboAttack();
		Assert.NotEqual(eSTATE_COMBO_ATTACK, player.currentState);
		TapOn(enemy);
		Is(eSTATE_THROW_OBJECT);
		Assert.True(Anim.GetBool("Throw"));

		Play("ThrowObject");
		Host.Run(0.4f);
		Assert.False(player.HasObject());
		Assert.Null(rock.transform.parent);
		Is(eSTATE_LOCOMOTION);
		// A 1 s parabola: the engine has no gravity, so only its level flight is seen to reach the point.
		Vector3 from = rock.transform.position, v = rock.rigidbody.velocity, to = player.rayCastHit.point;
		Assert.Equal(to.y - from.y - Physics.gravity.y / 2, v.y, 2);
		Host.Run(1);
		Assert.Equal(to.x, rock.transform.position.x, 1);
		Assert.Equal(to.z, rock.transform.position.z, 1);
		// Down on the floor (as gravity would bring it) it lands and is frozen again as a grounded object.
		rock.transform.position = to;
		rock.rigidbody.velocity = Vector3.zero;
		Host.Run(0.1f);
		Assert.True(rock.rigidbody.isKinematic);
		Assert.Equal(LayerMask.NameToLayer("InteractiveObjects"), rock.gameObject.layer);
		Assert.Empty(errors);
	}

	[Fact]
	public void ABigObjectIsNotPickedUpButSaysSo()
	{
		PlayerController player = Level();
		PickableObject crate = Pickable(new Vector3(-1.5f, 0, 1.5f), EPickableObjectType.eTYPE_BIG);
		TapOn(crate, 0.2f);
		RunWhile(eSTATE_RUN_TO_TARGET);
		Host.Run(0.5f);
		Assert.False(player.HasObject());
		Assert.Null(crate.transform.parent);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, GameManager.GetInstance().currentGameState);
		Assert.Equal("Hazel", HUDController.GetInstance().leftCharacterNameLabel.text);
		Assert.Empty(errors);
	}
}
