/*
 * Gives an obstacle a trigger sphere of influenceRadius, reusing an existing one, and tells the
 * AILuhController when the companion enters or leaves it. If no such controller is found, it
 * deactivates itself.
 */
using UnityEngine;

[System.Serializable]
public class AILuhObstacle : MonoBehaviour
{
	public float influenceRadius = 1.0f;
	public float influenceFactor = 1.0f;
	
	private AILuhController luhController;
	
	private SphereCollider sphereCollider;

	public virtual void Awake ()
	{
		sphereCollider = (SphereCollider) gameObject.GetComponent(typeof(SphereCollider));
		if(!sphereCollider) sphereCollider = (SphereCollider) gameObject.AddComponent(typeof(SphereCollider));
		
		// Applied only in Awake; later radius changes affect just the gizmo.
		sphereCollider.radius = influenceRadius;
		sphereCollider.isTrigger = true;
		
		luhController = (AILuhController)FindObjectOfType(typeof(AILuhController));
		
		if(!luhController) gameObject.SetActive(false);
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == luhController.gameObject){
			luhController.OnEnterObstacle(this);
		}
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		if(other.gameObject == luhController.gameObject){
			luhController.OnExitObstacle(this);
		}
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.color = new Color(1, 0, 0, 0.75f);
		Gizmos.DrawWireSphere(transform.position, influenceRadius);
	}
}
