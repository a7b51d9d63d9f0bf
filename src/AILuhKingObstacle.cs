/*
 * Reuses or adds a trigger sphere sized by influenceRadius and reports the AILuhKingController
 * entering or leaving it, so the fleeing character steers around this point. If no such controller
 * is found, the obstacle deactivates itself.
 */
using UnityEngine;

[System.Serializable]
public class AILuhKingObstacle : MonoBehaviour
{
	public float influenceRadius = 1.0f;
	public float influenceFactor = 1.0f;
	
	private AILuhKingController luhKingController;
		
	private SphereCollider sphereCollider;

	public virtual void Awake ()
	{
		sphereCollider = (SphereCollider) gameObject.GetComponent(typeof(SphereCollider));
		if(!sphereCollider) sphereCollider = (SphereCollider) gameObject.AddComponent(typeof(SphereCollider));
		
		// Applied only in Awake; later radius changes affect just the gizmo.
		sphereCollider.radius = influenceRadius;
		sphereCollider.isTrigger = true;
		
		luhKingController = (AILuhKingController) FindObjectOfType(typeof(AILuhKingController));
		
		if(!luhKingController) gameObject.SetActive(false);
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if(other.gameObject == luhKingController.gameObject){
			luhKingController.OnEnterObstacle(this);
		}
	}
	
	public virtual void OnTriggerExit (Collider other)
	{
		if(other.gameObject == luhKingController.gameObject){
			luhKingController.OnExitObstacle(this);
		}
	}
	
	public virtual void OnDrawGizmos ()
	{
		Gizmos.color = new Color(1, 0, 0, 0.75f);
		Gizmos.DrawWireSphere (transform.position, influenceRadius);
	}
}
