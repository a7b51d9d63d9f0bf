/*
 * Turns the clock's hour hand by 264.5 with a 0.8 time argument, sets all three flame traps to 5
 * on and 0.1 off, and swaps which jump spot colliders are enabled. It then reports the animation
 * complete immediately.
 */
using UnityEngine;

[System.Serializable]
public class Metron_Room8PuzzleSolvedCinematic : SimpleCinematic
{
    // Variables
    public MetronClockController clockController;
    public FlamesTrap flameTrap01;
    public FlamesTrap flameTrap02;
    public FlamesTrap flameTrap03;

    public MeshCollider[] jumpSpotsToActivate;
    public MeshCollider[] jumpSpotsToDeactivate;

    // Methods

    public override void PlayAnimation()
    {
        float hourHandTime = 0.8f;
        float hourHandAngle = 264.5f;

        clockController.RotateHourHand(hourHandAngle, hourHandTime);

        flameTrap01.maxTimeOn = 5.0f;
        flameTrap01.maxTimeOff = .1f;

        flameTrap02.maxTimeOn = 5.0f;
        flameTrap02.maxTimeOff = .1f;

        flameTrap03.maxTimeOn = 5.0f;
        flameTrap03.maxTimeOff = .1f;

        // Activation runs before deactivation, so a collider listed in both arrays ends up
        // disabled.
        foreach (MeshCollider jumpSpot in jumpSpotsToActivate)
        {
            jumpSpot.enabled = true;
        }
        foreach (MeshCollider jumpSpot in jumpSpotsToDeactivate)
        {
            jumpSpot.enabled = false;
        }
        OnAnimationCompleted();
    }
}
