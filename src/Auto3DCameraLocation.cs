/*
 * Marks a scene position in the editor by drawing the i3d.png gizmo icon there.
 */
using UnityEngine;

[System.Serializable]
public class Auto3DCameraLocation : MonoBehaviour {
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "i3d.png");
	}
}
