using UnityEngine;

[System.Serializable]
public class Armjob_Room6HazelTeleportation : MonoBehaviour 
{
	public Transform playerSpawnPoint;
	public ParticleSystem portalParticles;
	public ParticleSystem portalParticlesFlare;
	public AudioClip enterPortalSound;

	
	protected GameManager gameManager;
	protected HUDController hudController;
	
	public virtual void Start()
	{
		//Load game manager.
		gameManager = GameManager.GetInstance();
		
		//Load HUD controller.
		hudController = HUDController.GetInstance();
	}
	
	public virtual void OnTriggerCinematic()
	{
		//Stop player from moving.
		GameUtils.player.SendMessage("CinematicStopMovement", SendMessageOptions.RequireReceiver);

		//Fade out.
		hudController.OnFadeOut(new CustomTarget(gameObject, "FadeOutEnded"));
		
		//Activate particles.
		portalParticles.Play();
		portalParticlesFlare.Play();

		//Play sound.
		AudioController.PlayAtPosition(enterPortalSound, portalParticles.transform.position);
		
		//Start cinematic.
		gameManager.BeginCinematic();
	}
	
	public virtual void FadeOutEnded()
	{
		//FadeIn.
		hudController.OnFadeIn(new CustomTarget(gameObject, "FadeInEnded"),2);
		
		//Move player to dropping position.
		GameUtils.playerTransform.position = playerSpawnPoint.position;
		
		//Look forward.
		GameUtils.playerController.ImmediateLookAtDirection(Vector3.forward);
		
		//Restore player velocity.
		GameUtils.player.rigidbody.velocity = Vector3.zero;
		
		//Move portal to position.
		portalParticles.transform.position = playerSpawnPoint.position;
		// Raises the effect one unit above the spawn point; for example, a spawn point at y=3
		// places the particles at y=4.
		Vector3 particlesPosition = portalParticles.transform.position;
		particlesPosition.y += 1;
		portalParticles.transform.position = particlesPosition;
		
		//Move flare particles to position.
		portalParticlesFlare.transform.position = playerSpawnPoint.position;
		Vector3 flarePosition = portalParticlesFlare.transform.position;
		flarePosition.y += 1;
		portalParticlesFlare.transform.position = flarePosition;
		
		//Play sound of entering portal.
		AudioController.PlayAtPosition(enterPortalSound, portalParticles.transform.position);
	}
	
	public virtual void FadeInEnded()
	{
		//Stop particles.
		portalParticles.Stop();
		portalParticlesFlare.Stop();
		
		// Input returns only after the 2-second fade-in ends.
		gameManager.EndCinematic();
	}
}
