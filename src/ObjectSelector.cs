using UnityEngine;

//------------------------------------------------
//
// Class: ObjectSelector
//
// Description:  Puts the object in the interactive objects layer and keeps a reference to the object it selects.
//  
// Revision History:
// 2011/11/17: Class Created
//------------------------------------------------

[System.Serializable]
public class ObjectSelector : MonoBehaviour 
{
	public GameObject objectReferenced;
	
	/// <summary>
	/// Moves this object onto the interactive layer so interaction queries can find it.
	/// </summary>
	virtual public void Awake()
	{
		gameObject.layer = LayerNames.InteractiveObjects;
	}
}
