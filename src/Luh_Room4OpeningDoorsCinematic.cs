/*
 * Opens the elevator doors and reports the animation complete in the same call.
 */
using UnityEngine;

[System.Serializable]
public class Luh_Room4OpeningDoorsCinematic : SimpleCinematic
{
    // Inspector variables
    public AnimatedGateController elevatorDoors;

    // Methods
    
    public override void PlayAnimation()
    {
        elevatorDoors.OnOpen();
        OnAnimationCompleted();
    }
}
