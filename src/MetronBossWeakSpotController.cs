/*
 * Forwards explosion hits on the weak spot to the AIMetronBossController found in Awake and plays
 * an impact sound at this position, even when the boss ignores the hit.
 */
using UnityEngine;

[System.Serializable]
public class MetronBossWeakSpotController : MonoBehaviour 
{
	public AudioClip weakSpotImpactSound;

	private Transform mTransform;
	private AIMetronBossController aiMetronBossController;

	public virtual void Awake()
	{
		mTransform = transform;
		aiMetronBossController = (AIMetronBossController)FindObjectOfType(typeof(AIMetronBossController));
	}

	public virtual void OnExplosionHit()
	{
		aiMetronBossController.WeakSpotHit();
		AudioController.PlayAtPosition(weakSpotImpactSound, mTransform.position);
	}
}
