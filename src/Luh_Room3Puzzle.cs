/*
 * Runs the throw puzzle. The first successful throw plays the solved cinematic and moves the NPC's
 * last waypoint to the thrown object's position. When that cinematic ends, a chain of iTween calls
 * grows the object to 1.5 scale, then shrinks it to 0.1 while moving it toward the NPC. Finally it
 * hides the object and sets the NPC's patrol AI to choose a waypoint. The switch closes the spike
 * barrier while held and opens it on release.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Luh_Room3Puzzle : MonoBehaviour 
{
	// Public properties
	public Cinematic cinematicOnPuzzleSolved;
	public AnimatedGateController spikesBarrier;
	
	public GameObject objectToThrow;
	public GameObject npc;
	public Transform lastNPCWaypoint;
	
	// Private variable
	private Hashtable iTweenHashtable;
	private bool solved = false;
	
	//Public Methods
	public void OnPlayerThrewObjectSuccessfully()
	{
		if(!solved)
		{
			cinematicOnPuzzleSolved.OnTriggerCinematic();
			lastNPCWaypoint.position = objectToThrow.transform.position;
			solved = true;
		}
	}
	
	public void OnSwitchPressed()
	{
		spikesBarrier.OnClose(8);
	}
	
	public void OnSwitchReleased()
	{
		spikesBarrier.OnOpen(8);
    }
    
    public void OnRoom3PuzzleSolvedCinematicEnded()
	{
	    // The oncomplete names are looked up by string on this game object, so renaming
	    // FinishedScaleIn or GotObject breaks the chain.
	    iTweenHashtable = iTween.Hash("scale", Vector3.one * 1.5f, "time", .3f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "FinishedScaleIn", "oncompletetarget", gameObject);
	    iTween.ScaleTo(objectToThrow, iTweenHashtable);
    }
    
    public void FinishedScaleIn()
    {
        iTweenHashtable = iTween.Hash("scale", Vector3.one * 0.1f, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "GotObject", "oncompletetarget", gameObject );
        iTween.ScaleTo(objectToThrow, iTweenHashtable );
		iTweenHashtable = iTween.Hash( "position", npc.transform, "time", .3f, "easetype", iTween.EaseType.easeInQuad );
		iTween.MoveTo( objectToThrow, iTweenHashtable );
	}
	
	public void GotObject()
	{
	    objectToThrow.SetActive(false);
	    ((AIPatrolController)npc.GetComponent(typeof(AIPatrolController))).currentState = EAIState.eSTATE_CHOOSE_WPT;
	}
	
	public void OnDrawGizmos() 
	{
		Gizmos.DrawIcon(transform.position + Vector3.up, "puzzle.png");
	}
	
}
