/*
 * Drives the cinematic system through a built dungeon level in the engine test host. Each test
 * loads the level, adds a MessageLog that records what cinematics send, builds cinematics and
 * camera travellings in code, then advances simulated time with Host.Run and Host.Step. It checks
 * rig positions, game state, camera mode and which player controller is enabled. One frame is
 * stepped after setup and before the trigger message, and the ordered log entries show both which
 * messages arrived and in what state the game was when each end message came.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Records the messages sent to it.</summary>
public class MessageLog : MonoBehaviour
{
	/// <summary>
	/// Entries are appended in arrival order, and tests compare the whole sequence, so order and
	/// count both matter.
	/// </summary>
	public List<string> got = new List<string>();
	void OnCinematicStarted() { got.Add("started"); }
	/// <summary>
	/// Records the game state at the moment the end message arrives: "ended eSTATE_PLAYING" shows
	/// the state was restored before the message went out, while "ended eSTATE_PAUSED" shows a late
	/// end left a pause in place.
	/// </summary>
	void OnCinematicEnded() { got.Add("ended " + GameManager.GetInstance().currentGameState); }
	void OnPlayerReachedPoint() { got.Add("reached"); }
	void OnActionEnded() { got.Add("action ended"); }
	void OnShakeEnded() { got.Add("shake ended"); }
}

public class CinematicTests : EngineTest
{
	/// <summary>
	/// Tests check the camera rig, the camera controller's transform, rather than the main camera
	/// under it.
	/// </summary>
	static Transform Rig { get { return GameUtils.cameraController.transform; } }
	static GameManager Game { get { return GameManager.GetInstance(); } }

	/// <summary>
	/// Builds the dungeon level, lets 0.2 s of game time pass, then adds a fresh log object for the
	/// test to wire cinematics to.
	/// </summary>
	static MessageLog LoadLevel()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.2f);
		return (MessageLog) Make("Log", typeof(MessageLog)).GetComponent(typeof(MessageLog));
	}

	/// <summary>
	/// The distance must be strictly below the tolerance; callers pass tighter or looser bounds
	/// where a travelling ends only approximately.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
	}

	/// <summary>A cinematic with its start and end messages to the log.</summary>
	static T Cinematic<T>(MessageLog log) where T : Cinematic
	{
		// Make creates the object with a T component, and the cast recovers it typed.
		T cinematic = (T) Make("Cinematic", typeof(T)).GetComponent(typeof(T));
		// Each message array holds a single target, so one start and one end produce exactly one
		// log entry each.
		cinematic.startCinematicMessages = new[] { new CustomTarget(log.gameObject, "OnCinematicStarted") };
		cinematic.endCinematicMessages = new[] { new CustomTarget(log.gameObject, "OnCinematicEnded") };
		return cinematic;
	}

	/// <summary>A travelling along an iTweenPath, by its iTweenPathController (which moves the camera rig).</summary>
	static PathCameraTravelling PathTravelling(string name, float time, params Vector3[] nodes)
	{
		// The iTweenPath configured on the next lines is read from this same object.
		GameObject go = Make(name, typeof(iTweenPathController), typeof(PathCameraTravelling));
		// The path is named after the object, so callers give each travelling a distinct name.
		go.GetComponent<iTweenPath>().pathName = name;
		go.GetComponent<iTweenPath>().nodes = new List<Vector3>(nodes);
		PathCameraTravelling travelling = go.GetComponent<PathCameraTravelling>();
		travelling.cameraPath = go.GetComponent<iTweenPathController>();
		// Both completion targets are set to an empty CustomTarget rather than left unset.
		travelling.cameraPath.OnCompleteMessage = new CustomTarget();
		travelling.onCompleteMessage = new CustomTarget();
		travelling.travellingTime = time;
		return travelling;
	}

	/// <summary>
	/// A null final transform is used for returns; the tests then expect the rig to settle at the
	/// third-person pose behind the player, (0, 5.5, -5).
	/// </summary>
	static ToTransformCameraTravelling ToTransform(string name, float time, Transform final)
	{
		ToTransformCameraTravelling travelling = (ToTransformCameraTravelling) Make(name, typeof(ToTransformCameraTravelling)).GetComponent(typeof(ToTransformCameraTravelling));
		travelling.onCompleteMessage = new CustomTarget();
		travelling.travellingTime = time;
		travelling.finalTransform = final;
		return travelling;
	}

	[Fact]
	public void SimpleCinematicTravelsAlongItsPathAndHandsControlBack()
	{
		MessageLog log = LoadLevel();
		SimpleCinematic cinematic = Cinematic<SimpleCinematic>(log);
		// The path ends at (6, 3, 8), which is checked after 1.2 s: the 1.0 s travel plus part of
		// the wait.
		cinematic.cameraTravelling = PathTravelling("IntroPath", 1.0f, new Vector3(0, 8, -5), new Vector3(6, 8, 2), new Vector3(6, 3, 8));
		// With a 1.0 s path and this 0.5 s wait, the return starts about 1.5 s after the trigger,
		// so at 1.2 s only "started" is logged.
		cinematic.timeBeforeAnimation = 0.5f;
		cinematic.returningTravelling = ToTransform("Return", 1.0f, null);
		Host.Step(1 / 30f);

		cinematic.SendMessage("OnTriggerCinematic");
		Host.Step(1 / 30f);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, Game.currentGameState);
		Assert.Equal(ECameraMode.eMODE_CINEMATIC, GameUtils.cameraManager.currentCameraMode);
		Assert.False(GameUtils.playerController.enabled);
		Assert.True(GameUtils.cinematicPlayerController.enabled);
		Assert.Equal(new[] { "started" }, log.got);

		// The rig follows the path to its end and waits there before the return.
		Host.Run(1.2f);
		Near(new Vector3(6, 3, 8), Rig.position, 0.01f);
		Assert.Single(log.got);
		// The return ends where the third-person camera wants to be behind the player.
		Host.Run(1.6f);
		Near(new Vector3(0, 5.5f, -5), Rig.position, 0.1f);
		Assert.Equal(new[] { "started", "ended eSTATE_PLAYING" }, log.got);
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		Assert.True(GameUtils.playerController.enabled);
		Assert.False(GameUtils.cinematicPlayerController.enabled);
		Assert.Empty(errors);
	}

	[Fact]
	public void ComposedCinematicRunsEachSequenceThenWaitsAndHandsBack()
	{
		MessageLog log = LoadLevel();
		ComposedCinematic cinematic = Cinematic<ComposedCinematic>(log);
		Transform shot = Make("Shot").transform;
		shot.position = new Vector3(4, 6, 4);
		shot.LookAt(Vector3.zero);
		cinematic.returnCameraTravelling = ToTransform("Return", 0.5f, null);
		cinematic.sequences = new[] {
			new ComposedCinematic.Sequence { cameraTravelling = ToTransform("ToShot", 0.5f, shot), timeBeforeCameraTravel = 0.2f, timeBeforePlayAnimation = 0.2f, animationDuration = 0.5f },
			new ComposedCinematic.Sequence { cameraTravelling = cinematic.returnCameraTravelling } };
		cinematic.timeAfterEndCinematic = 0.3f;
		// Recorded before the trigger so the final return can be compared with the gameplay
		// rotation.
		Quaternion gameplayRotation = Rig.rotation;
		Host.Step(1 / 30f);

		cinematic.SendMessage("OnTriggerCinematic");
		Host.Run(0.2f);
		// 0.2 s in is still inside the first sequence's timeBeforeCameraTravel, so the rig has not
		// moved.
		Near(new Vector3(0, 5.5f, -5), Rig.position, 0.01f); // waiting before the first travel
		// At 0.8 s, the 0.2 s wait and the 0.5 s travel to the shot are both done.
		Host.Run(0.6f);
		Near(shot.position, Rig.position, 0.2f);
		Assert.True(Quaternion.Angle(shot.rotation, Rig.rotation) < 5);
		// At 1.5 s the remaining 0.2 s timeBeforePlayAnimation and 0.5 s animationDuration have
		// passed with the camera held on the shot.
		Host.Run(0.7f); // the wait and the animation: the camera stays on the shot
		Near(shot.position, Rig.position, 0.2f);
		Host.Run(0.6f); // the second sequence returns the camera to the gameplay pose it recorded
		Near(new Vector3(0, 5.5f, -5), Rig.position, 0.05f);
		Assert.True(Quaternion.Angle(gameplayRotation, Rig.rotation) < 1);
		// The return has finished, but timeAfterEndCinematic (0.3 s) still holds back the end
		// message.
		Assert.Equal(new[] { "started" }, log.got);
		Host.Run(0.4f);
		Assert.Equal(new[] { "started", "ended eSTATE_PLAYING" }, log.got);
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		// Triggered again, it plays from its first sequence to its end once more.
		cinematic.SendMessage("OnTriggerCinematic");
		Host.Run(3);
		Assert.Equal(new[] { "started", "ended eSTATE_PLAYING", "started", "ended eSTATE_PLAYING" }, log.got);
		Assert.Empty(errors);
	}

	[Fact]
	public void DialogueAndGateCinematicsPlayTheirDialoguesAndMoveTheirGates()
	{
		MessageLog log = LoadLevel();
		DialogueSimpleCinematic dialogues = Cinematic<DialogueSimpleCinematic>(log);
		dialogues.dialogues = new[] { "Armjob_D01", "Armjob_D02" };
		GameObject gate = Make("Gate", typeof(Animation), typeof(AnimatedGateController));
		gate.GetComponent<AnimatedGateController>().animationOn = "gate_open";
		GateSimpleCinematic gates = Cinematic<GateSimpleCinematic>(log);
		gates.gateActions = new[] { new GateSimpleCinematic.GateAction { gateTarget = gate.GetComponent<AnimatedGateController>() } };
		HUDController hud = HUDController.GetInstance();
		Host.Step(1 / 30f);

		// The player taps through the lines (a tap finishes the typing, the next closes the line).
		dialogues.SendMessage("OnTriggerCinematic");
		Host.Run(0.5f);
		Assert.True(hud.leftDialogueGo.activeSelf); // Hazel's line, on the left
		// Taps are capped at four, so a line that never advances fails the next assert instead of
		// looping forever.
		for (int i = 0; i < 4 && !hud.rightDialogueGo.activeSelf; i++) { hud.OnQuitButtonPressed(); Host.Run(0.5f); }
		Assert.True(hud.rightDialogueGo.activeSelf); // then the doctor's
		Assert.Equal(new[] { "started" }, log.got);
		for (int i = 0; i < 4 && log.got.Count < 2; i++) { hud.OnQuitButtonPressed(); Host.Run(0.5f); }
		Assert.Equal(new[] { "started", "ended eSTATE_PLAYING" }, log.got);

		gates.SendMessage("OnTriggerCinematic");
		Host.Run(0.2f);
		Assert.True(gate.GetComponent<AnimatedGateController>().isOpened);
		Assert.True(gate.animation.IsPlaying("gate_open"));
		// Four entries: the gate cinematic's start and end follow the dialogue's two within 0.2 s.
		Assert.Equal(4, log.got.Count);
		Assert.Empty(errors);
	}

	[Fact]
	public void CinematicWaitsForThePlayerToStopAndALateEndChangesNoGameState()
	{
		MessageLog log = LoadLevel();
		Cinematic first = Cinematic<Cinematic>(log), second = Cinematic<Cinematic>(log);
		// Only the second is told not to wait; the first keeps its setting, and the test expects
		// it to hold until the player stops.
		second.waitToPlayUntilPlayerStoped = false;
		Host.Step(1 / 30f);

		// Still sliding: the game is in cinematic state at once, but the cinematic waits.
		GameUtils.player.rigidbody.velocity = new Vector3(2, 0, 0);
		first.SendMessage("OnTriggerCinematic");
		Host.Run(0.3f);
		Assert.Equal(EGameState.eSTATE_CINEMATIC, Game.currentGameState);
		Assert.Empty(log.got);
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		GameUtils.player.rigidbody.velocity = Vector3.zero;
		Host.Step(1 / 30f);
		Assert.True(first.GetIsPlaying());
		Assert.Equal(ECameraMode.eMODE_CINEMATIC, GameUtils.cameraManager.currentCameraMode);

		// One that does not wait starts at once; started inside the other, it still restores the dungeon's camera.
		second.SendMessage("OnTriggerCinematic");
		Assert.True(second.GetIsPlaying());
		second.EndCinematic();
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		Assert.Equal(EGameState.eSTATE_PLAYING, Game.currentGameState);

		// A late EndCinematic while the game is paused leaves the pause alone.
		Game.PauseGame();
		first.EndCinematic();
		Assert.Equal(EGameState.eSTATE_PAUSED, Game.currentGameState);
		Assert.Equal(0.0f, Time.timeScale);
		Game.ResumeGame();
		Assert.Equal(EGameState.eSTATE_PLAYING, Game.currentGameState);
		// Order: the first starts once the player stops, the second starts and ends while playing,
		// then the first ends during the pause.
		Assert.Equal(new[] { "started", "started", "ended eSTATE_PLAYING", "ended eSTATE_PAUSED" }, log.got);
		Assert.Empty(errors);
	}

	[Fact]
	public void CinematicPlayerWalksToAPointAndPlaysAnAction()
	{
		MessageLog log = LoadLevel();
		Transform player = GameUtils.playerTransform;
		Animator animator = (Animator) player.GetComponent(typeof(Animator));
		Game.BeginCinematic();
		// The host does not move the player itself; the test later places it at (5, 0, 0), one
		// unit short of the point, and that counts as reached.
		GameUtils.cinematicPlayerController.GoToPosition(new Vector3(6, 0, 0), 1.0f, new CustomTarget(log.gameObject, "OnPlayerReachedPoint"));
		Host.Run(1.0f);
		Assert.True(Vector3.Angle(Vector3.right, player.forward) < 1); // turned to the point
		Assert.True(animator.GetFloat("Speed") > 0.9f);
		Assert.Empty(log.got);
		player.position = new Vector3(5, 0, 0); // the walk's root motion, by the host
		Host.Run(0.1f);
		Assert.Equal(new[] { "reached" }, log.got);

		GameUtils.cinematicPlayerController.PlayAction("PickUp", new CustomTarget(log.gameObject, "OnActionEnded"));
		Assert.True(animator.GetBool("PickUp"));
		Assert.Equal(EPlayerCinematicState.eCINEMATIC_ACTION, GameUtils.cinematicPlayerController.currentState);
		// The animator blends into the action (clearing its bool), then back to idle, which ends the action.
		animator.CrossFade("Base Layer.PickUp", 0.1f);
		Host.Run(0.5f);
		Assert.False(animator.GetBool("PickUp"));
		animator.CrossFade("Base Layer.Idle", 0.1f);
		Host.Step(1 / 30f);
		Assert.Equal(new[] { "reached", "action ended" }, log.got);
		Assert.Equal(EPlayerCinematicState.eCINEMATIC_MOVEMENT, GameUtils.cinematicPlayerController.currentState);
		// An action played with no end message sends none when it ends.
		GameUtils.cinematicPlayerController.PlayAction("PickUp");
		animator.CrossFade("Base Layer.PickUp", 0.1f);
		Host.Run(0.5f);
		animator.CrossFade("Base Layer.Idle", 0.1f);
		Host.Step(1 / 30f);
		Assert.Equal(new[] { "reached", "action ended" }, log.got);
		Assert.Equal(EPlayerCinematicState.eCINEMATIC_MOVEMENT, GameUtils.cinematicPlayerController.currentState);
		Assert.Empty(errors);
	}

	[Fact]
	public void PlanetPathTravellingEndsItsCinematicOnce()
	{
		MessageLog log = LoadLevel();
		SimpleCinematic cinematic = Cinematic<SimpleCinematic>(log);
		PathPlanetCameraTravelling travelling = (PathPlanetCameraTravelling) Make("OrbitTravelling", typeof(PathPlanetCameraTravelling)).GetComponent(typeof(PathPlanetCameraTravelling));
		travelling.onCompleteMessage = new CustomTarget();
		travelling.planetProperties = (PlanetProperties) Make("Planet", typeof(PlanetProperties)).GetComponent(typeof(PlanetProperties));
		travelling.planetProperties.transform.position = new Vector3(0, -20, 0);
		travelling.finalTransform = Make("OrbitEnd").transform;
		travelling.finalTransform.position = new Vector3(6, 8, 2);
		// PathTravelling is used here only for its iTweenPathController; the PathCameraTravelling
		// it also builds is left unused.
		travelling.cameraPath = PathTravelling("Orbit", 1.0f, new Vector3(0, 8, -5), new Vector3(6, 8, 2)).cameraPath;
		travelling.targetPath = Make("OrbitMover").transform;
		// The path moves the OrbitMover object, and the travelling makes the rig follow it.
		travelling.cameraPath.targetToMove = travelling.targetPath.gameObject;
		// Set to 0 for this test.
		travelling.linearToRadiusFactor = 0;
		cinematic.cameraTravelling = travelling;
		Host.Step(1 / 30f);

		cinematic.SendMessage("OnTriggerCinematic");
		Host.Run(0.5f);
		// The mover's position is read, then one frame is stepped, because the rig lags the mover
		// by a frame.
		Vector3 mover = travelling.targetPath.position;
		Host.Step(1 / 30f);
		Near(mover, Rig.position, 0.01f); // the rig rides the path's mover (a frame behind)
		Host.Run(1.5f);
		// A further 1.5 s leaves a single end entry, so the planet travelling ends the cinematic
		// once.
		Assert.Equal(new[] { "started", "ended eSTATE_PLAYING" }, log.got);
		Assert.Empty(errors);
	}
}
