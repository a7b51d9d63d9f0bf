using UnityEngine;

/// <summary>
/// Marks an object for GameManager.PauseGameplay/ResumeGameplay, which send it "Pause" and
/// "Resume"; another script on the object must handle both.
/// </summary>
[System.Serializable]
public class PausableObject : MonoBehaviour
{
}
