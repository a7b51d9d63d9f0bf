/*
 * Keeps gesture, tap and pinch state with handlers that work like those in the touch manager
 * above. Its Update, however, only advances controlTimer and decays pinchSpeed, so the Handle
 * methods run only when other code calls them, and they act on the stored touch field.
 * HandleTwoFingersGestures reads the first two touches from Input itself and needs two of them.
 */
using System;
using UnityEngine;

[Serializable]
public partial class InputManager_Original : MonoBehaviour
{
	[NonSerialized]
	static InputManager instance;
	
	[NonSerialized]
	public static float DEAD_ZONE = 50.0f;
	
	public float tabMaxTime = 0.3f;
	public float gestureMaxTime = 0.3f;
	public float minGestureMagnitude = 100.0f;
	
	// Vars for tap detection
	Touch touch;
	float gestureTimer;
	
	Vector2 gestureStartPos = Vector2.zero;
	Vector2 gestureEndPos = Vector2.zero;
	Vector2 gestureDirection = Vector2.zero;
	
	// Vars for gesture & tap detection
	public Vector3 touchPosition = Vector3.zero;
	Vector2 lastPosition = Vector2.zero;
	
	Vector2 currentDirection = Vector2.zero;
	Vector2 lastDirection = Vector2.zero;
	Vector2 deltaPosition = Vector2.zero;
	
	bool doingPinch;
	float pinchSpeed;
	float pinchRatio;
	float pinchDeltaThreshold;
	Touch fingerTouch0;
	Touch fingerTouch1;
	float f0f1Distance;
	float lastf0f1Distance;
	
	float controlTimer;
	LevelManager levelManager;
	
	public InputManager_Original () {
		pinchRatio = 1.5f;
		pinchDeltaThreshold = 2f;
	}

	/// <summary>
	/// Returns an InputManager rather than this class: it finds one in the scene or creates a
	/// GameObject carrying one, and caches it in the InputManager-typed static field.
	/// </summary>
	public static InputManager GetInstance () {
		if (!instance) {
			instance = (InputManager) FindObjectOfType(typeof(InputManager));
			if (!instance) {
		        GameObject container = new GameObject("InputManager");
				instance = (InputManager) container.AddComponent(typeof(InputManager));
			}
		}
			
		return instance;
	}
	
	public virtual void  Start (){
		levelManager = LevelManager.GetInstance();
	}

	public virtual void  Update (){
        controlTimer += levelManager.timeDelta;
		
		// Decay per frame: with timeDelta 0.05 the factor is 1 - 0.25 = 0.75, so a pinchSpeed of 4
		// falls to 3.
		pinchSpeed *= (1.0f - (levelManager.timeDelta) * 5f);
	}
	
	public virtual void  HandleBegan (){
		gestureTimer = 0;
		
		gestureStartPos = touch.position;
		lastPosition = touch.position;
		
		currentDirection = Vector2.zero;
		lastDirection = Vector2.zero;
	}

	/// <summary>
	/// Moves of at most DEAD_ZONE px in one frame are ignored. A gesture ends only when the
	/// direction reverses against lastDirection, which is zero right after HandleBegan, so the
	/// first counted move never ends one.
	/// </summary>
	public virtual void  HandleMoved (){
		gestureTimer += levelManager.timeDelta;
		
		if(touch.deltaPosition.sqrMagnitude > DEAD_ZONE*DEAD_ZONE) {
			
			currentDirection = touch.position - lastPosition;
	
			// Check if the new touch formes a gesture with the previous one
			if(Vector2.Dot(currentDirection.normalized, lastDirection.normalized) < 0) {
					
				gestureEndPos = touch.position;
				
				gestureDirection = gestureEndPos - gestureStartPos;			
				
				// Needs a stroke faster than gestureMaxTime and longer than minGestureMagnitude:
				// 150 px gives 22500 against 10000.
				if(gestureTimer < gestureMaxTime && gestureDirection.sqrMagnitude > minGestureMagnitude*minGestureMagnitude) {
					
					levelManager.OnFingerGesture();
					
					gestureStartPos = touch.position;				
					gestureTimer = 0;
					
					gestureStartPos = touch.position;
					
					lastPosition = touch.position;
					
					currentDirection = Vector2.zero;
					lastDirection = Vector2.zero;						
				}

			}
			
			lastDirection = currentDirection;
			
			lastPosition = touch.position;
		}
	}
	
	public virtual void  HandleStationary (){
	}
	
	/// <summary>
	/// Uses the same time and length test at lift-off, which catches a straight swipe that never
	/// reversed.
	/// </summary>
	public virtual void  HandleEnded (){
		
		gestureEndPos = touch.position;
		
		gestureDirection = gestureEndPos - gestureStartPos;
		
		if(gestureTimer < gestureMaxTime && gestureDirection.sqrMagnitude > minGestureMagnitude*minGestureMagnitude)
			levelManager.OnFingerGesture();
		
	}
	
	public virtual void  HandleCanceled (){
	}

	/// <summary>
	/// Pinch speed grows only when both touches moved in near-opposite directions and the distance
	/// changed by more than pinchDeltaThreshold. A change of -8 with timeDelta 0.02 adds -8 * 0.02
	/// * 1.5 = -0.24.
	/// </summary>
	public virtual void  HandleTwoFingersGestures (){
		Vector3 fingerPos0 = new Vector3();
		Vector3 fingerPos1 = new Vector3();
		Vector3 fingerDelta0 = new Vector3();
		Vector3 fingerDelta1 = new Vector3();
		
		fingerTouch0 = Input.GetTouch(0);
		fingerTouch1 = Input.GetTouch(1);
		
		fingerPos0 = new Vector3(fingerTouch0.position.x, fingerTouch0.position.y, 0f);
		fingerPos1 = new Vector3(fingerTouch1.position.x, fingerTouch1.position.y, 0f);
		fingerDelta0 = new Vector3(fingerTouch0.deltaPosition.x, fingerTouch0.deltaPosition.y, 0f);
		fingerDelta1 = new Vector3(fingerTouch1.deltaPosition.x, fingerTouch1.deltaPosition.y, 0f);
		
		f0f1Distance = Vector3.Distance(fingerTouch0.position, fingerTouch1.position);
		
		if (fingerTouch0.phase == TouchPhase.Moved && fingerTouch1.phase == TouchPhase.Moved) {
			if(!doingPinch) {
			    doingPinch = true;			    
			}
			
			Vector3 fingerDir0 = fingerDelta0.normalized;
			Vector3 fingerDir1 = fingerDelta1.normalized;
			
			float fingersDot = Vector3.Dot(fingerDir0, fingerDir1);
			
			if(fingersDot < -0.7f) {
				float deltaDist = f0f1Distance - lastf0f1Distance;
				
				if(Mathf.Abs(deltaDist) > pinchDeltaThreshold) {
					if(f0f1Distance > lastf0f1Distance) {
						pinchSpeed += (deltaDist) * (levelManager.timeDelta) * pinchRatio;
					}
					else if(f0f1Distance < lastf0f1Distance) {
						pinchSpeed += (deltaDist) * (levelManager.timeDelta) * pinchRatio;
					}
				}
			}
		}
		else {
			if(doingPinch)
			    doingPinch = false;
		}
		
		// The baseline for the next frame is updated whether or not a pinch was counted.
		lastf0f1Distance = f0f1Distance;
	}

	/// <summary>
	/// Always reports no finger down.
	/// </summary>
	public virtual bool  IsFingerDown (){
		return false;
	}
	
	public virtual Vector2 GetLastPosition (){
		return lastPosition;
	}
	
	public virtual Vector3 GetCurrentPosition (){
		return touchPosition;
	}
	
	/// <summary>
	/// Returns nothing and reads no input.
	/// </summary>
	public virtual void  GetDeltaPosition (){
	}
	
	public virtual float GetPinchSpeed () {
		return pinchSpeed;
	}
	
	public virtual bool IsDoingPinch () {
		return doingPinch;
	}
	
	public virtual void OnDrawGizmos () {
		    Gizmos.DrawIcon(transform.position, "input.png");
		}
	
	public virtual void Main () { }
}
