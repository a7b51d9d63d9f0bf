/*
 * Makes a bomb that arms the first time it touches the player or dungeon layer. It then swells and
 * reddens during a fuse and explodes, damaging the player, destroyable objects and enemies in
 * range. The scale tween calls Explode when it completes. A one-second TimerUtility started in
 * Explode then destroys the particles and the bomb.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class EnemyBombController : MonoBehaviour 
{
	public float explosionRadius = 2.5f;
	public int explosionDamage = 2;
	public GameObject explosionParticles;	
	public AudioSource timerAudioSource;
	public AudioSource explosionAudioSource;
	
	/// <summary>
	/// The fuse length is shared by every instance of this class, and all the fuse tween delays and
	/// times are fractions of it.
	/// </summary>
	static float explosionTimer = 10.0f;
	private GameObject explosionParticlesInstance;
	private ParticleEmitter explosionParticleEmitter;
	private bool activated = false;
	private Hashtable iTweenHashtable;
	
	private Transform mTransform;
	private Component[] mRenderers;
	
	private TimerUtility timer;		
	
	void Start()
	{
		mTransform = transform;
		
		mRenderers = gameObject.GetComponentsInChildren(typeof(MeshRenderer));
		
		timer = gameObject.AddComponent( typeof( TimerUtility ) ) as TimerUtility;
		timer.SetGameplayTimer( );
		timer.AddCallback( DeactivateParticleSystem );
		timer.SetGameplayTimer( );
		timer.SetTimerDuration( 1.0 );		
	}
		
	void ActivateExplosive()
	{	
		activated = true;							
		// With a 10 s fuse, the swell waits 4 s and then lasts 5.5 s, so Explode runs 9.5 s after
		// arming. The red tint runs from 3 s to 8.5 s.
		iTweenHashtable = iTween.Hash(
			"name", "ExplosiveScaleTweener", 
			"scale", mTransform.localScale * 1.25f,
			"delay", explosionTimer*0.4f,
			"time", explosionTimer*0.55f, 
			"easetype", iTween.EaseType.easeInQuint,
			"oncomplete","Explode"
		);
		
		iTween.ScaleTo(gameObject,iTweenHashtable);
		
		iTweenHashtable = iTween.Hash(
			"name","ExplosiveColorTweener",
			"color",Color.red,
			"delay",explosionTimer*0.3f,
			"time",explosionTimer*0.55f,
			"easetype",iTween.EaseType.easeInQuad	
		);
		
		iTween.ColorTo(gameObject,iTweenHashtable);
		
		// Tell other things about it.		
		gameObject.BroadcastMessage("AccelerateAxisRotation",explosionTimer);				
		
		AudioController.Play(timerAudioSource);
	}
	
	void Explode()
	{		
		explosionParticlesInstance = (GameObject)Instantiate(explosionParticles, mTransform.position,Quaternion.identity);
		AudioController.Play(explosionAudioSource);		
		
		// Hide renderers of explosive
		foreach(MeshRenderer renderer in mRenderers) renderer.enabled = false;
		
		// Find colliders in radious
		Collider[] hitColliders = Physics.OverlapSphere(mTransform.position,explosionRadius);
		// A collider can match several of the checks below, and it takes each hit it matches.
		foreach(Collider hitCollider in hitColliders)
		{						
			// Check if player is around
			if(hitCollider.gameObject == GameUtils.player) GameUtils.playerController.OnExplosionHit(gameObject, explosionDamage);
			
			// Check if there is any destroyable object and destroy it
			DestroyableObject destroyableObject = null;
			destroyableObject = (DestroyableObject) hitCollider.gameObject.GetComponent(typeof(DestroyableObject));
			if(destroyableObject) destroyableObject.Hit(explosionDamage);
			
			// Check if there are enemies and hit them
			if(hitCollider.gameObject.layer == LayerNames.Enemies) hitCollider.gameObject.SendMessage("OnExplosionHit",explosionDamage,SendMessageOptions.DontRequireReceiver);
		}
		
		GameUtils.cameraManager.ShakePosition(CameraShakes.HEAVY_SHORT_SHAKE);
					
		AudioController.Stop(timerAudioSource);
			
		// Resetting before starting makes the one-second countdown begin at the blast.
		timer.ResetTimer( );
		timer.StartTimer( );
	}
	
	void DeactivateParticleSystem()
	{
		Destroy(explosionParticlesInstance);
		Destroy(gameObject);
	}
	
	void OnCollisionEnter( Collision collision)
	{
		// The flag makes arming happen only once, so later collisions neither restart the fuse nor
		// add more tweens.
		if(!activated)
		{
			if(collision.gameObject.layer == LayerNames.Player || collision.gameObject.layer == LayerNames.Dungeon)
			{
				ActivateExplosive();
			}
		}
	}
}
