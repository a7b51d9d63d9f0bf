/*
 * Defines shake presets as static ShakeParameters, each pairing a per-axis amount with a duration
 * that CameraManager.ShakePosition passes to iTween as its time. Short and long variants share an
 * amount and differ only in duration. In every preset the Y amount is the smallest of the three
 * axes.
 */
using UnityEngine;
using System;

[Serializable]
public class ShakeParameters{
	public Vector3 amount;
	public float duration;
	
	public ShakeParameters( Vector3 a, float d ){
		amount = a;
		duration = d;
	}
}

[Serializable]
public class CameraShakes : MonoBehaviour {
	#region SHAKE_PARAMETERS
	/// <summary>
	/// These static fields are not readonly, so assigning one changes it for every caller.
	/// </summary>
	public static ShakeParameters SOFT_SHORT_SHAKE = new ShakeParameters( new Vector3( 0.03f, 0.025f, 0.03f ), 0.4f );
	public static ShakeParameters SOFT_LONG_SHAKE = new ShakeParameters( new Vector3( 0.03f, 0.025f, 0.03f ), 1.2f );
	public static ShakeParameters MEDIUM_SHORT_SHAKE = new ShakeParameters( new Vector3( 0.1f, 0.06f, 0.1f ), 0.6f );
	public static ShakeParameters MEDIUM_LONG_SHAKE = new ShakeParameters( new Vector3( 0.1f, 0.06f, 0.1f ), 1.4f );
	public static ShakeParameters HEAVY_SHORT_SHAKE = new ShakeParameters( new Vector3( 0.3f, 0.1f, 0.3f ), 0.6f );
	public static ShakeParameters HEAVY_LONG_SHAKE = new ShakeParameters( new Vector3( 0.3f, 0.1f, 0.3f ), 1.4f );
	
	public static ShakeParameters METRON_BOSS_HIT_GROUND = new ShakeParameters( new Vector3( 0.2f, 0.1f, 0.2f ), 0.5f );
	#endregion
}
