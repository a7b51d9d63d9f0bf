/*
 * Makes Luh follow luhTarget when the cinematic starts. The animation turns off the laser door and
 * plays the dialogues, whose end calls OnAnimationCompleted by name.
 */
using UnityEngine;

[System.Serializable]
public class Metron_Room9LaserDoorsCinematic : SimpleCinematic
{
     //Inspector variables
    public LaserGateController laserDoor;
    public AILuhController luhNPC;

    public Transform luhTarget;

    public string[] dialogues;
    DialogueManager dialogueManager;

    //Methods       

    public override void StartCinematic()
    {
        // Fetched first: without a camera travelling the base runs PlayAnimation at once.
        dialogueManager = DialogueManager.GetInstance();
        base.StartCinematic();
        luhNPC.OnFollowing(luhTarget);
    }

    public override void PlayAnimation()
    {
        laserDoor.TurnOff();

        dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnAnimationCompleted"));
        dialogueManager.StartDialogues();
    }
}
