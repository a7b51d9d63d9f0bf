/*
 * Marks the spot one particular box must be pushed to. Its collider becomes a trigger on the
 * limits layer. When the assigned box enters, the box's parent is asked to snap to this position
 * plus offset. Gizmos draw the volume in green, more opaque when selected.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
[System.Serializable]
public class PushableBoxGoal : MonoBehaviour {
	public GameObject objectiveBox;
	public Vector3 offset = Vector3.zero;
	
	// INITS ---------------
	public void Awake() {
		gameObject.layer = LayerNames.PushableObjectsLimits;
		collider.isTrigger = true;
	} // -------------------
	
	// EVENTS ----------------
	public void OnTriggerEnter(Collider other) {
		// Both the tag and the exact object must match, so other pushable boxes pass through with
		// no effect.
		if( other.CompareTag(GameTags.PushableObject)  && (other.gameObject == objectiveBox) ) {
			// The message goes to objectiveBox's parent, so the box needs a parent. With
			// DontRequireReceiver, a parent without SnapToGoalPosition is silently ignored.
			objectiveBox.transform.parent.gameObject.SendMessage ("SnapToGoalPosition", transform.position + offset, SendMessageOptions.DontRequireReceiver);
		}
	} // -------------------
	
	// Editor Only
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "goal_ok.png");
		Gizmos.color = new Color(0.2f, 0.8f, 0.2f, 0.15f);
		Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
	}
	
	public void OnDrawGizmosSelected() {
		Gizmos.color = new Color(0.2f, 0.8f, 0.2f, 0.75f);
		Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
	}
}
