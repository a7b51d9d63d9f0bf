/*
 * Chooses which camera controller on this object moves the camera each frame, and runs transitions
 * between those modes. Start caches the controllers and the level and game managers, and saves the
 * main camera's near clip plane and projection matrix. It then picks planet or third-person mode
 * from the level type and initialises that controller. LateUpdate is skipped while paused;
 * otherwise it forwards to the active controller's MoveCamera, or to MoveTransitionCamera during a
 * transition. MoveCameraToNextPos and MoveCameraTo store a pending mode, target and position, and
 * the travelling transition tweens there before switching mode and target.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent( typeof(ThirdPersonCameraController) )]
[RequireComponent( typeof(PlanetCameraController) )]
[RequireComponent( typeof(Auto3DCameraController) )]
[RequireComponent( typeof(GrabberCameraController) )]
[Serializable]
public class CameraManager : MonoBehaviour {
	#region FIELDS
	/// <summary>
	/// Selects the LateUpdate branch; it holds eMODE_TRANSITION while a transition is pending, and
	/// cinematic mode has no branch, so nothing moves the camera then.
	/// </summary>
	public ECameraMode currentCameraMode = ECameraMode.eMODE_THIRDPERSON;
	/// <summary>
	/// The mode last passed to SetCameraMode; transitions write only currentCameraMode, so this
	/// still holds the pre-transition mode and lets SetCameraMode detect leaving auto 3D.
	/// </summary>
	private ECameraMode lastCameraMode = ECameraMode.eMODE_THIRDPERSON;
	private ETransitionMode transitionMode = ETransitionMode.eTRANSITION_TRAVELLING;
	/// <summary>
	/// Tween duration in seconds; once set by the four-argument MoveCameraToNextPos it stays for
	/// later transitions.
	/// </summary>
	private float transitionTime = 1.5f;
	/// <summary>
	/// Pending destination, mode and target, read by the transition handlers and by
	/// HandleTravellingCompleted.
	/// </summary>
	private Vector3 nextPosition = Vector3.zero;
	private ECameraMode nextCameraMode;
	private Transform nextTarget;
	
	private ThirdPersonCameraController thirdPersonCameraController;
	private PlanetCameraController planetCameraController;
	private Auto3DCameraController auto3DCameraController;
	private GrabberCameraController grabberCameraController;
	
	private LevelManager levelManager;
	private GameManager gameManager;
	
	private Transform mTransform;
	
	/// <summary>
	/// Saved before any mode switch so that leaving auto 3D can put the projection back.
	/// </summary>
	private float originalClipPlane;
	private Matrix4x4 originalProjMatrix;
	
	private Hashtable iTweenHashtable;
	#endregion
	
	#region METHODS
	public virtual void Init(){}
	public virtual void Start(){
		levelManager = LevelManager.GetInstance();
		gameManager = GameManager.GetInstance();
		mTransform = transform;
		
		thirdPersonCameraController = (ThirdPersonCameraController) GetComponent( typeof(ThirdPersonCameraController) );
		planetCameraController = (PlanetCameraController) GetComponent( typeof(PlanetCameraController) );
		auto3DCameraController = (Auto3DCameraController) GetComponent( typeof(Auto3DCameraController) );
		grabberCameraController = (GrabberCameraController) GetComponent( typeof(GrabberCameraController) );
		
		// Captured before SetCameraMode runs below, so the restore on leaving auto 3D has values
		// to use.
		originalClipPlane = Camera.main.nearClipPlane;
		originalProjMatrix = Camera.main.projectionMatrix;
		
		// Orthographic sorting orders transparent objects by depth along the view direction
		// instead of by distance from the camera position.
		Camera.main.transparencySortMode = TransparencySortMode.Orthographic;
		
		// At startup lastCameraMode is third person, so SetCameraMode calls no Restart for these
		// two modes; the Init call below does the setup.
		if ( levelManager.levelType == ELevelType.ePLANET ){
			SetCameraMode( ECameraMode.eMODE_PLANET );
		} else {
			SetCameraMode( ECameraMode.eMODE_THIRDPERSON );
		}
		
		switch ( currentCameraMode ){
		case ECameraMode.eMODE_THIRDPERSON:
			thirdPersonCameraController.Init();
			break;
		case ECameraMode.eMODE_PLANET:
			planetCameraController.Init();
			break;
		case ECameraMode.eMODE_AUTO3D:
			auto3DCameraController.Init();
			break;
		case ECameraMode.eMODE_GRABBER:
			grabberCameraController.Init();
			break;
		}
	}
	
	public virtual void LateUpdate(){
		// While paused nothing moves, including a pending transition.
		if ( gameManager.currentGameState != EGameState.eSTATE_PAUSED ){
			switch ( currentCameraMode ){
			case ECameraMode.eMODE_THIRDPERSON:
				thirdPersonCameraController.MoveCamera();
				break;
			case ECameraMode.eMODE_PLANET:
				planetCameraController.MoveCamera();
				break;
			case ECameraMode.eMODE_AUTO3D:
				auto3DCameraController.MoveCamera();
				break;
			case ECameraMode.eMODE_GRABBER:
				grabberCameraController.MoveCamera();
				break;
			case ECameraMode.eMODE_TRANSITION:
				MoveTransitionCamera();
				break;
			}
		}
	}
	
	public virtual void MoveTransitionCamera(){
		switch ( transitionMode ){
		case ETransitionMode.eTRANSITION_TRAVELLING:
			HandleTravelling();
			break;
		case ETransitionMode.eTRANSITION_BLENDING:
			HandleBlending();
			break;
		case ETransitionMode.eTRANSITION_CUT:
			HandleCut();
			break;
		}
	}
	
	/// <summary>
	/// Runs on every LateUpdate while in transition mode, so iTween.MoveTo is issued each frame
	/// until the completion callback switches the mode away from transition.
	/// </summary>
	public virtual void HandleTravelling(){
		Hashtable ht = new Hashtable();
		ht.Add( "x", nextPosition.x );
		ht.Add( "y", nextPosition.y );
		ht.Add( "z", nextPosition.z );
		ht.Add( "time", transitionTime );
		ht.Add( "oncompletetarget", gameObject );
		// iTween sends this method name to oncompletetarget when the move ends.
		ht.Add( "oncomplete", "HandleTravellingCompleted" );		
		iTween.MoveTo( gameObject, ht );
	}
	
	public virtual void HandleTravellingCompleted(){
		// Mode is set first because SetTarget dispatches on currentCameraMode; with transition
		// mode still active the target would match no case and be dropped.
		SetCameraMode( nextCameraMode );
		SetTarget( nextTarget );
	}
	
	public virtual void HandleBlending(){}
	public virtual void HandleCut(){}
	
	/// <summary>
	/// Only a third-person destination is computed; any other pending mode yields Vector3.zero.
	/// </summary>
	public virtual Vector3 CalcNextPosition(){
		Vector3 aNextPosition = Vector3.zero;
		switch ( nextCameraMode ){
		case ECameraMode.eMODE_THIRDPERSON:
			aNextPosition = thirdPersonCameraController.GetGoalPositionInAdvance( nextTarget );
			break;
		}
		return aNextPosition;
	}
	
	public virtual Vector3 GetGoalPositionInAdvance( ECameraMode mode, Transform target ){
		Vector3 p = new Vector3();
		switch ( mode ){
		case ECameraMode.eMODE_THIRDPERSON:
			p = thirdPersonCameraController.GetGoalPositionInAdvance( target );
			break;
		case ECameraMode.eMODE_PLANET:
			p = planetCameraController.GetGoalPositionInAdvance( target );
			break;
		}		
		return p;
	}
	
	public virtual Quaternion GetGoalRotationInAdvance( ECameraMode mode, Transform target ){
		// new Quaternion() is all zeros, not identity, and that is what modes other than third
		// person and planet return.
		Quaternion r = new Quaternion();
		switch ( mode ){
		case ECameraMode.eMODE_THIRDPERSON:
			r = thirdPersonCameraController.GetGoalRotationInAdvance( target );
			break;
		case ECameraMode.eMODE_PLANET:
			r = planetCameraController.GetGoalRotationInAdvance( target );
			break;
		}
		return r;
	}
	
	/// <summary>
	/// Example: going from auto 3D to third person restores the clip plane and projection and
	/// restarts the third-person controller. Going from third person to planet restarts nothing.
	/// Auto 3D and grabber always restart.
	/// </summary>
	public virtual void SetCameraMode( ECameraMode newCameraMode ){
		bool needReset = false;
		if ( lastCameraMode == ECameraMode.eMODE_AUTO3D ){
			GameUtils.mainCamera.nearClipPlane = originalClipPlane;
			// The projection is reset first, then the saved matrix is assigned.
			GameUtils.mainCamera.ResetProjectionMatrix();
			GameUtils.mainCamera.projectionMatrix = originalProjMatrix;
			needReset = true;
		}
		if ( newCameraMode == ECameraMode.eMODE_AUTO3D ){
			originalProjMatrix = GameUtils.mainCamera.projectionMatrix;
		}
		lastCameraMode = newCameraMode;
		switch ( newCameraMode ){
		case ECameraMode.eMODE_THIRDPERSON:
			currentCameraMode = ECameraMode.eMODE_THIRDPERSON;
			if ( needReset ) thirdPersonCameraController.Restart();
			break;
		case ECameraMode.eMODE_PLANET:
			currentCameraMode = ECameraMode.eMODE_PLANET;
			if ( needReset ) planetCameraController.Restart();
			break;
		case ECameraMode.eMODE_AUTO3D:
			currentCameraMode = ECameraMode.eMODE_AUTO3D;
			auto3DCameraController.Restart();
			break;
		case ECameraMode.eMODE_GRABBER:
			currentCameraMode = ECameraMode.eMODE_GRABBER;
			grabberCameraController.Restart();
			break;
		// No controller is told anything; LateUpdate has no cinematic branch, so the camera stays
		// where it is.
		case ECameraMode.eMODE_CINEMATIC:
			currentCameraMode = ECameraMode.eMODE_CINEMATIC;
			break;
		}
	}
	
	public virtual void SetCameraMode( ECameraMode newCameraMode, Transform newTarget ){
		SetCameraMode( newCameraMode );
		SetTarget( newTarget );
	}
	
	/// <summary>
	/// Auto 3D, cinematic and transition modes ignore the target.
	/// </summary>
	public virtual void SetTarget( Transform aTarget ){
		switch ( currentCameraMode){
		case ECameraMode.eMODE_THIRDPERSON:
			thirdPersonCameraController.SetTarget( aTarget );
			break;
		case ECameraMode.eMODE_PLANET:
			planetCameraController.SetTarget( aTarget );
			break;
		case ECameraMode.eMODE_GRABBER:
			grabberCameraController.SetTarget( aTarget );
			break;
		}
	}
	
	/// <summary>
	/// nextCameraMode and nextTarget must be set before CalcNextPosition, which reads both.
	/// </summary>
	public virtual void MoveCameraToNextPos( ETransitionMode aTransitionMode, ECameraMode aNextCamMode, Transform aNextTarget ){
		currentCameraMode = ECameraMode.eMODE_TRANSITION;
		transitionMode = aTransitionMode;
		nextCameraMode = aNextCamMode;
		nextTarget = aNextTarget;
		nextPosition = CalcNextPosition();	
	}
	
	public virtual void MoveCameraToNextPos( ETransitionMode aTransitionMode, ECameraMode aNextCamMode, Transform aNextTarget, float time ){
		transitionTime = time;
		MoveCameraToNextPos( aTransitionMode, aNextCamMode, aNextTarget );
	}
	
	/// <summary>
	/// Same as MoveCameraToNextPos but with an explicit destination, so any pending mode can be
	/// used.
	/// </summary>
	public virtual void MoveCameraTo( ETransitionMode aTransitionMode, Vector3 aDestination, ECameraMode aNextCamMode, Transform aNextTarget ){
		currentCameraMode = ECameraMode.eMODE_TRANSITION;
		transitionMode = aTransitionMode;
		nextCameraMode = aNextCamMode;
		nextPosition = aDestination;
		nextTarget = aNextTarget;
	}
	
	public virtual void ShakePosition( ShakeParameters @params ){
		// Shakes the main camera in local space, with a per-axis amount and a duration from the
		// preset, under the tween name "CameraShake".
		iTweenHashtable = iTween.Hash( "name", "CameraShake", "amount", @params.amount, "time", @params.duration, "islocal", true );
		iTween.ShakePosition( GameUtils.mainCamera.gameObject, iTweenHashtable );
	}
	
	/// <summary>
	/// Also has iTween send customTarget.message to customTarget.target when the shake ends.
	/// </summary>
	public virtual void ShakePosition( ShakeParameters @params, CustomTarget customTarget ){
		iTweenHashtable = iTween.Hash( "name", "CameraShake", "amount", @params.amount, "time", @params.duration,
		                              "oncompletetarget", customTarget.target, "oncomplete", customTarget.message, "islocal", true );
		iTween.ShakePosition( GameUtils.mainCamera.gameObject, iTweenHashtable );
	}
	
	/// <summary>
	/// Single-argument entry that forwards to SetCameraMode.
	/// </summary>
	public virtual void OnSetCameraMode( ECameraMode newCameraMode ){
		SetCameraMode( newCameraMode );
	}
	#endregion
}
