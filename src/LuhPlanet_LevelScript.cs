/*
 * Runs two chained tutorial sequences, each under a cinematic. LearnToUseAuto3D queues the equip
 * tutorials, and the last entry calls back OnTutorialsLearnToEquipEnded, which ends the cinematic
 * and sets a flag. Update then waits until the 3D glasses are equipped during play before queuing
 * the second sequence.
 */
using System;
using UnityEngine;

[Serializable]
public partial class LuhPlanet_LevelScript : MonoBehaviour
{
	public string[]	tutorialLearnToEquip;
	public string[] tutorialLearnToUse3D;
	
	public GameObject doorColliderAux;
	
	/// <summary>
	/// Set when the equip tutorials end and cleared as soon as the 3D tutorials are queued.
	/// </summary>
	bool shouldShow3DTutorial;
	
	LevelManager levelManager;
	GameManager gameManager;
	TutorialManager tutorialManager;
	ItemsManager itemsManager;

	public LuhPlanet_LevelScript () {
	}
	
	public virtual void  Awake (){
		levelManager = LevelManager.GetInstance();
		gameManager = GameManager.GetInstance();
		tutorialManager = TutorialManager.GetInstance();
		itemsManager = ItemsManager.GetInstance();
	}

	public virtual void  Update (){
		if(shouldShow3DTutorial) {
			if(itemsManager.GetEquipedItem() == EItemType.eITEM_3DGLASSES) {
				if(gameManager.currentGameState == EGameState.eSTATE_PLAYING) {
					// Cleared first so the 3D tutorials are queued only once, although Update
					// keeps running.
					shouldShow3DTutorial = false;
					
					gameManager.BeginCinematic();
					
					for(int i = 0; i < tutorialLearnToUse3D.Length; i++) {
						bool first = i == 0;
						CustomTarget andThen = new CustomTarget();

						// Only the final entry carries the callback. With an empty array nothing
						// is queued and no callback target is given.
						if(i == tutorialLearnToUse3D.Length-1)
							andThen = new CustomTarget(gameObject, "OnTutorialsLearnToUse3DEnded");
						
						tutorialManager.AddTutorial(tutorialLearnToUse3D[i], first, andThen);
					}
					
					tutorialManager.StartTutorials();
				}
			}
		}
	}
	
	public virtual void LearnToUseAuto3D () {
		levelManager.LearnToUseAuto3D();
		
		gameManager.BeginCinematic();
		
		for(int i = 0; i < tutorialLearnToEquip.Length; i++) {
			bool first = i == 0;
			CustomTarget andThen = new CustomTarget();
			
			// As above, only the last equip tutorial calls back to this GameObject.
			if(i == tutorialLearnToEquip.Length-1)
				andThen = new CustomTarget(gameObject, "OnTutorialsLearnToEquipEnded");
			
			tutorialManager.AddTutorial(tutorialLearnToEquip[i], first, andThen);
		}
		
		tutorialManager.StartTutorials();
	}
	
	public virtual void OnTutorialsLearnToEquipEnded() {
		gameManager.EndCinematic();
		
		shouldShow3DTutorial = true;
	}
	
	public virtual void OnTutorialsLearnToUse3DEnded() {
		gameManager.EndCinematic();
	}
	
	public virtual void OnDoorOpened() {
		doorColliderAux.SetActive(false);
	}

	public virtual void  Main (){
	}
}
