/*
 * On Awake, finds every spawn location in the scene and sets the player's spawn point to the one
 * whose adventure state matches the level's current state. If several match, the last one found
 * wins, and if none match, the spawn point is left unchanged.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSpawnLocationManager : MonoBehaviour
{
	private PlayerSpawnLocation[] playerSpawnLocations             = null; 	
	private LevelManager          levelManager                     = null;
	
	public void Awake( ) 
	{
		playerSpawnLocations = (PlayerSpawnLocation[])FindObjectsOfType(typeof(PlayerSpawnLocation));
		levelManager = LevelManager.GetInstance( );
		
		foreach (PlayerSpawnLocation playerSpawnLocation in playerSpawnLocations) 
		{
			if (levelManager.currentAdventureState == playerSpawnLocation.adventureState)
				GameUtils.playerController.spawnLocation = playerSpawnLocation.transform;
		}
	}
}
