using UnityEngine;

/// <summary>
/// Object that takes hits until life reaches zero, playing a "DestroyPart" clip per hit, then
/// notifies the CustomTarget list.
/// </summary>
[System.Serializable]
public class DestroyableObject : MonoBehaviour 
{
	public GameObject destroyer = null;
	public int life = 1;
	public GameObject hitParticles = null;
	public GameObject destroyParticles = null;
	public AudioClip destroyAudioEffect = null;
	public bool makeItDisappearOnDestroy = true;
	
	public CustomTarget[] messagesOnDestroyed;
	
	private bool isDestroyed = false;
	private int destructionAnimationPart = 1;
	private Animation mAnimation;
	private Transform mTransform;	
	
	////////////////////
	// METHODS (Unity) 
	////////////////////
	
	void Awake()
	{				
		mAnimation = animation;
		mTransform = transform;
		
		// Message targets left empty fall back to this destroyer, which defaults to the player.
		if(destroyer == null) destroyer = GameUtils.player;
	}
	
	public void Hit(int hitDamage)
	{
		if(!isDestroyed)
		{			
			// 1) Reduce Damage
			life -= hitDamage;
			
			if(life > 0)
			{
				// 2) Do destruction animations
				if(hitParticles) Instantiate(hitParticles,mTransform.position,Quaternion.identity);
				if(mAnimation) mAnimation.Play("DestroyPart" + destructionAnimationPart);
				// Each non-lethal hit advances the clip suffix: DestroyPart1, DestroyPart2, ...
				destructionAnimationPart++;
			}
			else
			{
				// 3) Do destruction animations
				Destroy();
			}
		}
	}
	
	void Destroy()
	{
		// Set at once: a disappearing object is only removed at the end of the frame.
		isDestroyed = true;
		
		// 1) Do destruction animations
		if(destroyParticles)
			Instantiate(destroyParticles,mTransform.position,Quaternion.identity);
		AudioController.PlayAtPosition(destroyAudioEffect,mTransform.position);
		if(makeItDisappearOnDestroy)
			Destroy(gameObject);
		else
		{
			if(mAnimation) mAnimation.Play("DestroyPart" + destructionAnimationPart);
		}
			
		// 2) Broadcast message to let everyone know this just exploded
		gameObject.SendMessage("OnBecameDestroyed",SendMessageOptions.DontRequireReceiver);
		foreach(CustomTarget target in messagesOnDestroyed)
		{
			// Writes the fallback into the target itself, so it persists for later sends.
			if(target.target == null)target.target = destroyer;
			target.Send();
		}				
	}
}	
