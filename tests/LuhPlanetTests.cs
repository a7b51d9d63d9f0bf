/*
 * Drives the Luh planet's level script, the room puzzles of its dungeon and the Luh King's AI
 * through simulated play. Each test builds its room from the helpers imported from ArmjobTests,
 * wires fields and CustomTarget messages by hand, then advances time with Host.Run. In place of
 * triggers, animations or other scripts, the tests send the messages those would send. The asserts
 * check game state, object activity, transforms and dialogue display at set moments, so the run
 * lengths between them belong to each test's expectations. Room5 builds the king's room for the
 * last three tests, Tutorials clicks through tutorial popups, and most tests finish by expecting
 * the errors collection to be empty.
 */
using UnityEngine;
using Xunit;
using static ArmjobTests;

/// <summary>The Luh planet's level scripts (job 32) and the Luh King (job 37), each room added to the ArmjobDungeon level.</summary>
public class LuhPlanetTests : EngineTest
{
	/// <summary>
	/// Walks the glasses tutorial chain. Making the 3D glasses available and sending
	/// LearnToUseAuto3D opens the equip tutorials, which Tutorials clicks away. The next tutorial,
	/// titled for the magnetic glove, is expected only after the glasses are actually equipped.
	/// </summary>
	[Fact]
	public void UseTutorialsWaitUntilTheGlassesAreEquipped()
	{
		Level();
		LuhPlanet_LevelScript level = Add<LuhPlanet_LevelScript>("LevelScript");
		level.tutorialLearnToEquip = new[] { "GotAuto3D", "Treasure01" };
		level.tutorialLearnToUse3D = new[] { "GotGrabber" };
		level.doorColliderAux = new GameObject("DoorColliderAux");
		// Lets the level script start with the fields set above before any message reaches it.
		Host.Run(0.2f);
		ItemsManager items = ItemsManager.GetInstance();
		items.SetItemAvailable(EItemType.eITEM_3DGLASSES);
		level.SendMessage("LearnToUseAuto3D");
		Assert.True(items.CanEquipItem(EItemType.eITEM_3DGLASSES));
		// Tutorials returns only the first popup's title, so only the first of the two equip
		// tutorials is checked by name. Its loop must end with the game back in the playing state.
		Assert.Equal("3D glasses", Tutorials());
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		// Tutorials treats a shown popup as the cinematic state, so staying in play for a full
		// second means no further tutorial opened while the glasses were merely available.
		Host.Run(1.0f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		items.EquipItem(EItemType.eITEM_3DGLASSES);
		// Equipping is what unlocks the next tutorial: 0.2 s later it is up, and clicking it away
		// returns to play.
		Host.Run(0.2f);
		Assert.Equal("Magnetic glove", Tutorials());
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		// OnDoorOpened must switch off doorColliderAux at once, with no time run in between.
		level.SendMessage("OnDoorOpened");
		Assert.False(level.doorColliderAux.activeSelf);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Room 2: the crate rides under the pushable box while the box moves, and is handed over to
	/// its target only once the box has stopped.
	/// </summary>
	[Fact]
	public void Room2CrateSnapsOntoItsTargetOnceThePushedBoxSleeps()
	{
		Level();
		Luh_Room2Puzzle room2 = Add<Luh_Room2Puzzle>("Room2");
		Rigidbody box = Make("PushableBox", typeof(BoxCollider), typeof(Rigidbody)).GetComponent<Rigidbody>();
		box.transform.position = new Vector3(0, 2, 5);
		GameObject crate = new GameObject("Crate");
		crate.transform.parent = box.transform; crate.transform.localPosition = Vector3.zero;
		crate.transform.rotation = Quaternion.Euler(0, 0, 70);
		room2.objectivePushableBox = box.gameObject; room2.objectiveCrate = crate;
		room2.pushableBoxTarget = At("BoxTarget", 0, -1, 6); room2.jumpSpotToDeactivate = new GameObject("OldJumpSpot");
		room2.jumpSpotToActivate = new GameObject("NewJumpSpot");
		room2.jumpSpotToActivate.SetActive(false);
		room2.helpCollider = Make("HelpCollider", typeof(BoxCollider)).GetComponent<BoxCollider>();
		room2.helpCollider.enabled = false;
		Host.Run(0.1f);
		// A downward velocity keeps the box moving when the falling event arrives, so 0.3 s later
		// the crate must still be the box's child.
		box.velocity = new Vector3(0, -3, 0);
		room2.SendMessage("OnCubeFallingEvent");
		Host.Run(0.3f);
		Assert.Same(box.transform, crate.transform.parent);
		// Stopping the box lets the puzzle finish within 1 s. The crate is detached, put on the
		// Dungeon layer, set on the target at (0, -1, 6) and turned from its 70 degree tilt to 90
		// on z. The box itself is hidden.
		box.velocity = Vector3.zero;
		Host.Run(1.0f);
		Assert.Null(crate.transform.parent);
		Assert.Equal(LayerMask.NameToLayer("Dungeon"), crate.layer);
		Assert.False(box.gameObject.activeSelf);
		Assert.Equal(new Vector3(0, -1, 6), crate.transform.position);
		Assert.Equal(90.0f, crate.transform.eulerAngles.z, 2);
		// The room's follow-up: the old jump spot goes off, while the new one and the help
		// collider come on.
		Assert.True(!room2.jumpSpotToDeactivate.activeSelf && room2.jumpSpotToActivate.activeSelf && room2.helpCollider.enabled);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Room 3: the NPC is the instigator of the spikes button until a thrown object draws it away.
	/// The entry cinematic opens the room's own spikes, and the solved cinematic ends with the NPC
	/// back on its waypoints.
	/// </summary>
	[Fact]
	public void Room3ThrownObjectSendsTheNpcOffTheSpikesButton()
	{
		Level();
		GameObject npc = Enemy("NPC", new Vector3(-4, 0, 8), new Vector3(-6, 0, 8));
		Luh_Room3Puzzle puzzle = Add<Luh_Room3Puzzle>("Room3");
		puzzle.spikesBarrier = Gate("Spikes", true);
		AnimatedButtonController button = Script<AnimatedButtonController>(Make("NPCButton", typeof(Animation)));
		button.instigator = npc; button.hasTimer = true; button.timer = 0.2f;
		button.customTargetsOnPressed = new[] { new CustomTarget(puzzle.gameObject, "OnSwitchPressed") };
		button.customTargetsOnReleased = new[] { new CustomTarget(puzzle.gameObject, "OnSwitchReleased") };
		Luh_Room3SolvedPuzzleCinematic solved = Add<Luh_Room3SolvedPuzzleCinematic>("Solved");
		solved.npc = npc; solved.button = button; solved.dialogues = new[] { "Armjob_D01" };
		solved.endCinematicMessages = new[] { new CustomTarget(puzzle.gameObject, "OnRoom3PuzzleSolvedCinematicEnded") };
		puzzle.cinematicOnPuzzleSolved = solved; puzzle.npc = npc;
		// The puzzle's last waypoint is the second waypoint of the NPC's tracker; a successful
		// throw moves it to the object.
		puzzle.lastNPCWaypoint = npc.GetComponent<Tracker>().waypoints[1].mTransform;
		puzzle.objectToThrow = At("ThrownObject", -2, 0, 6).gameObject;
		Luh_Room3EntryRoomCinematic entry = Add<Luh_Room3EntryRoomCinematic>("Entry");
		entry.roomSpikesBarrier = Gate("RoomSpikes", false); entry.dialogues = new[] { "Armjob_D02" };
		// 1.5 s in, before any throw, the spikes barrier must be closed.
		Host.Run(1.5f);
		Assert.False(puzzle.spikesBarrier.isOpened);
		entry.SendMessage("OnTriggerCinematic");
		Host.Run(0.1f);
		Talk();
		Assert.True(entry.roomSpikesBarrier.isOpened);

		// Two throws are sent. The first, with the object at (-2, 0, 6), moves the last waypoint
		// there. The second, sent after the object moved to (-3, 0, 7), must leave the waypoint
		// where it is.
		puzzle.SendMessage("OnPlayerThrewObjectSuccessfully");
		puzzle.objectToThrow.transform.position = new Vector3(-3, 0, 7);
		puzzle.SendMessage("OnPlayerThrewObjectSuccessfully");
		Assert.Equal(new Vector3(-2, 0, 6), puzzle.lastNPCWaypoint.position);
		Host.Run(0.1f);
		Talk();
		// After the dialogue, 1.5 s of play opens the spikes barrier while the solved cinematic
		// still holds the game.
		Host.Run(1.5f);
		Assert.True(puzzle.spikesBarrier.isOpened);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, State());
		// The NPC's bus stop at the object.
		solved.SendMessage("NPCGotObject");
		// NPCGotObject ends the cinematic within 0.1 s. The object is then scaled up above 1 on x
		// and, 0.8 s later, hidden, with the NPC following its waypoints again.
		Host.Run(0.1f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Assert.True(puzzle.objectToThrow.transform.localScale.x > 1);
		Host.Run(0.8f);
		Assert.False(puzzle.objectToThrow.activeSelf);
		Assert.Equal(EAIState.eSTATE_FOLLOW_WPT, AI(npc).currentState);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Room 4: the pressure button opens the elevator doors while the player or the pushing block
	/// stands on it. The first press goes through the opening cinematic, and the block's press
	/// holds the doors open for good.
	/// </summary>
	[Fact]
	public void Room4ElevatorDoorsFollowThePlayerOnTheButtonUntilTheBlockHoldsIt()
	{
		Level();
		Luh_Room4Puzzle puzzle = Add<Luh_Room4Puzzle>("Room4");
		GameObject block = Make("PushingBlock", typeof(BoxCollider), typeof(Rigidbody));
		block.transform.position = new Vector3(4, 0, 4);
		GameObject button = Make("ElevatorButton", typeof(BoxCollider), typeof(Animation));
		button.transform.position = new Vector3(0, 0, 3);
		BoxCollider trigger = button.GetComponent<BoxCollider>();
		trigger.isTrigger = true;
		AnimatedButtonController pressure = Script<AnimatedButtonController>(button);
		// The block is the button's additional instigator, so it can press the button as the
		// player does.
		pressure.additionalInstigator = block; pressure.hasTimer = true; pressure.timer = 0.2f;
		pressure.customTargetsOnPressed = new[] { new CustomTarget(puzzle.gameObject, "OnPlayerPressedButtonEvent") };
		pressure.customTargetsOnReleased = new[] { new CustomTarget(puzzle.gameObject, "OnPlayerReleasedButtonEvent") };
		AnimatedGateController doors = Gate("ElevatorDoors", false);
		Luh_Room4OpeningDoorsCinematic opening = Add<Luh_Room4OpeningDoorsCinematic>("Opening");
		opening.elevatorDoors = doors; opening.cameraTravelling = Travelling("ToDoors", new Vector3(0, 4, -2), 3);
		opening.endCinematicMessages = new[] { new CustomTarget(puzzle.gameObject, "OnOpeningDoorsCinematicEnded") };
		Luh_Room4ClosingDoorsCinematic closing = Add<Luh_Room4ClosingDoorsCinematic>("Closing");
		closing.elevatorDoors = doors;
		puzzle.pushingBlock = block; puzzle.elevatorButton = button; puzzle.elevatorDoors = doors;
		puzzle.openingDoorsCinematic = opening; puzzle.closingDoorsCinematic = closing;
		Host.Run(0.2f);
		Transform player = GameUtils.playerTransform;

		// The first press plays the opening cinematic; stepping off before it ends closes the doors after it.
		player.position = button.transform.position;
		Host.Run(0.5f);
		Assert.True(opening.GetIsPlaying());
		player.position = Vector3.zero;
		// The opening cinematic keeps playing after the player steps off. The doors open only
		// about 3.3 s after the press (0.5 + 1.5 + 1.3 s), then close within 1.5 s because nobody
		// is on the button any more.
		Host.Run(1.5f);
		Assert.True(opening.GetIsPlaying());
		Assert.False(doors.isOpened);
		Host.Run(1.3f);
		Assert.True(doors.isOpened);
		Host.Run(1.5f);
		Assert.False(doors.isOpened);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		// Later presses open and close the doors directly.
		player.position = button.transform.position;
		Host.Run(0.5f);
		Assert.True(doors.isOpened);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		player.position = Vector3.zero;
		// Stepping off later closes the doors within 2.5 s, again without a cinematic.
		Host.Run(2.5f);
		Assert.False(doors.isOpened);
		// The block on the button solves it for good.
		block.transform.position = button.transform.position;
		Host.Run(0.5f);
		Assert.True(doors.isOpened);
		// Once the block holds the button, the button's trigger is disabled and the block's
		// rigidbody is frozen in x and z only. Moving the block away by hand afterwards must leave
		// the doors open.
		Assert.False(trigger.enabled);
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ, block.rigidbody.constraints);
		block.transform.position = new Vector3(4, 0, 4);
		Host.Run(2.5f);
		Assert.True(doors.isOpened);
		Assert.Empty(errors);
	}

	/// <summary>
	/// Room 5's first warning: its cinematic, then the glasses shooting tutorial, and some 30 s
	/// later Hazel's complaint. OnLuhFollowing then sets the door entries.
	/// </summary>
	[Fact]
	public void Room5HazelComplainsWhenTheTimeRunsOutAfterTheWarning()
	{
		Level();
		AILuhKingController king;
		Luh_Room5Puzzle puzzle = Room5(out king);
		Luh_Room5LuhKingFirstWarningCinematic warning = Add<Luh_Room5LuhKingFirstWarningCinematic>("FirstWarning");
		warning.luhKingTransform = king.transform; warning.CT_finalTransform = new GameObject("WarningShot").transform;
		warning.dialogues = new[] { "Armjob_D02" };
		warning.endCinematicMessages = new[] { new CustomTarget(puzzle.gameObject, "OnLuhKingFirstWarningCinematicEnded") };
		puzzle.tutorialLearnToAuto3DShoot = new[] { "GotAuto3D" };
		GameUtils.playerTransform.position = new Vector3(2, 0, 4);
		Host.Run(0.2f);
		Assert.False(puzzle.doors1.frontEntryActivated || puzzle.doors2.backEntryActivated || puzzle.helmet.activeSelf || puzzle.bombItem.activeSelf);
		warning.SendMessage("OnTriggerCinematic");
		// Triggering the warning places CT_finalTransform at once, before any time runs. With the
		// player at (2, 0, 4) it lands at (1, camera height, 4), taking its y from the camera
		// manager.
		Assert.Equal(new Vector3(1, GameUtils.cameraManager.transform.position.y, 4), warning.CT_finalTransform.position);
		Host.Run(0.2f);
		Talk();
		Host.Run(0.2f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		puzzle.SendMessage("ShowAuto3DShootTutorial");
		Assert.Equal("3D glasses", Tutorials());
		// Play goes on for 26 s after the tutorial with no dialogue. Between 26 s and 29.5 s the
		// complaint dialogue must come up.
		Host.Run(26f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Host.Run(3.5f);
		Assert.True(DialogueManager.GetInstance().IsShowingDialogue());
		Talk();
		puzzle.SendMessage("OnLuhFollowing");
		Assert.True(puzzle.doors1.frontEntryActivated && puzzle.doors1.backEntryActivated && !puzzle.doors2.frontEntryActivated);
		Assert.Empty(errors);
	}

	/// <summary>
	/// The Luh King hears Hazel within 3 m, plays its fright and escapes away from her. The second
	/// escape brings Hazel's complaint. The glasses' final hit then knocks its helmet off, and the
	/// battle-ended cinematic reveals the bomb.
	/// </summary>
	[Fact]
	public void LuhKingFleesFromHazelUntilTheGlassesStunHim()
	{
		Level();
		AILuhKingController king;
		Luh_Room5Puzzle puzzle = Room5(out king);
		// With two escapes allowed, the second detection below is the one that brings the
		// complaint.
		puzzle.maxLuhKingEscapes = 2;
		Luh_Room5OnLuhKingBattleEndedCinematic ended = Add<Luh_Room5OnLuhKingBattleEndedCinematic>("BattleEnded");
		ended.luhKingTransform = king.transform; ended.bombItem = puzzle.bombItem;
		ended.itemEffects = Make("EffectsMesh", typeof(MeshRenderer));
		ended.itemEffects.transform.parent = puzzle.itemEffects.transform; ended.dialogues = new[] { "Armjob_D01" };
		ended.sequences = new[] { new ComposedCinematic.Sequence { endOnAnimationDuration = false }, new ComposedCinematic.Sequence { animationDuration = 1 } };
		puzzle.OnLuhKingBattleEndedCinematic = ended;
		Luh_Room5OnPickedEspecialObjectCinematic picked = Add<Luh_Room5OnPickedEspecialObjectCinematic>("PickedEspecialObject");
		picked.gateToOpen = Gate("ExitGate", false); picked.dialogues = new[] { "Armjob_D02" };
		picked.sequences = new[] { new ComposedCinematic.Sequence { endOnAnimationDuration = false }, new ComposedCinematic.Sequence { animationDuration = 2 } };
		Host.Run(0.2f);
		// Sends what the warning cinematic's end message sends in the previous test, without
		// playing that cinematic.
		puzzle.SendMessage("OnLuhKingFirstWarningCinematicEnded");
		Animator animator = king.GetComponent<Animator>();

		// Out of hearing (3 m) it idles; heard, it plays its fright and flees away from Hazel, telling the puzzle.
		GameUtils.playerTransform.position = new Vector3(-3.5f, 0, 10);
		Host.Run(0.5f);
		Assert.Equal(EAIState.eSTATE_IDLE, king.currentState);
		GameUtils.playerTransform.position = new Vector3(-2, 0, 8);
		Host.Run(0.1f);
		Assert.Equal(EAIState.eSTATE_DETECT_TARGET, king.currentState);
		// The animator is jumped to DetectTarget by hand. 1 s later the king escapes to a point
		// with x > 0 or z > 10, on the side away from Hazel at x < 0, z < 10.
		animator.Play("Base Layer.DetectTarget");
		Host.Run(1.0f);
		Assert.Equal(EAIState.eSTATE_ESCAPE, king.currentState);
		Assert.True(king.currentEscapePosition.x > 0 || king.currentEscapePosition.z > 10);
		Host.Run(2.0f);
		Assert.Equal(EAIState.eSTATE_IDLE, king.currentState);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		// The second escape is the last one allowed: Hazel complains.
		GameUtils.playerTransform.position = king.transform.position + new Vector3(1, 0, 1);
		Host.Run(0.1f);
		animator.Play("Base Layer.DetectTarget");
		Host.Run(1.3f);
		Assert.True(DialogueManager.GetInstance().IsShowingDialogue());
		Talk();
		Host.Run(0.2f);

		// The glasses' final hit (Auto3DController's calls) knocks the helmet off; back from Auto3D it is stunned.
		king.SendMessage("OnSetReadyToUseAuto3DOnIt");
		king.SetAuto3DObjectiveState();
		king.ReceivedFinalAuto3DHit();
		animator.Play("Base Layer.HitAuto3D");
		Host.Run(0.2f);
		// The final hit throws the king's helmet loose: it is unparented, moved to the
		// PlayerWeapon layer and given an upward velocity.
		Assert.Null(king.helmet.transform.parent);
		Assert.Equal(LayerMask.NameToLayer("PlayerWeapon"), king.helmet.layer);
		Assert.True(king.helmet.rigidbody.velocity.y > 0);
		animator.CrossFade("Base Layer.Idle", 0.1f);
		Host.Run(0.2f);
		Assert.Equal(EAIState.eSTATE_IDLE, king.currentState);
		// Back from Auto3D as stunned, the king moves to the NPCS layer. The puzzle's own helmet
		// appears about 0.5 m to the king's +x side, and the battle-ended cinematic takes over.
		king.SetStateBackFromAuto3DObjectiveState(EAIState.eSTATE_STUNNED);
		Host.Run(0.1f);
		Assert.Equal(LayerMask.NameToLayer("NPCS"), king.gameObject.layer);
		Assert.True(puzzle.helmet.activeSelf);
		Assert.InRange(puzzle.helmet.transform.position.x - king.transform.position.x, 0.45f, 0.55f);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, State());
		// Within 0.8 s the king's Auto3DObjective is no longer ready for the glasses. After the
		// dialogue the bomb and its effects appear. After 1 s more the bomb is at full scale and
		// the effects material is fully opaque.
		Host.Run(0.8f);
		Assert.False(king.GetComponent<Auto3DObjective>().readyToUseAuto3DOnIt);
		Talk();
		Host.Run(0.5f);
		Assert.True(puzzle.bombItem.activeSelf && puzzle.itemEffects.activeSelf);
		Host.Run(1.0f);
		Assert.Equal(Vector3.one, puzzle.bombItem.transform.localScale);
		Assert.Equal(1.0f, ended.itemEffects.renderer.material.color.a, 2);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());

		// The especial object's cinematic, started by message, opens the exit gate and returns the
		// game to play within about 2.5 s.
		picked.SendMessage("OnTriggerCinematic");
		Host.Run(0.2f);
		Talk();
		Host.Run(0.3f);
		Assert.True(picked.gateToOpen.isOpened);
		Host.Run(2.0f);
		Assert.Equal(EGameState.eSTATE_PLAYING, State());
		Assert.Empty(errors);
	}

	/// <summary>
	/// Escaping to a spot straight behind him must turn the king round on the floor. Over 2 s his
	/// height stays 0 to three decimals, and he ends short of z = 7, coming from z = 10.
	/// </summary>
	[Fact]
	public void LuhKingTurningRightRoundToFleeStaysOnTheFloor()
	{
		Level();
		AILuhKingController king;
		Room5(out king);
		Host.Run(0.2f);
		// Facing +z, he is sent to a point straight behind him, Hazel out of hearing.
		king.currentEscapePosition = new Vector3(0, 0, 6);
		// The state is forced to escape directly, skipping detection, so only the turn and walk
		// are exercised.
		king.currentState = EAIState.eSTATE_ESCAPE;
		for (int i = 0; i < 20; i++) {
			Host.Run(0.1f);
			Assert.Equal(0, king.transform.position.y, 3);
		}
		Assert.True(king.transform.position.z < 7);
	}

	/// <summary>Room 5: the puzzle with its doors and items, and the Luh King in a 12 x 12 m room centred 10 m ahead.</summary>
	static Luh_Room5Puzzle Room5(out AILuhKingController king)
	{
		AILuhKingRoomLimits limits = Add<AILuhKingRoomLimits>("Room5Limits");
		limits.transform.position = new Vector3(0, 0, 10); limits.size = new Vector3(12, 0, 12);
		limits.leftMargin = limits.bottomMargin = -2; limits.rightMargin = limits.topMargin = 2;
		GameObject k = At("LuhKing", 0, 0, 10).gameObject;
		// The king is kept inactive while its components are added and its fields set. In Unity
		// their Awake and OnEnable wait until SetActive(true) at the end, when the puzzle, helmet
		// and limits are all in place.
		k.SetActive(false);
		k.layer = LayerMask.NameToLayer("Enemies");
		k.AddComponent<Animator>(); k.AddComponent<LuhKingAudioClips>(); k.AddComponent<Auto3DObjective>();
		king = Script<AILuhKingController>(k);
		k.AddComponent<AILuhKingMotorMecanim>();
		king.characterType = ECharacterType.eCHARACTER_LUHKING; king.spawnLocation = At("LuhKingSpawn", 0, 0, 10);
		// The king's helmet starts as its child; the final Auto3D hit test expects it to be
		// unparented.
		king.roomLimits = limits; king.helmet = new GameObject("KingHelmet"); king.helmet.transform.parent = k.transform;
		Luh_Room5Puzzle puzzle = Add<Luh_Room5Puzzle>("Room5");
		king.luhRoom5Puzzle = puzzle;
		// The puzzle holds a separate helmet object, which the battle test expects to appear
		// beside the stunned king.
		puzzle.luhKing = k; puzzle.helmet = new GameObject("Helmet"); puzzle.bombItem = new GameObject("Bomb");
		puzzle.itemEffects = new GameObject("ItemEffects");
		puzzle.doors1 = Gate("Doors1", false).gameObject.AddComponent<AutomaticDoorsController>();
		puzzle.doors2 = Gate("Doors2", false).gameObject.AddComponent<AutomaticDoorsController>();
		DialogueSimpleCinematic complains = Add<DialogueSimpleCinematic>("HazelComplains");
		complains.dialogues = new[] { "Armjob_D01" };
		puzzle.hazelComplainsCinematic = complains;
		k.SetActive(true);
		return puzzle;
	}

	/// <summary>Presses the tutorial's OK button until the tutorials are over; returns the first one's title.</summary>
	static string Tutorials()
	{
		HUDController hud = HUDController.GetInstance();
		// The first popup gets 0.2 s to show before its title is read.
		Host.Run(0.2f);
		string title = hud.currentTutorialTitleLabel.text;
		// The OK button is pressed for as long as the game stays in the cinematic state, up to 50
		// times with 0.2 s between. A tutorial that never closes therefore ends the loop after 10
		// s of play.
		for (int i = 0; i < 50 && State() == EGameState.eSTATE_CINEMATIC; i++) {
			hud.SendMessage("OnQuitButtonPressed");
			Host.Run(0.2f);
		}
		return title;
	}
}
