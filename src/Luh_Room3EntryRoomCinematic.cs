/*
 * After the base dialogue handling, opens the room's spike barrier.
 */
using UnityEngine;

[System.Serializable]
public class Luh_Room3EntryRoomCinematic : DialogueSimpleCinematic 
{
	public AnimatedGateController roomSpikesBarrier;
	
	public override void OnDialoguesEnded()
	{
		base.OnDialoguesEnded();
		
		//Open the gate.
		roomSpikesBarrier.OnOpen();	
	}
}
