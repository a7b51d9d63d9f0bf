/*
 * Serializable pairing of a Transform with an EAITransitionType.
 */
using UnityEngine;

[System.Serializable]
public class Waypoint
{
	public Transform mTransform;
	public EAITransitionType transition;
}
