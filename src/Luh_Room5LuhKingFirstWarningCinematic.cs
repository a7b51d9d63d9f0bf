/*
 * Before the base trigger runs, places CT_finalTransform midway between the player and the Luh
 * king on x and z, shifted 3 units toward negative z, at the camera's current height.
 */
using UnityEngine;

[System.Serializable]
public class Luh_Room5LuhKingFirstWarningCinematic : DialogueSimpleCinematic
{
	// Inspector variables	
	public Transform luhKingTransform;
	public Transform CT_finalTransform;
	
	// Methods
	
	public override void OnTriggerCinematic()
	{
		Transform playerTransform = GameUtils.playerController.transform;
		// Example: x values of 0 and 4 give 2; z values of 0 and 10 give 5 - 3 = 2.
		float x = (playerTransform.position.x + luhKingTransform.position.x) / 2;
		float y = cameraManager.transform.position.y;
		float z = (playerTransform.position.z + luhKingTransform.position.z) / 2 - 3f;
		CT_finalTransform.position = new Vector3(x, y, z);
		
		base.OnTriggerCinematic();
	}

}
