/*
 * Moves the camera along an iTween path over travellingTime seconds. When usingFinalRotation is
 * set, Update also turns the camera from its start rotation to finalTransform's rotation. The path
 * controller is told to send OnCompleted to this object, which clears isPlaying and relays the
 * completion message.
 */
using UnityEngine;
using System;

[Serializable]
public class PathCameraTravelling : CameraTravelling {
	public float travellingTime = 1.0f;
	public iTweenPathController cameraPath;
	public bool usingFinalRotation = false;
	public Transform finalTransform;
	
	private Quaternion initialRotation;
	private Quaternion finalRotation;
	private float onStartMovingTime;
	
	public virtual void Update(){
		if ( isPlaying && usingFinalRotation ){
			float t = (Time.time - onStartMovingTime) / travellingTime;
			// Smoothstep 3t² − 2t³; for example t = 0.25 gives alpha 0.15625, and t = 0.5 gives
			// 0.5.
			float alpha = (-2) * t * t * t + 3 * t * t;
			cameraTransform.rotation = Quaternion.Slerp( initialRotation, finalRotation, alpha );
		}
	}
	
	public override void StartMoving(){
		// The rotation endpoints and start time are captured only when a finalTransform is
		// assigned.
		if ( usingFinalRotation && finalTransform != null ){
			finalRotation = finalTransform.rotation;
			initialRotation = GameUtils.cameraController.transform.rotation;
			onStartMovingTime = Time.time;
		}
		cameraPath.duration = travellingTime;
		cameraPath.OnCompleteMessage.message = "OnCompleted";
		cameraPath.OnCompleteMessage.target = gameObject;
		cameraPath.StartMoving();
		base.StartMoving();
	}
}
