/*
 * Plays a two-part dialogue on entering the room. At Start both enemies are frozen in forced idle.
 * PlayAnimation makes DD play its talk clip and runs the first dialogue, whose end completes the
 * animation. The camera return then runs a second dialogue that ends the cinematic.
 */
using UnityEngine;

[System.Serializable]
public class Armjob_Room5EntryRoom : SimpleCinematic
{
	public GameObject DDEnemy;
	public GameObject TXLEnemy;
	public AIPatrolController DDEnemyPatrolController, TXLEnemyPatrolController;
	public string DDEnemyTalkAnimation;
	public string[] dialoguesDD;
	public string[] dialoguesHazel;
	
	private DialogueManager dialogueManager;
	
	#region Controller implementation
		
		public override void Start()
		{
			
			base.Start();
			
			//Get ai patrol controller.
			DDEnemyPatrolController = (AIPatrolController)DDEnemy.GetComponent(typeof(AIPatrolController));
			TXLEnemyPatrolController = (AIPatrolController)TXLEnemy.GetComponent(typeof(AIPatrolController));

			//Set enemies to forced idle.
			DDEnemyPatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
			TXLEnemyPatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
		}

		public override void PlayAnimation ()
		{
			//Dialogues.
			DDEnemyPatrolController.PlayCinematicAction(DDEnemyTalkAnimation);

			// The manager is fetched only here; OnCameraReturned uses it, so PlayAnimation must
			// have run first.
			dialogueManager = DialogueManager.GetInstance();

			dialogueManager.AddSequence(dialoguesDD, new CustomTarget(gameObject, "OnAnimationCompleted"));

			dialogueManager.StartDialogues();
		}
		
		/// <summary>
		/// Only defers to base.
		/// </summary>
		public override void OnAnimationCompleted ()
		{
			base.OnAnimationCompleted ();
		}
		
		public override void OnCameraReturned ()
		{			
			//Dialogue stuff.
			dialogueManager.AddSequence(dialoguesHazel, new CustomTarget(gameObject, "EndCinematic"));
						
			dialogueManager.StartDialogues();		
		}
		
	#endregion

}
