/*
 * Pairs a scene Transform with its Area.Location.
 */
using UnityEngine;

[System.Serializable]
public class ReachPoint
{
	public Transform pointTransform;
	public Area.Location location;
}
