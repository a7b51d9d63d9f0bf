/*
 * A camera travelling that follows a point moved along an iTween path around a planet. StartMoving
 * resets the smoothing state, places the mover at the path's first control point and starts the
 * path, asking for OnTargetPathCompleted when it ends. While playing, each frame MoveCamera damps
 * the camera toward a goal above the mover in planet-local space and aims it at a damped look-at
 * point. Once the path has ended, the look-at point switches to finalLookAtTarget with slower
 * damping. Update calls OnCompleted once the camera then moves less than 0.005 between frames.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class PointFollowingPlanetCameraTravelling : PlanetCameraTravelling
{
    public iTweenPathController targetPath;
    public Transform finalLookAtTarget;
    public float cameraPositionSmoothTime = 1.5f;
    public float upVectorSmoothTime = 0.5f;
    public float lookAtPositionSmoothTime_travelling = 0.5f;
    public float lookAtPositionSmoothTime_focusing = 2.5f;
    public HeightFactors heightFactors;
    private bool keepGameplayCameraHeight;
    private float cameraGameplayHeight;
    private Vector3 currentLookingAtTargetPosition;
    private Vector3 smoothDampVelocity_position;
    private Vector3 smoothDampVelocity_lookAtPosition;
    private Vector3 smoothDampVelocity_UpVector;
    private Vector3 previousCameraPosition;
    private bool isTargetPathCompleted;
    private float timeOnStartCameraTravelling;
    private Vector3 __gizmos_cameraPositionToTarget_lp;
    private Vector3 __gizmos_targetToLookAt;
    public virtual void Update()
    {
        if (isPlaying)
        {
            MoveCamera();
            // The settle test runs only after the path has ended, so a slow moment mid-path cannot
            // end the travelling. For example, a move of 0.003 in one frame counts as settled.
            if (isTargetPathCompleted && ((cameraTransform.position - previousCameraPosition).magnitude < 0.005f))
            {
                OnCompleted();
            }
            // This is stored after the test, so the next frame compares against this frame's
            // position.
            previousCameraPosition = cameraTransform.position;
        }
    }
    public override void StartMoving()
    {
        base.StartMoving();
        isTargetPathCompleted = false;
        // Zeroed so damping velocity left over from an earlier run does not carry into this one.
        smoothDampVelocity_position = Vector3.zero;
        smoothDampVelocity_lookAtPosition = Vector3.zero;
        smoothDampVelocity_UpVector = Vector3.zero;
        // The look-at point starts on the player and is damped from there toward the path.
        currentLookingAtTargetPosition = GameUtils.playerTransform.position;
        timeOnStartCameraTravelling = Time.time;
        // The path's completion message is pointed at this object each time it starts.
        targetPath.OnCompleteMessage.message = "OnTargetPathCompleted";
        targetPath.OnCompleteMessage.target = this.gameObject;
        // The mover is snapped to the first control point before the path starts, so the first
        // frames do not aim at where it was left.
        targetPath.targetToMove.transform.position = targetPath.controlTransforms[0].position;
        targetPath.StartMoving();
    }
    public virtual void OnTargetPathCompleted()
    {
        isTargetPathCompleted = true;
    }
    public virtual void MoveCamera()
    {
        // Normalised path progress, e.g. 1.5 s into a 3 s path gives 0.5; it is not clamped, so
        // it passes 1 once the path ends.
        float pathProgress = (Time.time - timeOnStartCameraTravelling) / targetPath.duration;
        Vector3 targetPosition = targetPath.targetToMove.transform.position;
        // Working in planet-local space makes the height factor scale distance from the planet's
        // centre. For example, a mover at local (0,10,0) with a factor of 1.2 gives a goal of
        // (0,12,0).
        Vector3 targetLocalPosition = planetProperties.transform.InverseTransformPoint(targetPosition);
        Vector3 cameraLocalPosition = planetProperties.transform.InverseTransformPoint(cameraTransform.position);
        Vector3 goalLocalPosition;
        if (keepGameplayCameraHeight)
        {
            // In this mode, only the mover's direction from the planet's centre is kept, and the
            // length is set to cameraGameplayHeight.
            goalLocalPosition = targetLocalPosition.normalized * cameraGameplayHeight;
        }
        else
        {
            goalLocalPosition = targetLocalPosition * heightFactors.getCameraHF(pathProgress);
        }
        Vector3 newLocalPosition = Vector3.SmoothDamp(cameraLocalPosition, goalLocalPosition, ref smoothDampVelocity_position, cameraPositionSmoothTime);
        cameraTransform.position = planetProperties.transform.TransformPoint(newLocalPosition);
        // During the path, the mover's world position is scaled by getLookAtHF; once the path has
        // ended, finalLookAtTarget is used as is.
        Vector3 lookAtGoal = isTargetPathCompleted ? finalLookAtTarget.position : targetPosition * heightFactors.getLookAtHF(pathProgress);
        // Damping takes 0.5 s while following the path and 2.5 s while turning to the final
        // target, so the final turn is gentler.
        float smoothTime = (!(isTargetPathCompleted)) ? lookAtPositionSmoothTime_travelling : lookAtPositionSmoothTime_focusing;
        currentLookingAtTargetPosition = Vector3.SmoothDamp(currentLookingAtTargetPosition, lookAtGoal, ref smoothDampVelocity_lookAtPosition, smoothTime);
        // The up vector is damped toward the outward direction of the camera's planet-local
        // position from before this frame's move.
        Vector3 up = Vector3.SmoothDamp(cameraTransform.up, cameraLocalPosition.normalized, ref smoothDampVelocity_UpVector, upVectorSmoothTime);
        cameraTransform.LookAt(currentLookingAtTargetPosition, up);
        // Stored only for OnDrawGizmos.
        __gizmos_cameraPositionToTarget_lp = planetProperties.transform.TransformPoint(goalLocalPosition);
        __gizmos_targetToLookAt = lookAtGoal;
    }
    public virtual void OnDrawGizmos()
    {
        // Draws only while playing: blue marks the camera goal and magenta the look-at goal, each
        // with a half-transparent line from the camera.
        if (!isPlaying) return;
        Color gizmoColor = Color.blue;
        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(__gizmos_cameraPositionToTarget_lp, 0.5f);
        gizmoColor.a = 0.5f;
        Gizmos.color = gizmoColor;
        Gizmos.DrawLine(cameraTransform.position, __gizmos_cameraPositionToTarget_lp);
        gizmoColor = Color.magenta;
        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(__gizmos_targetToLookAt, 0.5f);
        gizmoColor.a = 0.5f;
        Gizmos.color = gizmoColor;
        Gizmos.DrawLine(cameraTransform.position, __gizmos_targetToLookAt);
    }
}
