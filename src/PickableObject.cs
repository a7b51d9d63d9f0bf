/*
 * Handles an object the player can pick up, carry and throw. Start makes sure a Rigidbody exists
 * and sets its mass and a carry weight from objectType. Unless beginsGrounded is false, it then
 * parks the object as kinematic. PickedUpObject attaches the object to the holding hand, either at
 * once or after a grow-then-shrink iTween. Throw releases it on a straight or parabolic path. A
 * gravity-driven hit on the Dungeon layer tells the GrabberController, and FixedUpdate returns the
 * object to its kinematic resting state once it sleeps.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PickableObject : MonoBehaviour {	
	public EPickableObjectType objectType = EPickableObjectType.eTYPE_SMALL;
		private static float SMALL_WEIGHT = 0.5f;
		private static float NORMAL_WEIGHT = 1.0f;
		private static float BIG_WEIGHT = 2.0f;
	/// <summary>
	/// weight is the value GetWeight reports. It is separate from Rigidbody.mass, which is set
	/// alongside it in Start.
	/// </summary>
	private float weight;
	public bool beginsGrounded = true;
	
	public bool isThrowable = true;
	/// <summary>
	/// launchType is set only by this initializer within the class, so Throw takes the parabolic
	/// branch.
	/// </summary>
	private ELaunchType launchType = ELaunchType.ePARABOLIC_LAUNCH;
	private Vector3 targetPosition = Vector3.zero;
	private float throwSpeed = 12.0f;
	private Vector3 moveDirection = Vector3.zero;
	
	// Hit ground
	public AudioClip onHitGroundAudio;
	
	// Picked up
	public AudioClip onPickedUpAudio;
	private AudioSource audioSource;
	public bool autoScalableOnPickedUp = false;
	public CustomTarget[] messagesOnPickedUp;
	
	// Parabolic Launch
	private float t0;
	private Vector3 p0;
	private Vector3 v0;
	private bool landed;
	
	// Shadow
	public Projector shadow;
	
	private Hashtable iTweenHashtable;
	
	private Quaternion originalRotation;
	private Transform holdingHandTransform;
	private Transform mTransform;
	private Rigidbody mRigidbody;
	
	private GrabberController grabberController;
	
	// INITS -------------
	public void Start(){
		gameObject.layer = LayerNames.InteractiveObjects;
		mTransform = transform;
		mRigidbody = rigidbody;
		if(!mRigidbody){
			// A missing Rigidbody is added here, so the rest of the class can rely on mRigidbody
			// being set.
			mRigidbody = (Rigidbody) gameObject.AddComponent(typeof(Rigidbody));
		}
		
		originalRotation = mTransform.rotation;
		
		audioSource = AudioController.InitAudioSource(gameObject);
		
		switch(objectType){
			case EPickableObjectType.eTYPE_SMALL:
				mRigidbody.mass = 100.0f;
				weight = SMALL_WEIGHT;
				break;
			case EPickableObjectType.eTYPE_NORMAL:
				mRigidbody.mass = 150.0f;
				weight = NORMAL_WEIGHT;
				break;
			case EPickableObjectType.eTYPE_BIG:
				mRigidbody.mass = 200.0f;
				weight = BIG_WEIGHT;
				break;
		}
		
		// This takes the first GrabberController found in the scene. OnCollisionEnter calls it on
		// landing, so one must exist by then.
		grabberController = (GrabberController) FindObjectOfType(typeof(GrabberController));
		
		if( beginsGrounded ){
			Restart();
		} else {
			landed = false;
			gameObject.layer = LayerNames.InteractiveObjects;
		}
	} // ------------------
	
	// METHODS --------------
	public void Restart(){
		landed = false;
		gameObject.layer = LayerNames.InteractiveObjects;
		mRigidbody.freezeRotation = true;
		mRigidbody.useGravity = false;
		// isKinematic is switched off briefly so velocity and angularVelocity can be zeroed on a
		// simulated body, then switched back on to freeze it.
		mRigidbody.isKinematic = false;
		mRigidbody.velocity = Vector3.zero;
		mRigidbody.angularVelocity = Vector3.zero;
		mRigidbody.isKinematic = true;
	} // ------------------
	
	// UPDATE FUNCTIONS ------------
	public void FixedUpdate(){
		// landed is set only by a gravity-driven hit on the Dungeon layer. A thrown or dropped
		// object is therefore reset once it comes to rest.
		if (mRigidbody.IsSleeping() && landed) {
			Restart();
		}
	} // ---------------------------
	
	// MESSAGES -------------
	public float GetWeight(){
		return weight;
	}
	
		public void PickedUpObject(Transform holdingHand){
		holdingHandTransform = holdingHand;
		gameObject.layer = LayerNames.PickedUpObjects;
		
		mRigidbody.useGravity = false;
		mRigidbody.isKinematic = true;
		mRigidbody.constraints = RigidbodyConstraints.None;
		
		AudioController.Play(audioSource, onPickedUpAudio);
		
		// Shadow
		if(shadow) shadow.enabled = false;
		
		// Scale
		if(autoScalableOnPickedUp){
			iTweenHashtable = iTween.Hash("scale", Vector3.one * 1.5f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "FinishedScaleIn");
			iTween.ScaleTo(gameObject, iTweenHashtable);
		} else {
			// Without auto-scaling the object snaps to the hand immediately. With auto-scaling,
			// parenting waits for FinishedScaleIn, which iTween calls when the grow tween ends.
			mTransform.parent = holdingHandTransform;
			mTransform.localPosition = Vector3.zero;
			mTransform.localRotation = Quaternion.identity;
		}
		
		// Messages
		foreach (CustomTarget message in messagesOnPickedUp) {
			// Entries in messagesOnPickedUp that fail IsValid are skipped.
			if (message.IsValid()) message.Send();
		}
	}
	
		public void FinishedScaleIn(){
		// This is the second step of the pickup animation. The object shrinks to 0.3 scale while
		// moving to the hand, and iTween then calls ShowGotItemInfo on it.
		iTweenHashtable = iTween.Hash("scale", Vector3.one * 0.3f, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "ShowGotItemInfo");
		iTween.ScaleTo(gameObject, iTweenHashtable);
		
		iTweenHashtable = iTween.Hash("position", holdingHandTransform, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad);
		iTween.MoveTo(gameObject, iTweenHashtable);
		
		mTransform.parent = holdingHandTransform;
		mTransform.localPosition = Vector3.zero;
		mTransform.localRotation = Quaternion.Euler(0, 45, 90);
	}
	
		public void Throw(Vector3 targetPosition){
		// The player controller is told the object has left the hand before any physics changes
		// are made.
		GameUtils.playerController.TookAwayObject();
		if(autoScalableOnPickedUp){
			iTweenHashtable = iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad);
			iTween.ScaleTo(gameObject, iTweenHashtable);
		}
		
		mRigidbody.isKinematic = false;
		mRigidbody.constraints = RigidbodyConstraints.None;
		
		switch(launchType) {
		// STRAIGHT
		case ELaunchType.eSTRAIGHT_LAUNCH:
			moveDirection = ( targetPosition - mTransform.position );
			mRigidbody.useGravity = false;
			mRigidbody.velocity = throwSpeed * moveDirection.normalized;
			break;
		 // PARABOLIC
		 case ELaunchType.ePARABOLIC_LAUNCH:
			p0 = mTransform.position;
			Vector3 p1 = targetPosition;
			
			// Calculation of X-Z vextor's coordinates
			Vector3 dS = p1 - p0;
			// With dt fixed at 1 s, the object reaches the target one second after the throw,
			// whatever the distance. The horizontal velocity is the X-Z gap, and v0.y = dy -
			// g·dt²/2 solves dy = v0.y·t + g·t²/2 at t = 1. Example: a target 3 units below with
			// gravity -9.81 gives v0.y = -3 + 4.905 = 1.905.
			float dt = 1.0f;
			v0.x = dS.x / dt;
			v0.z = dS.z / dt;
			
			// Calculation of Y coordinate
			v0.y = p1.y - p0.y - (Physics.gravity.y * dt * dt)/2.0f;
			mRigidbody.useGravity = true;
			mRigidbody.velocity = v0;
			break;
		}
		
	} // --------------------
	
	public void UsedGrabberOnPickableObject(){
		mRigidbody.useGravity = false;
		mRigidbody.isKinematic = false;
		mRigidbody.freezeRotation = true;
		
		// The named tween springs the object back to the rotation it had at Start.
		iTweenHashtable = iTween.Hash("name", "ResetRotation", "rotation", originalRotation.eulerAngles, "time", 0.5f, "easetype", iTween.EaseType.spring);
		iTween.RotateTo(gameObject, iTweenHashtable);
		
		if(shadow) shadow.enabled = true;
	}
	
		public void Drop(){
		mRigidbody.useGravity = true;
		mRigidbody.isKinematic = false;
		mRigidbody.constraints = RigidbodyConstraints.None;
	} // --------------------
	
	// COLLISION ------------
	public void OnCollisionEnter(Collision collision) {
		// HIT GROUND
		if(mRigidbody.useGravity && (collision.collider.gameObject.layer == LayerNames.Dungeon)) {
			// Only bodies that use gravity count as landing, so a carried object or a straight
			// throw does not set landed. Afterwards, any hit on a non-player layer sends
			// OnHitSomething to this object, and no receiver is required.
			landed = true;
			grabberController.ObjectLanded();
			AudioController.Play(audioSource, onHitGroundAudio);
		}
		
		// KILL ENEMIES
		if( collision.gameObject.layer != LayerNames.Player ) gameObject.SendMessage("OnHitSomething", SendMessageOptions.DontRequireReceiver);
	} //----------------------
}
