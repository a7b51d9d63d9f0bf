/*
 * HeightFactors blends a camera factor and a look-at factor linearly between their begin and end
 * values as t runs from 0 to 1. For example, camera factors of 1.2 and 2.0 give 1.6 at t = 0.5.
 * PlanetCameraTravelling adds a planet reference to the base travelling.
 */
using UnityEngine;
using System;

[Serializable]
public class HeightFactors{
	public float cameraHF_begin = 1.2f;
	public float cameraHF_end = 1.2f;
	public float lookAtHF_begin = 1.0f;
	public float lookAtHF_end = 1.0f;
	
	public virtual float getCameraHF( float t ){ return Mathf.Lerp( cameraHF_begin, cameraHF_end, t ); }
	public virtual float getLookAtHF( float t ){ return Mathf.Lerp( lookAtHF_begin, lookAtHF_end, t); }
}

[Serializable]
public class PlanetCameraTravelling : CameraTravelling {
	public PlanetProperties planetProperties;
	
	public PlanetCameraTravelling(){}
}
