using UnityEngine;

/// <summary>
/// Marks an object for GameManager.SuspendObjects/ResumeSuspendedObjects, which send it
/// "Suspend" and "ResumeSuspended"; another script on the object must handle both.
/// </summary>
[System.Serializable]
public class SuspendableObject : MonoBehaviour
{
}
