using UnityEngine;

// Used to store constant values used globally
[System.Serializable]
public class GameConstants : MonoBehaviour {
	
	// Ray Distances
	public static float MAX_RAY_DIST = 200.0f;
	/// <summary>
	/// Longer ray length, ten times MAX_RAY_DIST.
	/// </summary>
	public static float MAX_RAY_DIST2 = 2000.0f;
	
	public virtual void Main () {}
}
