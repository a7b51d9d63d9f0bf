/*
 * Bends the camera path into a quadratic Bézier curve: t = 0 gives the initial position and t = 1
 * the final one. middlePosition pulls the curve toward itself without being reached. The middle
 * point is converted to planet-local space on every call.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class QBezierPlanetCameraTravelling : ToTransformPlanetCameraTravelling
{
    public Transform middlePosition;
    public override Vector3 CalculateCameraPosition(float t)
    {
        Vector3 middle = planetProperties.transform.InverseTransformPoint(middlePosition.position);
        Vector3 a = Vector3.Lerp(initialPosition, middle, t);
        Vector3 b = Vector3.Lerp(middle, finalPosition, t);
        return Vector3.Lerp(a, b, t);
    }
}
