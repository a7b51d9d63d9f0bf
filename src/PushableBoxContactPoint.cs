/*
 * Marks one side of a pushable box. Awake stores the flat horizontal direction from the parent
 * box's centre to this point as its contact normal.
 */
using UnityEngine;

[System.Serializable]
public class PushableBoxContactPoint : MonoBehaviour {
	// Auxiliary calculations
	 [System.NonSerialized]
	 public Vector3 contactNormal;
	 [System.NonSerialized]
	 public Transform mTransform;
	
	// INITS ---------------
	public void Awake(){
		mTransform = transform;
		contactNormal = mTransform.position - mTransform.parent.position;
		// Y is zeroed before normalising so the normal lies flat. A parent transform is required,
		// and a point directly above or below the parent's centre yields a zero vector.
		contactNormal.y = 0;
		contactNormal.Normalize();
	} // ---------------------
	
	// Editor Only
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "goal_ok.png");
	}
}
