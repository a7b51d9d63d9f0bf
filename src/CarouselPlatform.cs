/*
 * Moves a platform at a constant speed along one axis chosen from EDirections. The platform is
 * tagged so other code can recognise it as a carousel platform.
 */
using UnityEngine;

[System.Serializable]
public class CarouselPlatform : MonoBehaviour {
	public float transportationSpeed;
	
	public EDirections localMovementDirection = EDirections.eRIGHT;
	private Vector3 localMovementVector = Vector3.zero;
	
	private Transform mTransform;
	
	// INITS --------------------------
	public void Start() {
		gameObject.tag = GameTags.CarouselPlatform;
		
		mTransform = transform;
		
		// A direction not listed here leaves the vector at zero, so the platform stays still.
		switch( localMovementDirection ) {
			case EDirections.eRIGHT:
				localMovementVector = Vector3.right;
				break;
			case EDirections.eLEFT:
				localMovementVector = -Vector3.right;
				break;
			case EDirections.eUP:
				localMovementVector = Vector3.up;
				break;
			case EDirections.eDOWN:
				localMovementVector = -Vector3.up;
				break;
			case EDirections.eFORWARD:
				localMovementVector = Vector3.forward;
				break;
			case EDirections.eBACK:
				localMovementVector = -Vector3.forward;
				break;
		}
	} // ------------
	
	// UPDATE FUNCTIONS ----
	public void Update() {
		// The vector is a world axis added to the world position, so the platform's own rotation
		// does not change it. Multiplying by Time.deltaTime makes the speed units per second.
		mTransform.position = mTransform.position + localMovementVector * transportationSpeed * Time.deltaTime;
	} // ------------------
}
