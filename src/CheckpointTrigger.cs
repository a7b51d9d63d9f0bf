using UnityEngine;

// Used to save the player position on the game
[System.Serializable]
public class CheckpointTrigger : MonoBehaviour {
	
	// The position that the player will reappear when die
	public Transform checkpointLocation;

	// Use this for initialization
	public virtual void Awake () 
	{
		// Set the collider as a trigger
		collider.isTrigger = true;
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag(GameTags.Player))
		{
			// Needs GameUtils.Init to have found the player first; the newest checkpoint entered
			// wins.
			GameUtils.playerController.checkpointLocation = checkpointLocation;
		}
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.8f, 0.4f, 0.0f, 0.15f);
		Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
	}
	
	public virtual void OnDrawGizmosSelected()
	{
		// Same cube as OnDrawGizmos but more opaque, so the selected checkpoint stands out.
		Gizmos.color = new Color(0.8f, 0.4f, 0.0f, 0.75f);
		Gizmos.DrawCube(collider.bounds.center, collider.bounds.size);
	}
	
	public virtual void Main () {}
}
