/*
 * While switched on, swings a platform back and forth between two target transforms on a cosine
 * curve and plays a looping sound. Near each end of the swing it broadcasts ChangeDirection to
 * itself and its children.
 */
using UnityEngine;

[System.Serializable]
public class MovingPlatform : MonoBehaviour {
	public float speed;
	public Transform originTarget;
	public Transform destinationTarget;
	
	private float weight;
	
	public AudioSource audioSource;
	public AudioClip movingAudioLoop;
	
	public bool isOn = false;
	private Transform mTransform;
	
	private float accumTime = 0;
	
	private bool changedDirection = true;
	
	// INITS -------------------------
	public void Start() {
		gameObject.tag = GameTags.MovingPlatform;
		mTransform = transform;
		
		AudioController.InitAudioSource(audioSource, gameObject);
	}// ------------------------------
	
	// UPDATE FUNCTIONS --------------
	public void Update() {
		// accumTime pauses while the platform is off. Turning it back on resumes from the same
		// point of the swing.
		if ( isOn ) {
			accumTime += Time.deltaTime;
			// weight goes from 1 to 0 and back once every 1/speed seconds. Example with speed 0.5:
			// at 0 s weight is 1 (at originTarget), and at 1 s cos(π) gives weight 0 (at
			// destinationTarget).
			weight = Mathf.Cos(accumTime * speed * 2 * Mathf.PI)*0.5f + 0.5f;
			mTransform.position = originTarget.position * weight + destinationTarget.position * (1f - weight);
			
			// changedDirection latches the broadcast so it fires once each time weight leaves the
			// 0.25–0.75 band toward an end. It re-arms when weight comes back into the band.
			// Because it starts true, nothing is sent until the platform has first crossed the
			// middle.
			if ( ( (weight <= 0.25f) || (weight >= 0.75f) ) && (changedDirection == false) ) {
				gameObject.BroadcastMessage("ChangeDirection", SendMessageOptions.DontRequireReceiver);
				changedDirection = true;
			} else if ( (weight > 0.25f) && (weight < 0.75f) && (changedDirection == true) ) {
				changedDirection = false;	
			}
		}
	} // -----------------------------
	
	// ACTIVATORS -------------------
	public void TurnOn(){
		if ( !isOn ) {
			isOn = true;
			
			AudioController.FadeIn( audioSource, movingAudioLoop, 1.0f);
		}
	}
	
	public void TurnOff(){
		if ( isOn ) {
			isOn = false;
			
			AudioController.Stop( audioSource );
		}
	}
	
	/// <summary>
	/// Unlike TurnOn, Switch starts the loop with Play rather than a one-second fade-in.
	/// </summary>
	public void Switch(){
		isOn = !isOn;
		
		if ( isOn ) {
			AudioController.Play( audioSource, movingAudioLoop );
		}
		else {
			AudioController.Stop( audioSource );
		}
	} // --------------------------
}
