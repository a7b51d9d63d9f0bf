/*
 * Controls a box the player pushes. At rest the box is heavy: mass 1000, plus drag 1000 when
 * ShouldModifyDrag accepts its constraints. BeginMoving locks the axis the push is not along and
 * tweens the mass down toward 0.01 through UpdateMoving; StopMoving restores the heavy state.
 * SnapToGoalPosition tweens the box onto a goal. OnReachGoalPosition then notifies the puzzle
 * controller and message targets, freezes the body and disables this component.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(BoxCollider))]
[RequireComponent (typeof(Rigidbody))]
[System.Serializable]
public class PushableBoxController : MonoBehaviour {
	private AudioSource audioSource;
	public AudioClip dragSoundLoop;
	
	private EPushableBoxState currentState = EPushableBoxState.eSTATE_STOPPED;
	
	public GameObject puzzleController;
	
	public CustomTarget[] messagesOnReachGoal;
	
	public AudioClip snapGoalPositionSound;
	public AudioClip beginSnapPositionSound;
	
	public PushableBoxContactPoint[] contactPoints;
	
	public bool freezeAllRotations = true;
	
	[System.NonSerialized]
	public BoxCollider boxCollider;
	
	private Rigidbody mRigidbody;
	private Transform mTransform;
	private Hashtable iTweenHashtable;
	
	// INITS
	public void Awake() {
		gameObject.tag = GameTags.PushableObject;
		gameObject.layer = LayerNames.WallCollisionHelpers;
		
		mRigidbody = rigidbody;
		mTransform = transform;
		
		boxCollider = (BoxCollider) gameObject.GetComponent(typeof(BoxCollider));
		
		audioSource = AudioController.InitAudioSource(gameObject);
		audioSource.loop = true;
		
		mRigidbody.mass = 1000.0f;
		// ShouldModifyDrag reads the constraints as they were set in the scene, since nothing has
		// changed them yet.
		if( ShouldModifyDrag() ) {
			mRigidbody.drag = 1000.0f;
		}
		
		// A trigger collider takes no part in physical contacts.
		boxCollider.isTrigger = true;
	}
	
	// MESSAGES
	public void BeginMoving(Vector3 direction){
		if (currentState == EPushableBoxState.eSTATE_STOPPED) {
			currentState = EPushableBoxState.eSTATE_MOVING;
			// The tween is named so StopMoving can cancel it. It drives mass from its current
			// value to 0.01 over 0.7 s and calls UpdateMoving at each step.
			iTweenHashtable = iTween.Hash("name", "PushableBoxMass", "from", mRigidbody.mass, "to", 0.01f, "time", 0.7f, "easetype", iTween.EaseType.easeInQuad, "onupdate", "UpdateMoving");
			iTween.ValueTo(gameObject, iTweenHashtable);
			mRigidbody.drag = 0;
			// The larger horizontal component of the push picks the position axis to lock. For
			// example, a push of (1, 0, 0.3) locks Z, so the box slides only along X. Each
			// assignment replaces the whole constraint set, and ShouldModifyDrag in StopMoving
			// later sees these values. An exact tie, including a zero direction, locks only
			// rotation.
			if (Mathf.Abs(direction.x) > Mathf.Abs(direction.z)) {
				if (freezeAllRotations) mRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
				else mRigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;					
			} else if (Mathf.Abs(direction.x) < Mathf.Abs(direction.z)) {
				if (freezeAllRotations) mRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX;
				else mRigidbody.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionX;
			} else {
				mRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			}
			
			// Sound
			AudioController.FadeIn(audioSource, dragSoundLoop, 1.0f);
		}
	}
	
	public void UpdateMoving(float mass){
		// Mass follows the tween only while the box is moving. A late tween step after StopMoving
		// therefore cannot undo the restored mass.
		if (currentState == EPushableBoxState.eSTATE_MOVING) mRigidbody.mass = mass;
	}
	
	public void StopMoving(){
		if (currentState == EPushableBoxState.eSTATE_MOVING) {
			currentState = EPushableBoxState.eSTATE_STOPPED;
			// The tween is stopped before mass is reset so it cannot overwrite the restored 1000.
			iTween.StopByName(gameObject, "PushableBoxMass");
			mRigidbody.mass = 1000.0f;
			if( ShouldModifyDrag() ) {
				mRigidbody.drag = 1000.0f;
			}
			
			AudioController.Stop(audioSource);
		}
	}
		
		public void SnapToGoalPosition(Vector3 position){
		// With RequireReceiver, Unity logs an error if no component on the player handles
		// StopPushingBox.
		GameUtils.player.SendMessage("StopPushingBox", SendMessageOptions.RequireReceiver);
		
		// The body is made kinematic so physics does not fight the MoveTo tween.
		// OnReachGoalPosition runs when that tween completes.
		mRigidbody.isKinematic = true;
		
		iTweenHashtable = iTween.Hash("position", position, "time", 1.0f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnReachGoalPosition");
		iTween.MoveTo(gameObject, iTweenHashtable);
		
		AudioController.PlayAtPosition(beginSnapPositionSound, mTransform.position);
	} // ---------------------
	
	// HELPERS
	 public PushableBoxContactPoint GetCloserContactPoint(Vector3 referencePosition) {
		// contactPoints must hold at least one entry, because index 0 is read first. Ties keep the
		// earlier point, since the comparison is strict.
		PushableBoxContactPoint clossestContactPoint = contactPoints[0];
		float closerDistance = float.PositiveInfinity;
		
		foreach (PushableBoxContactPoint contactPoint in contactPoints) {
		    Vector3 direction = contactPoint.transform.position - referencePosition;
		    // Squared lengths rank points the same way as distances and avoid a square root.
		    float sqrLen = direction.sqrMagnitude;
		    if (sqrLen < closerDistance) {
		        clossestContactPoint = contactPoint;
		        closerDistance = sqrLen;
		    }
		}
		
		return clossestContactPoint;
	}
	
	// CHECKS
	public bool ShouldModifyDrag() {
		// Returns true when Y position is frozen together with any mix of frozen X and Z position,
		// with either no rotation lock or all rotations locked. Example: FreezePositionY |
		// FreezePositionZ gives true, while FreezePositionZ | FreezeRotation gives false.
		bool result = mRigidbody.constraints == RigidbodyConstraints.FreezePositionY;
		if (!result) result = mRigidbody.constraints == (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY);
		if (!result) result = mRigidbody.constraints == (RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY);
		if (!result) result = mRigidbody.constraints == (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ);
		
		if (!result) result = mRigidbody.constraints == (RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation);
		if (!result) result = mRigidbody.constraints == (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation);
		if (!result) result = mRigidbody.constraints == (RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation);
		if (!result) result = mRigidbody.constraints == (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation);
		
		
		return result;
	}// -----------------------
	
	// CALLBACK FUNCTIONS ----
	public void OnReachGoalPosition(){
		if (puzzleController) puzzleController.SendMessage("ReachedGoalPosition", gameObject, SendMessageOptions.RequireReceiver);
		
		foreach (CustomTarget message in messagesOnReachGoal) {
			// An entry without a target is sent to the player, and the player is written back into
			// that entry.
			if (message.target == null) message.target = GameUtils.player;
			message.Send();
		}
		
		AudioController.PlayAtPosition(snapGoalPositionSound, mTransform.position);
		
		mRigidbody.useGravity = false;
		mRigidbody.isKinematic = true;
		// With all constraints frozen, the box stays on the goal spot.
		mRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		
		this.enabled = false;
	} // ---------------------
	
	// Scene Editor Only
	public void OnDrawGizmos() {
		Gizmos.color = new Color(0.2f, 0.95f, 0.2f, 0.85f);
		
		foreach (PushableBoxContactPoint contactPoint in contactPoints) {
			// Empty slots in contactPoints are skipped when drawing lines from just above the box
			// centre.
			if (contactPoint) {
				Vector3 startPos = transform.position;
				startPos.y += 0.5f;
				Gizmos.DrawLine(startPos, contactPoint.transform.position);
			}
		}
	}
}
