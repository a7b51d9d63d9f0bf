/*
 * Declares a component with no fields or behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class Auto3DCameraController_ORIGINAL : MonoBehaviour {
}
