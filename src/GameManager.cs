using System;

using UnityEngine;

/// <summary>
/// Game state manager.
/// </summary>
[Serializable]
public class GameManager : MonoBehaviour {
	/// <summary>
	/// The instance.
	/// </summary>
	[NonSerialized]
	private static GameManager instance;

	/// <summary>
	/// The current game state.
	/// </summary>
	public EGameState currentGameState = EGameState.eSTATE_PLAYING;

	/// <summary>
	/// The game state before entering the cinematic state.
	/// </summary>
	public EGameState gameStateBeforeCinematic = EGameState.eSTATE_PLAYING;

	/// <summary>
	/// The game state before pausing the game.
	/// </summary>
	public EGameState gameStateBeforePause = EGameState.eSTATE_PLAYING;

	/// <summary>
	/// The current gameplay time scale.
	/// </summary>
	public float currentGameplayTimeScale = 1.0f;

	/// <summary>
	/// The current language.
	/// </summary>
	public SystemLanguage currentLanguage = SystemLanguage.English;

	/// <summary>
	/// The name of the level to be loaded.
	/// </summary>
	public string levelToLoad = string.Empty;

	/// <summary>
	/// The next state of the adventure to be reached.
	/// </summary>
	public EAdventureState nextAdventureState = EAdventureState.eNULL;

	/// <summary>
	/// True if the player is controlled by the accelerometer.
	/// </summary>
	public bool isControlledByAccelerometer;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns></returns>
	public static GameManager GetInstance()
	{
		// Unity's overloaded bool test treats a destroyed component as missing, so a stale
		// reference left over from a destroyed object is looked up again instead of being
		// returned.
		if (!instance) {
			instance = (GameManager) FindObjectOfType(typeof(GameManager));
			if (!instance) {
				// When no GameManager exists anywhere in the scene, one is created on a new
				// object, so callers never get null back.
				GameObject container = new GameObject("GameManager");
				instance = (GameManager) container.AddComponent(typeof(GameManager));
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
		// Keeps this manager alive across Application.LoadLevel calls, so levelToLoad and
		// nextAdventureState survive the trip through the loading screen.
		DontDestroyOnLoad(gameObject);

		// Set the layer name masks
		LayerNames.Init();

		// Disable the Unity standard GUI.
		useGUILayout = false;

		// Set the default language
		if (Application.systemLanguage == SystemLanguage.Spanish)
			currentLanguage = SystemLanguage.Spanish;
		else
			currentLanguage = SystemLanguage.English;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start()
	{
		// Objects are matched by name, not by component, so any object whose name contains
		// "GameManager" counts toward the duplicate check.
		GameObject[] objectList = FindObjectsOfType(typeof(GameObject)) as GameObject[];

		int counter = 0;
		for (int i = 0; i < objectList.Length; i++) {
			if (objectList[i].name.Contains("GameManager")) {
				counter++;
				Debug.LogWarning(" " + counter + " GameManager encontrados.");
			}
		}

		// With more than one match, this copy removes itself. It resumes before going so the
		// duplicate leaves no pause behind, such as a time scale of zero or paused audio.
		if (counter > 1) {
			Destroy(gameObject);
			ResumeGame();
		}
	}

	//-----------------------------------------------
	//  Game managing
	//-----------------------------------------------
	/// <summary>
	/// Pauses the game.
	/// </summary>
	public virtual void PauseGame()
	{
		// Pausable objects get their Pause message before the time scale drops to zero, so they
		// can still read the running time.
		PauseGameplay();

		// Game's time
		currentGameplayTimeScale = Time.timeScale;
		// The scale is saved first so ResumeGame can put back a slowed or sped-up value, not a
		// hard-coded 1.
		Time.timeScale = 0.0f;

		// Sound
		AudioListener.volume = 0.5f;
		// Halving the volume has no audible effect while the listener is paused. It only matters
		// if the pause flag is cleared by some other path.
		AudioListener.pause = true;

		// Every animation based on the timeScale
		iTween.Pause();

		// Time counters
		PauseTimers();

		// Game state
		gameStateBeforePause = currentGameState;
		// The state is saved on every call. Calling PauseGame twice would save PAUSED as the
		// earlier state, and ResumeGame would then leave the game paused.
		currentGameState = EGameState.eSTATE_PAUSED;
	}
	
	/// <summary>
	/// Resumes the game.
	/// </summary>
	public virtual void ResumeGame()
	{
		// ResumeGame assumes an earlier PauseGame. Otherwise currentGameplayTimeScale and
		// gameStateBeforePause keep their default or stale values.
		ResumeGameplay();

		// Game's time
		Time.timeScale = currentGameplayTimeScale;

		// Sound
		AudioListener.volume = 1.0f;
		AudioListener.pause = false;

		// Every animation based on the timeScale
		iTween.Resume();

		// Time counters
		ResumeTimers();

		// Game state
		currentGameState = gameStateBeforePause;
	}

	/// <summary>
	/// Begins the cinematic.
	/// </summary>
	public virtual void BeginCinematic()
	{
		// A dead player never enters a cinematic, so no dialogue or trigger can freeze timers on a
		// death screen.
		if (GameUtils.playerController.combat.health <= 0) return;

		// Game state
		if (currentGameState != EGameState.eSTATE_CINEMATIC)
			gameStateBeforeCinematic = currentGameState;

		// The earlier state is kept only on the first entry, so nested BeginCinematic calls cannot
		// record CINEMATIC as the state to return to.
		currentGameState = EGameState.eSTATE_CINEMATIC;

		// Time counters
		PauseTimers();

		// Pausable objects
		PauseGameplay();

		// Player
		GameUtils.playerController.BeginCinematic();

		// Cinematic camera
		GameUtils.cinematicPlayerController.Activate();
	}

	/// <summary>
	/// Ends the cinematic.
	/// </summary>
	public virtual void EndCinematic()
	{
		// EndCinematic does nothing outside a cinematic, so a repeated or late call cannot resume
		// timers twice.
		if (currentGameState == EGameState.eSTATE_CINEMATIC) {

			// Game state
			currentGameState = gameStateBeforeCinematic;

			// Time counters
			ResumeTimers();

			// Pausable objects
			ResumeGameplay();

			// Player
			GameUtils.playerController.enabled = true;

			// Cinematic camera
			GameUtils.cinematicPlayerController.Deactivate();
			// Runs after the cinematic camera is switched off, so the player's return logic sees
			// the gameplay camera.
			GameUtils.playerController.BackFromCinematic();
		}
	}

	/// <summary>
	/// Sets the input mode: accelerometer or touch screen.
	/// </summary>
	public virtual void SetControlledByAccelerometer(bool newState)
	{
		// Tilt control gives the screen no touches, so the sleep timeout is turned off to stop the
		// device dimming during play.
		if (newState) Screen.sleepTimeout = SleepTimeout.NeverSleep;
		else Screen.sleepTimeout = SleepTimeout.SystemSetting;

		isControlledByAccelerometer = newState;
	}

	//-----------------------------------------------
	//  Timer management
	//-----------------------------------------------
	/// <summary>
	/// Pauses the timers.
	/// </summary>
	public virtual void PauseTimers()
	{
		// The Suspended timers are skipped here. Pause and resume must not touch timers held by
		// the separate suspend mechanism.
		TimerUtility[] oTimerArray = (TimerUtility[]) FindObjectsOfType(typeof(TimerUtility));
		foreach (TimerUtility oTimer in oTimerArray) {
			if (oTimer.IsGameplayTimer() && !oTimer.Suspended)
				oTimer.PauseTimer();
		}
	}

	/// <summary>
	/// Resumes the timers.
	/// </summary>
	public virtual void ResumeTimers()
	{
		TimerUtility[] oTimerArray = (TimerUtility[]) FindObjectsOfType(typeof(TimerUtility));
		foreach (TimerUtility oTimer in oTimerArray) {
			// Timers that are Finished are never restarted, or a completed countdown would run
			// again.
			if (oTimer.IsGameplayTimer() && !oTimer.Finished && !oTimer.Suspended)
				oTimer.ResumeTimer();
		}
	}

	/// <summary>
	/// Suspends the timers.
	/// </summary>
	public virtual void SuspendTimers()
	{
		TimerUtility[] oTimerArray = (TimerUtility[]) FindObjectsOfType(typeof(TimerUtility));
		foreach (TimerUtility oTimer in oTimerArray) {
			// Suspend marks every gameplay timer, whatever its pause or finished state.
			// ResumeSuspendedTimers later filters out the finished ones.
			if (oTimer.IsGameplayTimer())
				oTimer.SuspendTimer();
		}
	}

	/// <summary>
	/// Resumes the suspended timers.
	/// </summary>
	public virtual void ResumeSuspendedTimers()
	{
		TimerUtility[] oTimerArray = (TimerUtility[]) FindObjectsOfType(typeof(TimerUtility));
		foreach (TimerUtility oTimer in oTimerArray) {
			// Only suspended, unfinished timers resume. Timers stopped by PauseTimers stay paused.
			if (oTimer.IsGameplayTimer() && !oTimer.Finished && oTimer.Suspended)
				oTimer.ResumeTimer();
		}
	}

	//-----------------------------------------------
	//  Object suspending
	//-----------------------------------------------
	/// <summary>
	/// Suspends the suspendable objects.
	/// </summary>
	public virtual void SuspendObjects()
	{
		SuspendableObject[] oObjectArray = (SuspendableObject[]) FindObjectsOfType(typeof(SuspendableObject));
		foreach (SuspendableObject oObject in oObjectArray) {
			// SendMessage with default options logs an error if the object has no Suspend
			// receiver.
			oObject.SendMessage("Suspend");
		}
	}

	/// <summary>
	/// Resumes the suspended suspendable objects.
	/// </summary>
	public virtual void ResumeSuspendedObjects()
	{
		SuspendableObject[] oObjectArray = (SuspendableObject[]) FindObjectsOfType(typeof(SuspendableObject));
		foreach (SuspendableObject oObject in oObjectArray) {
			oObject.SendMessage("ResumeSuspended");
		}
	}

	/// <summary>
	/// Suspends the gameplay.
	/// </summary>
	public virtual void SuspendGameplay()
	{
		// Sound
		AudioListener.pause = true;

		// Timers are suspended before objects, and the resume path keeps the same order.
		SuspendTimers();
		SuspendObjects();
	}

	/// <summary>
	/// Resumes the suspended gameplay.
	/// </summary>
	public virtual void ResumeSuspendedGameplay()
	{
		// Sound
		AudioListener.pause = false;

		ResumeSuspendedTimers();
		ResumeSuspendedObjects();
	}

	/// <summary>
	/// Suspends the gameplay without the auiod listener.
	/// </summary>
	public virtual void SuspendGameplayWithoutAudioListener()
	{
		// Same as SuspendGameplay but leaves audio playing, for sequences whose sound must
		// continue.
		SuspendTimers();
		SuspendObjects();
	}
	
	/// <summary>
	/// Resumes the suspended gameplay without the audio listener.
	/// </summary>
	public virtual void ResumeSuspendedGameplayWithoutAudioListener()
	{
		ResumeSuspendedTimers();
		ResumeSuspendedObjects();
	}

	//-----------------------------------------------
	//  Object pausing
	//-----------------------------------------------
	/// <summary>
	/// Pauses the gameplay.
	/// </summary>
	public virtual void PauseGameplay()
	{
		PausableObject[] objectList = (PausableObject[]) FindObjectsOfType(typeof(PausableObject));
		foreach (PausableObject go in objectList) {
			// Every PausableObject must implement Pause; SendMessage requires a receiver by
			// default.
			go.SendMessage("Pause");
		}
	}
	
	/// <summary>
	/// Resumes the gameplay.
	/// </summary>
	public virtual void ResumeGameplay()
	{
		PausableObject[] objectList = (PausableObject[]) FindObjectsOfType(typeof(PausableObject));
		foreach (PausableObject go in objectList) {
			go.SendMessage("Resume");
		}
	}

	/// <summary>
	/// Saves the game.
	/// </summary>
	public virtual void SaveGame(string currentLevel, EAdventureState adventureState)
	{
		// The SavedGame flag is written only once and is never cleared here. It marks that a save
		// exists at all.
		if (!PlayerPrefs.HasKey("SavedGame")) {
			PlayerPrefs.SetInt("SavedGame", 1);
		}

		// The in-memory copies are what the next level reads. PlayerPrefs keeps them for a later
		// session.
		levelToLoad = currentLevel;
		nextAdventureState = adventureState;

		PlayerPrefs.SetString("CurrentLevel", currentLevel);
		// The enum is stored as its integer, so reordering EAdventureState values would misread
		// older saves.
		PlayerPrefs.SetInt("CurrentAdventureState", (int) adventureState);
	}

	/// <summary>
	/// Loads the saved level.
	/// </summary>
	public virtual void LoadSavedLevel(string currentLevel, EAdventureState adventureState)
	{
		levelToLoad = currentLevel;
		nextAdventureState = adventureState;

		// Loads the level directly, skipping the loading screen that LevelManager.LoadNextLevel
		// goes through.
		Application.LoadLevel(levelToLoad);
	}
}
