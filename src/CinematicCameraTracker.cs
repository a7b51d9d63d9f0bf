/*
 * On Start, caches the position of waypoint currentWpt (0 unless set) when the array exists and is
 * long enough; otherwise currentWptPos stays zero.
 */
using UnityEngine;
using System;

[Serializable]
public class CinematicCameraTracker : MonoBehaviour {
	#region FIELDS
	public Transform[] waypoints;
	[NonSerialized]public int currentWpt;
	[NonSerialized]public Vector3 currentWptPos = Vector3.zero;
	#endregion
	
	#region METHODS
	public virtual void Start(){
		if ( waypoints != null && waypoints.Length > currentWpt ){
			currentWptPos = waypoints[currentWpt].position;
		}
	}
	#endregion
}
