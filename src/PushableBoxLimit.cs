/*
 * Puts this object on the pushable-object limits layer and draws its collider in red in the
 * editor, more opaque when selected.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
[System.Serializable]
public class PushableBoxLimit : MonoBehaviour {
	// INITS ---------------
	public void Awake() {
		// Unlike PushableBoxGoal, the collider keeps its scene setting and is not forced to a
		// trigger.
		gameObject.layer = LayerNames.PushableObjectsLimits;
	} // -------------------
	
	// Editor Only
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "not_ok.png");
		Gizmos.color = new Color(0.8f, 0.2f, 0.2f, 0.15f);
		Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
	}
	
	public void OnDrawGizmosSelected() {
		Gizmos.color = new Color(0.8f, 0.2f, 0.2f, 0.75f);
		Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
	}
}
