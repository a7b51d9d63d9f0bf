/*
 * Hurts the player when a player-tagged object collides with it, either as a regular hit or as an
 * explosion at the first contact point, depending on hitType. Other hit types do nothing. TurnOff
 * and TurnOn deactivate or activate the object.
 */
using UnityEngine;

[System.Serializable]
public class DangerousObject : MonoBehaviour 
{
	public EHitType hitType = EHitType.eEXPLOSION_HIT;
	public int damageInflicted = 2;
	
	public virtual void TurnOff()
	{
		gameObject.SetActive(false);
	}
	
	public virtual void TurnOn()
	{
		gameObject.SetActive(true);
	}
	
	void OnCollisionEnter(Collision collision)
	{
		GameObject other = collision.gameObject;
		if(other.CompareTag(GameTags.Player))
		{
			switch(hitType)
			{
				case EHitType.eREGULAR_HIT:
				GameUtils.playerController.OnHit(gameObject, damageInflicted, true);
				break;
				case EHitType.eEXPLOSION_HIT:
				GameUtils.playerController.OnExplosionHit( collision.contacts[0], damageInflicted );				
				break;
			}
		}
	}
}
