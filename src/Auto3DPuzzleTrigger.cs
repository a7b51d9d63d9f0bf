/*
 * Points the scene's Auto3DController at this trigger's puzzle while a Player-tagged collider is
 * inside the volume, and clears it on exit. Start reads LayerNames.Triggers, which stays 0 (the
 * Default layer) unless LayerNames.Init ran earlier.
 */
using UnityEngine;

[System.Serializable]
public class Auto3DPuzzleTrigger : MonoBehaviour {

	public Auto3DPuzzleController puzzleObjective;
	
	private Auto3DController auto3DController;

	// Use this for initialization
	public virtual void Start () 
	{
		gameObject.layer = LayerNames.Triggers;
		collider.isTrigger = true;
		
		auto3DController = (Auto3DController)(Object.FindObjectOfType(typeof(Auto3DController)));
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(GameTags.Player))
		{
			if(auto3DController)
				auto3DController.objectivePuzzleController = puzzleObjective;
		}
	}
	
	public virtual void OnTriggerStay(Collider other)
	{
		if(other.CompareTag(GameTags.Player))
		{
			// Only fills an empty objective, so it restores this puzzle after leaving an
			// overlapping trigger cleared it, without overriding one already set.
			if(auto3DController && !auto3DController.objectivePuzzleController)
				auto3DController.objectivePuzzleController = puzzleObjective;
		}
	}
	
	public virtual void OnTriggerExit(Collider other)
	{
		if(other.CompareTag(GameTags.Player))
		{
			if(auto3DController)
				auto3DController.objectivePuzzleController = null;
		}
	}
	
	public virtual void Main () {}
}
