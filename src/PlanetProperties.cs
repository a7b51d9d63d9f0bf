/*
 * Stores a planet's radius as a value set on the component.
 */
using UnityEngine;

[System.Serializable]

public class PlanetProperties : MonoBehaviour 
{
	public float radius;
}
