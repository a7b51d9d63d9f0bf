using System.Collections;
using System.Xml;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public partial class Attack : MonoBehaviour 
{
	static string XMLFile = "XML/enemies_hit_frames";
	public EAIAttackType attackType;
	public bool isUnstoppable = false;
	public int damageInflicted = 1;
	public float attackMaxDist = 1.0f;
	public GameObject animatedMechanism, bulletPrefab;
	
	float hitFrameIn;				// The animation frame the attack should start inflecting (in seconds)
	float hitFrameOut;				// The animation frame the attack should stop inflecting (in seconds)
	
	AnimatorStateInfo currentAnimatorState; // Used for caching the animator state info
	
	[System.NonSerializedAttribute]
	public bool isInHitFrame;		// Is the attack in the part of the animation that inflicts damage?
	bool didShoot = false;			// Did the attack shot?
	
	// Cached objects
	Transform mTransform;
	Animator mAnimator;
	EnemyWeaponController weaponController;
	AIPatrolController aiController;
	
	LevelManager levelManager;
	
	// Use this for initialization
	public virtual void Awake () 
	{
		mTransform = transform;
		mAnimator = gameObject.GetComponent(typeof(Animator)) as Animator;
		// aiController must be assigned before ParseXML runs, because ParseXML reads characterType
		// from it.
		aiController = gameObject.GetComponent(typeof(AIPatrolController)) as AIPatrolController;
		weaponController = gameObject.GetComponentInChildren(typeof(EnemyWeaponController)) as EnemyWeaponController;
		
		levelManager = LevelManager.GetInstance();
		ParseXML();
	}
	
	// Return whether the character is close enough to attack
	public virtual bool IsCloserEnoughToAttack (Transform target)
	{
		if (levelManager.levelType != ELevelType.ePLANET)
		{
			return MathFunctions.WithinDistanceXZ(mTransform.position, target.position, attackMaxDist);
		}
		else
		{
			return MathFunctions.WithinDistance(mTransform.position, target.position, attackMaxDist);
		}
	}
	
	// Controls what to do when attacking based on the attack type to handle and if in hit frames
	public virtual void HandleAttackState ()
	{
		currentAnimatorState = mAnimator.GetCurrentAnimatorStateInfo(0);

		switch (attackType)
		{
			case EAIAttackType.eCONTACT_ATTACK:
				HandleContactAttack();
				break;
			case EAIAttackType.eSHOOT_ATTACK:
				HandleShootAttack();
				break;
			case EAIAttackType.eAOE_ATTACK:
				HandleAOEAttack();
				break;
			case EAIAttackType.eKAMIKAZE_ATTACK:
				HandleKamikazeAttack();
				break;
		}
	}
	
	public virtual void HandleContactAttack ()
	{
		if (currentAnimatorState.nameHash == AIStates.ANIM_ATTACK_STATE)
		{
			// Both bounds come from the XML and are compared with normalizedTime, so they are
			// fractions of the clip, not seconds. Past 1.0 the time keeps growing as the clip
			// loops.
			if (currentAnimatorState.normalizedTime >= hitFrameIn && currentAnimatorState.normalizedTime <= hitFrameOut)
			{
				// Turn on hit frame flag exactly once
				if (!isInHitFrame)
				{
					isInHitFrame = true;
					// Plays inside the once-only branch, so the attack sound starts a single time
					// per hit window.
					AudioController.PlayIfNotPlaying(aiController.sfxAudioSource, aiController.enemyAudioClips.attack);
				}
			}
			else
			{
				isInHitFrame = false;
			}
		}
	}
	
	public virtual void HandleShootAttack ()
	{
		if (!didShoot && animatedMechanism)
		{
			animatedMechanism.SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver);
		}
		
		// Fires once while the clip is between 30% and 70% of its length, inclusive at both ends.
		if ((currentAnimatorState.nameHash == AIStates.ANIM_ATTACK_STATE) && !(currentAnimatorState.normalizedTime < 0.3f) && !(currentAnimatorState.normalizedTime > 0.7f) && !didShoot)
		{
			// The bullet spawns at the weapon position but travels along the enemy's forward
			// direction.
			GameObject clone = Instantiate(bulletPrefab, weaponController.transform.position, Quaternion.identity) as GameObject;
			ProjectileController attackProjectile = clone.GetComponent(typeof(ProjectileController)) as ProjectileController;
			attackProjectile.SetShootProperties(gameObject, mTransform.forward, damageInflicted);
			didShoot = true;
			AudioController.Play(aiController.sfxAudioSource, aiController.enemyAudioClips.shootWeapon);
			
			if (animatedMechanism)
			{
				animatedMechanism.SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// Re-arms the shot when the Attack state starts to transition out, so the next attack can
		// fire again.
		if ((currentAnimatorState.nameHash == AIStates.ANIM_ATTACK_STATE) && mAnimator.IsInTransition(0) && didShoot)
		{
			didShoot = false;
		}
	}
	
	public virtual void HandleAOEAttack ()
	{
		
	}
	
	public virtual void HandleKamikazeAttack ()
	{
		
	}
	
	// Stores data from XML into variables
	public virtual void ParseXML ()
	{
		IEnumerator attackEnemyNodesEnumerator = XMLParser.Parse(XMLFile);
		XmlNode enemyNode = null;
		XmlAttributeCollection enemyAttributeCollection = null;
				
		// Go through each enemy
		while(attackEnemyNodesEnumerator.MoveNext())
		{
			enemyNode = attackEnemyNodesEnumerator.Current as XmlNode;

			// Only process the hit frame for the specified character type
			if (aiController.characterType.ToString() == enemyNode.Attributes["type"].Value)
			{
				// Get link to attributes list
				enemyAttributeCollection = enemyNode.Attributes;
			
				hitFrameIn = UnityBuiltins.parseFloat(enemyAttributeCollection["hit_frame_in"].Value);
				hitFrameOut = UnityBuiltins.parseFloat(enemyAttributeCollection["hit_frame_out"].Value);
			}
		}
	}
}
