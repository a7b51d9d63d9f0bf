/*
 * Barrier collider that, on touching a Player-tagged object, deals its configured hit type and
 * damage to the player and then tells the boss to enter its post-hit pause.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroBossDefensiveBarrier : DangerousObject
{
	public AIThesauroBossController thesauroBossController;
	public void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag(GameTags.Player))
		{
			switch (hitType)
			{
			case EHitType.eREGULAR_HIT:
				GameUtils.playerController.OnHit(gameObject, damageInflicted, true);
				break;
			case EHitType.eEXPLOSION_HIT:
				// Explosion hits use the first contact point of the collision.
				GameUtils.playerController.OnExplosionHit(collision.contacts[0], damageInflicted);
				break;
			}
			thesauroBossController.HitPlayer();
		}
	}
}
