/*
 * Base class for scene cinematics. OnTriggerCinematic puts the game manager into cinematic state.
 * It then either starts at once or, when waitToPlayUntilPlayerStoped is set, flags the cinematic
 * so that Update starts it once the player slows down. StartCinematic sends the start messages,
 * remembers which camera mode to go back to and switches the camera to cinematic mode.
 * EndCinematic undoes these steps and clears the flags, so the cinematic can be triggered again.
 * Start must have run before a trigger, because it fills the manager references.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Cinematic : MonoBehaviour
{
    public CustomTarget[] startCinematicMessages;
    public CustomTarget[] endCinematicMessages;
    protected TimerUtility timerCameraReturningTime;
    protected ECameraMode cameraModeToRestore;
    protected GameManager gameManager;
    protected LevelManager levelManager;
    protected CameraManager cameraManager;
    protected PlayerController playerController;
    protected CinematicPlayerController cinematicPlayerController;
    protected HUDController hudController;
    public bool waitToPlayUntilPlayerStoped = true;
    protected bool isTriggered;
    protected bool isPlaying;
    protected Transform cameraTransform;
    public virtual void Start()
    {
        gameManager = GameManager.GetInstance();
        levelManager = LevelManager.GetInstance();
        playerController = GameUtils.playerController;
        cinematicPlayerController = GameUtils.cinematicPlayerController;
        cameraManager = GameUtils.cameraManager;
        cameraTransform = GameUtils.cameraManager.transform;
        hudController = HUDController.GetInstance();
    }
    public virtual void Update()
    {
        if (isTriggered && !isPlaying && waitToPlayUntilPlayerStoped)
        {
            // The player counts as stopped below 0.5: a speed of 0.3 starts the cinematic, while
            // 0.5 or more keeps waiting. isPlaying then blocks further starts.
            if (!(playerController.gameObject.rigidbody.velocity.magnitude >= 0.5f))
            {
                StartCinematic();
            }
        }
    }
    public virtual void StartCinematic()
    {
        isPlaying = true;
        CustomTarget customTarget;
        int i = 0;
        int length = startCinematicMessages.Length;
        while (i < length)
        {
            customTarget = startCinematicMessages[i];
            // Invalid targets are skipped rather than stopping the loop.
            if (customTarget.IsValid())
            {
                customTarget.Send();
            }
            i++;
        }
        // These are read again from GameUtils here instead of relying on the copies taken in
        // Start.
        playerController = GameUtils.playerController;
        cameraManager = GameUtils.cameraManager;
        // If the camera is already in cinematic mode, restoring that mode would leave it there, so
        // a gameplay mode is chosen from the level type instead.
        if (cameraManager.currentCameraMode != ECameraMode.eMODE_CINEMATIC)
        {
            cameraModeToRestore = cameraManager.currentCameraMode;
        }
        else
        {
            if (levelManager.levelType == ELevelType.ePLANET)
            {
                cameraModeToRestore = ECameraMode.eMODE_PLANET;
            }
            else
            {
                cameraModeToRestore = ECameraMode.eMODE_THIRDPERSON;
            }
        }
        cameraManager.SetCameraMode(ECameraMode.eMODE_CINEMATIC);
    }
    public virtual void EndCinematic()
    {
        // The camera is restored and the game manager's cinematic ended before the end messages go
        // out, so their handlers run after both calls.
        cameraManager.SetCameraMode(cameraModeToRestore);
        gameManager.EndCinematic();
        CustomTarget customTarget;
        int i = 0;
        int length = endCinematicMessages.Length;
        while (i < length)
        {
            customTarget = endCinematicMessages[i];
            if (customTarget.IsValid())
            {
                customTarget.Send();
            }
            i++;
        }
        // Clearing both flags lets Update and OnTriggerCinematic start this cinematic again later.
        isPlaying = false;
        isTriggered = false;
    }
    public virtual bool GetIsPlaying()
    {
        return isPlaying;
    }
    /// <summary>
    /// StartCinematic overwrites this value, so calling this only has an effect after the cinematic
    /// has started.
    /// </summary>
    public virtual void ForceCameraModeToRestore(ECameraMode newCameraModeToRestore)
    {
        cameraModeToRestore = newCameraModeToRestore;
    }
    public virtual void OnTriggerCinematic()
    {
        gameManager.BeginCinematic();
        if (waitToPlayUntilPlayerStoped)
        {
            isTriggered = true;
        }
        else
        {
            StartCinematic();
        }
    }
    public virtual void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, "cinematic.png");
    }
}
