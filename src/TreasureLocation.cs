using UnityEngine;

//------------------------------------------------
//
// Class: TreasureLocation
//
// Description:  Used to show in the editor where the treasures will be spawning.
//  
// Revision History:
// Fri 10 Jun 2011 19:21:00 - Class Created
//------------------------------------------------

[System.Serializable]
public class TreasureLocation : MonoBehaviour 
{
	public TreasureLocation () {}
	
	/// <summary>
	/// Draws the treasure icon at this object's position, only in the editor's scene view.
	/// </summary>
	virtual public void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "trophy.png");
	}
}
