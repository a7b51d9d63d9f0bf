using UnityEngine;

//------------------------------------------------
//
// Class: PlayerSpawnLocation
//
// Description: Used to show in the editor where the player will be spawning.
//  
// Revision History:
// 2011/07/22: Class Created
//------------------------------------------------
[System.Serializable]
public class PlayerSpawnLocation : MonoBehaviour 
{
	/// <summary>
	/// Starts as eNULL until a state is set in the inspector.
	/// </summary>
	public EAdventureState adventureState;
	
	public PlayerSpawnLocation ()
	{
		this.adventureState = EAdventureState.eNULL;
	}
	
	virtual public void OnDrawGizmos()
	{
		// Draws the spawn icon at this object's position, only in the editor's scene view.
		Gizmos.DrawIcon(transform.position, "wake.png");
	}
}
