/*
 * A trigger volume that hands itself to the third-person camera controller while a player-layer
 * collider is inside, and clears that reference on exit. Awake puts the object on the trigger
 * layer, makes its collider a trigger and caches the rail ends once, so moving the end transforms
 * later does not change the zoom. The editor draws the rail as a yellow line.
 */
using UnityEngine;
using System;

[Serializable]
[RequireComponent(typeof(BoxCollider))]
public class ZoomCameraRail : MonoBehaviour {
	#region FIELDS
	public ERailType railAxis = ERailType.eRAIL_OVER_X;
	public Transform railBeginTransform;
	public Transform railEndTransform;
	[NonSerialized]public Vector3 railBegin = Vector3.zero;
	[NonSerialized]public Vector3 railEnd = Vector3.zero;
	public float zoomAmount;
	
	private ThirdPersonCameraController cameraController;
	#endregion
	
	#region METHODS
	public virtual void Awake(){
		gameObject.layer = LayerNames.Triggers;
		collider.isTrigger = true;
		cameraController = (ThirdPersonCameraController) GameUtils.cameraController.GetComponent(typeof(ThirdPersonCameraController));
		// Copied once here; ThirdPersonCameraController reads these copies, not the transforms.
		railBegin = railBeginTransform.position;
		railEnd = railEndTransform.position;
	}
	
	public virtual void OnTriggerEnter( Collider other ){
		if ( other.gameObject.layer == LayerNames.Player ){
			// The rail entered last wins.
			cameraController.zoomCameraRail = this;
		}
	}
	
	public virtual void OnTriggerExit( Collider other ){
		if ( other.gameObject.layer == LayerNames.Player ){
			// Clears the reference even if the player is still inside another rail.
			cameraController.zoomCameraRail = null;
		}
	}
	
	public virtual void OnDrawGizmos(){
		if ( railBeginTransform && railEndTransform ){
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine( railBeginTransform.position, railEndTransform.position );
		}
	}
	#endregion
}
