/*
 * Closes the elevator doors. Two seconds later it plays the elevator sound and lifts the elevator
 * and the player together by 2 units over 6 seconds, while the gears turn 180 degrees over 3
 * seconds. At start, Luh is set to follow a target with close following settings.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Luh_Room7ExitLevelCinematic : Cinematic
{
    // Inspector variables
    public GameObject elevator;
    public AnimatedGateController elevatorDoors;
    public GameObject elevatorGears;
    public AudioClip elevatorAudio;

    public AILuhController luhController;
    public Transform luhTargetToFollow;

    TimerUtility timerAfterElevatorDoorsClose;

    // Methods

    public override void Start()
    {
        // Overrides Start only to forward the call to the base.
        base.Start();
    }

	public override void StartCinematic()
	{
		base.StartCinematic();
        elevatorDoors.OnClose();
        timerAfterElevatorDoorsClose = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        timerAfterElevatorDoorsClose.AddCallback(OnStartElevatorMove);
        timerAfterElevatorDoorsClose.SetTimerDuration(2f);
        timerAfterElevatorDoorsClose.StartTimer();

        luhController.OnFollowing(luhTargetToFollow);
        luhController.followingDistance = 1f;
        luhController.repulseDistance = .5f;
        luhController.followingVelocityMax = 7.5f;
	}

	public virtual void OnStartElevatorMove()
	{
        AudioController.PlayAtPosition(elevatorAudio, elevator.transform.position);
        Hashtable iTweenHashtable = new Hashtable();
		iTweenHashtable.Add("y", 2);
		iTweenHashtable.Add("time", 6);
		iTweenHashtable.Add("easetype", iTween.EaseType.linear);
		iTween.MoveAdd(elevator, iTweenHashtable);
        // The same hashtable drives both moves, so the elevator and the player rise by the same 2
        // units in the same 6 seconds and stay aligned.
        iTween.MoveAdd(GameUtils.playerController.gameObject, iTweenHashtable);

        iTweenHashtable = new Hashtable();
		iTweenHashtable.Add("x", 180);
		iTweenHashtable.Add("time", 3);
		iTweenHashtable.Add("easetype", iTween.EaseType.linear);
		iTween.RotateAdd(elevatorGears, iTweenHashtable);
	}

}
