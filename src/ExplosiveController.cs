/*
 * Runs a floating, pickable explosive that starts a fuse when it is picked up or grabbed. It blows
 * up when the swell ends or when it hits something, then respawns where it began. Start records
 * the original pose, colors and light and starts the floating. ActivateExplosive replaces the
 * floating with fuse tweens whose end calls Explode. Explode damages everything in range, hides
 * the object and starts a one-second timer, whose callback removes the particles and calls Respawn
 * to restore the recorded state.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class ExplosiveController : MonoBehaviour 
{
	
	public float explosionRadius = 2.5f;
	public int explosionDamage = 2;
	public GameObject explosionParticles;	
	public AudioSource timerAudioSource;
	public AudioSource explosionAudioSource;
	
	static float explosionTimer = 10.0f;
	private GameObject explosionParticlesInstance;
	private ParticleEmitter explosionParticleEmitter;
	private Vector3 originalPosition = Vector3.zero;
	private Vector3 originalScale = Vector3.one;
	private Color originalColor = Color.white;
	private Color originalLightColor = Color.white;
	private Hashtable iTweenHashtable;
	private bool didExplode = false;
	private bool timerAudioPaused = false;
	
	private GrabberController grabberController;
	
	private Transform mTransform;
	private Collider mCollider;
	private Component[] mRenderers;
	private Light mLight;		
	
	private TimerUtility timer;		
	
	void Start()
	{
		mTransform = transform;
		mCollider = collider;
		
		// Explode calls this grabber, so the scene needs one.
		grabberController = FindObjectOfType(typeof(GrabberController)) as GrabberController;
		
		// Init original parameters (only once)
		 originalPosition = mTransform.position;
		 originalScale = mTransform.localScale;
		 
		 mRenderers = gameObject.GetComponentsInChildren(typeof(MeshRenderer));
		 // Only the first renderer's color is kept, and Respawn applies that single color to every
		 // renderer.
		 if(mRenderers[0]) originalColor = ((MeshRenderer)mRenderers[0]).material.color;
		
		 mLight = (Light) gameObject.GetComponentInChildren(typeof(Light));
		 originalLightColor = mLight.color;
		 
		// Make it start flotating 
		iTweenHashtable = iTween.Hash(
			"name","SinusFlotation",
			"position",mTransform.position + 0.15f*Vector3.up,
			"time",1.0f,
			"easetype",iTween.EaseType.easeInOutSine,
			"looptype",iTween.LoopType.pingPong
		);
		// The object floats 0.15 units up and back, 1 s each way, until ActivateExplosive or
		// Restart stops it.
		iTween.MoveTo(gameObject,iTweenHashtable);
		
		timer = gameObject.AddComponent( typeof( TimerUtility ) ) as TimerUtility;
		timer.SetGameplayTimer( );
		timer.AddCallback( DeactivateParticleSystem );
		timer.SetGameplayTimer( );
		timer.SetTimerDuration( 1.0 );		
	}
	
	void Restart()
	{
		// Stops every tween on this object and its children, including a fuse that is still
		// running.
		iTween.Stop(gameObject,true);
	}
	
	void Respawn()
	{
		didExplode = false;
	
		mCollider.enabled = true;
		// The object's own Restart receives this message and clears any leftover tweens before the
		// floating tween is built again below.
		gameObject.BroadcastMessage("Restart",SendMessageOptions.RequireReceiver);
		mTransform.parent = GameObject.Find("DynamicObjects").transform;
		// originalPosition is read in Start, so the object returns to wherever it was when it
		// first started, such as a spawner's point.
		mTransform.position = originalPosition;
		mTransform.localScale = originalScale;
		mTransform.rotation = Quaternion.identity;
		
		foreach(MeshRenderer renderer in mRenderers)
		{
			renderer.material.color = originalColor;
			renderer.enabled = true;
		}
		mLight.enabled = true;
		mLight.color = originalLightColor;
					
		iTweenHashtable = iTween.Hash(
			"name","SinusFlotation",
			"position",mTransform.position + 0.15f*Vector3.up,
			"time",1.0f,
			"easetype",iTween.EaseType.easeInOutSine,
			"looptype",iTween.LoopType.pingPong
		);
		iTween.MoveTo(gameObject,iTweenHashtable);
	}
	
	void ActivateExplosive()
	{
		iTween.StopByName(gameObject,"SinusFlotation");		
		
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
		// Set first so OnHitSomething during the explosion cannot run Explode twice; the fuse's swell
		// is stopped so that its end cannot either, after an explosion on impact.
		didExplode = true;
		iTween.StopByName(gameObject,"ExplosiveScaleTweener");
		
		explosionParticlesInstance = (GameObject)Instantiate(explosionParticles, mTransform.position,Quaternion.identity);
		AudioController.Play(explosionAudioSource);
		
		// Hide renderers of explosive
		foreach(MeshRenderer renderer in mRenderers) renderer.enabled = false;
		mLight.enabled = false;
		mLight.color = originalLightColor;
		
		// The player is told it no longer carries the object before any blast damage is dealt.
		GameUtils.playerController.TookAwayObject();
		
		// Find colliders in radious
		Collider[] hitColliders = Physics.OverlapSphere(mTransform.position,explosionRadius);
		foreach(Collider hitCollider in hitColliders)
		{						
			// Check if player is around
			if(hitCollider.gameObject == GameUtils.player) GameUtils.playerController.OnExplosionHit(gameObject, explosionDamage);
			
			// Check if there is any destroyable object and destroy it
			DestroyableObject destroyableObject = (DestroyableObject) hitCollider.gameObject.GetComponent(typeof(DestroyableObject));
			if(destroyableObject) destroyableObject.Hit(explosionDamage);
			
			// Check if there are enemies and hit them
			if(hitCollider.gameObject.layer == LayerNames.Enemies) hitCollider.gameObject.SendMessage("OnExplosionHit",explosionDamage,SendMessageOptions.DontRequireReceiver);
		}
		
		GameUtils.cameraManager.ShakePosition(CameraShakes.HEAVY_SHORT_SHAKE);
		
		// With the collider off, the hidden object takes no collisions until Respawn turns it back
		// on.
		mCollider.enabled = false;
		
		// Shoo springs from grabber
		grabberController.ObjectWasDestroyed();
				
		AudioController.Stop(timerAudioSource);
			
		timer.ResetTimer( );
		timer.StartTimer( );
	}
	
	void DeactivateParticleSystem()
	{
		Destroy(explosionParticlesInstance);
		Respawn();
	}
	
	void Pause()
	{
		iTween.Pause(gameObject,true);
		
		// Only a fuse sound that is still ticking before the blast gets paused, and the flag tells
		// Resume to play it again.
		if(timerAudioSource.isPlaying && !didExplode)
		{
			timerAudioSource.Pause();
			timerAudioPaused = true;
		}
	}
	
	void Resume()
	{
		iTween.Resume(gameObject,true);
		
		if(timerAudioPaused && !didExplode)
		{
			timerAudioSource.Play();
			timerAudioPaused = false;
		}
	}
	
	void PickedUpObject()
	{
		ActivateExplosive();
	}
	
	void UsedGrabberOnPickableObject()
	{
		ActivateExplosive();
	}
	
	/// <summary>
	/// An impact ends the fuse early. Once the object has exploded, further hits are ignored until
	/// Respawn clears the flag.
	/// </summary>
	void OnHitSomething()
	{
		if(!didExplode)
			Explode();
	}
}
