/*
 * Switches an enemy weapon between two physics modes. While held it is kinematic, a trigger and on
 * the Weapons layer, and it reports player contact to aiController on enter and on every stay
 * step. Drop detaches it so it falls as a solid body.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(Rigidbody))]
public partial class EnemyWeaponController : MonoBehaviour 
{
	Transform originalParent;
	Transform mTransform;
	Rigidbody mRigidbody;
	Collider mCollider;
	[System.NonSerialized] public AIPatrolController aiController;
	
	public virtual void Start ()
	{
		mTransform = transform;
		mRigidbody = rigidbody;
		mCollider = collider;
		
		Restart();
	}
	
	public virtual void Restart ()
	{ 
		if (originalParent)
		{
			mTransform.parent = originalParent;
		}
		
		if (mRigidbody)
		{
			mRigidbody.isKinematic = true;
		}
		
		if (mCollider)
		{
			mCollider.isTrigger = true;
		}
		
		gameObject.layer = LayerNames.Weapons;
	}
	
	public virtual void Drop ()
	{
		// The saved parent lets Restart reattach the weapon; before any Drop it is unset, so
		// Restart leaves the parent alone.
		originalParent = mTransform.parent;
		mTransform.parent = null;
		
		if (mRigidbody)
		{
			mRigidbody.isKinematic = false;
			mRigidbody.useGravity = true;
		}
		
		if (mCollider)
		{
			mCollider.isTrigger = false;
		}
		
		gameObject.layer = LayerNames.IgnoreRaycast;
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == LayerNames.Player)
		{
			aiController.OnHitPlayer();
		}
	}
	
	public virtual void OnTriggerStay (Collider other)
	{
		if (other.gameObject.layer == LayerNames.Player)
		{
			aiController.OnHitPlayer();
		}
	}
}
