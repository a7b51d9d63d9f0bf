using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The items (JOBS.md 14-16) in the start's level: the pick-up, the pause menu's item panel, the HUD's item
/// button, the 3D glasses on enemies and puzzles, and the grabber.</summary>
public class ItemsTests : EngineTest
{
	const EItemType Glasses = EItemType.eITEM_3DGLASSES, Grabber = EItemType.eITEM_GRABBER;
	const string NothingHere = "There is nothing here to use it on.";

	[Fact]
	public void PickedUpGlassesAreEquippedInThePauseMenuAndTheHudButtonFailsWithNothingInSight()
	{
		Item pickup = null;
		Level(() => {
			pickup = Make("GlassesPickup", typeof(Item)).GetComponent<Item>();
			pickup.transform.position = new Vector3(0, 0.5f, 1);
			pickup.itemType = Glasses;
			pickup.tutorialLineOnGotItem = "GotAuto3D";
			pickup.messagesOnGotItem = new[] { new CustomTarget(GameObject.Find("LevelManager"), "LearnToUseAuto3D") };
		});
		ItemsManager items = ItemsManager.GetInstance();
		HUDController hud = HUDController.GetInstance();
		Assert.False(items.IsItemAvailable(Glasses));

		Tap(pickup.transform.position);
		Host.Run(1.0f);
		Assert.True(items.IsItemAvailable(Glasses));
		Assert.False(items.CanEquipItem(Glasses));
		Assert.Equal(Vector3.zero, pickup.transform.localScale);
		Assert.Equal("3D glasses", hud.currentTutorialTitleLabel.text);
		Assert.Equal("You got the 3D glasses! Use them on a nearby enemy to find its weak spots.", Close(hud, hud.currentTutorialTextLabel));
		Assert.True(items.CanEquipItem(Glasses));
		Assert.False(pickup.gameObject.activeSelf);

		PauseMenuController menu = Find<PauseMenuController>();
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(1.0f);
		ItemsPanelController panel = Find<ItemsPanelController>();
		panel.SendMessage("OnSelectedItem", panel.auto3DIcon);
		Assert.Equal(Glasses, items.GetEquipedItem());
		Assert.Equal("3D glasses", Text(panel.itemName));
		Assert.Equal("Look at a nearby enemy in 3D and hit its weak spots.", Text(panel.itemDescription));
		ItemActivationButtonController button = hud.GetComponent<ItemActivationButtonController>();
		Assert.True(button.itemActivationButton.collider.enabled);
		Assert.Equal(EItemIconState.eSTATE_SEMI, button.auto3DItemIconController.currentState);
		menu.SendMessage("OnPauseButtonEvent");
		Host.Run(1.0f);

		// No objective anywhere: the glasses stay off and the player says the failure line.
		hud.SendMessage("OnItemButtonEvent");
		Host.Step(Frame);
		Assert.Equal(EAuto3DControllerState.eSTATE_DISABLED, Find<Auto3DController>().currentAuto3DControllerState);
		Assert.False(items.activated);
		Assert.Equal(NothingHere, Close(hud, DialogueLabel(hud)));
		Assert.Equal(EGameState.eSTATE_PLAYING, GameManager.GetInstance().currentGameState);
		Assert.Equal(EItemIconState.eSTATE_SEMI, button.auto3DItemIconController.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void ChoosingAnItemNeedsItAvailableKnownAndNoItemInUse()
	{
		Level();
		ItemsManager items = ItemsManager.GetInstance();
		ItemsPanelController panel = Find<ItemsPanelController>();
		Learn(Glasses);
		panel.SendMessage("OnSelectedItem", panel.auto3DIcon);
		Assert.Equal(Glasses, items.GetEquipedItem());

		// Not found yet: nothing happens, and it can't be learned before it is found.
		items.SetItemReadyToBeEquiped(Grabber);
		panel.SendMessage("OnSelectedItem", panel.grabberIcon);
		items.EquipItem(Grabber);
		Assert.Equal(Glasses, items.GetEquipedItem());
		Assert.Equal("Look at a nearby enemy in 3D and hit its weak spots.", Text(panel.itemDescription));
		// Found but not learned: its "don't know how" line.
		items.SetItemAvailable(Grabber);
		panel.SendMessage("OnSelectedItem", panel.grabberIcon);
		Assert.Equal(Glasses, items.GetEquipedItem());
		Assert.Equal("You don't know how to use the magnetic glove yet.", Text(panel.itemDescription));
		// Learned, but an item is in use: only the forbidden flash.
		items.SetItemReadyToBeEquiped(Grabber);
		items.activated = true;
		panel.SendMessage("OnSelectedItem", panel.grabberIcon);
		Assert.Equal(Glasses, items.GetEquipedItem());
		Assert.True(panel.grabberForbiddenTweener.enabled);
		// Free: it is equipped and the HUD shows its icon instead of the glasses'.
		items.activated = false;
		panel.SendMessage("OnSelectedItem", panel.grabberIcon);
		Assert.Equal(Grabber, items.GetEquipedItem());
		Assert.Equal("Magnetic glove", Text(panel.itemName));
		ItemActivationButtonController button = HUDController.GetInstance().GetComponent<ItemActivationButtonController>();
		Assert.Equal(EItemIconState.eSTATE_SEMI, button.grabberItemIconController.currentState);
		Assert.Equal(EItemIconState.eSTATE_OFF, button.auto3DItemIconController.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void GlassesOnAChosenEnemyHitItsWeakSpotsAndLeaveItStunned()
	{
		GameObject near = null, far = null;
		Auto3DTarget[] targets = null;
		Level(() => { targets = Auto3DRoom(); near = Enemy(new Vector3(-2, 0, 5)); far = Enemy(new Vector3(1.5f, 0, 7)); });
		Auto3DController glasses = Equip(Glasses).GetComponent<Auto3DController>();
		ItemController gauge = glasses.GetComponent<ItemController>();
		AIPatrolController ai = far.GetComponent<AIPatrolController>();

		Press();
		Host.Run(0.5f);
		Assert.Equal(EAuto3DControllerState.eSTATE_SELECT, glasses.currentAuto3DControllerState);
		Assert.InRange(Time.timeScale, 0.2f, 0.6f);
		Assert.NotNull(near.GetComponentInChildren(typeof(Auto3DObjectiveSelector)));
		Assert.NotNull(far.GetComponentInChildren(typeof(Auto3DObjectiveSelector)));

		// The camera flies in, then zooms 0.95 m back at 1.5 m/s.
		Auto3DCameraController camera = GameUtils.cameraController.GetComponent<Auto3DCameraController>();
		Tap(far.transform.position + Vector3.up);
		Assert.InRange(Frames(1.0f, () => camera.currentAuto3DCameraState == EAuto3DCameraState.eSTATE_ZOOM_IN), 15, 22);
		Assert.Equal(EAuto3DControllerState.eSTATE_PLAY, glasses.currentAuto3DControllerState);
		Assert.Equal(ECameraMode.eMODE_AUTO3D, GameUtils.cameraManager.currentCameraMode);
		Assert.Equal(EAIState.eSTATE_AUTO3D_OBJECTIVE, ai.currentState);
		Assert.Equal(new Vector3(0, 0, 10), far.transform.position);
		Assert.Equal(1.5f, far.transform.localScale.x, 3);
		Assert.False(near.GetComponent<AIPatrolController>().enabled);
		Assert.True(GameUtils.playerController.invisible);
		// The targets of one of the enemy's distributions, where it puts them.
		Auto3DTarget[] placed = Array.FindAll(targets, t => t.gameObject.activeSelf);
		Assert.Equal(3, placed.Length);
		Assert.All(placed, t => Assert.Equal(9.5f, t.transform.position.z, 3));

		// Line each lit target up with a weak spot and tap it, until every spot is hit.
		Animator animator = far.GetComponent<Animator>();
		WeakSpots spots = far.GetComponent<WeakSpots>();
		for (int hits = 1; hits <= 2; hits++) {
			// The pair that lines up closest to the camera's spot.
			Auto3DTarget target = null;
			Transform spot = null;
			foreach (Auto3DTarget t in Array.FindAll(placed, t => t.gameObject.activeSelf))
				foreach (EffectiveWeakSpot w in Array.FindAll(spots.currentWeakSpots, w => w.enabled))
					if (!target || Offset(t.transform, w.spot.transform) < Offset(target.transform, spot)) { target = t; spot = w.spot.transform; }
			Aim(target.transform, spot, () => target.on);
			Assert.True(target.on);
			Tap(target.transform.position);
			Assert.False(target.gameObject.activeSelf);
			Assert.Equal(2 - hits, Array.FindAll(spots.currentWeakSpots, w => w.enabled).Length);
		}
		Assert.Equal(EAIState.eSTATE_AUTO3D_OBJECTIVE_HIT, ai.currentState);
		Assert.Equal(EAuto3DControllerState.eSTATE_DEACTIVATION_DELAY, glasses.currentAuto3DControllerState);
		Assert.True(animator.GetBool("HitAuto3D"));
		Assert.InRange(gauge.units, 1, ItemController.MAX_UNITS - 1);

		// The animator's part: the hit clip plays, then leaves (the AI then tells the glasses it ended).
		animator.Play("Base Layer.HitAuto3D");
		Host.Step(Frame);
		Assert.False(animator.GetBool("HitAuto3D"));
		animator.CrossFade("Base Layer.Idle", 0.2f);
		Assert.InRange(Frames(1.0f, () => camera.currentAuto3DCameraState == EAuto3DCameraState.eSTATE_ZOOM_OUT), 6, 10);
		Assert.Equal(EAuto3DControllerState.eSTATE_DISABLED, glasses.currentAuto3DControllerState);
		Assert.Equal(EAIState.eSTATE_STUNNED, ai.currentState);
		Assert.Equal(new Vector3(1.5f, 0, 7), far.transform.position);
		Assert.Equal(1.0f, far.transform.localScale.x, 3);
		Assert.True(near.GetComponent<AIPatrolController>().enabled);
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.Equal(EPlayerState.eSTATE_LOCOMOTION, GameUtils.playerController.currentState);
		Assert.False(GameUtils.playerController.invisible);
		Assert.False(ItemsManager.GetInstance().activated);
		Assert.All(targets, t => Assert.False(t.gameObject.activeSelf));
		// The gauge drained while in use and refills once off.
		Assert.Equal(EItemControllerState.eSTATE_OFF, gauge.currentState);
		Host.Run(1.0f);
		Assert.Equal(ItemController.MAX_UNITS, gauge.units);
		Assert.Empty(errors);
	}

	[Fact]
	public void GlassesNeedTheNearestObjectiveVisibleAndReadyAndTheChoiceTimesOut()
	{
		GameObject near = null, far = null;
		Level(() => { Auto3DRoom(); near = Enemy(new Vector3(4.5f, 0, -3)); far = Enemy(new Vector3(0, 0, 6)); });
		Auto3DController glasses = Equip(Glasses).GetComponent<Auto3DController>();
		HUDController hud = HUDController.GetInstance();
		// The nearest is off screen (the farther one is in sight), then in sight but not ready: both fail.
		Assert.False(near.GetComponentInChildren(typeof(SkinnedMeshRenderer)).renderer.isVisible);
		Press();
		Assert.Equal(NothingHere, Close(hud, DialogueLabel(hud)));
		near.transform.position = new Vector3(1, 0, 4);
		near.GetComponent<Auto3DObjective>().readyToUseAuto3DOnIt = false;
		Press();
		Assert.Equal(NothingHere, Close(hud, DialogueLabel(hud)));
		Assert.Equal(EAuto3DControllerState.eSTATE_DISABLED, glasses.currentAuto3DControllerState);
		Assert.Null(far.GetComponentInChildren(typeof(Auto3DObjectiveSelector)));

		// Ready: the choice opens, and closes by itself when no enemy is chosen in time.
		near.GetComponent<Auto3DObjective>().readyToUseAuto3DOnIt = true;
		Press();
		Host.Run(5.0f);
		Assert.Equal(EAuto3DControllerState.eSTATE_SELECT, glasses.currentAuto3DControllerState);
		Host.Run(6.0f);
		Assert.Equal(EAuto3DControllerState.eSTATE_DISABLED, glasses.currentAuto3DControllerState);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.Equal(EPlayerState.eSTATE_LOCOMOTION, GameUtils.playerController.currentState);
		Assert.False(ItemsManager.GetInstance().activated);
		Assert.False(((Auto3DObjectiveSelector) far.GetComponentInChildren(typeof(Auto3DObjectiveSelector))).animatedTexture.activeSelf);
		Assert.Empty(errors);
	}

	[Fact]
	public void GlassesOnAPuzzleSolveItWhenItsObjectiveMeetsItsSpotAndSendItsMessages()
	{
		Auto3DPuzzleController puzzle = null;
		Level(() => puzzle = Puzzle());
		Auto3DController glasses = Equip(Glasses).GetComponent<Auto3DController>();
		Assert.Same(puzzle, glasses.objectivePuzzleController);
		Assert.False(puzzle.objective.activeSelf);

		Press();
		Host.Run(1.0f);
		Assert.Equal(EAuto3DControllerState.eSTATE_PLAY, glasses.currentAuto3DControllerState);
		Assert.True(puzzle.objective.activeSelf);
		Assert.Equal(new Vector3(0, 0, 10), puzzle.objective.transform.position);
		Aim(puzzle.alignSpot, puzzle.objective.transform, () => puzzle.resolved);
		Assert.True(puzzle.resolved);
		Assert.Equal(EAuto3DControllerState.eSTATE_SNAP_PUZZLE, glasses.currentAuto3DControllerState);
		Assert.False(ItemsManager.GetInstance().IsItemAvailable(Grabber));

		// Two seconds later the glasses come off, the objective hides and the puzzle's messages go.
		Host.Run(3.0f);
		Assert.Equal(EAuto3DControllerState.eSTATE_DISABLED, glasses.currentAuto3DControllerState);
		Assert.False(puzzle.objective.activeSelf);
		Assert.True(ItemsManager.GetInstance().IsItemAvailable(Grabber));
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		Assert.Empty(errors);
	}

	[Fact]
	public void GlassesTakenOffAndPutOnAgainFlyInAsSlowlyAsTheFirstTime()
	{
		Level(() => Puzzle());
		Auto3DController glasses = Equip(Glasses).GetComponent<Auto3DController>();
		Auto3DCameraController camera = GameUtils.cameraController.GetComponent<Auto3DCameraController>();
		int[] flyIn = new int[2];
		for (int run = 0; run < 2; run++) {
			Press();
			flyIn[run] = Frames(1.0f, () => camera.currentAuto3DCameraState == EAuto3DCameraState.eSTATE_PRE_ZOOM_IN);
			Assert.Equal(EAuto3DControllerState.eSTATE_PLAY, glasses.currentAuto3DControllerState);
			Press();
			Host.Run(5.0f);
			Assert.Equal(EAuto3DControllerState.eSTATE_DISABLED, glasses.currentAuto3DControllerState);
		}
		Assert.InRange(flyIn[0], 4, 10);
		Assert.Equal(flyIn[0], flyIn[1]);
		Assert.Empty(errors);
	}

	[Fact]
	public void ASolvedPuzzleFailsAndLeavingItsTriggerForgetsIt()
	{
		Auto3DPuzzleController puzzle = null;
		Level(() => puzzle = Puzzle());
		Auto3DController glasses = Equip(Glasses).GetComponent<Auto3DController>();
		puzzle.Resolved();
		Press();
		Assert.Equal(NothingHere, Close(HUDController.GetInstance(), DialogueLabel(HUDController.GetInstance())));
		Assert.Equal(EAuto3DControllerState.eSTATE_DISABLED, glasses.currentAuto3DControllerState);
		Assert.False(puzzle.objective.activeSelf);

		GameUtils.playerTransform.position = new Vector3(0, 0, -6);
		Host.Step(Frame);
		Assert.Null(glasses.objectivePuzzleController);
		GameUtils.playerTransform.position = Vector3.zero;
		Host.Step(Frame);
		Assert.Same(puzzle, glasses.objectivePuzzleController);
		Assert.Empty(errors);
	}

	[Fact]
	public void GrabberLiftsTheTouchedObjectDragsItWithTheFingerAndEndsWhenItLands()
	{
		GameObject crate = null, other = null;
		Level(() => { crate = Crate(new Vector3(1, 0.25f, 4)); other = Crate(new Vector3(-2, 0.25f, 6)); });
		GrabberController grabber = Equip(Grabber).GetComponent<GrabberController>();
		ItemController gauge = grabber.GetComponent<ItemController>();

		Press();
		Assert.Equal(EGrabberControllerState.eSTATE_SELECT, grabber.currentGrabberControllerState);
		Assert.NotNull(crate.GetComponentInChildren(typeof(GrabberObjectiveSelector)));
		Assert.NotNull(other.GetComponentInChildren(typeof(GrabberObjectiveSelector)));

		Vector2 finger = Screen(crate.transform.position);
		Finger(TouchPhase.Began, finger);
		Host.SetTouches(new Touch { fingerId = 0, position = finger, phase = TouchPhase.Stationary });
		Host.Run(2.2f);
		Assert.Equal(EGrabberControllerState.eSTATE_PLAY, grabber.currentGrabberControllerState);
		Assert.Same(crate, grabber.target);
		Assert.Equal(ECameraMode.eMODE_GRABBER, GameUtils.cameraManager.currentCameraMode);
		Assert.Equal(0.9f, crate.transform.position.y, 1);
		Assert.Equal(EItemControllerState.eSTATE_ON, gauge.currentState);

		// The finger, held to the left of it, pulls it left (screen x to world x, screen y to world z) at 2 m/s.
		Vector3 before = crate.transform.position;
		finger = new Vector2(100, Screen(before).y);
		for (int i = 0; i < 30; i++) Finger(TouchPhase.Moved, finger);
		Assert.InRange(crate.transform.position.x - before.x, -2.1f, -1.5f);
		Assert.InRange(crate.transform.position.z - before.z, -0.7f, 0.7f);
		Assert.InRange(gauge.units, 50, 70);
		Finger(TouchPhase.Ended, finger);
		Host.SetTouches();
		Host.Step(Frame);
		Assert.Equal(EGrabberControllerState.eSTATE_FALLING, grabber.currentGrabberControllerState);
		Assert.True(crate.rigidbody.useGravity);
		Assert.Equal(EItemControllerState.eSTATE_STANDBY, gauge.currentState);

		// The stand-in has no gravity: the test gives the fall its speed; the landing on the floor ends the grabber.
		crate.rigidbody.velocity = new Vector3(0, -3, 0);
		Host.Run(0.5f);
		Assert.Equal(EGrabberControllerState.eSTATE_DISABLED, grabber.currentGrabberControllerState);
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		Assert.Equal(EPlayerState.eSTATE_LOCOMOTION, GameUtils.playerController.currentState);
		Assert.Equal(EItemControllerState.eSTATE_OFF, gauge.currentState);
		Assert.False(ItemsManager.GetInstance().activated);
		Assert.Empty(errors);
	}

	[Fact]
	public void AnEmptyGaugeDropsTheObjectAndTheItemFailsUntilRefilledToFull()
	{
		GameObject crate = null;
		Level(() => crate = Crate(new Vector3(1, 0.25f, 4)));
		GrabberController grabber = Equip(Grabber).GetComponent<GrabberController>();
		ItemController gauge = grabber.GetComponent<ItemController>();
		HUDController hud = HUDController.GetInstance();

		// Touching it before the grabber is on does nothing.
		Vector2 finger = Screen(crate.transform.position);
		Finger(TouchPhase.Began, finger);
		Finger(TouchPhase.Ended, finger);
		Assert.Equal(EGrabberControllerState.eSTATE_DISABLED, grabber.currentGrabberControllerState);
		Assert.Null(grabber.target);

		// Held up for 8 s at 12.5 units a second the gauge runs out and the object drops.
		Press();
		Finger(TouchPhase.Began, finger);
		Host.SetTouches(new Touch { fingerId = 0, position = finger, phase = TouchPhase.Stationary });
		Host.Run(8.5f);
		Assert.Equal(0, gauge.units);
		Assert.False(gauge.ready);
		Assert.Equal(EGrabberControllerState.eSTATE_FALLING, grabber.currentGrabberControllerState);
		Finger(TouchPhase.Ended, finger);
		Host.SetTouches();
		crate.rigidbody.velocity = new Vector3(0, -3, 0);
		Host.Run(0.5f);
		Assert.Equal(EGrabberControllerState.eSTATE_DISABLED, grabber.currentGrabberControllerState);

		// Not ready until full again (20 units a second).
		Press();
		Assert.Equal(NothingHere, Close(hud, DialogueLabel(hud)));
		Assert.Equal(EGrabberControllerState.eSTATE_DISABLED, grabber.currentGrabberControllerState);
		Host.Run(3.0f);
		Assert.False(gauge.ready);
		Assert.InRange(gauge.units, 40, 99);
		Host.Run(3.0f);
		Assert.True(gauge.ready);
		Assert.Equal(ItemController.MAX_UNITS, gauge.units);
		Press();
		Assert.Equal(EGrabberControllerState.eSTATE_SELECT, grabber.currentGrabberControllerState);
		Assert.Empty(errors);
	}

	[Fact]
	public void GrabberNeedsTheNearestObjectInSight()
	{
		GameObject hidden = null;
		Level(() => { hidden = Crate(new Vector3(4.5f, 0.25f, -3)); Crate(new Vector3(0, 0.25f, 6)); });
		GrabberController grabber = Equip(Grabber).GetComponent<GrabberController>();
		Assert.False(hidden.GetComponentInChildren(typeof(MeshRenderer)).renderer.isVisible);
		Press();
		Assert.Equal(EGrabberControllerState.eSTATE_DISABLED, grabber.currentGrabberControllerState);
		Assert.Equal(NothingHere, Close(HUDController.GetInstance(), DialogueLabel(HUDController.GetInstance())));
		Assert.False(ItemsManager.GetInstance().activated);
		Assert.Empty(errors);
	}

	// ---- the scene ----

	const float Frame = 1.0f / 30.0f;

	/// <summary>The start's level with what the test adds to it (built with it, so it wakes with it), 2 s in.</summary>
	static void Level(Action extra = null)
	{
		Host.SetScreenSize(1024, 768);
		Host.SceneBuilder = name => { Scenes.Build(name); extra?.Invoke(); };
		Application.LoadLevel(Scenes.FirstLevel);
		Host.Run(2.0f);
	}

	/// <summary>Runs the frames of that many seconds; returns in how many of them the condition held.</summary>
	static int Frames(float seconds, Func<bool> condition)
	{
		int n = 0;
		for (int i = 0; i < seconds * 30; i++) {
			Host.Step(Frame);
			if (condition()) n++;
		}
		return n;
	}

	static T Find<T>() where T : Object { return (T) Object.FindObjectOfType(typeof(T)); }

	static void Learn(EItemType type)
	{
		ItemsManager.GetInstance().SetItemAvailable(type);
		ItemsManager.GetInstance().SetItemReadyToBeEquiped(type);
	}

	/// <summary>Learns the item and chooses it in the item panel; returns the item's object.</summary>
	static GameObject Equip(EItemType type)
	{
		Learn(type);
		ItemsPanelController panel = Find<ItemsPanelController>();
		panel.SendMessage("OnSelectedItem", type == Glasses ? panel.auto3DIcon : panel.grabberIcon);
		return GameObject.Find(type == Glasses ? "3DGlasses" : "Grabber");
	}

	/// <summary>The HUD's item button.</summary>
	static void Press()
	{
		HUDController.GetInstance().SendMessage("OnItemButtonEvent");
		Host.Step(Frame);
	}

	/// <summary>A patrolling enemy of the XML's type eCHARACTER_T_S standing at its one waypoint, with its weak spots.</summary>
	static GameObject Enemy(Vector3 at)
	{
		GameObject e = Make("Enemy", typeof(AIPatrolController), typeof(Animator), typeof(EnemyAudioClips), typeof(Auto3DObjective));
		e.tag = "Enemy";
		e.layer = LayerMask.NameToLayer("Enemies");
		e.transform.position = at;
		e.GetComponent<Animator>().Play("Base Layer.Idle");
		e.GetComponent<AIMotorMecanim>().animationType = EAnimationType.eGENERIC;
		e.GetComponent<CapsuleCollider>().radius = 0.3f;
		e.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		AIPatrolController ai = e.GetComponent<AIPatrolController>();
		ai.characterType = ECharacterType.eCHARACTER_T_S;
		ai.combat.hitParticlesFX = new GameObject("HitFX");
		ai.combat.deathParticlesFX = new GameObject("DeathFX");
		e.GetComponent<Tracker>().waypoints = new[] { new Waypoint { mTransform = new GameObject("Waypoint").transform } };
		e.GetComponent<Tracker>().waypoints[0].mTransform.position = at;
		WeakSpots spots = e.GetComponent<WeakSpots>();
		spots.weakSpotsCount = 2;
		spots.weakSpotParticleEffect = new GameObject("WeakSpotFX");
		Child("Body", e, Vector3.zero, typeof(SkinnedMeshRenderer));
		Child("WeakSpot01", e, new Vector3(-1 / 3f, 2 / 3f, 0));
		Child("WeakSpot02", e, new Vector3(1 / 3f, 2 / 3f, 0));
		return e;
	}

	/// <summary>The Auto3D set: the camera's spot, the fixed near plane, the VR box and the targets Target01..04.</summary>
	static Auto3DTarget[] Auto3DRoom()
	{
		Make("Auto3DCameraLocation", typeof(Auto3DCameraLocation)).transform.position = new Vector3(0, 1, 8);
		Make("Auto3DFixedNearPlaneLocation", typeof(Auto3DFixedNearPlaneLocation)).transform.position = new Vector3(0, 1, 9.2f);
		Make("Auto3DVRBox", typeof(Auto3DVRBox)).transform.position = new Vector3(0, 1, 12);
		Auto3DTarget[] targets = new Auto3DTarget[4];
		for (int i = 0; i < 4; i++) {
			GameObject t = Make("Target0" + (i + 1), typeof(SphereCollider), typeof(ParticleSystem), typeof(MeshRenderer), typeof(Auto3DTarget));
			t.GetComponent<SphereCollider>().radius = 0.1f;
			targets[i] = t.GetComponent<Auto3DTarget>();
			targets[i].fake = false;
			targets[i].materialOn = new Material();
			targets[i].materialOff = new Material();
		}
		return targets;
	}

	/// <summary>The XML's "Auto3DPuzzle01" around the spawn point: its objective goes 10 m ahead, its spot 9.5 m ahead;
	/// solving it makes the grabber available.</summary>
	static Auto3DPuzzleController Puzzle()
	{
		Auto3DRoom();
		GameObject root = Make("Puzzle", typeof(Auto3DPuzzleObjective), typeof(Auto3DPuzzleController));
		Auto3DPuzzleController puzzle = root.GetComponent<Auto3DPuzzleController>();
		puzzle.puzzleName = "Auto3DPuzzle01";
		puzzle.objective = Child("Objective", root, Vector3.zero);
		puzzle.objective.tag = "Puzzle";
		puzzle.alignSpot = Child("AlignSpot", root, new Vector3(0.1f, 0.3f, 9.5f)).transform;
		puzzle.messagesOnPuzzleSolved = new[] { new CustomTarget(GameObject.Find("LevelManager"), "MakeGrabberAvailable") };
		GameObject trigger = Make("PuzzleTrigger", typeof(BoxCollider), typeof(Auto3DPuzzleTrigger));
		trigger.GetComponent<BoxCollider>().size = new Vector3(4, 4, 4);
		trigger.GetComponent<Auto3DPuzzleTrigger>().puzzleObjective = puzzle;
		return puzzle;
	}

	/// <summary>A small pickable crate on the floor.</summary>
	static GameObject Crate(Vector3 at)
	{
		GameObject crate = Make("Crate", typeof(BoxCollider), typeof(PickableObject));
		crate.transform.position = at;
		crate.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
		Child("Mesh", crate, Vector3.zero, typeof(MeshRenderer));
		return crate;
	}

	static GameObject Child(string name, GameObject parent, Vector3 local, params Type[] types)
	{
		GameObject go = Make(name, types);
		go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		return go;
	}

	// ---- the touches and the HUD ----

	static Vector2 Screen(Vector3 world)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		return new Vector2(s.x, s.y);
	}

	static void Finger(TouchPhase phase, Vector2 at)
	{
		Host.SetTouches(new Touch { fingerId = 0, position = at, tapCount = 1, phase = phase });
		Host.Step(Frame);
	}

	static void Tap(Vector3 world)
	{
		Finger(TouchPhase.Began, Screen(world));
		Finger(TouchPhase.Ended, Screen(world));
		Host.SetTouches();
	}

	/// <summary>Where the Auto3D camera lines `near` up with `far` (at the camera's depth).</summary>
	static Vector3 LinedUp(Transform near, Transform far)
	{
		Vector3 c = GameUtils.cameraController.transform.position, n = near.position, f = far.position;
		return new Vector3(n.x + (n.x - f.x) * (n.z - c.z) / (f.z - n.z), n.y + (n.y - f.y) * (n.z - c.z) / (f.z - n.z), c.z);
	}

	static float Offset(Transform near, Transform far) { return Vector3.Distance(LinedUp(near, far), Find<Auto3DCameraLocation>().transform.position); }

	/// <summary>Moves the Auto3D camera with the held mouse until `near` lines up on screen with `far` (and done).</summary>
	static void Aim(Transform near, Transform far, Func<bool> done)
	{
		Host.SetMouseButton(0, true);
		for (int i = 0; i < 60 && !done(); i++) {
			Vector3 d = LinedUp(near, far) - GameUtils.cameraController.transform.position;
			// The camera steps 0.5 * |input|^2 a frame: this input steps it the whole way (at most 0.5).
			float m = Mathf.Sqrt(2 * Mathf.Min(d.magnitude, 0.5f)) / Mathf.Max(d.magnitude, 1e-6f);
			Host.SetAxis("Mouse X", -d.x * m);
			Host.SetAxis("Mouse Y", -d.y * m);
			Host.Step(Frame);
		}
		Host.SetAxis("Mouse X", 0);
		Host.SetAxis("Mouse Y", 0);
		Host.SetMouseButton(0, false);
	}

	static string Text(GameObject go) { return go.GetComponent<UILabel>().text; }

	static UILabel DialogueLabel(HUDController hud) { return (UILabel) hud.leftDialogueGo.GetComponentInChildren(typeof(UILabel)); }

	/// <summary>Once the panel is up, the quit button twice (the text at once, then close); returns the panel's whole text.</summary>
	static string Close(HUDController hud, UILabel label)
	{
		Host.Run(0.5f);
		hud.SendMessage("OnQuitButtonPressed");
		Host.Step(Frame);
		string text = label.text;
		hud.SendMessage("OnQuitButtonPressed");
		Host.Run(1.0f);
		return text;
	}
}
