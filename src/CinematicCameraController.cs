/*
 * Offers Init, Restart, MoveCamera and SetTarget like the other controllers, but only stores the
 * target and never moves the camera.
 */
using UnityEngine;
using System;

[Serializable]
public class CinematicCameraController : MonoBehaviour {
	#region FIELDS
	private Transform target;
	#endregion
	
	#region METHODS
	public virtual void Init(){}
	public virtual void Restart(){ Init(); }
	public virtual void MoveCamera(){}
	public virtual void SetTarget( Transform newTarget ){ target = newTarget; }
	#endregion
}
