/*
 * Stages the Luh King room. Start closes both door sets and hides the helmet, the bomb item and
 * the effects. After the first warning cinematic, Update watches a time limit and an escape count.
 * If either is reached before the player uses the equipped item, Hazel's complaint cinematic plays
 * once, and using the item ends the watch. Winning the battle places the helmet by the king, and
 * the shooting tutorial runs inside cinematic mode that the last entry's callback ends.
 */
using UnityEngine;

[System.Serializable]
public class Luh_Room5Puzzle : MonoBehaviour 
{
	// Public properties
	public GameObject luhKing;
	public int maxLuhKingEscapes = 5;
	public GameObject helmet;
	public GameObject bombItem;
	public GameObject itemEffects;
	public AutomaticDoorsController doors1;
	public AutomaticDoorsController doors2;
	public Cinematic hazelComplainsCinematic;
	public Cinematic OnLuhKingBattleEndedCinematic;
	public Cinematic OnPickedEspecialObjectCinematic;
	// Number of seconds the player has to use the auto3d before hazel starts talking on behalf of him
	public float maxTimeBeforePursuingDialogue = 30.0f;
	public string[] tutorialLearnToAuto3DShoot;
	
	// Private members
	private int numLuhKingEscapes = 0;
	private bool puzzleStarted = false;
	private float timeOnPuzzleStarted = 0;
	private bool hazelComplained = false;
	// Private members
	private ItemsManager itemsManager = null;
	private TutorialManager tutorialManager = null;
	private GameManager gameManager = null;
	
	public void Start()
	{
		itemsManager = ItemsManager.GetInstance();
		tutorialManager = TutorialManager.GetInstance();
		gameManager = GameManager.GetInstance();
		
		// Close all doors
		doors1.frontEntryActivated = false;
		doors1.backEntryActivated = false;
		doors2.frontEntryActivated = false;
		doors2.backEntryActivated = false;
	    
		// Set items effects
		helmet.SetActive(false);
		bombItem.SetActive(false);
		itemEffects.SetActive(false);
	}
	
	public void Update()
	{
		if(puzzleStarted)
		{
			if(!hazelComplained)
			{
				// Example: with the puzzle started at Time.time 100 and a limit of 30, timeLeft is
				// -1 at 131 and the complaint fires. The escape test needs an exact match with
				// maxLuhKingEscapes.
				float timeLeft = maxTimeBeforePursuingDialogue - (Time.time - timeOnPuzzleStarted);
				if(timeLeft < 0 || numLuhKingEscapes == maxLuhKingEscapes)
				{
					GameUtils.playerController.currentState = EPlayerState.eSTATE_LOCOMOTION;
					hazelComplainsCinematic.OnTriggerCinematic();
					hazelComplained = true;
					// Returning skips the item check on the frame the complaint starts.
					return;
				}
			}
			
			if(GameUtils.playerController.currentState == EPlayerState.eSTATE_USING_ITEM && itemsManager.IsEquipedItemInUse())
			{
				puzzleStarted = false;
			}
		}
	}
	
	public void OnLuhKingFirstWarningCinematicEnded()
	{
		puzzleStarted = true;
		timeOnPuzzleStarted = Time.time;
	}
	
	public void OnLuhKingEscaped()
	{
		numLuhKingEscapes = numLuhKingEscapes + 1;
	}
	
	public void OnLuhKingBattleEnded()
	{
		// Shows the special item
		helmet.SetActive(true);
		Vector3 position = helmet.transform.position;
		// The helmet keeps its own height and is offset half a unit from the king on X and Z.
		position.x = luhKing.transform.position.x + 0.5f;
		position.z = luhKing.transform.position.z + 0.5f;
		helmet.transform.position = position;
		
		OnLuhKingBattleEndedCinematic.OnTriggerCinematic();
	}
	
	public void OnLuhFollowing()
	{
		doors1.frontEntryActivated = true;
		doors1.backEntryActivated = true;
	}
	
	public void ShowAuto3DShootTutorial()
	{
		gameManager.BeginCinematic();
		
		for(int i=0; i < tutorialLearnToAuto3DShoot.Length; i++)
			{
				// Only the first entry is shown at once and only the last carries the callback.
				// With one entry both apply, and with an empty array no callback is queued, so
				// EndCinematic is not reached this way.
				bool showTutorial = (i == 0);
				
				CustomTarget andThen = new CustomTarget();
				if(i == tutorialLearnToAuto3DShoot.Length - 1)
				{
					andThen = new CustomTarget(this.gameObject, "OnTutorialsLearnToAuto3DShootEnded");
				}
				
				tutorialManager.AddTutorial(tutorialLearnToAuto3DShoot[i], showTutorial, andThen);
			}
			
			tutorialManager.StartTutorials();
	}
	
	public void OnTutorialsLearnToAuto3DShootEnded()
	{
		gameManager.EndCinematic();
	}
	
	public void OnDrawGizmos() 
	{
		Gizmos.DrawIcon(transform.position + Vector3.up, "puzzle.png");
	}
}
