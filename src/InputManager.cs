/*
 * Turns touches into LevelManager events. In ordinary levels Update sends the first touch's phase
 * to the Handle methods, which track swipe gestures. It then reports touch starts and quick taps,
 * and feeds two-finger distance changes into a decaying pinch speed. Cinematic and travel levels
 * react only to a finished double tap. The handlers read the touch field that Update stores first,
 * and every timer advances by levelManager.timeDelta, so Start must run before Update.
 */
using System;
using UnityEngine;

[Serializable]
public partial class InputManager : MonoBehaviour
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
	
	public InputManager () {
		pinchRatio = 1.5f;
		pinchDeltaThreshold = 2f;
	}

	/// <summary>
	/// Finds an InputManager in the scene, or creates a GameObject carrying one, and caches it so
	/// later calls return the same component.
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
        // Time since the last Began, compared with tabMaxTime below to tell a tap from a hold.
        controlTimer += levelManager.timeDelta;
		
		if(Input.touchCount > 0) {
			
			touch = Input.touches[0];

		    // INPUT for normal levels
		    if(levelManager.levelType != ELevelType.eCINEMATIC_SEQUENCE && levelManager.levelType != ELevelType.eTRAVEL) {
				
			switch(touch.phase) {			
				case TouchPhase.Began:
					HandleBegan();
					break;
				
				case TouchPhase.Moved:
					HandleMoved();
					break;
				
				case TouchPhase.Stationary:
					HandleStationary();
					break;
				
				case TouchPhase.Ended:
					HandleEnded();
					break;
					
				case TouchPhase.Canceled:
					HandleCanceled();
					break;
				}

				touchPosition = new Vector3(touch.position.x, touch.position.y, 0f);
				
				if(touch.phase == TouchPhase.Began) {
					controlTimer = 0;
					levelManager.OnTouch(touchPosition);
				}

				// A tap is a touch lifted before tabMaxTime: with the default 0.3, a release 0.2
				// after Began fires OnTap, and one at 0.4 does not.
				if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && !(controlTimer >= tabMaxTime))
					levelManager.OnTap(touchPosition);
				
				if(Input.touchCount == 2)
					HandleTwoFingersGestures();
		    }
			// INPUT for cinematic and travel levels
			// The second tap counts once, when it ends, however many frames it lasts.
			else if(touch.tapCount == 2 && touch.phase == TouchPhase.Ended)
				StartCoroutine(levelManager.OnDoubleTap(touch.position));
		}
		
		// Decays pinchSpeed every frame, touch or not: with timeDelta 0.02 the factor is 1 - 0.1 =
		// 0.9, so the speed loses a tenth per frame.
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
	/// Only moves longer than DEAD_ZONE in one frame count (the squared delta is compared with
	/// 2500). A gesture ends on a reversal, but lastDirection starts at zero and normalizes to
	/// zero, so the first counted move gives a dot of 0. A single straight stroke therefore never
	/// fires here, and HandleEnded judges it instead.
	/// </summary>
	public virtual void  HandleMoved (){
		gestureTimer += levelManager.timeDelta;
		
		if(touch.deltaPosition.sqrMagnitude > DEAD_ZONE*DEAD_ZONE) {
			
			currentDirection = touch.position - lastPosition;
	
			// Check if the new touch formes a gesture with the previous one
			if(Vector2.Dot(currentDirection.normalized, lastDirection.normalized) < 0) {
					
				gestureEndPos = touch.position;
				
				gestureDirection = gestureEndPos - gestureStartPos;			
				
				// Quick, long strokes only: under gestureMaxTime and more than minGestureMagnitude
				// from the start. For example, 120 px gives 14400 > 10000.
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
	/// Judges the stroke from gestureStartPos to the lift point with the same time and length test
	/// as HandleMoved, so a single swipe reports OnFingerGesture when the finger lifts.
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
	/// Adds to pinchSpeed only when both fingers moved this frame in roughly opposite directions
	/// (dot below -0.7, about 134 degrees apart) and their distance changed by more than
	/// pinchDeltaThreshold. Spreading raises the speed and closing lowers it: from 200 to 210 with
	/// timeDelta 0.02 it adds 10 * 0.02 * 1.5 = 0.3.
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
		
		// Stored on every call, so the next frame measures its change from this frame even when no
		// pinch was counted.
		lastf0f1Distance = f0f1Distance;
	}

	/// <summary>
	/// True while touch index 0 has fingerId 0 and has neither ended nor been canceled.
	/// </summary>
	public virtual bool  IsFingerDown (){
		if(Input.touchCount > 0) {
			Touch touch = Input.touches[0];
			if (touch.fingerId == 0 && (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)) {
				return true;
			}
			else
				return false;
		}
		else
			return false;
	}
	
	public virtual Vector2 GetLastPosition (){
		return lastPosition;
	}
	
	public virtual Vector3 GetCurrentPosition (){
		return touchPosition;
	}
	
	public virtual Vector2 GetDeltaPosition (){
		// Indexes the first touch directly, so it needs at least one active touch.
		return Input.touches[0].deltaPosition;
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
