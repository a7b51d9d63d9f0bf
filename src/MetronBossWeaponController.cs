/*
 * Boss hand component that switches between a solid, hittable collider and a harmless trigger
 * depending on the boss animator state read from the shared AIMetronBossController. Player hits
 * and explosion hits report this hand's index to that controller and play feedback, unless the
 * animator's "HitHand" flag is already set. During the three attack states, trigger contact
 * damages the player or registers a ground impact with the boss.
 */
using UnityEngine;

/// <summary>
/// Metron boss weapon controller
/// </summary>
public class MetronBossWeaponController : MonoBehaviour 
{
	public EMetronBossHand hand;

	public GameObject hitGroundParticlesFX;
	public GameObject hitByPlayerParticlesFX;

	public AudioClip hitByPlayerSound;

	private AudioSource audioSource;

	private Vector3 originalScale;

	private BoxCollider boxCollider;

	private AIMetronBossController aiMetronBossController;

	private Transform mTransform;
	public Animator mAnimator;

	public virtual void Awake ()
	{
		boxCollider = (BoxCollider)gameObject.GetComponent(typeof(BoxCollider));

		// One scene-wide boss controller is found here and shared by every hand; all later methods
		// read its current animator state.
		aiMetronBossController = (AIMetronBossController)FindObjectOfType(typeof(AIMetronBossController));

		mTransform = transform;

		audioSource = (AudioSource)gameObject.GetComponent(typeof(AudioSource));
	}

	public virtual void Update () 
	{
		// Only the stunned pose makes the hand solid and tagged as the boss, so player attacks can
		// land on it only then.
		if (aiMetronBossController.currentAnimatorState.nameHash == AIMetronBossController.ANIM_STUNNED_HANDS_DOWN)
		{
			boxCollider.isTrigger = false;
			gameObject.tag = GameTags.Boss;
			gameObject.layer = LayerNames.Enemies;
		}
		else
		{
			boxCollider.isTrigger = true;
			gameObject.tag = GameTags.Untagged;
			gameObject.layer = LayerNames.Default;
		}

		// Forcing identity rotation each frame means mTransform.up is always world up, so the hit
		// effect below always spawns 1.5 units straight above the hand.
		mTransform.rotation = Quaternion.identity;
	}

	public virtual void OnHit() 
	{
		// While "HitHand" is true, further hits are ignored, so one stun cannot count several
		// hits.
		if (!mAnimator.GetBool("HitHand")) 
		{
			aiMetronBossController.HandHit((int)hand);

			Instantiate	(hitByPlayerParticlesFX, mTransform.position + mTransform.up * 1.5f, Quaternion.identity);

			AudioController.PlayAtPosition(hitByPlayerSound, mTransform.position);

			//Frame freeze for hard boss hit
			LevelManager.GetInstance().FrameFreezing();


			// Shake screen
			GameUtils.cameraManager.ShakePosition	(CameraShakes.METRON_BOSS_HIT_GROUND);
		}
	}

	public virtual void OnExplosionHit() 
	{
		if (!mAnimator.GetBool("HitHand")) 
		{
			aiMetronBossController.HandHit((int)hand);

			// Shake screen
			GameUtils.cameraManager.ShakePosition	(CameraShakes.METRON_BOSS_HIT_GROUND);

			AudioController.PlayAtPosition(hitByPlayerSound, mTransform.position);
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (aiMetronBossController.currentAnimatorState.nameHash == AIMetronBossController.ANIM_ATTACK_1 
			|| aiMetronBossController.currentAnimatorState.nameHash == AIMetronBossController.ANIM_ATTACK_2 
		    || aiMetronBossController.currentAnimatorState.nameHash == AIMetronBossController.ANIM_ATTACK_3)
		{
		 	if (other.gameObject.layer == LayerNames.Player)
			{
				// The damage value is truncated to an int, so 12.7 becomes 12.
				GameUtils.playerController.OnExplosionHit(gameObject, (int)aiMetronBossController.damageInflicted);
				GameUtils.cameraManager.ShakePosition	(CameraShakes.METRON_BOSS_HIT_GROUND);
			}
			else if (other.gameObject.layer == LayerNames.Dungeon)
			{
				GameUtils.cameraManager.ShakePosition	(CameraShakes.METRON_BOSS_HIT_GROUND);
				// Only an attack-state ground impact notifies the boss controller.
				aiMetronBossController.HitGround();

				// Instantiate hit ground particles FX
				if(hitGroundParticlesFX)
					Instantiate	(hitGroundParticlesFX, mTransform.position, Quaternion.identity);

				AudioController.Play	(audioSource);
			}
		}
		else if (aiMetronBossController.currentAnimatorState.nameHash != AIMetronBossController.ANIM_OFF 
			&& other.gameObject.layer == LayerNames.Dungeon)
		{
			// Outside attack states, any state except off still gives ground-contact feedback, but
			// the boss is not notified.
			GameUtils.cameraManager.ShakePosition	(CameraShakes.METRON_BOSS_HIT_GROUND);

			// Instantiate hit ground particles FX
			if(hitGroundParticlesFX)
				Instantiate	(hitGroundParticlesFX, mTransform.position, Quaternion.identity);

			AudioController.Play	(audioSource);
		}

	}

}
