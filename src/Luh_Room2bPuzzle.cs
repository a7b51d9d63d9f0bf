/*
 * After the falling event, waits on each physics step until the pushable box's rigidbody sleeps.
 * It then frees the crate from its parent, puts it on the Dungeon layer and hides the box, once
 * per falling event.
 */
using UnityEngine;

[System.Serializable]
public class Luh_Room2bPuzzle : MonoBehaviour 
{
	// Public properties
	public GameObject objectivePushableBox;
	public GameObject objectiveCrate;
	
	// Private properties
	private bool crateIsFalling      = false;
	
	public void FixedUpdate() 
	{
		if(crateIsFalling)
		{
			if(objectivePushableBox.rigidbody.IsSleeping())
			{
				objectiveCrate.transform.parent = null;
				objectiveCrate.layer = LayerNames.Dungeon;
				objectivePushableBox.SetActive(false);
				
				crateIsFalling = false;
			}
		}
	}
	
	public void OnCubeFallingEvent()
	{
		crateIsFalling = true;
	}
	
	public void OnDrawGizmos() 
	{
		Gizmos.DrawIcon(transform.position + Vector3.up, "puzzle.png");
	}
	
}
