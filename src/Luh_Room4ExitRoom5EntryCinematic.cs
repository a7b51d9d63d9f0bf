/*
 * Moves the player by elevator from room 4 to room 5. The room 4 doors close, and 2 seconds later
 * the room 4 elevator sinks while the screen fades out. The player and camera are then moved, and
 * the room 5 elevator descends into place while the screen fades back in. The cinematic ends 2
 * seconds after the room 5 doors open. Each step is started by a timer, fade or iTween callback
 * that names the next method on this GameObject.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Luh_Room4ExitRoom5EntryCinematic : Cinematic
{
    // Inspector variables
    public Transform cameraTargetPosition;
	public Transform playerTargetPosition;
	public GameObject elevatorRoom4;
	public GameObject elevatorRoom5;
	public AnimatedGateController elevatorRoom4Doors;
	public AnimatedGateController elevatorRoom5Doors;
	public GameObject elevatorRoom4Gears;
	public GameObject elevatorRoom5Gears;
    public AudioClip elevatorAudio;

    TimerUtility timerAfterRoom4DoorsClose;
    TimerUtility timerAfterRoom5DoorsOpen;

    // Methods
    public override void StartCinematic()
	{
		base.StartCinematic();

		elevatorRoom4Doors.OnClose();
		
		timerAfterRoom4DoorsClose = (TimerUtility) gameObject.AddComponent(typeof(TimerUtility));
        timerAfterRoom4DoorsClose.AddCallback(OnStartElevatorMove);
        timerAfterRoom4DoorsClose.SetTimerDuration(2f);
        timerAfterRoom4DoorsClose.StartTimer();
	}
	
	public virtual void OnStartElevatorMove()
	{
        // The elevator sound plays both at the departing doors and at the arrival point.
        AudioController.PlayAtPosition(elevatorAudio, elevatorRoom4Doors.transform.position);
        AudioController.PlayAtPosition(elevatorAudio, playerTargetPosition.position);

        // OnPlayerTranslation is called by name when the fade-out completes; the 3 passed here is
        // the same figure as the tween time below.
        hudController.OnFadeOut(new CustomTarget(gameObject, "OnPlayerTranslation"), 3);

        Hashtable iTweenHashtable = new Hashtable();
        iTweenHashtable.Add("y", -1);
        iTweenHashtable.Add("time", 3);
        iTweenHashtable.Add("easetype", iTween.EaseType.linear);
        iTween.MoveAdd(elevatorRoom4, iTweenHashtable);
        
        iTweenHashtable = new Hashtable();
        iTweenHashtable.Add("x", -180);
		iTweenHashtable.Add("time", 3);
		iTweenHashtable.Add("easetype", iTween.EaseType.linear);
		iTween.RotateAdd(elevatorRoom4Gears, iTweenHashtable);
	}
	
	public virtual void OnPlayerTranslation()
	{
		// Example: with 1.25 the room 5 elevator is first raised by 1.25, then moved down by 1.05
		// over 3.75 seconds, ending 0.2 above where it started, while its gears turn by -225
		// degrees.
		float translationDistance = 1.25f;

        GameUtils.cameraController.transform.position = cameraTargetPosition.position;
		
		// The player is placed half a unit above the target point.
		GameUtils.playerTransform.position = playerTargetPosition.position + (Vector3.up * .5f);

        elevatorRoom5.transform.position = elevatorRoom5.transform.position + Vector3.up * translationDistance;

        Hashtable iTweenHashtable = new Hashtable();
        iTweenHashtable.Add("y", (-1 * translationDistance + .2f)); //added to getting under the floor
		iTweenHashtable.Add("time", (3 * translationDistance));
		iTweenHashtable.Add("easetype", iTween.EaseType.linear);
		iTweenHashtable.Add("oncompletetarget", gameObject);
		iTweenHashtable.Add("oncomplete", "OnOpenRoom5Doors");
		iTween.MoveAdd(elevatorRoom5, iTweenHashtable);
		
		iTweenHashtable = new Hashtable();
		iTweenHashtable.Add("x", (-180 * translationDistance));
		iTweenHashtable.Add("time", (3 * translationDistance));
		iTweenHashtable.Add("easetype", iTween.EaseType.linear);
		iTween.RotateAdd(elevatorRoom5Gears, iTweenHashtable);
		
		hudController.OnFadeIn(null, 3);
	}

    public virtual void OnOpenRoom5Doors()
    {
        elevatorRoom5Doors.OnOpen();

        timerAfterRoom5DoorsOpen = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        timerAfterRoom5DoorsOpen.AddCallback(EndCinematic);
        timerAfterRoom5DoorsOpen.SetTimerDuration(2);
        timerAfterRoom5DoorsOpen.StartTimer();
    }
}
