/*
 * Takes the camera position from a helper transform moved along an iTween path. StartMoving runs
 * the base first, places the helper at the camera and starts the path. CalculateCameraPosition
 * returns the helper's position in the planet's local space and ignores t.
 */
using UnityEngine;
using System;

[Serializable]
public class PathPlanetCameraTravelling : ToTransformPlanetCameraTravelling {
	public iTweenPathController cameraPath;
	public Transform targetPath;
	
	public override void StartMoving(){
		base.StartMoving();
		
		targetPath.position = cameraTransform.position;
		
		cameraPath.duration = travellingTime;
		cameraPath.StartMoving();
	}
	
	public override Vector3 CalculateCameraPosition( float t ){
		return planetProperties.transform.InverseTransformPoint( targetPath.position );
	}
}
