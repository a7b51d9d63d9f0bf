using UnityEngine;

//------------------------------------------------
//
// Class: CheckpointLocation
//
// Description:  Used to show in the editor where the checkpoints will be spawning.
//  
// Revision History:
// Wed 21 Sep 2011 08:50:00 - Class Created
//------------------------------------------------

[System.Serializable]
public class CheckpointLocation : MonoBehaviour 
{
	public CheckpointLocation () {}
	
	/// <summary>
	/// Draws the checkpoint icon at this object's position, only in the editor's scene view.
	/// </summary>
	virtual public void OnDrawGizmos()
	{
		// The icon is looked up by file name in the editor's gizmo icons.
		Gizmos.DrawIcon(transform.position, "checkpoint.png");
	}
}
