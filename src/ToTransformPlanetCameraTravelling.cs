/*
 * Moves the camera over travellingTime seconds from an initial pose to a final pose, with
 * positions kept in planet-local space and timing eased by smoothstep. Each frame's position
 * blends the point from CalculateCameraPosition with that point pushed out to a radius
 * interpolated between the two ends, so the path bows around the planet. Rotation is slerped,
 * optionally through an intermediate rotation computed in StartMoving. OnCompleted is called once
 * t reaches 1.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class ToTransformPlanetCameraTravelling : PlanetCameraTravelling
{
    public float travellingTime = 1f;
    public float linearToRadiusFactor = 0.5f;
    public Transform initialTransform;
    public Transform finalTransform;
    public bool useIntermediateRotation;
    protected Vector3 finalPosition;
    protected Quaternion finalRotation;
    protected Vector3 initialPosition;
    protected Quaternion initialRotation;
    protected Quaternion cameraRotationIntermediate;
    protected float onStartMovingTime;
    public override void Start()
    {
        base.Start();
        if (finalTransform)
        {
            SetFinalTransform(finalTransform);
        }
    }
    public virtual void Update()
    {
        if (!isPlaying) return;
        float t = (Time.time - onStartMovingTime) / travellingTime;
        if (!(t >= 1f))
        {
            // Smoothstep: for example, t = 0.25 gives -0.03125 + 0.1875 = 0.15625.
            float alpha = easeFunc(t);
            float radius = Mathf.Lerp(initialPosition.magnitude, finalPosition.magnitude, alpha);
            Vector3 linearPosition = CalculateCameraPosition(alpha);
            Vector3 radiusPosition = linearPosition.normalized * radius;
            // A factor of 0 keeps the plain curve point, 1 puts it at the interpolated radius, and
            // 0.5 lands halfway between.
            Vector3 localPosition = Vector3.Lerp(linearPosition, radiusPosition, linearToRadiusFactor);
            cameraTransform.position = planetProperties.transform.TransformPoint(localPosition);
            if (useIntermediateRotation)
            {
                // The half is chosen by t but the slerp uses alpha; smoothstep maps 0.5 to 0.5, so
                // both halves meet exactly at the intermediate rotation.
                if (!(t >= 0.5f))
                    cameraTransform.rotation = Quaternion.Slerp(initialRotation, cameraRotationIntermediate, alpha / 0.5f);
                else
                    cameraTransform.rotation = Quaternion.Slerp(cameraRotationIntermediate, finalRotation, (alpha - 0.5f) / 0.5f);
            }
            else
                cameraTransform.rotation = Quaternion.Slerp(initialRotation, finalRotation, alpha);
        }
        else
            OnCompleted();
    }
    public override bool NeedsFinalTransform()
    {
        return true;
    }
    public override bool AlreadyHasFinalTransform()
    {
        // True when finalTransform was assigned, in which case SimpleCinematic does not replace
        // the end pose.
        return finalTransform != null;
    }
    public override void SetFinalTransform(Transform t)
    {
        finalPosition = planetProperties.transform.InverseTransformPoint(t.position);
        finalRotation = t.rotation;
    }
    public virtual void SetInitialTransform(Transform t)
    {
        initialPosition = planetProperties.transform.InverseTransformPoint(t.position);
        initialRotation = t.rotation;
    }
    public override void SetFinalPosition(Vector3 p)
    {
        finalPosition = planetProperties.transform.InverseTransformPoint(p);
    }
    public override void SetFinalRotation(Quaternion r)
    {
        finalRotation = r;
    }
    public override void StartMoving()
    {
        base.StartMoving();
        onStartMovingTime = Time.time;
        // The start pose is captured when moving begins, so without initialTransform the camera
        // starts from wherever it is at that moment.
        SetInitialTransform((initialTransform == null) ? cameraTransform : initialTransform);
        if (useIntermediateRotation)
        {
            // The intermediate rotation faces along -midPoint, with up along the cross product of
            // the travel direction and the midpoint direction.
            Vector3 midPoint = (initialPosition + finalPosition) / 2f;
            Vector3 axis = Vector3.Cross((initialPosition - finalPosition).normalized, midPoint.normalized);
            cameraRotationIntermediate = Quaternion.LookRotation(-midPoint, axis);
        }
    }
    public virtual Vector3 CalculateCameraPosition(float t)
    {
        return Vector3.Lerp(initialPosition, finalPosition, t);
    }
    public virtual float easeFunc(float t)
    {
        return (-2f * t * t * t + 3f * t * t);
    }
}
