using UnityEngine;
using Xunit;

public class CameraTests : EngineTest
{
	static Transform Rig { get { return GameUtils.cameraController.transform; } }

	static void LoadLevel()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.2f);
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void ThirdPersonCameraFollowsThePlayerAndStopsAndResumesOnItsMessages()
	{
		LoadLevel();
		Transform player = GameUtils.playerTransform;
		Assert.Equal(ECameraMode.eMODE_THIRDPERSON, GameUtils.cameraManager.currentCameraMode);
		Near(new Vector3(0, 5.5f, -5), Rig.position);

		// The player walks (the host moves it as root motion would): the camera springs after it, height plus offset.
		player.position = new Vector3(2, 0, 3);
		Host.Run(2.0f);
		Near(new Vector3(2, 5.5f, -2), Rig.position);
		// The messages the player sends on falling off the level and on its reset.
		GameUtils.cameraController.SendMessage("OnStopFollowingTarget", SendMessageOptions.RequireReceiver);
		player.position = new Vector3(-3, 0, 0);
		Host.Run(1.0f);
		Near(new Vector3(2, 5.5f, -2), Rig.position);
		GameUtils.cameraController.SendMessage("OnBeginFollowingTarget", SendMessageOptions.RequireReceiver);
		Host.Run(2.0f);
		Near(new Vector3(-3, 5.5f, -5), Rig.position);
		Assert.Empty(errors);
	}

	[Fact]
	public void CameraModesSwitchBackAndForth()
	{
		LoadLevel();
		Transform player = GameUtils.playerTransform;
		CameraManager manager = GameUtils.cameraManager;
		float reach = ((ItemController) ((GrabberController) Object.FindObjectOfType(typeof(GrabberController))).GetComponent(typeof(ItemController))).reachDistance;

		// Grabbing (as GrabberController switches): the camera follows the grabbed object, kept within the grabber's reach.
		Transform box = Make("Box").transform;
		box.position = new Vector3(1, 0, 1);
		manager.SetCameraMode(ECameraMode.eMODE_GRABBER, box);
		Host.Run(2.0f);
		Near(new Vector3(1, 5.5f, -4), Rig.position);
		box.position = new Vector3(reach + 10, 0, 0);
		Host.Run(2.0f);
		Near(new Vector3(reach, 5.5f, -5), Rig.position);
		manager.SetCameraMode(ECameraMode.eMODE_THIRDPERSON, player);
		Host.Run(2.0f);
		Near(new Vector3(0, 5.5f, -5), Rig.position);

		// By message (as the Auto3D item sends it): in cinematic mode no controller moves the camera.
		GameUtils.cameraController.SendMessage("OnSetCameraMode", ECameraMode.eMODE_CINEMATIC, SendMessageOptions.RequireReceiver);
		player.position = new Vector3(4, 0, 0);
		Host.Run(1.0f);
		Near(new Vector3(0, 5.5f, -5), Rig.position);
		GameUtils.cameraController.SendMessage("OnSetCameraMode", ECameraMode.eMODE_THIRDPERSON, SendMessageOptions.RequireReceiver);
		Host.Run(2.0f);
		Near(new Vector3(4, 5.5f, -5), Rig.position);
		Assert.Empty(errors);
	}

	[Fact]
	public void GrabberCameraHoldsTheHeightThatTheOffsetGaveIt()
	{
		LoadLevel();
		((ThirdPersonCameraController) Rig.GetComponent(typeof(ThirdPersonCameraController))).offset = new Vector3(0, 1, -5);
		Host.Run(2.0f);
		Near(new Vector3(0, 6.5f, -5), Rig.position);
		Transform box = Make("Box").transform;
		box.position = new Vector3(1, 0, 1);
		GameUtils.cameraManager.SetCameraMode(ECameraMode.eMODE_GRABBER, box);
		Host.Run(2.0f);
		Near(new Vector3(1, 6.5f, -4), Rig.position);
		Assert.Empty(errors);
	}

	[Fact]
	public void ZoomRailRaisesTheCameraAlongItsAxisWhileThePlayerIsOnIt()
	{
		LoadLevel();
		Transform player = GameUtils.playerTransform;
		ThirdPersonCameraController thirdPerson = (ThirdPersonCameraController) Rig.GetComponent(typeof(ThirdPersonCameraController));
		// A rail along z from 0 to 10 that zooms out by 4; its trigger box reaches a little past the end.
		GameObject rail = new GameObject("ZoomRail");
		rail.SetActive(false);
		ZoomCameraRail zoom = (ZoomCameraRail) rail.AddComponent(typeof(ZoomCameraRail));
		rail.transform.position = new Vector3(0, 0, 6);
		((BoxCollider) rail.collider).size = new Vector3(4, 4, 14);
		zoom.railAxis = ERailType.eRAIL_OVER_Z;
		zoom.railBeginTransform = Make("RailBegin").transform;
		zoom.railEndTransform = Make("RailEnd").transform;
		zoom.railEndTransform.position = new Vector3(0, 0, 10);
		zoom.zoomAmount = 4;
		rail.SetActive(true);
		Assert.Equal(LayerMask.NameToLayer("Triggers"), rail.layer);

		player.position = new Vector3(0, 0, 2.5f);
		Host.Run(2.0f);
		Assert.Same(zoom, thirdPerson.zoomCameraRail);
		Near(new Vector3(0, 6.5f, -2.5f), Rig.position);
		player.position = new Vector3(0, 0, 10.5f); // past the end: the whole zoom
		Host.Run(2.0f);
		Near(new Vector3(0, 9.5f, 5.5f), Rig.position);
		player.position = new Vector3(0, 0, 20); // off the rail: it lets go
		Host.Run(0.1f);
		Assert.Null(thirdPerson.zoomCameraRail);
		Assert.Empty(errors);
	}

	[Fact]
	public void ShakesShakeTheMainCameraAndPutItBack()
	{
		LoadLevel();
		Transform camera = GameUtils.mainCameraTransform;
		MessageLog log = (MessageLog) Make("Log", typeof(MessageLog)).GetComponent(typeof(MessageLog));
		Vector3 amount = CameraShakes.MEDIUM_SHORT_SHAKE.amount;

		GameUtils.cameraManager.ShakePosition(CameraShakes.MEDIUM_SHORT_SHAKE, new CustomTarget(log.gameObject, "OnShakeEnded"));
		Host.Run(0.1f);
		Vector3 offset = camera.localPosition;
		Assert.NotEqual(Vector3.zero, offset);
		Assert.True(Mathf.Abs(offset.x) <= amount.x && Mathf.Abs(offset.y) <= amount.y && Mathf.Abs(offset.z) <= amount.z);
		Host.Run(0.6f);
		Near(Vector3.zero, camera.localPosition, 1e-4f);
		Assert.Equal(new[] { "shake ended" }, log.got);

		// A scripted earthquake: shakes of 0.3 s every 0.8 s until stopped.
		ScriptedCameraShaker shaker = (ScriptedCameraShaker) Make("Earthquake", typeof(ScriptedCameraShaker)).GetComponent(typeof(ScriptedCameraShaker));
		shaker.shakingDurationRange = new ShakingRange { min = 0.3f, max = 0.3f };
		shaker.shakingIntensityRange = new ShakingRange { min = 1, max = 1 };
		shaker.shakingPeriodRange = new ShakingRange { min = 0.5f, max = 0.5f };
		shaker.Play();
		Host.Run(0.15f);
		Assert.True(camera.localPosition.magnitude > 1e-3f);
		Host.Run(0.4f);
		Near(Vector3.zero, camera.localPosition, 1e-4f);
		Host.Run(0.4f);
		Assert.True(camera.localPosition.magnitude > 1e-3f);
		shaker.Stop();
		Host.Run(0.4f);
		Near(Vector3.zero, camera.localPosition, 1e-4f);
		Host.Run(1.0f);
		Near(Vector3.zero, camera.localPosition, 1e-4f);
		Assert.Empty(errors);
	}

	[Fact]
	public void PlanetCameraFollowsItsTargetOnThePlanet()
	{
		// The level built as a planet level (without the pause menu, which would look for a planet map).
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		GameObject.Find("PauseMenu").SetActive(false);
		LevelManager.GetInstance().levelType = ELevelType.ePLANET;
		PlanetCameraController planet = (PlanetCameraController) Rig.GetComponent(typeof(PlanetCameraController));
		planet.positionVector = new Vector3(0, 4, -6);
		Transform walker = Make("Walker").transform; // stands on top of a planet centred at the origin
		walker.position = new Vector3(0, 10, 0);
		planet.target = walker;
		Host.Run(0.2f);
		Assert.Equal(ECameraMode.eMODE_PLANET, GameUtils.cameraManager.currentCameraMode);
		Near(new Vector3(0, 14, -6), Rig.position);

		// Round to the planet's side: the camera stays above and behind it, looking at it.
		walker.position = new Vector3(10, 0, 0);
		walker.rotation = Quaternion.Euler(0, 0, -90);
		Host.Run(2.0f);
		Near(new Vector3(14, 0, -6), Rig.position);
		Assert.True(Vector3.Angle(walker.position - Rig.position, Rig.forward) < 2);
		Assert.Empty(errors);
	}
}
