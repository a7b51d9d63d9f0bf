using UnityEngine;
using System;

//------------------------------------------------
//
// Class: Respawner
//
// Description:  Class in charge of respawning the characters to their original position and rotation.
//  
// Revision History:
// 2011/11/03: Class Created
//------------------------------------------------

[System.Serializable]
public class Respawner : MonoBehaviour
{
	protected Transform mTransform;
	
	public Respawner () {}
	
	virtual public void Start()
	{
		// Caches the transform that ApplyRespawn reads the parent, position, rotation and scale
		// from.
		mTransform = gameObject.transform;
	}
	
	/// <summary>
	/// Resets parent, position, rotation and scale from the cached transform.
	/// </summary>
	virtual public void ApplyRespawn()
	{
		gameObject.transform.parent = mTransform.parent;
		gameObject.transform.position = mTransform.position;
		gameObject.transform.rotation = mTransform.rotation;
		gameObject.transform.localScale = mTransform.localScale;
	}
}
