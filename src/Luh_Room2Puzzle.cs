/*
 * Finishes the crate-drop puzzle once the pushable box has come to rest after falling. After the
 * falling event, each physics step checks whether the box's rigidbody is sleeping. When it is, the
 * crate is unparented and put on the Dungeon layer, the box is hidden, and the jump spots and help
 * collider are swapped in. Unless the on-place event came first, the crate is also tweened to the
 * target with its roll snapped to 0 or 90.
 */
using UnityEngine;

[System.Serializable]
public class Luh_Room2Puzzle : MonoBehaviour 
{
	// Public properties
	public GameObject objectivePushableBox;
    public GameObject objectiveCrate;
	public Transform pushableBoxTarget;
	
	public GameObject jumpSpotToDeactivate;
	public GameObject jumpSpotToActivate;
	
	public BoxCollider helpCollider;
	
	// Private properties
	private bool crateIsFalling                              = false;
	private bool crateIsOnPlace                              = false;
	
	public void FixedUpdate() 
	{
		if(crateIsFalling)
		{
			if(objectivePushableBox.rigidbody.IsSleeping())
			{
				objectiveCrate.transform.parent = null;
				objectiveCrate.layer = LayerNames.Dungeon;
				objectivePushableBox.SetActive(false);
				
				//Fake Interactive Physics
				if(!crateIsOnPlace)
				{
					iTween.MoveTo(objectiveCrate, iTween.Hash("position", pushableBoxTarget.transform.position, "time", .7f,"easetype", iTween.EaseType.linear));
					
					Vector3 rotation = new Vector3();
					// Maps z from 0..360 into -180..180 before testing the tilt. For z = 300: (480
					// % 360) - 180 = -60, magnitude 60 > 45, so it snaps to 90. For z = 30 the
					// result is 30, so it snaps to 0.
					if(Mathf.Abs((objectiveCrate.transform.rotation.eulerAngles.z + 180) % 360 - 180) > 45)
					{
						rotation = new Vector3(objectiveCrate.transform.rotation.eulerAngles.x, objectiveCrate.transform.rotation.eulerAngles.y, 90);
					}
					else
					{
						rotation = new Vector3(objectiveCrate.transform.rotation.eulerAngles.x, objectiveCrate.transform.rotation.eulerAngles.y, 0);
					}
					iTween.RotateTo(objectiveCrate, iTween.Hash("rotation", rotation, "time", .7f,"easetype", iTween.EaseType.linear));
				}
				
				jumpSpotToDeactivate.SetActive(false);
				jumpSpotToActivate.SetActive(true);
				helpCollider.enabled = true;
				
				// Cleared so the settling work runs once per falling event.
				crateIsFalling = false;
			}
		}
	}
	
	public void OnCubeFallingEvent()
	{
		crateIsFalling = true;
	}
	
	public void OnCubeOnPlaceEvent()
	{
		crateIsOnPlace = true;
	}
	
	public void OnDrawGizmos() 
	{
		Gizmos.DrawIcon(transform.position + Vector3.up, "puzzle.png");
	}
	
}
