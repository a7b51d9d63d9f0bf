/*
 * Drives a camera through a scripted sequence, a state machine that MoveCamera advances one step
 * per call. It first makes an accelerating approach toward the player while the field of view
 * narrows. It then snaps to a marker and slides along negative z, moves freely inside a box around
 * that start point, and slides back before restoring a box object. Init must run first: it finds
 * the scene markers, the box and the "3DGlasses" object and resets the flags. Other scripts steer
 * it through Snap, SetSnapCamera and OnExitAuto3D, and SendMessage reports progress to
 * "3DGlasses".
 */
using UnityEngine;

/// <summary>
/// States in the order MoveCamera passes through them. DISABLED and SNAP_CAMERA have no case in its
/// switch, so the switch moves nothing while either is set.
/// </summary>
public enum EAuto3DCameraState
{
	eSTATE_DISABLED,
	eSTATE_PRE_ZOOM_IN,
	eSTATE_ZOOM_IN,
	eSTATE_SNAP_CAMERA,
	eSTATE_MOVEMENT,
	eSTATE_ZOOM_OUT,
	eSTATE_POST_ZOOM_OUT,
}

[System.Serializable]
public class Auto3DCameraController : MonoBehaviour {
	
	public EAuto3DCameraState	currentAuto3DCameraState 	= EAuto3DCameraState.eSTATE_DISABLED;
	private Transform 			auto3DCameraLocation;
	private Transform 			nearClip;
	private GameObject 			vRBox;
	public float				zoomInSpeed					= 1.5f;
	public float				zoomOutSpeed				= 3.5f;
	public Vector3				zoomOffsetPosition			= new Vector3( 0.0f, 0.0f, 0.95f);
	public Vector3 				vanishingPointOffset		= new Vector3(0.0f, 0.0f, 20.0f);
	public Vector3				lookAtPosOffset				= new Vector3(0.0f, 0.0f, 10.0f);
	
	/// <summary>
	/// Recorded in Init so POST_ZOOM_OUT can put the box back after it has ridden along as the
	/// camera's child.
	/// </summary>
	private Vector3				vRBoxOriginalPosition		= Vector3.zero;
	
	private Vector3 			vanishingPoint				= Vector3.zero;
	private Vector3 			lookAtPos					= Vector3.zero;
	private Vector3 			origin						= Vector3.zero;
	private bool 				ready						= false;
	private bool 				finished					= false;
	private bool 				snapped						= false;
	/// <summary>
	/// Set by Snap and used only while snapped is true. For example, distance 2 with timeDelta 0.02
	/// moves 2 × 0.02 × 0.1 = 0.004 units per call.
	/// </summary>
	private float 				snapDistance				= 0.0f;
	private Vector3 			snapDirection				= Vector3.zero;
	private float 				snapSpeedCorrection			= 0.1f;
	
	/// <summary>
	/// Near-plane window size, captured once at the end of PRE_ZOOM_IN and reused by every
	/// projection rebuild.
	/// </summary>
	private float 				windowWidth;
	private float 				windowHeight;
	
	private Transform theTransform;
	private GameObject auto3D;
	private LevelManager levelManager;
	
	public Vector3 localCamPos						= Vector3.zero;
	public float accelerationTimer;
	
	/// <summary>
	/// Half-extents of the movement box around origin, 2 units in x and 1 in y; positions on the
	/// edge count as outside.
	/// </summary>
	private static float MAX_OFFSET_X				= 10.0f/5.0f;
	private static float MAX_OFFSET_Y				= 5.0f/5.0f;
	
	public void Init () {
		// FindObjectOfType returns a single instance. A missing marker or box throws here, and a
		// missing "3DGlasses" object throws later at SendMessage.
		auto3DCameraLocation = (FindObjectOfType(typeof(Auto3DCameraLocation)) as Auto3DCameraLocation).transform;
		nearClip = (FindObjectOfType(typeof(Auto3DFixedNearPlaneLocation)) as Auto3DFixedNearPlaneLocation).transform;
		
		vRBox = (FindObjectOfType(typeof(Auto3DVRBox)) as Auto3DVRBox).gameObject;
		
		vRBoxOriginalPosition = vRBox.transform.position;
		
		theTransform = transform;
		
		levelManager = LevelManager.GetInstance();
		
		ready 	= false;
		finished = false;
		snapped	= false;
		accelerationTimer = 0;

		
		currentAuto3DCameraState = EAuto3DCameraState.eSTATE_PRE_ZOOM_IN;
		
		auto3D = GameObject.Find("3DGlasses");
	}
	
	public void Restart () {
		// Stops the camera-shake tween first so it cannot keep moving the camera after the
		// sequence restarts.
		iTween.StopByName(GameUtils.mainCamera.gameObject, "CameraShake");
		Init();
	}
	
	public void Start() {
		theTransform = transform;
	}
	
	public Vector3 CalcGoalPosition() {
		Vector3 goalPos = Vector3.zero;
		if ( !snapped ) {
			Vector3 nextPos = Vector3.zero;
			nextPos += new Vector3(0.0f, 0.0f, Input.GetAxis("Vertical"));
			if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2))
				nextPos += new Vector3(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"), 0.0f);
			
			//Normalize input Vector
			if (nextPos != Vector3.zero) {
				float magnitude = nextPos.magnitude;
				nextPos /= magnitude;
				magnitude = Mathf.Min(1.0f, magnitude);
				magnitude *= magnitude;
				nextPos *= magnitude;
			}
			
			// This step has no timeDelta factor, so it is a distance per call.
			goalPos	= theTransform.position + (nextPos * 0.5f);
		}
		else {
			goalPos = theTransform.position + (snapDirection * snapDistance * levelManager.timeDelta * snapSpeedCorrection);
		}
		
		return goalPos;
	}
	
	public void MoveCamera() {

		Vector3 nextPos		= CalcGoalPosition();
		
		switch ( currentAuto3DCameraState ) {
		
			case EAuto3DCameraState.eSTATE_PRE_ZOOM_IN:
				// Speed grows linearly with accumulated time. After 0.5 s it is 75 × 0.5 = 37.5
				// units per second, and the field of view drops by 20 × 0.5 = 10 degrees on that
				// call.
				accelerationTimer += levelManager.timeDelta;
				float accelerationConstant = 75;
				float movementSpeed = accelerationConstant * accelerationTimer;
				theTransform.position = theTransform.position + theTransform.forward * movementSpeed * levelManager.timeDelta;
				GameUtils.mainCamera.fieldOfView -= 20.0f * accelerationTimer;
				// The approach ends when the view has narrowed to 1 degree or less, or when the
				// camera is within 5 units of the player.
				if(GameUtils.mainCamera.fieldOfView <= 1f || MathFunctions.WithinDistance(theTransform.position, GameUtils.playerTransform.position, 5.0f)){
					GameUtils.mainCamera.fieldOfView = 60f;
					theTransform.position = auto3DCameraLocation.position + zoomOffsetPosition;
					theTransform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

					vanishingPoint 	= theTransform.position + vanishingPointOffset;
					lookAtPos 		= theTransform.position + lookAtPosOffset;
					theTransform.LookAt(lookAtPos);
					origin 			= theTransform.position;
			
					Matrix4x4 m = GameUtils.mainCamera.projectionMatrix;
					// For a perspective matrix m00 = 2·near/width, so width = 2·near/m00. For
					// example, near 0.3 and m00 1.0 give a window 0.6 wide.
					windowWidth 	= 2.0f * GameUtils.mainCamera.nearClipPlane / m.m00;
					windowHeight 	= 2.0f * GameUtils.mainCamera.nearClipPlane / m.m11;
		
					// Camera position in the near-plane marker's local space; its negated z
					// becomes the near clip distance after the switch.
					localCamPos 	= nearClip.InverseTransformPoint(theTransform.position);
		
					currentAuto3DCameraState = EAuto3DCameraState.eSTATE_ZOOM_IN;
	
				  	auto3D.SendMessage("OnAuto3DCameraInitiated");
				}
				break;
		
			case EAuto3DCameraState.eSTATE_ZOOM_IN:
				// Moves along world negative z, ignoring rotation. With the default 0.95 offset
				// and speed 1.5 this takes about 0.63 s of timeDelta.
				theTransform.position = theTransform.position - Vector3.forward * zoomInSpeed * levelManager.timeDelta;
				localCamPos = nearClip.InverseTransformPoint(theTransform.position);
				if (theTransform.position.z <= auto3DCameraLocation.position.z)
					currentAuto3DCameraState = EAuto3DCameraState.eSTATE_MOVEMENT;
				break;
				
			case EAuto3DCameraState.eSTATE_MOVEMENT:
				if (!finished) {
					// Runs once per movement phase: the box is parented to the camera so it
					// follows, then aimed before the first clamped move.
					if (!ready) {
						vRBox.transform.parent = theTransform;
						vRBox.transform.LookAt(new Vector3(2*theTransform.position.x-origin.x,2*theTransform.position.y-vanishingPoint.y-origin.y,vanishingPoint.z));
						ready = true;
					}
					// A move is taken whole only when x and y both stay inside the box. If one
					// axis leaves the box only the other moves, and if both leave neither does.
					// For origin (0,0) and nextPos (2.3, 0.4), only y moves to 0.4. Depth is
					// always taken.
					if (nextPos.x > origin.x-MAX_OFFSET_X && nextPos.x < origin.x+MAX_OFFSET_X && nextPos.y > origin.y-MAX_OFFSET_Y && nextPos.y < origin.y+MAX_OFFSET_Y)
						theTransform.position = nextPos;
					else {
						if (nextPos.x <= origin.x-MAX_OFFSET_X || nextPos.x >= origin.x+MAX_OFFSET_X){
							if (nextPos.y > origin.y-MAX_OFFSET_Y && nextPos.y < origin.y+MAX_OFFSET_Y){
								theTransform.position = new Vector3(theTransform.position.x, nextPos.y, theTransform.position.z);
							}
						}
						if (nextPos.y <= origin.y-MAX_OFFSET_Y || nextPos.y >= origin.y+MAX_OFFSET_Y){
							if (nextPos.x > origin.x-MAX_OFFSET_X && nextPos.x < origin.x+MAX_OFFSET_X){
								theTransform.position = new Vector3(nextPos.x, theTransform.position.y, theTransform.position.z);
							}
						}
						theTransform.position = new Vector3(theTransform.position.x, theTransform.position.y, nextPos.z);
					}
					
				}
				else {
					// Clearing ready makes IsReady report false during the exit; finished stays
					// true until Init.
					ready = false;
					currentAuto3DCameraState = EAuto3DCameraState.eSTATE_ZOOM_OUT;
				}
				break;
	
			case EAuto3DCameraState.eSTATE_ZOOM_OUT:
				// Returns at 3.5 units per second until back at the snap depth, about 0.27 s for
				// the default 0.95 offset.
				theTransform.position = theTransform.position + Vector3.forward * zoomOutSpeed * levelManager.timeDelta;
				localCamPos = nearClip.InverseTransformPoint(theTransform.position);
				if(theTransform.position.z >= (auto3DCameraLocation.position.z + zoomOffsetPosition.z))
					currentAuto3DCameraState = EAuto3DCameraState.eSTATE_POST_ZOOM_OUT;
				break;
				
			case EAuto3DCameraState.eSTATE_POST_ZOOM_OUT:
				// The state is not changed here, so each later MoveCamera call repeats the restore
				// and sends OnFinishedAuto3D again.
				vRBox.transform.position = vRBoxOriginalPosition;
				vRBox.transform.parent = null;
				auto3D.SendMessage("OnFinishedAuto3D");
				break;
			default :
				break;
		}
		
		if (currentAuto3DCameraState != EAuto3DCameraState.eSTATE_PRE_ZOOM_IN && currentAuto3DCameraState != EAuto3DCameraState.eSTATE_POST_ZOOM_OUT) {
			// Pins the near plane to the marker: a localCamPos.z of -0.95 gives a near distance of
			// 0.95.
			GameUtils.mainCamera.nearClipPlane = -localCamPos.z;
					
			theTransform.LookAt(lookAtPos);
		
			// The saved window size keeps the near-plane window the same size while the near
			// distance shrinks, so the view widens as the camera nears the marker.
			FixNearClipPlane(GameUtils.mainCamera, Vector2.zero);
			
			// Aims at the camera mirrored through origin in x and offset by the vanishing point in
			// y, at the vanishing point's depth. Origin x 0 and camera x 1 give target x 2.
			vRBox.transform.LookAt(new Vector3(2*theTransform.position.x-origin.x,2*theTransform.position.y-vanishingPoint.y-origin.y,vanishingPoint.z));
		}
	}
	
	/// <summary>
	/// perspectiveOffset shifts the window. MoveCamera passes zero, which centres the window on the
	/// view axis.
	/// </summary>
	public void FixNearClipPlane(Camera cam, Vector2 perspectiveOffset) {
		float left		= -windowWidth * 0.5f - perspectiveOffset.x;
		float right 	= left + windowWidth;
		float bottom 	= -windowHeight * 0.5f - perspectiveOffset.y;
		float top = bottom + windowHeight;
		cam.projectionMatrix = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
	}
	
	public void NonFixNearClipPlane(Camera cam) {
		float left		= -windowWidth * 0.5f;
		float right 	= left + windowWidth;
		float bottom 	= -windowHeight * 0.5f;
		float top = bottom + windowHeight;
		cam.projectionMatrix = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
	}
	
	////////////////////////////////////////////
	// HELPER METHODS
	////////////////////////////////////////////
	
	public static Matrix4x4 PerspectiveOffCenter( float left, float right, float bottom, float top, float near, float far) {
		float x 	= 2.0f * near / (right - left);
		float y 	= 2.0f * near / (top - bottom);
		float a 	= (right + left) / (right - left);
		float b 	= (top + bottom) / (top - bottom);
		float c 	= -(far + near) / (far - near);
		float d 	= -(2.0f * far * near) / (far - near);
		float e		= -1.0f;
		Matrix4x4 m = new Matrix4x4();
		m[0, 0]	= x;    m[0, 1]	= 0; 	m[0, 2]	= a;    m[0, 3] = 0;
		m[1, 0]	= 0;    m[1, 1]	= y; 	m[1, 2]	= b;    m[1, 3] = 0;
		m[2, 0]	= 0;    m[2, 1]	= 0; 	m[2, 2]	= c;    m[2, 3] = d;
		m[3, 0]	= 0;    m[3, 1]	= 0; 	m[3, 2]	= e;    m[3, 3] = 0;
		return m;
	}
	
	////////////////////////////////////////////
	// PUBLIC METHODS
	////////////////////////////////////////////

	
	public bool IsReady() {
		return ready;
	}
	
	/// <summary>
	/// Stores the snap step without enabling it; SetSnapCamera(true) makes CalcGoalPosition use it.
	/// </summary>
	public void Snap(float distance, Vector3 direction) {
		snapDistance = distance;
		snapDirection = direction;
	}
	
	public void SetSnapCamera(bool snap) {
		snapped = snap;
	}
	
	public bool IsSnapped() {
		return snapped;
	}
	
	/// <summary>
	/// Acts only in the MOVEMENT state, which then switches to ZOOM_OUT.
	/// </summary>
	public void OnExitAuto3D() {
		finished = true;
	}
}
