using UnityEngine;

//------------------------------------------------
//
// Class: MatchTarget
//
// Description:  Used to show in the editor where an AI character will be attacking.
//  
// Revision History:
// 2011/11/07: Class Created
//------------------------------------------------

[System.Serializable]
public class MatchTarget : MonoBehaviour 
{
	/// <summary>
	/// Per-axis position weights used to build the weight mask in Awake.
	/// </summary>
	public Vector3 positionXYZWeight;
	public float rotationWeight;
	
	/// <summary>
	/// The mask, position and rotation are rebuilt at runtime, so they are not saved with the
	/// scene.
	/// </summary>
	[System.NonSerialized]
	public MatchTargetWeightMask weightMask;
	[System.NonSerialized]
	public Vector3 position;
	[System.NonSerialized]
	public Quaternion rotation;

	private Transform mTransform;
	
	virtual public void Awake()
	{
		mTransform = transform;
		position = mTransform.position;
		rotation = mTransform.rotation;
		
		// The mask is built once, so editing the weights after Awake has no effect.
		weightMask = new MatchTargetWeightMask(positionXYZWeight, rotationWeight);
	}
	
	/// <summary>
	/// Copies the transform every frame so readers always get the current pose.
	/// </summary>
	virtual public void Update()
	{
		position = mTransform.position;
		rotation = mTransform.rotation;
	}
	
	virtual public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "objective.png");
	}
}
