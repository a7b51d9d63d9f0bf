using System;

using UnityEngine;

/// <summary>
/// Level loader.
/// </summary>
[Serializable]
public class LevelLoader : MonoBehaviour {

	/// <summary>
	/// The next state of the game state to be reached.
	/// </summary>
	public EAdventureState nextAdventureState = EAdventureState.eNULL;

	/// <summary>
	/// Sets whether the default next level is used.
	/// </summary>
	public bool useDefaultNextLevel = true;

	// Name of the next level;
	public string nextLevelName;

	/// <summary>
	/// Determines whether the player is stopped or not.
	/// </summary>
	public bool stopsPlayer = false;

	/// <summary>
	/// The game manager.
	/// </summary>
	private GameManager gameManager = null;

	/// <summary>
	/// The level manager.
	/// </summary>
	private LevelManager levelManager = null;

	//-----------------------------------------------
	//  MonoBehaviour's methods
	//-----------------------------------------------
	/// <summary>
	/// Start this instance.
	/// </summary>
	public virtual void Start()
	{
		// Set as a trigger
		collider.isTrigger = true;

		// Get references
		gameManager = GameManager.GetInstance();
		// Both references are fetched in Start, so LoadNextLevel depends on Start having run
		// before a trigger fires.
		levelManager = LevelManager.GetInstance();
	}
	
	//-----------------------------------------------
	//  Loader
	//-----------------------------------------------
	/// <summary>
	/// Loads the next level.
	/// </summary>
	public virtual void LoadNextLevel()
	{
		// Game is paused
		gameManager.currentGameState = EGameState.eSTATE_CINEMATIC;

		// Control which method must be called
		if (useDefaultNextLevel || nextLevelName == string.Empty)
			levelManager.EndLevel();
		else if (nextAdventureState != EAdventureState.eNULL)
			levelManager.EndLevel(nextLevelName, nextAdventureState);
		else
			levelManager.EndLevel(nextLevelName);
	}
	
	//-----------------------------------------------
	//  Triggerable's methods
	//-----------------------------------------------
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	public virtual void OnTriggerEnter(Collider other)
	{
		// Only the player tag triggers a load. Other colliders passing through are ignored.
		if (other.CompareTag(GameTags.Player)) {
			// Stop player
			if (stopsPlayer)
				GameUtils.player.SendMessage("CinematicStopMovement", SendMessageOptions.DontRequireReceiver);

			// Next level
			LoadNextLevel();
		}
	}
	

	/// <summary>
	/// Enable this instance.
	/// </summary>
	public virtual void Enable()
	{
		// Enable collider
		collider.enabled = true;
	}

	/// <summary>
	/// Disable this instance.
	/// </summary>
	public virtual void Disable()
	{
		// Disable collider
		collider.enabled = false;
	}

	//-----------------------------------------------
	//  Editor handler
	//-----------------------------------------------
	/// <summary>
	/// Ons the draw gizmos.
	/// </summary>
	public virtual void OnDrawGizmos() 
	{
		// The icon file is looked up in the project's Gizmos folder.
		Gizmos.DrawIcon(transform.position, @"goal_flag.png"); 
	}
}
