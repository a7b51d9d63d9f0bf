/*
 * Moves a projectile in a straight line each frame and decides what happens on contact. NPCs,
 * interactive objects and picked-up objects are passed through; the player gets a bullet or
 * explosion hit, enemies get an OnBulletHit message, and any other trigger contact, or a Dungeon
 * collision, destroys the projectile after spawning the optional explosion. Because direction
 * starts at zero, the projectile stays still until SetShootProperties or SetShootDirection is
 * called.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(SphereCollider))]
public class ProjectileController : MonoBehaviour 
{
	Vector3 direction = Vector3.zero;
	public float speed = 7.0f;
	int damage = 1;
	
	public bool explosive = false;
	public GameObject explosionOnHit;
	
	GameObject shooter;
	bool suspended = false;
	
	Transform mTransform;

	public virtual void Start () 
	{
		mTransform = transform;
		collider.isTrigger = true;
	}	
	
	public virtual void Update () 
	{
		if (!suspended)
		{
			// Direction is not normalized, so its length scales the travel: speed 7 with a unit
			// direction covers 7 units per second.
			mTransform.position = mTransform.position + speed * direction * Time.deltaTime;
		}
	}
	
	public virtual void SetShootProperties (GameObject activeShooter, Vector3 shootDirection, int damageInflicted)
	{
		shooter = activeShooter;
		direction = shootDirection;
		damage = damageInflicted;
	}
	
	public virtual void SetShootDirection (Vector3 shootDirection) {
		direction = shootDirection;
	}
	
	public virtual void SetShootDamage (int damageInflicted) {
		damage = damageInflicted;
	}
	
	public virtual void SetShooter (GameObject activeShooter) {
		shooter = activeShooter;
	}
	
	public virtual void Suspend () {
		suspended = true;
	}
	
	public virtual void ResumeSuspended () {
		suspended = false;
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		GameObject otherGameObject = other.gameObject;

		if (otherGameObject.layer == LayerNames.NPCS || otherGameObject.layer == LayerNames.InteractiveObjects || otherGameObject.layer == LayerNames.PickedUpObjects)
		{
			return;
		}

		if (shooter)
		{
			// Contacts with the shooter's own hierarchy are ignored, so a shot does not hit the
			// object that fired it.
			if (!other.transform.IsChildOf(shooter.transform))
			{
				// Send hit event
				if (otherGameObject == GameUtils.player)
				{
					if (explosive)
					{
						GameUtils.playerController.OnExplosionHit(shooter, damage);
					}
					else
					{
						GameUtils.playerController.OnBulletHit(shooter, damage);
					}
				}
				else if (otherGameObject.layer == LayerNames.Enemies)
				{
					otherGameObject.SendMessage("OnBulletHit", SendMessageOptions.DontRequireReceiver);	
				}
				
				if (explosionOnHit)
				{
					Instantiate(explosionOnHit, mTransform.position, Quaternion.identity);
				}
				
				Destroy(gameObject);
			}
		}
		else
		{
			// Send hit event
			if (otherGameObject == GameUtils.player)
			{
				if (explosive)
				{
					// With no shooter recorded, the projectile itself is reported as the source of
					// the hit.
					GameUtils.playerController.OnExplosionHit(gameObject, damage);
				}
				else
				{
					GameUtils.playerController.OnBulletHit(gameObject, damage);
				}				
			}
			else if (otherGameObject.layer == LayerNames.Enemies)
			{
				otherGameObject.SendMessage("OnBulletHit", SendMessageOptions.DontRequireReceiver);	
			}
				
			if (explosionOnHit)
			{
				Instantiate(explosionOnHit, mTransform.position, Quaternion.identity);
			}
			
			Destroy(gameObject);
		}
	}
	
	public virtual void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.layer == LayerNames.Dungeon)
		{
			if (explosionOnHit)
			{
				Instantiate(explosionOnHit, mTransform.position, Quaternion.identity);
			}
			
			Destroy(gameObject);
		}
	}
}
