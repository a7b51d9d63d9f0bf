/*
 * Resolves project layer names to indices once in Init and keeps them in static ints, with helpers
 * to build bit masks and relayer whole hierarchies. Until Init runs every field is 0, the Default
 * layer, so code such as Auto3DPuzzleTrigger that reads LayerNames.Triggers in Start depends on
 * Init having been called before. NameToLayer returns -1 for a name not defined in the project's
 * layer list.
 */
using UnityEngine;

// Utils Layers only usable from Editor. Now is executed when the player enters the level
[ExecuteInEditMode]
[System.Serializable]
public class LayerNames : MonoBehaviour {

	// Editor Layers
	public static int Default;
	public static int TransparentFX;
	public static int IgnoreRaycast;
	public static int Water;
	
	public static int Dungeon;
	public static int Planet;
	public static int Player;
	public static int Enemies;
	public static int NPCS;
	public static int JumpSpots;
	public static int InteractiveObjects;
	public static int PushableObjects;
	public static int PushableObjectsLimits;
	public static int Auto3DTargets;
	public static int Triggers;
	public static int Map;
	public static int Weapons;
	public static int PickedUpObjects;
	public static int WallCollisionHelpers;
	public static int Walls;
	public static int PlayerWeapon;
	public static int CollisionTraps;
	public static int Footsteps;
	public static int Corpses;
	public static int NGUI;
	public static int DebugLayer;
	
	// Init
	public static void Init()
	{
		// Editor Layers
		Default = LayerMask.NameToLayer("Default");
		TransparentFX = LayerMask.NameToLayer("TransparentFX");
		// The built-in layer name contains a space, unlike the field name.
		IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
		Water = LayerMask.NameToLayer("Water");
		
		Dungeon = LayerMask.NameToLayer("Dungeon");
		Planet = LayerMask.NameToLayer("Planet");		
		Player = LayerMask.NameToLayer("Player");
		Enemies = LayerMask.NameToLayer("Enemies");
		NPCS = LayerMask.NameToLayer("NPCS");
		JumpSpots = LayerMask.NameToLayer("JumpSpots");
		InteractiveObjects = LayerMask.NameToLayer("InteractiveObjects");
		PushableObjects = LayerMask.NameToLayer("PushableObjects");
		PushableObjectsLimits = LayerMask.NameToLayer("PushableObjectsLimits");
		Auto3DTargets = LayerMask.NameToLayer("Auto3DTargets");
		Triggers = LayerMask.NameToLayer("Triggers");
		Map = LayerMask.NameToLayer("Map");
		Weapons = LayerMask.NameToLayer("Weapons");
		PickedUpObjects = LayerMask.NameToLayer("PickedUpObjects");
		WallCollisionHelpers = LayerMask.NameToLayer("WallCollisionHelpers");
		Walls = LayerMask.NameToLayer("Walls");
		PlayerWeapon = LayerMask.NameToLayer("PlayerWeapon");
		CollisionTraps = LayerMask.NameToLayer("CollisionTraps");
		Footsteps = LayerMask.NameToLayer("Footsteps");
		Corpses = LayerMask.NameToLayer("Corpses");
		NGUI = LayerMask.NameToLayer("NGUI");
		DebugLayer = LayerMask.NameToLayer("DebugLayer");
	}
	
	// Utils
	
	// Gets layer mask with one layer
	public static int GetLayerMask(int layer)
	{
		// Turns a layer index into a single-bit mask; layer 9 gives 1 << 9 = 512.
		return(1 << layer);
	}
	
	// Adds layer with another
	public static int AddLayerMasks(int layerMask0, int layerMask1)
	{
		// Takes masks, not indices: 512 | 1024 = 1536 covers layers 9 and 10.
		return(layerMask0 | layerMask1);
	}
	
	// Set a new layer to obj and all the gameobjects hierarchy
	public static void SetLayerRecursively(Transform objTransform, int newLayer)
	{
		objTransform.gameObject.layer = newLayer;
		// The true argument also collects inactive children, and the array includes objTransform
		// itself, so the root gets the same layer twice.
		Transform[] objChilds = objTransform.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform child in objChilds)
		{
			child.gameObject.layer = newLayer;
		}
	}
		
	public virtual void Main () {}
	
}
