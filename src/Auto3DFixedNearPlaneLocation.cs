/*
 * Marks a scene position in the editor by drawing the fixed_near_plane.png gizmo icon there.
 */
using UnityEngine;

[System.Serializable]
public class Auto3DFixedNearPlaneLocation : MonoBehaviour
{	
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "fixed_near_plane.png");
	}
}
