/*
 * Runs a scene's debug layer. In a debug build, Awake instantiates the debug menu and makes sure
 * FramesPerSecond and SlowMotion components exist. It also caches the GUI root, the enemies and
 * the player spawn point, and routes every Unity log message into an on-screen label. Otherwise
 * Awake destroys its own GameObject. Update refreshes a colour-coded FPS label every frame. Other
 * scripts reach it through GetInstance and drive it through the toggle and command methods,
 * several of which only flip a flag and log.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent (typeof (SlowMotion))]
[RequireComponent (typeof (FramesPerSecond))]
public partial class DebugManager : MonoBehaviour
{
	[NonSerialized]
	private static DebugManager instance;

	public bool isDebugBuild;
	public bool mute;
	public bool useForcedLanguage;
	public SystemLanguage forcedLanguage = SystemLanguage.English;
	[NonSerialized]
	public static string debugLog = string.Empty;
	[NonSerialized]
	private static string output = string.Empty;
	[NonSerialized]
	private static string stack = string.Empty;
	
	private Color textColor;
	
	private FramesPerSecond framesPerSecond;
	
	private SlowMotion slowMotion;
	
	public GameObject debugMenu;
	
	private UILabel fpsLabel;
	
	private UILabel logLabel;
	
	public GameObject debugSpawnLocation;
	
	
	/// <summary>
	/// Lazily caches the component from the GameObject named DebugManager. If that object has none,
	/// it logs an error, pauses the editor and adds one.
	/// </summary>
	public static DebugManager GetInstance()
	{
		if(!instance)
		{
			instance = (DebugManager)GameObject.Find("DebugManager").GetComponent(typeof(DebugManager));
			
			// Reached when the named object exists but carries no DebugManager component.
			if(!instance)
			{
				Debug.LogError("There needs to be one active DebugManager script on a GameObject in your scene.");
				Debug.Break();
				instance = (DebugManager)GameObject.Find("DebugManager").AddComponent(typeof(DebugManager));
			}
		}
		
		return instance;
		
	}
	
	//use object for global static
	private GameObject gui;
	
	private bool enabledEnemies = true;
	private AIPatrolController[] enemies;
	
	private bool showingColliders;
	private bool showingArt;
	private bool showingAIPaths;
	private bool enabledWallColliders = true;
	private bool playerImmortal;
	private bool playerInvincible;
	
	public bool autoSkipDialogues;
	public bool autoSkipTutorials;
	
	
	//Creates a debug menu, checking if this is a release build this wont be called
	public virtual void InitDebugMenu()
	{
		// The prefab is instantiated only when no object with its name exists, so repeated calls
		// do not create duplicate menus.
		if(!GameObject.Find(debugMenu.name))
		{
			var newMenu = (GameObject)Instantiate(debugMenu);
			newMenu.transform.parent = gameObject.transform;
		}
		
		// These lookups need objects named FramesPerSecond and Log; ShowFPS and ShowLog write to
		// them.
		fpsLabel = (UILabel)GameObject.Find("FramesPerSecond").GetComponent(typeof(UILabel));
		logLabel = (UILabel)GameObject.Find("Log").GetComponent(typeof(UILabel));
	}

	public virtual void RegisterDebugManagerComponents ()
	{
		framesPerSecond = (FramesPerSecond)gameObject.GetComponent(typeof(FramesPerSecond));
		if (!framesPerSecond)
		{
			framesPerSecond = (FramesPerSecond)gameObject.AddComponent(typeof(FramesPerSecond));
		}

		slowMotion = (SlowMotion)gameObject.GetComponent(typeof(SlowMotion));
		if (!slowMotion)
		{
			slowMotion = (SlowMotion)gameObject.AddComponent(typeof(SlowMotion));
		}
	}
	
	//Finds all the gameObjects we require, doesn't check for errors, will fail gracefully if objects are null
	public virtual void RegisterDebuggableObjects()
	{
		
		gui = GameObject.Find("GUI");
		
		enemies = (AIPatrolController[])FindObjectsOfType(typeof(AIPatrolController));
		
		// Points the player's respawn at the debug spawn location.
		GameUtils.playerController.spawnLocation = debugSpawnLocation.transform;
	}
	
	public virtual void Awake ()
	{
		// This is the serialized inspector flag, not Unity's own build check.
		if (isDebugBuild)
		{
			InitDebugMenu();
			
			//global debug resources
			RegisterDebugManagerComponents();
			
			RegisterDebuggableObjects();
			
			// From here on, every log message is prepended to debugLog and pushed to the label,
			// including this class's own messages.
			Application.RegisterLogCallback(new Application.LogCallback(this.HandleLog));
			ShowDebugWelcomeMessage();
			
			//if we are muted, this should have been set in previous scene
			if(mute)
			{
				//find AudioListener
				var listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
				AudioListener.pause = true;
				AudioListener.volume = 0;
			}
			
			// Adds the Triggers layer to the main camera's culling mask so trigger objects are
			// rendered.
			Camera.main.cullingMask |= 1 << LayerNames.Triggers;
		}
		else
		{
			// Outside debug builds the object and its required components are removed, so Update
			// and the log hook never run.
			DestroyImmediate(gameObject);
		}
	}
	
	public virtual void Update ()
	{
		ShowFPS();
	}
	
	/// <summary>
	/// Logs an error and pauses the editor when the condition is false; execution still continues
	/// afterwards.
	/// </summary>
	public static void Assert(bool condition, string errorMsg)
	{
		if (!condition)
		{
			Debug.LogError(errorMsg);
			Debug.Break();
		}
	}
	
	public virtual void HandleLog(string logString, string stackTrace, LogType type)
	{		
		output = logString;
		stack = stackTrace;
		
		// Each message goes above the older ones, so the label reads newest first.
		debugLog = output + "\n" + debugLog;
		ShowLog();
	}
		
	public virtual void ShowLog()
	{
		logLabel.text = debugLog;
	}
	
	public virtual void ShowFPS ()
	{
		// Up to 20 fps is red, above 20 up to 30 is yellow, and above 30 is green. For example,
		// 25.5 fps shows yellow.
		if (framesPerSecond.fps <= 20.0f)
			textColor = Color.red;
		else if (framesPerSecond.fps > 20.0f && framesPerSecond.fps <= 30.0f)
			textColor = Color.yellow;
		else if (framesPerSecond.fps > 30.0f)
			textColor = Color.green;
		
		fpsLabel.text = framesPerSecond.fps.ToString();
		fpsLabel.color = textColor;
	}
	
	public virtual void ShowDebugWelcomeMessage()
	{
	}
	
	//cleanup debug stuff
	public virtual void OnDisable ()
	{
		// Clears the log hook registered in Awake.
		Application.RegisterLogCallback(null);
	}
	
	//Debug Commands
	public virtual void SwitchSlowMotion ()
	{
		slowMotion.SwitchSlowMotion();
	}
	
	//desactivate main GUI
	public virtual void SwitchGUI ()
	{
		if(gui)
		{
			// Toggles the GUI root found at registration; if none was found, nothing happens.
			gui.SetActive(!gui.activeSelf);
			
			//debug trace
			if(gui.activeSelf)
				Debug.Log("Enabled GUI");
			else
				Debug.Log("Disabled GUI");
		}
	}
	
	public virtual void RestartLevel ()
	{
		Debug.Log("Restarting Level");
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	//disables enemies from the level
	public virtual void SwitchEnabledEnemies ()
	{
		// The flag flips once per call, then every enemy cached at registration is set to it. The
		// log line is written once per enemy.
		enabledEnemies = !enabledEnemies;
		
		foreach (AIPatrolController currentEnemy in enemies)
		{
			currentEnemy.gameObject.SetActive(enabledEnemies);
			
			//debug trace
			if(enabledEnemies)
				Debug.Log("Enabled Enemies");
			else
				Debug.Log("Disabled Enemies");
		}
	}
	
	public virtual void PrintPlayerPosition ()
	{
		Debug.Log("Player World Position: " + GameUtils.playerTransform.position);
	}
	
	public virtual void CaptureScreenshot ()
	{
		Debug.Log("Captured Screenshot");
	}
	
	public virtual void ShowColliders ()
	{
		showingColliders = !showingColliders;
		
		//debug trace
		if(showingColliders)
			Debug.Log("Show Colliders");
		else
			Debug.Log("Hide Colliders");
	}
	
	public virtual void ShowArt ()
	{
		showingArt = !showingArt;
		
		//debug trace
		if(showingArt)
			Debug.Log("Show Art");
		else
			Debug.Log("Hide Art");
	}
	
	public virtual void UnblockItems ()
	{
		Debug.Log("Unblocked Items");
	}
	
	public virtual void DisableWallColliders ()
	{
		enabledWallColliders = !enabledWallColliders;
		
		//debug trace
		if(enabledWallColliders)
			Debug.Log("Enabled Wall Colliders");
		else
			Debug.Log("Disabled Wall Colliders");
	}
	
	public virtual void DrawAIPaths ()
	{
		showingAIPaths = !showingAIPaths;
		
		//debug trace
		if(showingAIPaths)
			Debug.Log("Draw AI Paths");
		else
			Debug.Log("Hide AI Paths");
	}
	
	public virtual void MakePlayerInvincible ()
	{
		playerInvincible = !playerInvincible;
		
		//debug trace
		if(playerInvincible)
			Debug.Log("Made Player invincible");
		else
			Debug.Log("Player can be defeated again");
	}
	
	public virtual void MakePlayerImmortal ()
	{
		playerImmortal = !playerImmortal;
		
		//debug trace
		if(playerImmortal)
			Debug.Log("Made Player immortal");
		else
			Debug.Log("Player can be killed again");
	}
	
	public virtual void RestartCheckpoint ()
	{
		Debug.Log("Restarting from last Checkpoint");
	}
	
	public virtual void DeletePlayerPrefs ()
	{
		Debug.Log("Deleting all PlayerPrefs");
		
		// Save writes the cleared preferences to disk immediately.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
	
	public virtual void ResetAllGame ()
	{
		Debug.Log("Reset All Game");
		
		// Same effect as DeletePlayerPrefs; only the log text differs.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
