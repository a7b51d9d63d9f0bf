/*
 * Creates one copy of objectToSpawn on Awake and places it under the DynamicObjects container,
 * half a unit above the spawner. In the editor, a bomb icon marks the spawner.
 */
using UnityEngine;

[System.Serializable]
public class ExplosivesSpawner : MonoBehaviour 
{
	public GameObject objectToSpawn;
	
	private GameObject objectSpawned;
	
	private Transform mTransform;
		
	void Awake()
	{
		mTransform = transform;
		objectSpawned = (GameObject)Instantiate(objectToSpawn.gameObject);
		
		// Set parent to dynamic object container
		objectSpawned.transform.parent = GameObject.Find("DynamicObjects").transform;
		
		objectSpawned.transform.position = mTransform.position;
		Vector3 spawnPosition = objectSpawned.transform.position;
		spawnPosition.y = spawnPosition.y + 0.5f;
		objectSpawned.transform.position = spawnPosition;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position,"bomb.png");
	}
}
