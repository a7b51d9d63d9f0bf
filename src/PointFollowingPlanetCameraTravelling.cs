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
            // Completion needs both the path to have ended and the camera to have nearly stopped
            // (under 0.005 units moved in one frame), so the smoothing can settle before
            // OnCompleted fires.
            if (isTargetPathCompleted && ((cameraTransform.position - previousCameraPosition).magnitude < 0.005f))
            {
                OnCompleted();
            }
            // Must be stored after the check above; updating it first would always give a zero
            // movement.
            previousCameraPosition = cameraTransform.position;
        }
    }
    public override void StartMoving()
    {
        base.StartMoving();
        isTargetPathCompleted = false;
        smoothDampVelocity_position = Vector3.zero;
        smoothDampVelocity_lookAtPosition = Vector3.zero;
        smoothDampVelocity_UpVector = Vector3.zero;
        // Look-at smoothing starts from the player so the first frames turn away from the gameplay
        // view instead of jumping.
        currentLookingAtTargetPosition = GameUtils.playerTransform.position;
        timeOnStartCameraTravelling = Time.time;
        // The path controller reports its end by message to this object, which sets
        // isTargetPathCompleted.
        targetPath.OnCompleteMessage.message = "OnTargetPathCompleted";
        targetPath.OnCompleteMessage.target = this.gameObject;
        // The mover is placed on the first control point before starting, so a rerun does not
        // begin from where the last run stopped.
        targetPath.targetToMove.transform.position = targetPath.controlTransforms[0].position;
        targetPath.StartMoving();
    }
    public virtual void OnTargetPathCompleted()
    {
        isTargetPathCompleted = true;
    }
    public virtual void MoveCamera()
    {
        // Normalised path progress, e.g. 1.5 s into a 3 s path gives 0.75; it is not clamped, so
        // it passes 1 once the path ends.
        float num = (Time.time - timeOnStartCameraTravelling) / targetPath.duration;
        Transform transform = targetPath.targetToMove.transform;
        Vector3 position = transform.position;
        // Positions are worked in planet-local space so scaling a vector changes height above the
        // planet centre.
        Vector3 vector = planetProperties.transform.InverseTransformPoint(position);
        Vector3 position2 = cameraTransform.position;
        Vector3 vector2 = planetProperties.transform.InverseTransformPoint(position2);
        Vector3 vector3 = default(Vector3);
        if (keepGameplayCameraHeight)
        {
            vector3 = vector.normalized * cameraGameplayHeight;
        }
        else
        {
            // The height factor scales the distance from the planet centre, e.g. a target 10 units
            // out with factor 1.5 puts the goal 15 units out.
            vector3 = vector * heightFactors.getCameraHF(num);
        }
        Vector3 vector4 = Vector3.SmoothDamp(vector2, vector3, ref smoothDampVelocity_position, cameraPositionSmoothTime);
        cameraTransform.position = planetProperties.transform.TransformPoint(vector4);
        // While travelling the look-at point is the world position scaled by the look-at factor;
        // after the path ends it moves to finalLookAtTarget with the slower focusing smooth time.
        Vector3 vector5 = isTargetPathCompleted ? finalLookAtTarget.position : position * heightFactors.getLookAtHF(num);
        float smoothTime = (!(isTargetPathCompleted)) ? lookAtPositionSmoothTime_travelling : lookAtPositionSmoothTime_focusing;
        currentLookingAtTargetPosition = Vector3.SmoothDamp(currentLookingAtTargetPosition, vector5, ref smoothDampVelocity_lookAtPosition, smoothTime);
        // Up is eased toward the planet-local direction of the camera, keeping the horizon level
        // relative to the surface.
        Vector3 up = Vector3.SmoothDamp(cameraTransform.up, vector2.normalized, ref smoothDampVelocity_UpVector, upVectorSmoothTime);
        cameraTransform.LookAt(currentLookingAtTargetPosition, up);
        __gizmos_cameraPositionToTarget_lp = planetProperties.transform.TransformPoint(vector3);
        __gizmos_targetToLookAt = vector5;
    }
    public virtual void OnDrawGizmos()
    {
        if (!isPlaying) return;
        Color blue = default(Color);
        blue = Color.blue;
        Gizmos.color = blue;
        Gizmos.DrawWireSphere(__gizmos_cameraPositionToTarget_lp, 0.5f);
        blue.a = 0.5f;
        Gizmos.color = blue;
        Gizmos.DrawLine(cameraTransform.position, __gizmos_cameraPositionToTarget_lp);
        blue = Color.magenta;
        Gizmos.color = blue;
        Gizmos.DrawWireSphere(__gizmos_targetToLookAt, 0.5f);
        blue.a = 0.5f;
        Gizmos.color = blue;
        Gizmos.DrawLine(cameraTransform.position, __gizmos_targetToLookAt);
    }
}
