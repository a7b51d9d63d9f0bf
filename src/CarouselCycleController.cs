/*
 * Keeps two moving carousel platforms cycling along world Z. Each frame, a platform that has
 * passed the reset point jumps back behind the other platform by that other platform's collider
 * depth. Start caches both transforms and both BoxCollider Z sizes. Both platforms therefore need
 * a BoxCollider before Start runs.
 */
using UnityEngine;

[System.Serializable]
public class CarouselCycleController : MonoBehaviour {
	public CarouselPlatform carouselPlatformA;
	public CarouselPlatform carouselPlatformB;
	public Transform cycleResetPoint;
	
	private Transform carouselPlatformATransform;
	private Transform carouselPlatformBTransform;
	
	private float carouselPlatformAColliderSizeZ;
	private float carouselPlatformBColliderSizeZ;
	
	// INITS ------------------
	public void Start() {		
		carouselPlatformATransform = carouselPlatformA.transform;
		carouselPlatformBTransform = carouselPlatformB.transform;
		
		carouselPlatformAColliderSizeZ = ( (BoxCollider) carouselPlatformA.GetComponent(typeof(BoxCollider)) ).size.z;
		carouselPlatformBColliderSizeZ = ( (BoxCollider) carouselPlatformB.GetComponent(typeof(BoxCollider)) ).size.z;
	} // --------------------

	
	// UPDATE FUNCTIONS ----
	public void Update() {
		if ( carouselPlatformATransform.position.z > cycleResetPoint.position.z ) {
			// Example: if B is at z 10 with collider size.z 4, A jumps to z 6. Its x and y stay
			// the same.
			float new_z = carouselPlatformBTransform.position.z - carouselPlatformBColliderSizeZ;
			Vector3 newPosition = carouselPlatformATransform.position;
			newPosition.z = new_z;
			carouselPlatformATransform.position = newPosition;
		}
		
		// This runs after A may have moved. If both platforms passed in the same frame, B is
		// placed behind A's new position.
		if ( carouselPlatformBTransform.position.z > cycleResetPoint.position.z ) {
			float new_z = carouselPlatformATransform.position.z - carouselPlatformAColliderSizeZ;
			Vector3 newPosition = carouselPlatformBTransform.position;
			newPosition.z = new_z;
			carouselPlatformBTransform.position = newPosition;
		}
	} // ------------------
}
