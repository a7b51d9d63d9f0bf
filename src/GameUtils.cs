/*
 * Caches scene-wide references to the player, the main camera and a DynamicObjects container in
 * static fields, and offers scene lookups. Init must run before anything reads these statics; it
 * finds the object named Player and, if present, its controllers, then takes the main camera's
 * parent as camera manager and controller, and creates DynamicObjects when absent. CleanScene
 * unloads unused assets, collects garbage, resets input axes and restores time scale to 1. The
 * Find helpers search the whole scene on each call.
 */
using UnityEngine;
using System;

// Static class with game common utilities
[System.Serializable]
public class GameUtils : MonoBehaviour {

	// Player
	public static GameObject player;
	public static Transform playerTransform;
	public static PlayerController playerController;
	public static CinematicPlayerController cinematicPlayerController;
	
	// Camera
	public static Camera mainCamera;
	public static Transform mainCameraTransform;
	public static CameraManager cameraManager;
	public static GameObject cameraController;
	
	// Objects in Scene
	public static GameObject dynamicObjects;

	// Init
	public static void Init()
	{		
		// Player
		player = GameObject.Find("Player");
		
		if(player)
		{
			playerTransform = player.transform;
			playerController = (PlayerController)player.GetComponent(typeof(PlayerController));
			cinematicPlayerController = (CinematicPlayerController)player.GetComponent(typeof(CinematicPlayerController));
		}
		
		// Camera
		mainCamera = Camera.main;
		
		if(mainCamera)
		{
			mainCameraTransform = mainCamera.transform;
			// At least now, the cameraManager is the parent of the main camera
			cameraManager = (CameraManager)mainCamera.transform.parent.GetComponent(typeof(CameraManager));
			// The main camera must have a parent, since this line and the one above read
			// transform.parent.
			cameraController = mainCamera.transform.parent.gameObject;
		}
		
		// Objects in Scene
		dynamicObjects = GameObject.Find("DynamicObjects");
		
		// Created at the scene root when missing, so dynamicObjects is set after every Init.
		if(!dynamicObjects)
			dynamicObjects = new GameObject("DynamicObjects");
	}
	
	// Destroy cleaning
	public static void CleanScene ()
	{
		// Clean Memory
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		// Clean input. At least there is no irregularities with future cameras
		Input.ResetInputAxes();
		
		// Normalization of time variables
		Time.timeScale = 1.0f;
	}
	
	public static GameObject FindInChildren (GameObject go, string name) 
	{    
		// This overload skips inactive children but includes go itself; the first name match in
		// hierarchy order wins, and null means no match.
		foreach(Transform t in go.GetComponentsInChildren(typeof(Transform)))
		{
		  	if (t.gameObject.name == name) 
		    {
		      return t.gameObject;
		    }
		}
	 
		return null;
	}
	
	public static GameObject FindCloserEnemy(Vector3 referencePosition)
	{
		AIPatrolController[] aiPatrolControllers = (AIPatrolController[])(UnityEngine.Object.FindObjectsOfType(typeof(AIPatrolController)));
		GameObject closerEnemy = null;
		float closerEnemyDistance = Mathf.Infinity;
		
		foreach(AIPatrolController ai in aiPatrolControllers)
		{			
			// Only enemies flagged dangerous are candidates, and dying or corpse states are
			// excluded below.
			if(ai.combat.isDangerous)
			{			
				Vector3 directionToAi = ai.transform.position - referencePosition;
				
				// Squared distance keeps the same ordering without a square root; enemies 3 and 4
				// units away compare as 9 and 16.
				float distanceToEnemy = directionToAi.sqrMagnitude;
				
				if(distanceToEnemy < closerEnemyDistance && ai.currentState != EAIState.eSTATE_DYING && 
				   ai.currentState != EAIState.eSTATE_CORPSE)
				{
					closerEnemy = ai.gameObject;
					closerEnemyDistance = distanceToEnemy;
				}
			}
		}
		
		// Null when no dangerous, living AIPatrolController exists.
		return closerEnemy;
	}
	
	public static GameObject FindCloserBoss(Vector3 referencePosition)
	{	
		GameObject[] bosses = GameObject.FindGameObjectsWithTag(GameTags.Boss);
		GameObject closerBoss = null;
		float closerEnemyDistance = Mathf.Infinity;
		
		if(bosses.Length > 0)
		{	
			foreach(GameObject b in bosses)
			{			
				Vector3 directionToBoss = b.transform.position - referencePosition;
				
				float distanceToEnemy = directionToBoss.sqrMagnitude;
				
				if(distanceToEnemy < closerEnemyDistance)
				{
					closerBoss = b;
					closerEnemyDistance = distanceToEnemy;
				}
			}
		}
		
		// Null when no object carries the Boss tag.
		return closerBoss;
	}
	
	public static Array ConvertStringArrayToIntArray(string[] stringArray)
	{
		UnityScript.Lang.Array intArray = new UnityScript.Lang.Array();
		
		foreach(string s in stringArray)
		{
			// Each name becomes its Animator hash, so callers can pass int ids instead of strings.
			intArray.Add(Animator.StringToHash(s));
		}
		
		// ToBuiltin turns the UnityScript list into a native int array, returned typed as
		// System.Array.
		return intArray.ToBuiltin(typeof(int));
	}
	
	public virtual void Main () {}
	
}
