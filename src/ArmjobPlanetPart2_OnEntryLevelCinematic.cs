/*
 * Once the camera has returned, runs a dialogue sequence whose end calls EndCinematic.
 */
using UnityEngine;

[System.Serializable]
public class ArmjobPlanetPart2_OnEntryLevelCinematic : SimpleCinematic 
{
    public string[] dialogues;

    private DialogueManager dialogueManager;

    public override void OnCameraReturned()
    {
        DialogueManager.GetInstance().AddSequence(dialogues, new CustomTarget(gameObject, "EndCinematic"));
        DialogueManager.GetInstance().StartDialogues();
    }
}
