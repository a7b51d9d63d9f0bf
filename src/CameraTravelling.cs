/*
 * Base for scripted camera moves. Start caches the camera controller's transform and the player
 * controller, StartMoving raises isPlaying, and OnCompleted lowers it and sends onCompleteMessage
 * if that message is valid. The pose and interpolation setters do nothing here and
 * NeedsFinalTransform returns false; subclasses override them to take a destination.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraTravelling : MonoBehaviour {
	#region FIELDS
	public CustomTarget onCompleteMessage;
	
	protected Transform cameraTransform;
	protected PlayerController playerController;
	protected bool isPlaying = false;
	#endregion
	
	#region METHODS
	public virtual void Start(){
		cameraTransform = GameUtils.cameraController.transform;
		playerController = GameUtils.playerController;		
	}
	
	public virtual bool NeedsFinalTransform(){ return false; }
	public virtual bool AlreadyHasFinalTransform(){ return false; }
	public virtual void SetFinalTransform( Transform t ){}
	public virtual void SetFinalPosition( Vector3 p ){}
	public virtual void SetFinalRotation( Quaternion r ){}
	public virtual void SetInterpolatePosition( bool v ){}
	public virtual void SetInterpolateRotation( bool v ){}

	public virtual void StartMoving(){ isPlaying = true; }
	public virtual void OnCompleted(){ 
		isPlaying = false;
		if ( onCompleteMessage.IsValid() ) onCompleteMessage.Send(); 
	}
	#endregion
}
