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
	// Where the object was at Start (the Transform itself moves with the object).
	Transform originalParent;
	Vector3 originalPosition, originalScale;
	Quaternion originalRotation;
	
	public Respawner () {}
	
	virtual public void Start()
	{
		// Caches the parent, position, rotation and scale that ApplyRespawn puts back.
		mTransform = gameObject.transform;
		originalParent = mTransform.parent;
		originalPosition = mTransform.position;
		originalRotation = mTransform.rotation;
		originalScale = mTransform.localScale;
	}
	
	/// <summary>
	/// Resets parent, position, rotation and scale to the values cached at Start.
	/// </summary>
	virtual public void ApplyRespawn()
	{
		gameObject.transform.parent = originalParent;
		gameObject.transform.position = originalPosition;
		gameObject.transform.rotation = originalRotation;
		gameObject.transform.localScale = originalScale;
	}
}
