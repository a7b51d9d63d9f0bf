using UnityEngine;

[System.Serializable]
public class Luh_Room3SolvedPuzzleCinematic : DialogueSimpleCinematic 
{
	public GameObject npc;
	public AIPatrolController npcPatrolCtrl;
	public AnimatedButtonController button;
	
	public override void Start()
	{
		base.Start();		
		
		//Press button.
		button.OnPressed();
		
		npcPatrolCtrl = (AIPatrolController)npc.GetComponent(typeof(AIPatrolController));
	}
		
	//Release button.
	public override void OnDialoguesEnded()
	{
		//Start NPC movement.
		npcPatrolCtrl.currentState = EAIState.eSTATE_IDLE;
					
		AIMotorMecanim npcMotor = (AIMotorMecanim)npcPatrolCtrl.GetComponent(typeof(AIMotorMecanim));
		npcMotor.ForceRunMovement();
		
		//Release button.
		button.OnReleased();
	}
	
	//When the NPC got to his destination.
    public virtual void NPCGotObject()
    {
		// Completes only when the NPC reports reaching the object.
		OnAnimationCompleted();
    }
}
