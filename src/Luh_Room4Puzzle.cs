/*
 * Drives an elevator button that either the player or a pushed block can press, and tells them
 * apart by which is nearer the button. When the player presses, the doors open, and when the
 * player releases, they close; this goes through cinematics the first time and directly after
 * that. Once the block presses the button, the block is locked in X and Z, the button's collider
 * is switched off, the doors open, and all later button events are ignored.
 */
using UnityEngine;

[System.Serializable]
public class Luh_Room4Puzzle : MonoBehaviour 
{
	// Public properties
	public GameObject pushingBlock;
	public GameObject elevatorButton; 
	public Cinematic openingDoorsCinematic;
	public Cinematic closingDoorsCinematic;
	public AnimatedGateController elevatorDoors;
	
	// Private properties
	private bool firstTimeButtonIsPressed = true;
	private bool firstTimeButtonIsReleased = true;
	private bool solved = false;
	
	private bool pendingTriggerCloseDoors = false;
	
	public void OnPlayerPressedButtonEvent()
	{
		if(solved)
		{
			return;
		}
		
		if(_IsThePlayerWhoTouchedTheButton())
		{
			if(firstTimeButtonIsPressed)
				openingDoorsCinematic.OnTriggerCinematic();
			else
				elevatorDoors.OnOpen();
		}
		else
		{
			pushingBlock.rigidbody.constraints = pushingBlock.rigidbody.constraints | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
			solved = true;
			
			((BoxCollider)elevatorButton.GetComponent(typeof(BoxCollider))).enabled = false;
			elevatorDoors.OnOpen();
		}
		firstTimeButtonIsPressed = false;
	}
	
	public void OnPlayerReleasedButtonEvent()
	{
		if(solved)
		{
			return;
		}
		
		bool isThePlayerPressingTheButton = _IsThePlayerWhoTouchedTheButton();
		if(isThePlayerPressingTheButton)
		{
			if(firstTimeButtonIsReleased)
			{
				if(openingDoorsCinematic.GetIsPlaying())
				{
					// The closing cinematic waits for OnOpeningDoorsCinematicEnded so that the two
					// cinematics do not overlap.
					pendingTriggerCloseDoors = true;
				}
				else
				{
					closingDoorsCinematic.OnTriggerCinematic();
				}
			}
			else
			{
				elevatorDoors.OnClose();
			}
		}
		firstTimeButtonIsReleased = false;
	}
	
	public void OnOpeningDoorsCinematicEnded()
	{
		if(pendingTriggerCloseDoors)
		{
			pendingTriggerCloseDoors = false;
			closingDoorsCinematic.OnTriggerCinematic();
		}
	}
	
	public void OnDrawGizmos() 
	{
		Gizmos.DrawIcon(transform.position + Vector3.up, "puzzle.png");
	}
	
	public bool _IsThePlayerWhoTouchedTheButton()
	{
		Vector3 playerPosition = GameUtils.player.transform.position;
		Vector3 blockPosition = pushingBlock.transform.position;
		Vector3 buttonPosition = elevatorButton.transform.position;
		
		// Squared distances keep the same order without square roots. A player 1 unit away (1) and
		// a block 3 units away (9) gives true. A tie gives false and counts as the block.
		return (Vector3.SqrMagnitude(playerPosition - buttonPosition) < Vector3.SqrMagnitude(blockPosition - buttonPosition)) ;
	}
}
