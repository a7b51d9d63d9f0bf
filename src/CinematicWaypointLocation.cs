using UnityEngine;

//------------------------------------------------
//
// Class: CinematicWaypointLocation
//
// Description:  Used to show in the editor where the cinematic waypoints will be placed.
//  
// Revision History:
// 2011/11/08: Class Created
//------------------------------------------------

[System.Serializable]
public class CinematicWaypointLocation : MonoBehaviour 
{
	public CinematicWaypointLocation () {}
	
	/// <summary>
	/// Draws the cinematic waypoint icon at this object's position, only in the editor's scene
	/// view.
	/// </summary>
	virtual public void OnDrawGizmos()
	{
		// The icon is looked up by file name in the editor's gizmo icons.
		Gizmos.DrawIcon(transform.position, "cinematic_wpt.png");
	}
}
