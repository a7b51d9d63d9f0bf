/*
 * Scripts a room-entry scene. When the cinematic starts, the doctor's patrol AI is set to pick
 * waypoints and the first gate closes. OnTurnLeft180Completed then plays the talking animation and
 * queues the doctor's dialogue. When the last line is hidden, OnEndedDialogue turns the doctor
 * back and starts a 4 s timer. That timer closes the second gate, and 1.5 s later the return
 * travelling starts and the doctor is deactivated. PlayAnimation is empty, so the base class's
 * timed return after the animation is not used; the second gate's timers start the return instead.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public partial class Armjob_Room1EntryCinematic : SimpleCinematic
{
    public AnimatedGateController gateController1;
    public AnimatedGateController gateController2;
    public GameObject doctorDietrich;
    public string doctorDietrichTalkingAnimation;
    public string[] doctorDietrichdialogueIds;
    public GameObject enemy1;
    public GameObject enemy2;
    public AIPatrolController doctorDietrichPatrolController, enemy1PatrolController, enemy2PatrolController;
    public string enemy2WalkingAnimation;
    private TimerUtility endCinematicTimer;
    private TimerUtility closeGate02Timer;
    private bool gate02_beenOpened;
    private DialogueManager dialogueManager;
    public override void Start()
    {
        base.Start();
        doctorDietrichPatrolController = (AIPatrolController)doctorDietrich.GetComponent(typeof(AIPatrolController));
        enemy1PatrolController = (AIPatrolController)enemy1.GetComponent(typeof(AIPatrolController));
        enemy2PatrolController = (AIPatrolController)enemy2.GetComponent(typeof(AIPatrolController));
        dialogueManager = DialogueManager.GetInstance();
        // enemy1 stays in forced idle from Start until OnEnemy2Turn180Completed sets it to idle.
        enemy1PatrolController.currentState = EAIState.eSTATE_FORCED_IDLE;
    }
    public override void StartCinematic()
    {
        base.StartCinematic();
        doctorDietrichPatrolController.currentState = EAIState.eSTATE_CHOOSE_WPT;
        // Both gates close at speed 5 and the second opens at 4; these are passed straight to
        // AnimatedGateController.
        gateController1.OnClose(5f);
    }
    public override void PlayAnimation()
    {
    }
    public virtual void OnCloseDoor2()
    {
        gateController2.OnClose(5f);
        // Each call adds another TimerUtility component to this object.
        endCinematicTimer = (TimerUtility)this.gameObject.AddComponent(typeof(TimerUtility));
        endCinematicTimer.AddCallback(StartReturningTravelling);
        endCinematicTimer.SetTimerDuration(1.5f);
        endCinematicTimer.StartTimer();
    }
    /// <summary>
    /// Extends the base return step so the doctor is hidden as soon as the camera starts travelling
    /// back.
    /// </summary>
    public override void StartReturningTravelling()
    {
        base.StartReturningTravelling();
        doctorDietrich.SetActive(false);
    }
    public virtual void OnOpenDoor2()
    {
        // The flag lets the second gate open only once; later calls do nothing.
        if (!gate02_beenOpened)
        {
            gateController2.OnOpen(4f);
            gate02_beenOpened = true;
        }
    }
    public virtual void OnTurnLeft180Completed()
    {
        doctorDietrichPatrolController.PlayCinematicAction(doctorDietrichTalkingAnimation);
        // AddSequence attaches this target only to the last queued line, so OnEndedDialogue runs
        // once, after the whole sequence has been hidden; the string must match that method's
        // name.
        dialogueManager.AddSequence(doctorDietrichdialogueIds, new CustomTarget(this.gameObject, "OnEndedDialogue"));
        dialogueManager.StartDialogues();
    }
    public virtual void OnEndedDialogue()
    {
        doctorDietrichPatrolController.PlayCinematicAction("TurnRight180", new CustomTarget(this.gameObject, "OnTurnRight180Completed"));
        // The gate closes 4 s after the doctor begins turning, and the return travelling starts
        // 1.5 s after that, at 5.5 s.
        closeGate02Timer = (TimerUtility)this.gameObject.AddComponent(typeof(TimerUtility));
        closeGate02Timer.AddCallback(OnCloseDoor2);
        closeGate02Timer.SetTimerDuration(4f);
        closeGate02Timer.StartTimer();
    }
    public virtual void OnTurnRight180Completed()
    {
        doctorDietrichPatrolController.ResumeBusStop();
        // The doctor goes back to his route, then enemy1 turns; that turn's completion message
        // calls OnEnemy2Turn180Completed, which releases both enemies to idle.
        enemy1PatrolController.PlayCinematicAction("TurnRight180", new CustomTarget(this.gameObject, "OnEnemy2Turn180Completed"));
    }
    public virtual void OnEnemy2Turn180Completed()
    {
        enemy1PatrolController.currentState = EAIState.eSTATE_IDLE;
        enemy2PatrolController.currentState = EAIState.eSTATE_IDLE;
    }
    public override void EndCinematic()
    {
        base.EndCinematic();
    }
}
