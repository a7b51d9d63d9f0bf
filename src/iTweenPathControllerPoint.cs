/*
 * When a control point is selected, asks its parent's iTweenPathController to draw the path at 0.8
 * intensity.
 */
using UnityEngine;
using System;

[Serializable]
public class iTweenPathControllerPoint : MonoBehaviour
{
	public virtual void OnDrawGizmosSelected ()
	{
		iTweenPathController mController;
		mController = (iTweenPathController)transform.parent.GetComponent(typeof(iTweenPathController));
		
		mController.DrawGizmosPath_secure(0.8f);
	}
	
}
