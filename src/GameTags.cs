/*
 * Holds the tag strings compared against GameObject tags, such as Player in the trigger scripts
 * and Boss in GameUtils.FindCloserBoss. Each must match a tag defined in the project, or
 * CompareTag and FindGameObjectsWithTag report an error.
 */
using UnityEngine;

// Used to store constant values used globally
[System.Serializable]
public class GameTags : MonoBehaviour {
	
	// Tag names
	public static string Untagged = "Untagged";
	public static string Player = "Player";
	public static string JumpSpot = "JumpSpot";
	public static string Enemy = "Enemy";
	public static string Boss = "Boss";
	public static string NPC = "NPC";
	public static string Puzzle = "Puzzle";
	public static string PushableObject = "PushableObject";
	public static string MovingPlatform = "MovingPlatform";
	public static string RotatingPlatform = "RotatingPlatform";
	public static string CarouselPlatform = "CarouselPlatform";
	public static string Auto3DTarget = "Auto3DTarget";
	
	// Aux
	public static string DebugTag = "DebugTag";
	
	public virtual void Main () {}
}
