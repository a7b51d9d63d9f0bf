using UnityEngine;

//------------------------------------------------
//
// Class: DebugSpawnLocation
//
// Description:  Used to show in the editor where the player will be spawning, when the map is opened from a debug menu.
//  
// Revision History:
// 2011/09/16: Class Created
//------------------------------------------------

[System.Serializable]
public class DebugSpawnLocation : MonoBehaviour 
{
	public DebugSpawnLocation () {}
	
	/// <summary>
	/// Draws the debug spawn icon at this object's position, only in the editor's scene view.
	/// </summary>
	virtual public void OnDrawGizmos()
	{
		// The icon is looked up by file name in the editor's gizmo icons.
		Gizmos.DrawIcon(transform.position, "happy.png");
	}
}
