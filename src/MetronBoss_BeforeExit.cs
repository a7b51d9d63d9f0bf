/*
 * Plays its animation as a dialogue sequence and calls EndCinematic by name when the dialogues
 * finish.
 */
using UnityEngine;

[System.Serializable]
public class MetronBoss_BeforeExit : SimpleCinematic {

    public string[] dialoguesAfterCinematic;

    public override void PlayAnimation()
    {
        DialogueManager dialogueManager = DialogueManager.GetInstance();

        dialogueManager.AddSequence(dialoguesAfterCinematic, new CustomTarget(gameObject, "EndCinematic"));
        dialogueManager.StartDialogues();
    }
}
