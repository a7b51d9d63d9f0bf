using UnityEngine;

//------------------------------------------------
//
// Class: WaypointLocation
//
// Description:  Used to show in the editor where the AI waypoints will be placed.
//  
// Revision History:
// 2011/09/18: Class Created
//------------------------------------------------

[System.Serializable]
public class WaypointLocation : MonoBehaviour 
{
	public WaypointLocation () {}
	
	/// <summary>
	/// Draws the waypoint icon at this object's position, only in the editor's scene view.
	/// </summary>
	virtual public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "path.png");
	}
}
