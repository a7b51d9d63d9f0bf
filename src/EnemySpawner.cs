/*
 * Keeps one live copy of a hidden template enemy in the scene while active. A clone is made at
 * start, and again in any frame when the tracked clone is gone or a corpse. Each spawn sends the
 * listed messages. Deactivating stops respawning, recolours four renderers and plays a sound.
 */
using System;
using UnityEngine;

[Serializable]
public partial class EnemySpawner : MonoBehaviour
{
	public GameObject enemyToSpawn;
	public Transform spawnLocation;
	public MeshRenderer[] meshRenderers;
	private AudioSource audioSource;
	public AudioClip deactivationSound;
	public bool isActive = true;
	public CustomTarget[] messagesOnRespawnEnemy;
	[NonSerialized]
	public GameObject enemySpawned;
	[NonSerialized]
	public AIPatrolController enemySpawnedController;

	public virtual void Awake()
	{
		// The template stays hidden so only clones appear; each clone is activated only after its
		// spawn location is set.
		enemyToSpawn.SetActive(false);
		audioSource = AudioController.InitAudioSource(gameObject);
	}

	public virtual void Start()
	{
		if (isActive)
		{
			RespawnEnemy();
		}
	}

	public virtual void Update()
	{
		if (isActive)
		{
			// A null or destroyed controller counts as missing, so removing the clone also
			// triggers a respawn.
			if (!enemySpawnedController || enemySpawnedController.currentState == EAIState.eSTATE_CORPSE)
			{
				RespawnEnemy();
			}
		}
	}

	public virtual void RespawnEnemy()
	{
		enemySpawned = (GameObject)Instantiate(enemyToSpawn);
		enemySpawnedController = (AIPatrolController)enemySpawned.GetComponent(typeof(AIPatrolController));
		enemySpawnedController.spawnLocation = spawnLocation;
		enemySpawned.SetActive(true);

		foreach (var message in messagesOnRespawnEnemy)
		{
			message.Send();
		}
	}

	public virtual void Activate()
	{
		isActive = true;
	}

	public virtual void Deactivate()
	{
		isActive = false;

		// Each of the first four renderers needs at least two materials; the second takes the
		// first's properties.
		meshRenderers[0].materials[1].CopyPropertiesFromMaterial(meshRenderers[0].materials[0]);
		meshRenderers[1].materials[1].CopyPropertiesFromMaterial(meshRenderers[1].materials[0]);
		meshRenderers[2].materials[1].CopyPropertiesFromMaterial(meshRenderers[2].materials[0]);
		meshRenderers[3].materials[1].CopyPropertiesFromMaterial(meshRenderers[3].materials[0]);
		AudioController.Play(audioSource, deactivationSound);
	}

	public virtual void OnBecameDestroyed()
	{
		Deactivate();
	}

	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(spawnLocation.position, "spawn_mask.tif");
	}
}
