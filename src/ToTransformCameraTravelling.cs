/*
 * Moves the camera from a start pose to a final pose over travellingTime seconds, driven by Update
 * while isPlaying. StartMoving takes the final pose from finalTransform when one is set, otherwise
 * from earlier SetFinal calls. It records the start pose from initialTransform, or from the camera
 * itself, along with the start time. Each frame the elapsed fraction is eased and drives position
 * and rotation, each of which can be switched off.
 */
using UnityEngine;
using System;

[Serializable]
public class ToTransformCameraTravelling : CameraTravelling {
	#region FIELDS
	public float travellingTime = 1f;
	public Transform initialTransform;	
	public Transform finalTransform;
	public bool interpolatePosition = true;
	public bool interpolateRotation = true;

    [Serializable]
    public enum EEaseFunction
    {
        eINOUT,
        eOUT
    };
    public EEaseFunction easeFunction = EEaseFunction.eINOUT;
	
	private Vector3 finalPosition;
	private Quaternion finalRotation;
	private Vector3 initialPosition;
	private Quaternion initialRotation;
	private float onStartMovingTime;
	#endregion
	
	#region METHODS
	public override void Start(){
		base.Start();
	}
	
	public virtual void Update(){
		if ( isPlaying ){
			float t = (Time.time - onStartMovingTime) / travellingTime;
			// On reaching the end, OnCompleted runs without a last interpolation step, so the
			// camera keeps the pose from the previous frame.
			if ( t >= 1 ){
				OnCompleted();
			} else {
                float alpha = ApplyEaseFunction(t, easeFunction);
				if ( interpolatePosition ){
					cameraTransform.position = Vector3.Lerp( initialPosition, finalPosition, alpha );
				}
				if ( interpolateRotation ){
					cameraTransform.rotation = Quaternion.Slerp( initialRotation, finalRotation, alpha );
				}
			}
		}
	}
	
	public override bool NeedsFinalTransform(){ return true; }
	
	public override void SetFinalTransform( Transform t ){
		finalPosition = t.position;
		finalRotation = t.rotation;
	}
	
	public virtual void SetInitialTransform( Transform t ){
		initialPosition = t.position;
		initialRotation = t.rotation;
	}
	
	public override void SetFinalPosition( Vector3 p ){ finalPosition = p; }
	public override void SetFinalRotation( Quaternion r ){ finalRotation = r; }
	public override void SetInterpolatePosition( bool v ){ interpolatePosition = v; }
	public override void SetInterpolateRotation( bool v ){ interpolateRotation = v; }
	
	public override void StartMoving(){
		// Without a finalTransform, the final pose is whatever SetFinalTransform, SetFinalPosition
		// or SetFinalRotation stored earlier.
		if ( finalTransform ) SetFinalTransform( finalTransform );
		base.StartMoving();
		onStartMovingTime = Time.time;
		// The start pose is read at start time, so the camera may have been moved beforehand.
		SetInitialTransform( ( initialTransform == null ) ? cameraTransform : initialTransform );
	}

    public virtual float ApplyEaseFunction(float t, EEaseFunction easeFunction)
    {
        float alpha = 0;
        switch (easeFunction)
        {
            case EEaseFunction.eINOUT:
                // Smoothstep: it starts and ends with zero slope, and t = 0.5 gives 0.5.
                alpha = (-2) * t * t * t + 3 * t * t;
                break;
            case EEaseFunction.eOUT:
                // Equals 1 − (1 − t)³: it starts fast and ends with zero slope; t = 0.5 gives
                // 0.875.
                alpha = t * t * t + (-3) * t * t + 3 * t;
                break;
        }
        return alpha;
    }

	#endregion
}
