/*
 * Spins an object about rotationAxis. Its speed eases toward desiredRotationSpeed while on and
 * toward zero while off, so starts and stops are gradual. ChangeDirection flips the target's sign,
 * so the spin slows through zero and picks up the other way. A MovingPlatform broadcast on the
 * same object or a parent can trigger this.
 */
using UnityEngine;

[System.Serializable]
public class RotatingPlatform : MonoBehaviour {
	public bool isOn = true;
	
	public float desiredRotationSpeed = 5.0f;
	public float rotationAcceleration = 5.0f;
	
	public Vector3 rotationAxis = Vector3.forward;
	
	private float rotationSpeed = 0.0f;
	
	private Transform mTransform;
	
	public void Start() {
		gameObject.tag = GameTags.RotatingPlatform;
		
		mTransform = transform;
	}
	
	// UPDATE FUNCTIONS --------------
	public void Update() {
		if ( isOn ) {
			// Nothing happens while time is paused and deltaTime is zero.
			if (Time.deltaTime != 0) {
				// The lerp fraction is 0.1·acceleration·deltaTime. With acceleration 5 at 60 fps,
				// each frame closes about 0.8% of the gap to the target speed. The applied
				// rotation is 50·speed degrees per second about the axis.
				rotationSpeed = Mathf.Lerp(rotationSpeed, desiredRotationSpeed, 0.1f * rotationAcceleration * Time.deltaTime );
				mTransform.Rotate(rotationAxis * 50 * rotationSpeed * Time.deltaTime);
			}
			
		} else {
			rotationSpeed = Mathf.Lerp( rotationSpeed, 0, 0.1f * rotationAcceleration * Time.deltaTime );
			mTransform.Rotate (rotationAxis * 50 * rotationSpeed * Time.deltaTime);
		}
	} // -----------------------------
	
	// ACTIVATORS ---------------------------
	public void TurnOn(){
		if ( !isOn ) isOn = true;
	}
	
	public void TurnOff(){
		if ( isOn ) isOn = false;
	}
	
	public void Switch(){
		isOn = !isOn;
	}
	
	public void ChangeDirection(){
		// Only the target speed changes sign. The current speed follows it through the lerp in
		// Update.
		desiredRotationSpeed = -desiredRotationSpeed;
	}
	// -------------------------------------
}
