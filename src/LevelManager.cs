using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Level manager.
/// </summary>
[Serializable]
public class LevelManager : MonoBehaviour {
	/// <summary>
	/// The instance.
	/// </summary>
	[NonSerialized]
	private static LevelManager instance;

	/// <summary>
	/// The layers used by the ray cast to select objects.
	/// </summary>
	public LayerMask selectableLayers;

	/// <summary>
	/// The type of the level.
	/// </summary>
	public ELevelType levelType = ELevelType.ePLANET;

	/// <summary>
	/// The player's boundary box center.
	/// </summary>
	public Vector2 boundaryBoxCenter = Vector2.zero;

	/// <summary>
	/// The size of the player's boundary box.
	/// </summary>
	public Vector2 boundaryBoxSize = new Vector2(10.0f, 10.0f);

	/// <summary>
	/// The current adventure state.
	/// </summary>
	public EAdventureState currentAdventureState = EAdventureState.eNULL;

	/// <summary>
	/// The default current adventure state.
	/// </summary>
	public EAdventureState defaultCurrentAdventureState = EAdventureState.eNULL;

	/// <summary>
	/// The default next adventure state.
	/// </summary>
	public EAdventureState defaultNextAdventureState = EAdventureState.eNULL;

	/// <summary>
	/// The default name of the next level.
	/// </summary>
	public string defaultNextLevelName;

	/// <summary>
	/// The next adventure state.
	/// </summary>
	private EAdventureState nextAdventureState;

	/// <summary>
	/// The name of the next level.
	/// </summary>
	private string nextLevelName;

	/// <summary>
	/// The GUI object camera.
	/// </summary>
	private Camera nGUICamera;

	/// <summary>
	/// The layer used by the NGUI.
	/// </summary>
	private LayerMask nGUILayerMask;

	/// <summary>
	/// True if the player is pressing the GUI's camera.
	/// </summary>
	public bool isPressingGUI;

	/// <summary>
	/// True if the game is doing frame freezing.
	/// </summary>
	private bool frameFreezing = false;

	/// <summary>
	/// Stores a time used to end the frame freezing.
	/// </summary>
	private float frameFreezingTimeStamp = 0.0f;

	/// <summary>
	/// The time delta.
	/// </summary>
	public float timeDelta = 0;

	/// <summary>
	/// The starting time.
	/// </summary>
	private float timeStart = 0;
	
	/// <summary>
	/// The actual time.
	/// </summary>
	private float actual = 0;
	
	/// <summary>
	/// The time started flag.
	/// </summary>
	private bool timeStarted = false;

	/// <summary>
	/// The game manager.
	/// </summary>
	private GameManager gameManager = null;

	/// <summary>
	/// The hud controller.
	/// </summary>
	private HUDController hudController = null;

	/// <summary>
	/// Gets the current level's manager instance.
	/// </summary>
	public static LevelManager GetInstance()
	{
		// Unity's overloaded bool test treats a destroyed LevelManager as missing, so each new
		// level finds its own manager.
		if (!instance) {
			instance = (LevelManager) FindObjectOfType(typeof(LevelManager));
			if (!instance) {
				// A manager created here has default fields: levelType is ePLANET and the default
				// next level name is null.
				GameObject container = new GameObject("LevelManager");
				instance = (LevelManager) container.AddComponent(typeof(LevelManager));
			}
		}
	
		return instance;
	}

	//-----------------------------------------------
	//  MonoBehaviour's methods
	//-----------------------------------------------
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake()
	{
		// Entering a level always resets play state, clearing any cinematic or pause carried from
		// the previous scene.
		gameManager = GameManager.GetInstance();
		gameManager.currentGameState = EGameState.eSTATE_PLAYING;
		// Only dungeon and planet levels set up gameplay. Travel and cinematic-sequence levels
		// skip input, the GUI camera and timing.
		if (levelType == ELevelType.eDUNGEON || levelType == ELevelType.ePLANET) {
			GameUtils.Init();
			// Assumes the scene has an object named GUI_Camera with a camera. If it is absent,
			// this line throws.
			nGUICamera = GameObject.Find("GUI_Camera").camera;
			nGUILayerMask = LayerNames.GetLayerMask(LayerNames.NGUI);

			// A state handed over by GameManager overrides the level's default. This is how
			// progress carries across levels.
			if (gameManager.nextAdventureState != EAdventureState.eNULL)
				currentAdventureState = gameManager.nextAdventureState;
			else
				currentAdventureState = defaultCurrentAdventureState;
			// Runs in Awake so objects for other adventure states are switched off before their
			// own Start.
			ProcessAdventureDependentObject();

			// Player's boundary box
			boundaryBoxSize.x = Mathf.Clamp(boundaryBoxSize.x, 100.0f, 300.0f);
			// Each side is forced into 100..300, so the inspector default of 10 becomes 100.
			boundaryBoxSize.y = Mathf.Clamp(boundaryBoxSize.y, 100.0f, 300.0f);

			// Time management
			timeStarted = true;
			timeDelta = 0;
			// Real time is used, so the clock runs even while timeScale is zero.
			timeStart = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start()
	{
		if (levelType == ELevelType.eDUNGEON || levelType == ELevelType.ePLANET) {
			// Get references
			hudController = HUDController.GetInstance();
			hudController.OnFadeIn(null, 2.5f);

			Animator animator = (Animator) GameUtils.player.GetComponent(typeof(Animator));
			if (animator) {
				animator.SetFloat("Speed", 0.0f);
				animator.SetBool("BufferedComboAttack", false);
				animator.SetBool("ReadyToDashAttack", false);
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public virtual void Update()
	{
		if (levelType == ELevelType.eDUNGEON || levelType == ELevelType.ePLANET) {
			// Frame freezing
			if (frameFreezing && Time.realtimeSinceStartup > (frameFreezingTimeStamp + 0.1f)) {
				gameManager.currentGameState = EGameState.eSTATE_PLAYING;
				// Puts back the saved gameplay scale, not 1, so a slowed game stays slowed.
				Time.timeScale = gameManager.currentGameplayTimeScale;
				frameFreezing = false;
			}

			// Time management
			if (timeStarted) {
				float end = Time.realtimeSinceStartup;

				// Real time since the last frame, unaffected by timeScale or pause.
				float delta = end - timeStart;

				actual += Mathf.Max(0, delta);
				// Rounds to whole milliseconds and carries the remainder. For example, 0.0167 s
				// gives timeDelta 0.017 and carries -0.0003 into the next frame.
				timeDelta = 0.001f * Mathf.Round(actual * 1000.0f);
				actual -= timeDelta;

				// Capped at one second, so a long stall such as app suspension yields at most 1.
				if (timeDelta > 1.0000f)
					timeDelta = 1.0000f;

				// This frame's end becomes the next frame's start.
				timeStart = end;
			} else {
				// Reached only if timing was off. Its first frame reports zero.
				timeStarted = true;
				timeStart = Time.realtimeSinceStartup;
				timeDelta = 0;
			}
		}
	}
	
	//-----------------------------------------------
	//  Methods
	//-----------------------------------------------
	/// <summary>
	/// Process adventure dependent object.
	/// </summary>
	public virtual void ProcessAdventureDependentObject()
	{
		// Objects are only ever deactivated here, never reactivated. The checks run once per level
		// load.
		AdventureDependentActiveObject[] objectList = FindObjectsOfType(typeof(AdventureDependentActiveObject)) as AdventureDependentActiveObject[];
		foreach (AdventureDependentActiveObject go in objectList) {
			if (!go.ShouldBeActived(currentAdventureState))
				go.gameObject.SetActive(false);
		}

		// Relies on the EAdventureState enum being ordered by story progress, so that any later
		// state keeps each unlock.
		if (currentAdventureState >= EAdventureState.eLEARNING_TO_USE_3D_GLASSES)
			MakeAuto3DAvailable();

		if (currentAdventureState >= EAdventureState.eFIRST_USE_3D_GLASSES)
			LearnToUseAuto3D();

		if (currentAdventureState >= EAdventureState.eLEARNING_TO_USE_MAGNETIC_GLOVE)
			MakeGrabberAvailable();

		if (currentAdventureState >= EAdventureState.eFIRST_USE_MAGNETIC_GLOVE)
			LearnToUseGrabber();
	}

	/// <summary>
	/// Re-spawn the specified delay.
	/// </summary>
	public virtual IEnumerator ReSpawn(float delay)
	{
		// WaitForSeconds uses scaled time, so a zero timeScale holds the respawn fade
		// indefinitely.
		yield return new WaitForSeconds(delay);
		// The player object receives OnRespawnFadeOutEnded once the fade finishes.
		hudController.OnFadeOut(new CustomTarget(GameUtils.player, "OnRespawnFadeOutEnded"), 2.5f);
		yield break;
	}

	/// <summary>
	/// What to do when the player re-spawns.
	/// </summary>
	public virtual void OnPlayerRespawned()
	{
		// Fade in
		hudController.OnFadeIn(null);
	}

	/// <summary>
	/// Makes the player resurrect from his knees.
	/// </summary>
	public virtual IEnumerator PlayerResurrection(float delay)
	{
		yield return new WaitForSeconds(delay);
		hudController.OnFadeOut(new CustomTarget(GameUtils.player, "OnResurrectionFadeOutEnded"), 2.5f);
		yield break;
	}

	/// <summary>
	/// What to do when the player has been resurrected.
	/// </summary>
	public virtual void OnPlayerResurrected()
	{
		// Fade in
		hudController.OnFadeIn(null, 1.0f);
	}

	/// <summary>
	/// Frame freezing.
	/// </summary>
	public virtual void FrameFreezing()
	{
		// Freezes for a hit-stop effect. Update restores PLAYING and the time scale 0.1 s later,
		// whatever the state was before.
		gameManager.currentGameState = EGameState.eSTATE_PAUSED;
		Time.timeScale = 0.0f;
		frameFreezing = true;

		frameFreezingTimeStamp = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Ends the level.
	/// </summary>
	/// <param name="aNextLevelName">
	/// A next level name.
	/// </param>
	public virtual void EndLevel(string aNextLevelName, EAdventureState aNextAdventureState)
	{
		nextLevelName = aNextLevelName;
		nextAdventureState = aNextAdventureState;

		// Travel and cinematic-sequence levels have no HUD setup from Start, so they load at once
		// without a fade.
		if (levelType == ELevelType.eTRAVEL || levelType == ELevelType.eCINEMATIC_SEQUENCE)
			LoadNextLevel();
		else
			// Fade out
			hudController.OnFadeOut(new CustomTarget(gameObject, "LoadNextLevel"), 1.0f);
	}

	/// <summary>
	/// Ends the level.
	/// </summary>
	/// <param name="aNextLevelName">
	/// A next level name.
	/// </param>
	public virtual void EndLevel(string aNextLevelName)
	{
		EndLevel(aNextLevelName, defaultNextAdventureState);
	}
	
	/// <summary>
	/// Ends the level.
	/// </summary>
	public virtual void EndLevel()
	{
		EndLevel(defaultNextLevelName, defaultNextAdventureState);
	}

	/// <summary>
	/// What to do when the level has finished.
	/// </summary>
	public virtual void OnEndLevel()
	{
		EndLevel(defaultNextLevelName, defaultNextAdventureState);
	}

	/// <summary>
	/// Loads the next level.
	/// </summary>
	public virtual void LoadNextLevel()
	{
		// The save is written before leaving the scene, so the loading screen reads the new
		// levelToLoad.
		gameManager.SaveGame(nextLevelName, nextAdventureState);
		// Every transition goes through the LoadingScreen scene, which then loads levelToLoad.
		Application.LoadLevel("LoadingScreen");
	}

	/// <summary>
	/// What to do when the player touches the device's screen.
	/// </summary>
	/// <param name="touchPosition">
	/// Touch position.
	/// </param>
	public virtual void OnTouch(Vector3 touchPosition)
	{
		Ray ray = new Ray();
		RaycastHit hit = new RaycastHit();
		GameObject selectedObject = null;

		// Pressing the GUI's camera
		ray = nGUICamera.ScreenPointToRay(touchPosition);
		// The GUI is tested first, so touches on HUD elements never reach world objects.
		if (Physics.Raycast(ray, out hit, GameConstants.MAX_RAY_DIST, nGUILayerMask)) {
			isPressingGUI = true;
		} else  {
			// Selectable objects
			ray = GameUtils.mainCamera.ScreenPointToRay(touchPosition);
			// If nothing selectable is hit, the touch is forwarded to the player for camera
			// movement.
			if (Physics.Raycast(ray, out hit, GameConstants.MAX_RAY_DIST, selectableLayers)) {
				selectedObject = hit.collider.gameObject;
				
				// Check the object referenced by the selector
				if (selectedObject.GetComponent(typeof(ObjectSelector))) 
					selectedObject = ((ObjectSelector) selectedObject.GetComponent(typeof(ObjectSelector))).objectReferenced;

				// A pickable object already held by the player is skipped, so it is not grabbed
				// again.
				if (selectedObject.GetComponent(typeof(PickableObject)) && GameUtils.playerController.pickedUpObject != selectedObject.gameObject) {
					// If the object is a pickable object, just execute the animation and call the UseGrabber method
					GameUtils.playerController.UseGrabberOnPickableObject(selectedObject.gameObject);
				}
			} else {
				// Free camera movement
				GameUtils.player.SendMessage("OnTouch", touchPosition, SendMessageOptions.DontRequireReceiver);
			}
			
			// Reset after every touch that misses the GUI.
			isPressingGUI = false;
		}
	}
	
	/// <summary>
	/// What to do when the player taps the device's screen.
	/// </summary>
	/// <param name="touchPosition">
	/// Touch position.
	/// </param>
	public virtual void OnTap(Vector3 touchPosition)
	{
		Ray ray = new Ray();
		RaycastHit hit = new RaycastHit();
		GameObject selectedObject = null;

		// Pressing the GUI's camera
		ray = nGUICamera.ScreenPointToRay(touchPosition);
		// Tap mirrors OnTouch but acts on the world only while PLAYING. Taps during cinematics or
		// pauses are dropped.
		if (Physics.Raycast(ray, out hit, GameConstants.MAX_RAY_DIST, nGUILayerMask)) {
			isPressingGUI = true;
		} else  {
			if (gameManager.currentGameState == EGameState.eSTATE_PLAYING) {
				// Selectable objects
				ray = GameUtils.mainCamera.ScreenPointToRay(touchPosition);
				if (Physics.Raycast(ray, out hit, GameConstants.MAX_RAY_DIST, selectableLayers)) {
					selectedObject = hit.collider.gameObject;
				
					// Check the object referenced by the selector
					if (selectedObject.GetComponent(typeof(ObjectSelector))) 
						selectedObject = ((ObjectSelector) selectedObject.GetComponent(typeof(ObjectSelector))).objectReferenced;

					// The enemy and NPC branches are skipped while the player holds an object, and
					// those taps fall through to the next checks.
					if (selectedObject.layer == LayerNames.Enemies && !GameUtils.playerController.HasObject()) {
						// If the object is an enemy, just call the target management method
						GameUtils.playerController.OnSelectedEnemy(selectedObject);
					} else if (selectedObject.CompareTag(GameTags.NPC) && !GameUtils.playerController.HasObject()) {
						// If the object is an NPC, just call the OnSelectedNPC method
						GameUtils.playerController.OnSelectedInteractiveObject(selectedObject);
					} else if (selectedObject.layer == LayerNames.InteractiveObjects) {
						// If the object is an interactive object, just call the OnSelectedInteractiveObject method
						GameUtils.playerController.OnSelectedInteractiveObject(selectedObject);
					} else if (selectedObject.CompareTag(GameTags.Auto3DTarget)) {
						// If the object is an Auto 3D target, start it's level 3 animation
						selectedObject.SendMessage("OnUseAuto3DTarget");
					} else {
						// Otherwise, move the player to the tapped area
						GameUtils.playerController.OnTap(touchPosition);
					}
				} else {
					// Move the player to the tapped area
					GameUtils.playerController.OnTap(touchPosition);
				}
				
				// isPressingGUI stays unchanged when the tap misses the GUI outside PLAYING.
				isPressingGUI = false;
			}
		}
	}
	
	/// <summary>
	/// What to do when the player double taps the device's screen.
	/// </summary>
	/// <param name="touchPosition">
	/// Touch position.
	/// </param>
	public virtual IEnumerator OnDoubleTap(Vector3 touchPosition)
	{
		// A double tap skips a cinematic-sequence level after a short delay. Other level types
		// ignore it.
		if (levelType == ELevelType.eCINEMATIC_SEQUENCE) {
			yield return new WaitForSeconds(0.1f);
			
			EndLevel();
		}

		yield break;
	}

	/// <summary>
	/// What to do when the player activated the finger gesture.
	/// </summary>
	public virtual void OnFingerGesture()
	{
		// If the game isn't in a cinematic state, perform a combo attack.
		if (gameManager.currentGameState == EGameState.eSTATE_PLAYING) {
			// Combos are only allowed while PLAYING, not during cinematic or paused states.
			GameUtils.playerController.OnComboAttack();
		}
	}

	/// <summary>
	/// Makes the auto3 D available.
	/// </summary>
	public virtual void MakeAuto3DAvailable()
	{
		ItemsManager itemsManager = ItemsManager.GetInstance();
		itemsManager.SetItemAvailable(EItemType.eITEM_3DGLASSES);
	}
	
	/// <summary>
	/// Learns to use auto3 D.
	/// </summary>
	public virtual void LearnToUseAuto3D()
	{
		ItemsManager itemsManager = ItemsManager.GetInstance();
		itemsManager.SetItemReadyToBeEquiped(EItemType.eITEM_3DGLASSES);
	}

	/// <summary>
	/// Makes the grabber available.
	/// </summary>
	public virtual void MakeGrabberAvailable()
	{
		ItemsManager itemsManager = ItemsManager.GetInstance();
		itemsManager.SetItemAvailable(EItemType.eITEM_GRABBER);
	}

	/// <summary>
	/// Learns to use grabber.
	/// </summary>
	public virtual void LearnToUseGrabber()
	{
		ItemsManager itemsManager = ItemsManager.GetInstance();
		itemsManager.SetItemReadyToBeEquiped(EItemType.eITEM_GRABBER);
	}
	
	//-----------------------------------------------
	//  Editor handler
	//-----------------------------------------------
	/// <summary>
	/// Ons the draw gizmos.
	/// </summary>
	public virtual void OnDrawGizmos() 
	{
		Gizmos.color = Color.cyan;
		// The Vector2 y maps to world Z. The box is drawn flat at height 0 and 1 unit tall.
		Gizmos.DrawWireCube(new Vector3(boundaryBoxCenter.x, 0, boundaryBoxCenter.y), new Vector3(boundaryBoxSize.x, 1.0f, boundaryBoxSize.y));
	}
}
