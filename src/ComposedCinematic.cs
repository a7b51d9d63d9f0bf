/*
 * Plays an ordered list of sequences as a timed state machine that Update advances while the
 * cinematic is playing. Each sequence waits timeBeforeCameraTravel, runs its camera travelling
 * until that camera sends OnCameraTravellingCompleted back, waits timeBeforePlayAnimation, then
 * holds for animationDuration. After the last one it waits timeAfterEndCinematic and calls
 * EndCinematic. Every wait is measured from lastStateChangeTime, which ChangeState stamps.
 */
using UnityEngine;

[System.Serializable]
public partial class ComposedCinematic : Cinematic
{	
	public enum EState { eWAITING_FOR_CAMERA_TRAVELLING, ePLAYING_FOR_CAMERA_TRAVELLING, eWAITING_FOR_ANIMATION,
		ePLAYING_FOR_ANIMATION, eWAITING_FOR_RETURN_PLAYER_CONTROL }
	public Sequence[] sequences;
	public CameraTravelling returnCameraTravelling;
	public float timeAfterEndCinematic;
	private EState state;
	private float lastStateChangeTime;
	private int currentSequence;
	
	[System.Serializable]
	public partial class Sequence {
		public CameraTravelling cameraTravelling;
		public float timeBeforeCameraTravel, timeBeforePlayAnimation, animationDuration;
		public bool endOnAnimationDuration;
		public Sequence() { endOnAnimationDuration = true; }		
	}
		
	public override void Update () {
		
		base.Update ();
		
		if (isPlaying)
		{
			switch (state) {
			
			case EState.eWAITING_FOR_CAMERA_TRAVELLING:
				if (Time.time - lastStateChangeTime > sequences[currentSequence].timeBeforeCameraTravel)
					StartCameraTravelling(currentSequence);
				break;
			
			case EState.ePLAYING_FOR_CAMERA_TRAVELLING:
				// Advances only when the camera's completion message calls back into this object.
				break;
			
			case EState.eWAITING_FOR_ANIMATION:
				if (Time.time - lastStateChangeTime > sequences[currentSequence].timeBeforePlayAnimation)
					PlayAnimation(currentSequence);
				break;
					
			case EState.ePLAYING_FOR_ANIMATION:
				// With endOnAnimationDuration off, the sequence ends only when
				// OnPlayingAnimationCompleted is called from elsewhere.
				if (sequences[currentSequence].endOnAnimationDuration && (Time.time - lastStateChangeTime > sequences[currentSequence].animationDuration))
					OnPlayingAnimationCompleted();
				break;
				
			case EState.eWAITING_FOR_RETURN_PLAYER_CONTROL:
				if (Time.time - lastStateChangeTime > timeAfterEndCinematic)
					EndCinematic();
				break;				
			}
		}
		
	}
	
	public override void StartCinematic ()
	{
		base.StartCinematic ();
		currentSequence = 0;
		ChangeState(EState.eWAITING_FOR_CAMERA_TRAVELLING);
		
		// Fixes the return camera's end point at the camera controller's transform as the
		// cinematic starts, unless it already has one.
		if (returnCameraTravelling && returnCameraTravelling.NeedsFinalTransform()
			&& !returnCameraTravelling.AlreadyHasFinalTransform())
			returnCameraTravelling.SetFinalTransform (GameUtils.cameraController.transform);
	}
	
	public virtual void StartCameraTravelling (int numSequence) 
	{
		CameraTravelling camera = sequences[numSequence].cameraTravelling;
		// A sequence with no camera skips straight to the animation wait.
		if (camera != null) {
			
			// For the return camera, the end position is worked out in advance for the camera mode
			// being restored, and its completion ends the sequence directly, skipping the
			// animation wait.
			if (camera == returnCameraTravelling && camera.NeedsFinalTransform()
				&& !camera.AlreadyHasFinalTransform()) {
				camera.SetInterpolateRotation(true);
				Vector3 controllerFinalPosition = cameraManager.GetGoalPositionInAdvance(cameraModeToRestore, GameUtils.playerController.transform);
				camera.SetFinalPosition(controllerFinalPosition);
				camera.onCompleteMessage.message = "OnPlayingAnimationCompleted";
				
			} else
				camera.onCompleteMessage.message = "OnCameraTravellingCompleted";
			
			camera.onCompleteMessage.target = gameObject;	
			camera.StartMoving();
			ChangeState(EState.ePLAYING_FOR_CAMERA_TRAVELLING);
		}
		else
			ChangeState(EState.eWAITING_FOR_ANIMATION);
	}

	// ESTADOS /////////////////////////////////////////////////////////////
	
	public virtual void ChangeState(EState newState) {
		state = newState;
		lastStateChangeTime = Time.time;
	}
	
	// OTROS /////////////////////////////////////////////////////////////

	public virtual void OnCameraTravellingCompleted () {
		ChangeState(EState.eWAITING_FOR_ANIMATION);
	}
	
	public virtual void PlayAnimation (int numSequence) {
		ChangeState(EState.ePLAYING_FOR_ANIMATION);
	}
	
	/// <summary>
	/// With 2 sequences, completing index 1 makes currentSequence 2 and moves to the final wait
	/// before control returns.
	/// </summary>
	public virtual void OnPlayingAnimationCompleted()
	{	
		currentSequence++;
		if (currentSequence < sequences.Length)
			ChangeState(EState.eWAITING_FOR_CAMERA_TRAVELLING);
		else
			ChangeState(EState.eWAITING_FOR_RETURN_PLAYER_CONTROL);							   
	}


}
