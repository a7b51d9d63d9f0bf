using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class WeaponController : MonoBehaviour 
{
	// Private properties
	private int         	damageInflicted                     = 0;
	private Transform   	originalParent                      = null;
	
	private PlayerController playerController         			= null;  
	
	private Transform 		mTransform							= null;
	private Rigidbody       mRigidbody                          = null; 
  	private Collider        mCollider                           = null;
	
	/// <summary>
	/// One point of damage is applied on every hit, and the constructor is the only place that sets
	/// it.
	/// </summary>
	public WeaponController() : base() 
	{
		this.damageInflicted = 1;
	}
	
	public void Start () 
	{
		playerController = GameUtils.playerController;
	
		mTransform = transform;
		mRigidbody = rigidbody;
		mCollider  = collider;

		// initiate position
		this.Restart( );
	}
	

	/// <summary>
	/// This undoes Drop: the weapon goes back to its stored parent, stops being driven by physics
	/// and hits again as a trigger on the player weapon layer.
	/// </summary>
	public void Restart ()
	{
		// reset parent
		if (originalParent) 
			mTransform.parent     = originalParent;
		
		// make it a regular object
		mRigidbody.isKinematic    = true;
		mCollider.isTrigger       = true;
		
		// reset layer
		gameObject.layer          = LayerNames.PlayerWeapon;
	}
	

	/// <summary>
	/// Method created to remove the item from the hand.
	/// </summary>
	public void Drop()
	{
		// The parent has to be stored before it is cleared, or Restart would have nothing to
		// reattach to.
		originalParent            	= mTransform.parent;
		
		// make it a rigid object so we can apply the effect on it
		mTransform.parent         	= null;
		mRigidbody.isKinematic    	= false;
		mRigidbody.useGravity     	= true;
		mCollider.isTrigger           = false;
		
		// make sure weapon only hits enemies while hold by player
		gameObject.layer          	= LayerNames.Default;
		
	}
	
	public void OnTriggerEnter(Collider other) 
	{
		// HIT THE ENEMY
		if (other.gameObject.layer == LayerNames.Enemies)
			GameUtils.playerController.OnHitEnemy(other.gameObject, damageInflicted);
	}

	/// <summary>
	/// Stay fires on every physics step while overlapping, so an enemy inside the weapon is hit
	/// again each step, not only once on entry.
	/// </summary>
	public void OnTriggerStay(Collider other)
	{
		// HIT THE ENEMY
		if (other.gameObject.layer == LayerNames.Enemies)
			GameUtils.playerController.OnHitEnemy(other.gameObject, damageInflicted);
	}
}
