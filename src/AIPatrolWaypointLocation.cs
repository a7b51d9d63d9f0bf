/*
 * Draws a path icon at this object's position in the editor's Scene view to mark a patrol
 * waypoint.
 */
using UnityEngine;

[System.Serializable]
public class AIPatrolWaypointLocation : MonoBehaviour {
	public void OnDrawGizmos() 
	{
		Gizmos.DrawIcon(transform.position, @"path.png"); 
	}
}
