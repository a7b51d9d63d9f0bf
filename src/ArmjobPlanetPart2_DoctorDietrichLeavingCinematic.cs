/*
 * Plays the scene where the evil ship lifts off, is punched by the arms and shrinks away, chaining
 * each step through dialogue callbacks, timers, a camera-travelling completion message and a
 * per-frame check in Update. Both enemies are frozen in forced idle at Start and only go back to
 * choosing waypoints when the camera returns. The chain runs: first dialogue, then a 1 s timer,
 * then lift-off with its camera travelling, then a punch, then a 1.9 s timer, then the hit. When
 * the shrinking scale drops below zero, the second dialogue starts, and its end reports the
 * animation as completed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ArmjobPlanetPart2_DoctorDietrichLeavingCinematic : SimpleCinematic 
{
    public iTweenPathController ShipEvilElevationPath;
    public iTweenPathController ShipEvilHitPath;
    public string[] dialogues;
    public string[] dialogues2;
    public CameraTravelling OnEvilPathLeavingCT;

    public GameObject enemy1;
    public GameObject enemy2;
    public AIPatrolController enemy1PatrolCtrl, enemy2PatrolCtrl;
    public GameObject shipEvil;

    public AudioSource shipAudioSource;
    public AudioSource shipMotorsAudioSource;
    public AudioClip shipLiftOff;
    public AudioClip shipUncontrolled;

    public string enemySurpriseAnimation;
    public Transform playerDestination;

    public Animation shipAnimation;
    public Animation armjobArmsAnimation;

    private DialogueManager dialoguesManager;
    private TimerUtility timerShipEvilLeaves;
    private TimerUtility timerOnArmjobHit;
    /// <summary>
    /// Set at the hit; while true and the ship has not disappeared, Update spins and shrinks the
    /// ship every frame.
    /// </summary>
    private bool shipEvilRotating;
    /// <summary>
    /// Time.time at the hit; the shrink is measured from this moment.
    /// </summary>
    private float timeOnShipEvilHited;
    /// <summary>
    /// Only the x component of the scale at the hit is kept, and it is applied to all three axes as
    /// the ship shrinks.
    /// </summary>
    private float shipEvilBaseScale;
    /// <summary>
    /// Latches once the scale goes negative, so OnShipDisapeared runs a single time.
    /// </summary>
    private bool shipEvilDisapeared;
    /// <summary>
    /// True from the first dialogue's start until its end, keeping the arms looping their idle
    /// punch.
    /// </summary>
    private bool dialoguing;

    public override void Start()
    {
        base.Start();

        // Each enemy object must carry an AIPatrolController, or the state assignments below
        // throw.
        enemy1PatrolCtrl = (AIPatrolController)enemy1.GetComponent(typeof(AIPatrolController));
        enemy2PatrolCtrl = (AIPatrolController)enemy2.GetComponent(typeof(AIPatrolController));

        enemy1PatrolCtrl.currentState = EAIState.eSTATE_FORCED_IDLE;
        enemy2PatrolCtrl.currentState = EAIState.eSTATE_FORCED_IDLE;
    }
    public override void Update()
    {
        base.Update();

        if (shipEvilRotating && !shipEvilDisapeared)
        {
            // Spins at 10 degrees per second, whatever the frame rate.
            shipEvil.transform.Rotate(Vector3.one, Time.deltaTime * 10);

            // Shrinks linearly by 0.1 per second from the base scale; a base of 1.5 reaches zero
            // 15 s after the hit.
            float newScale = shipEvilBaseScale - ((Time.time - timeOnShipEvilHited) * 0.1f);

            shipEvil.transform.localScale = new Vector3(newScale, newScale, newScale);

            // The negative scale is still applied on this frame; the flag then stops further
            // spinning and scaling.
            if (newScale < 0)
            {
                shipEvilDisapeared = true;
                OnShipDisapeared();
            }
        }

        // Restarts the idle punch each time the arms' current clip finishes, for as long as the
        // first dialogue runs.
        if (dialoguing && !armjobArmsAnimation.isPlaying)
        {
            armjobArmsAnimation.CrossFade("idlePunch01");
        }
    }

    public override void StartCinematic ()
    {
        // Fetched first: without a camera travelling the base runs PlayAnimation at once.
        this.dialoguesManager = DialogueManager.GetInstance();
        base.StartCinematic();
    }

    public override void StartCameraPath ()
    {
        base.StartCameraPath();
        // The player runs at max run speed with no arrival callback, so nothing in the chain waits
        // for the player to arrive.
        this.cinematicPlayerController.GoToPosition(this.playerDestination.position, this.playerController.GetMaxRunSpeed(), null);
    }

    public override void PlayAnimation()
    {
        // The dialogue end is routed by method name to OnDialoguesEnded, so renaming that method
        // breaks the chain.
        this.dialoguesManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnDialoguesEnded"));

        this.dialoguesManager.StartDialogues();

        this.dialoguing = true;
    }

    public virtual void OnDialoguesEnded ()
    {
        //start countdown to ship animation
        this.timerShipEvilLeaves = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        // A new TimerUtility component is added on every call; it fires lift-off one second after
        // the dialogue ends.
        this.timerShipEvilLeaves.AddCallback(new TimerUtility.Callback(OnShipEvilElevationAnimation));
        this.timerShipEvilLeaves.SetTimerDuration(1f);
        this.timerShipEvilLeaves.StartTimer();

        this.dialoguing = false;
    }

    public virtual void OnShipEvilElevationAnimation()
    {
        //play sound
        AudioController.Play(this.shipMotorsAudioSource, shipLiftOff);

        //camera travelling for ship animation
        this.OnEvilPathLeavingCT.onCompleteMessage.target = gameObject;
        // Set before StartMoving so that the travelling's completion continues the chain at
        // OnShipEvilElevationAnimationEnded.
        this.OnEvilPathLeavingCT.onCompleteMessage.message = "OnShipEvilElevationAnimationEnded";
        this.OnEvilPathLeavingCT.StartMoving();

        this.shipAnimation.CrossFade("close");

        //ship animation
        this.ShipEvilElevationPath.StartMoving();

        // Adds 70 degrees about y over 3 seconds at constant speed, while the ship follows the
        // elevation path.
        Hashtable vectorHash = new Hashtable();
        vectorHash.Add("y", 70);
        vectorHash.Add("time", 3);
        vectorHash.Add("easetype", iTween.EaseType.linear);
        iTween.RotateAdd(shipEvil, vectorHash);
    }

    public virtual void OnShipEvilElevationAnimationEnded()
    {
        // Pushes the ship 1 unit along its own z axis over 2 s, starting slowly (ease-in cubic).
        Hashtable vectorHash = new Hashtable();
        vectorHash.Add("z", 1);
        vectorHash.Add("time", 2.0f);
        vectorHash.Add("islocal", true);
        vectorHash.Add("easetype", iTween.EaseType.easeInCubic);
        iTween.MoveAdd(shipEvil, vectorHash);

        //play armjob punch up animation
        this.armjobArmsAnimation.CrossFade("SinglePunch");

        //start countdown to armjob animation
        this.timerOnArmjobHit = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        this.timerOnArmjobHit.AddCallback(new TimerUtility.Callback(OnArmjobHitAnimation));
        // The hit lands 1.9 s after the punch clip begins.
        this.timerOnArmjobHit.SetTimerDuration(1.9f);
        this.timerOnArmjobHit.StartTimer();
    }

    public virtual void OnArmjobHitAnimation()
    {
        //play sound
        AudioController.Play(this.shipAudioSource, shipUncontrolled);

        //start ship movement
        this.ShipEvilHitPath.StartMoving();

        //make ship rotates dissapearing
        this.shipEvilRotating = true;
        // These values are captured together with the flag, because Update reads them from the
        // next frame onwards.
        this.timeOnShipEvilHited = Time.time;
        this.shipEvilBaseScale = shipEvil.transform.localScale.x;

        //make enemies be suprised
        enemy1PatrolCtrl.PlayCinematicAction(enemySurpriseAnimation);
        // Both enemies play the same surprise clip, named in the inspector.
        enemy2PatrolCtrl.PlayCinematicAction(enemySurpriseAnimation);
    }

    public virtual void OnShipDisapeared()
    {
        // The end of the second dialogue is what reports the whole animation as completed.
        this.dialoguesManager.AddSequence(this.dialogues2, new CustomTarget(gameObject, "OnAnimationCompleted"));

        this.dialoguesManager.StartDialogues();
    }

    public override void OnCameraReturned ()
    {
        // The enemies are released before base handles the camera return.
        enemy1PatrolCtrl.currentState = EAIState.eSTATE_CHOOSE_WPT;
        enemy2PatrolCtrl.currentState = EAIState.eSTATE_CHOOSE_WPT;

        base.OnCameraReturned();
    }
}
