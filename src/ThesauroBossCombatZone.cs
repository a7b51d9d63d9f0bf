/*
 * Trigger volume that sends the boss after the player while the player's layer is inside it, and
 * switches the boss's target to fakeTransform when the player leaves.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroBossCombatZone : MonoBehaviour
{
	public AIThesauroBossController thesauroBossController;
	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerNames.Player)
		{
			thesauroBossController.ResumeChase();
		}
	}
	public void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == LayerNames.Player)
		{
			thesauroBossController.StopChasingPlayer();
		}
	}
}
