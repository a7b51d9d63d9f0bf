/*
 * Draws an editor icon at the point: an up arrow for a begin point and a down arrow for any other
 * rail point type.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraRailPoint : MonoBehaviour {
	#region FIELDS
	public ERailPointType railPointType = ERailPointType.BEGIN_POINT;
	#endregion
	
	#region METHODS
	public virtual void OnDrawGizmos(){
		if ( railPointType == ERailPointType.BEGIN_POINT ){
			Gizmos.DrawIcon(transform.position, "arrow_up.png");
		} else {
			Gizmos.DrawIcon(transform.position, "arrow_down.png");
		}
	}
	#endregion
}
