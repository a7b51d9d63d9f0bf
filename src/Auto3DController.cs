/*
 * Runs a slow-motion targeting mode as a state machine that Update advances on each unpaused
 * frame. Activate starts it: with a puzzle controller assigned it goes straight to activation;
 * otherwise the nearest Auto3DObjective must be ready and visible, and the select state marks
 * candidates until OnSelectedEnemy picks one or the timer runs out. Activation suspends gameplay
 * and switches the camera, then OnAuto3DCameraInitiated places the objective, scatters the targets
 * and enters play. In play, targets are matched in screen pixels against weak spots or the puzzle
 * align spot, and NotifyDeactivation finally restores the objective, time scale, camera and AI.
 */
using UnityEngine;
using System.Collections;

public class Auto3DController : MonoBehaviour
{
    /// <summary>
    /// Update only acts on SELECT, ACTIVATION, PLAY, SNAP_PUZZLE and DEACTIVATION_DELAY. DISABLED
    /// is left only through Activate, and INIT only through OnAuto3DCameraInitiated.
    /// </summary>
    public EAuto3DControllerState currentAuto3DControllerState = EAuto3DControllerState.eSTATE_DISABLED;
    /// <summary>
    /// When true, CheckWeakSpots lights the targets that are near the screen centre instead of
    /// matching them against weak spots, so no hits are counted.
    /// </summary>
    public bool centerMode;
    private GameObject objective;
    private Transform objectiveTransform;
    private AIBase objectiveAIController;
    private Auto3DObjective auto3DObjective;

    /// <summary>
    /// When assigned, Activate takes the puzzle path and skips enemy selection.
    /// </summary>
    public Auto3DPuzzleController objectivePuzzleController;
    private Auto3DPuzzleObjective auto3DPuzzleObjective;

    /// <summary>
    /// The position, rotation and scale are saved by the Place methods and written back in
    /// NotifyDeactivation, so any change made during the mode is undone.
    /// </summary>
    private Vector3 objectiveOriginalPosition = Vector3.zero;
    private Quaternion objectiveOriginalRotation;
    private Vector3 objectiveOriginalScale = Vector3.zero;

    private Auto3DTarget[] auto3DTargets;
    /// <summary>
    /// Maps target GameObject names to world positions; it is refilled in OnAuto3DCameraInitiated.
    /// </summary>
    private Hashtable currentTargetsDistribution = new Hashtable();
    /// <summary>
    /// Counts weak spots hit since the last HandleActivation; the mode ends once it reaches the
    /// objective's weak spot count.
    /// </summary>
    private int weakSpotsDisabledCount;
    /// <summary>
    /// Decides whether NotifyDeactivation returns the AI to stunned or to idle.
    /// </summary>
    private bool successfulAttack;

    /// <summary>
    /// Both thresholds are pixel distances, because every compared point comes from
    /// WorldToScreenPoint or the screen size.
    /// </summary>
    private static float SCREEN_ENEMY_DISTANCE_THRESHOLD = 25f; //a higher value means more easier to hit
    private static float SCREEN_PUZZLE_DISTANCE_THRESHOLD = 15f;

    /// <summary>
    /// Reset to zero when the puzzle resolves; it then counts up in SNAP_PUZZLE until it reaches
    /// postPuzzleResolvedMaxTime.
    /// </summary>
    public float postPuzzleResolvedTimer;
    public float postPuzzleResolvedMaxTime = 2f;

    public float maxSelectionTime = 10f;
    private float selectionTimer;
    /// <summary>
    /// This is the target of the gradual slowdown in HandleSelect and the exact scale set in
    /// HandleActivation.
    /// </summary>
    private float slowMotionTimeScale = 0.2f;

    /// <summary>
    /// Start overwrites this with the selector found in the scene, which then serves as the
    /// template for cloning.
    /// </summary>
    public GameObject objectiveSelectorPrefab;
    public float objectiveSelectorHeightOffset = 0.1f;

    private AudioSource audioSourceLoop;
    private MusicSource[] backgroundMusicAudioSources;

    private Auto3DCameraController cameraController;
    private ItemController itemController;
    private ItemsManager itemsManager;
    private LevelManager levelManager;
    private GameManager gameManager;
    private HUDController hudController;

    // The targets are looked up in Awake, while all are still active: each target's Start deactivates it.
    public virtual void Awake()
    {
        auto3DTargets = (Auto3DTarget[])FindObjectsOfType(typeof(Auto3DTarget));
    }

    // Use this for initialization
    public virtual void Start()
    {
        // Every later method depends on these references, so none of them may run before Start.
        cameraController = (Auto3DCameraController)GameUtils.cameraController.GetComponent(typeof(Auto3DCameraController));
        itemController = (ItemController)gameObject.GetComponent(typeof(ItemController));
        itemsManager = ItemsManager.GetInstance();
        levelManager = LevelManager.GetInstance();
        gameManager = GameManager.GetInstance();
        hudController = HUDController.GetInstance();
        // The looping ambient source is started in NotifyActivation and stopped in
        // BeginDeactivation.
        audioSourceLoop = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        audioSourceLoop.loop = true;
        audioSourceLoop.playOnAwake = false;
        audioSourceLoop.clip = itemsManager.auto3DAmbientLoop;
        // Only music sources that exist at this point are paused on later activations.
        backgroundMusicAudioSources = (MusicSource[])FindObjectsOfType(typeof(MusicSource));

        gameObject.AddComponent(typeof(GUIAudioSource));
		
        // A selector must exist in the scene, or this throws. Deactivating it keeps it out of the
        // FindObjectsOfType results in UnmarkSelectableObjects, because that call returns only
        // active objects.
        objectiveSelectorPrefab = ((Auto3DObjectiveSelector) FindObjectOfType(typeof(Auto3DObjectiveSelector))).gameObject;
        objectiveSelectorPrefab.SetActive(false);
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // While the item controller is paused, no handler runs, so the selection and snap timers
        // stop too.
        if (!itemController.paused)
        {
            switch (currentAuto3DControllerState)
            {
                case EAuto3DControllerState.eSTATE_SELECT:
                    HandleSelect();
                    break;

                case EAuto3DControllerState.eSTATE_ACTIVATION:
                    HandleActivation();
                    break;

                case EAuto3DControllerState.eSTATE_PLAY:
                    HandlePlay();
                    break;

                case EAuto3DControllerState.eSTATE_SNAP_PUZZLE:
                    HandleSnapPuzzle();
                    break;

                case EAuto3DControllerState.eSTATE_DEACTIVATION_DELAY:
                    HandleDeactivationDelay();
                    break;
            }
        }
    }

    public virtual void HandleSelect()
    {
        //slow motion/no motion
        Time.timeScale = Mathf.Lerp(Time.timeScale, slowMotionTimeScale, 0.05f);
        // The lerp above moves the time scale 5% of the way toward the slow value each frame (1
        // becomes 0.96 on the first frame), so the slowdown speed depends on frame rate.
        AudioController.UpdateSlowMotionEffect();

        // deltaTime is scaled time, so the limit is scaled too: 10 × 0.2 gives 2 scaled seconds,
        // about 10 real seconds once the scale settles near 0.2, and a little less because early
        // frames run faster.
        selectionTimer += Time.deltaTime;
        if (selectionTimer >= maxSelectionTime * slowMotionTimeScale)
        {
            AudioController.PlayAtPosition(itemsManager.auto3DEndSlowMotion, Vector3.zero);
            // The state is still SELECT here, so Deactivate goes straight to NotifyDeactivation.
            Deactivate();
        }
    }

    public virtual void HandleActivation()
    {
        // Per-session results are cleared before anything else happens.
        successfulAttack = false;
        weakSpotsDisabledCount = 0;
        //slow motion
        Time.timeScale = slowMotionTimeScale;
        NotifyActivation();
        // INIT has no handler, so this method runs once; the mode then waits for
        // OnAuto3DCameraInitiated to move it into PLAY.
        currentAuto3DControllerState = EAuto3DControllerState.eSTATE_INIT;
    }

    public virtual void HandlePlay()
    {
        // Nothing is checked until an objective is set and the camera reports ready.
        if (objective && cameraController.IsReady())
        {
            if (objective.CompareTag(GameTags.Puzzle))
            {
                CheckPuzzleAligned();
            }
            else
            {
                // This path depends on objectiveAIController, which OnAuto3DCameraInitiated sets
                // for objectives that are not puzzles.
                objectiveAIController.UpdateAnimatorOnAuto3DPlay();
                CheckWeakSpots();
            }
        }
    }

    public virtual void HandleSnapPuzzle()
    {
        // Pushes the item back to standby on every frame of this state.
        if (itemController.currentState == EItemControllerState.eSTATE_ON)
        {
            itemController.currentState = EItemControllerState.eSTATE_STANDBY;
        }
        if (objective.CompareTag(GameTags.Puzzle))
        {
            // This keeps being called so the camera goes on snapping toward the align spot; the
            // resolved check stops the puzzle from being resolved twice.
            CheckPuzzleAligned();
            postPuzzleResolvedTimer += levelManager.timeDelta;
            if (postPuzzleResolvedTimer >= postPuzzleResolvedMaxTime)
            {
                // BeginDeactivation leaves this state, so this branch fires once. With the default
                // of 2 it fires when the timer reaches 2 in levelManager's time units.
                BeginDeactivation();
            }
        }
    }

    public virtual void HandleDeactivationDelay()
    {
        // The state ends only when NotifyDeactivation runs, and Deactivate does nothing while in
        // it.
        if (itemController.currentState == EItemControllerState.eSTATE_ON)
        {
            itemController.currentState = EItemControllerState.eSTATE_STANDBY;
        }
    }

    public virtual void CheckPuzzleAligned()
    {
        Vector2 vectorToAlign = new Vector2();
        float magnitude = 0f;
        Vector2 p1 = new Vector2();
        Vector2 p2 = new Vector2();

        // WorldToScreenPoint returns a Vector3; assigning it to a Vector2 drops the depth, so only
        // pixel positions are compared.
        p1 = GameUtils.mainCamera.WorldToScreenPoint(objective.transform.position);
        p2 = GameUtils.mainCamera.WorldToScreenPoint(objectivePuzzleController.alignSpot.position);
        vectorToAlign = p2 - p1;
        magnitude = vectorToAlign.magnitude;
        // If the objective is at (400, 300) and the spot at (410, 308), the distance is about
        // 12.8, which is under 15, so they count as aligned.
        if (magnitude < SCREEN_PUZZLE_DISTANCE_THRESHOLD)
        {
            if (!objectivePuzzleController.resolved)
            {
                AudioController.PlayAtPosition(itemsManager.auto3DSuccessfullAlign, Vector3.zero);
                objectivePuzzleController.Resolved();
                objectivePuzzleController.SendResolvedMessage();
                hudController.OnFlashFrame(0.05f);
                cameraController.SetSnapCamera(true);

                postPuzzleResolvedTimer = 0;
                currentAuto3DControllerState = EAuto3DControllerState.eSTATE_SNAP_PUZZLE;
            }
            // The snap runs on every frame the points are within the threshold. It receives the
            // pixel distance and the direction from the objective toward the spot.
            cameraController.Snap(magnitude, vectorToAlign.normalized);
        }
    }

    public virtual void CheckWeakSpots()
    {
        Vector2 vectorToAlign = new Vector2();
        float magnitude = 0f;
        Vector2 p1 = new Vector2();
        Vector2 p2 = new Vector2();
        // Reset for each target after its weak spot pass, so each target is judged on its own.
        bool alignedWithAnyWeakPoint = false;
		WeakSpots weakSpots = null;

        foreach (Auto3DTarget auto3DTarget in auto3DTargets)
        {
            p1 = GameUtils.mainCamera.WorldToScreenPoint(auto3DTarget.transform.position);
            // Fake targets never light up and never count as hits.
            if (auto3DTarget.fake)
            {
                continue;
            }

            if (centerMode)
            {
                // On a 1920×1080 screen the centre is (960, 540), and a target lights when it is
                // closer than 25 pixels to it.
                p2 = new Vector2(Screen.width * .5f, Screen.height * .5f);
                vectorToAlign = p1 - p2;
                magnitude = vectorToAlign.magnitude;
                if (magnitude < SCREEN_ENEMY_DISTANCE_THRESHOLD)
                {
                    if (!auto3DTarget.on)
                    {
                        auto3DTarget.SetOn();
                    }
                } else if (magnitude >= SCREEN_ENEMY_DISTANCE_THRESHOLD && auto3DTarget.on) {
					auto3DTarget.SetOff ();
				}
            } else {
                // Looked up again for every target on every frame; the objective must have a
                // WeakSpots component.
                weakSpots = (WeakSpots)objective.GetComponent(typeof(WeakSpots));
				foreach (EffectiveWeakSpot effectiveWeakSpot in weakSpots.currentWeakSpots)
                {
                    // Spots that were already hit are skipped, so each spot can be hit once per
                    // session.
                    if(!effectiveWeakSpot.enabled)
                    {
                        continue;
                    }
                    p2 = GameUtils.mainCamera.WorldToScreenPoint(effectiveWeakSpot.spot.transform.position);
                    vectorToAlign = p1 - p2;
                    magnitude = vectorToAlign.magnitude;
                    // A target must be both within the threshold and enabled to align.
                    if (magnitude < SCREEN_ENEMY_DISTANCE_THRESHOLD && auto3DTarget.enabled)
                    {
                        alignedWithAnyWeakPoint = true;
                        cameraController.Snap(magnitude, vectorToAlign.normalized);  
                        // A hit also needs the target to be marked used. The aligned flag alone
                        // only lights the target.
                        if (!objective.CompareTag(GameTags.Puzzle) && auto3DTarget.used) //successful attack
                        {
                            hudController.OnFlashFrame();
                            AudioController.PlayAtPosition(itemsManager.auto3DSuccessfullHit, Vector3.zero);
                            auto3DTarget.Disable();
                            effectiveWeakSpot.enabled = false;
                            if (effectiveWeakSpot.effect) effectiveWeakSpot.effect.SetActive(false);
                            weakSpotsDisabledCount++;
                            // With three weak spots, the third hit sets the flag and the delay
                            // state and sends the final hit to the AI.
                            if (weakSpotsDisabledCount >= weakSpots.currentWeakSpots.Length)
                            {
                                successfulAttack = true;
                                // The loops still finish this frame, but Update no longer calls
                                // HandlePlay afterwards.
                                currentAuto3DControllerState = EAuto3DControllerState.eSTATE_DEACTIVATION_DELAY;
                                objectiveAIController.ReceivedFinalAuto3DHit();
                            }
                            alignedWithAnyWeakPoint = false; //this will avoid matching with another ws when previous matching made it disable
                            cameraController.SetSnapCamera(false);
                        }
                    }
                }

                // The light, sound, snap and flash change only when the target's on state changes,
                // so they fire once per alignment instead of every frame.
                if(alignedWithAnyWeakPoint && !auto3DTarget.on)
                {
                    AudioController.PlayAtPosition(itemsManager.auto3DSuccessfullAlign, Vector3.zero);
                    auto3DTarget.SetOn(); 
                    cameraController.SetSnapCamera(true);
                    hudController.OnFlashFrame(0.05f);
                } else if(!alignedWithAnyWeakPoint && auto3DTarget.on)
                {                    
                    auto3DTarget.SetOff();
                    cameraController.SetSnapCamera(false);
                }
                alignedWithAnyWeakPoint = false;
            }
        }
    }

    public virtual void PlaceAIObjective()
    {
        // The original transform is saved before it is changed, so NotifyDeactivation can restore
        // it.
        objectiveOriginalPosition = objectiveTransform.position;
        objectiveOriginalRotation = objectiveTransform.rotation;
        objectiveOriginalScale = objectiveTransform.localScale;
        auto3DObjective = (Auto3DObjective)objectiveAIController.GetComponent(typeof(Auto3DObjective));
        objectiveTransform.position = auto3DObjective.spawnPosition;
        // The scale is multiplied, not replaced: a local scale of 1 with auto3DScale 3 gives 3.
        objectiveTransform.localScale = objectiveTransform.localScale * auto3DObjective.auto3DScale;
        objectiveAIController.SetAuto3DObjectiveState();
    }

    public virtual void PlacePuzzleObjective()
    {
        objectiveOriginalPosition = objectiveTransform.position;
        objectiveOriginalRotation = objectiveTransform.rotation;
        objectiveOriginalScale = objectiveTransform.localScale;
        auto3DPuzzleObjective = (Auto3DPuzzleObjective)objectivePuzzleController.GetComponent(typeof(Auto3DPuzzleObjective));
        objectiveTransform.position = auto3DPuzzleObjective.spawnPosition;
        objectiveTransform.localScale = objectiveTransform.localScale * auto3DPuzzleObjective.auto3DScale;
    }

    public virtual void MarkSelectableObjects()
    {
        Auto3DObjective[] auto3DObjectives = (Auto3DObjective[])FindObjectsOfType(typeof(Auto3DObjective));
        Auto3DObjectiveSelector objectiveSelector;
        Vector3 pos;
        GameObject selector;
        foreach(Auto3DObjective currentAuto3DObjective in auto3DObjectives)
        {
            objectiveSelector = null;
            // An existing child selector is reused; a new one is cloned only the first time.
            objectiveSelector = (Auto3DObjectiveSelector)currentAuto3DObjective.GetComponentInChildren(typeof(Auto3DObjectiveSelector));
            if(!objectiveSelector)
            {
                // The selector sits objectiveSelectorHeightOffset units along the object's own up
                // axis.
                pos = currentAuto3DObjective.transform.position + objectiveSelectorHeightOffset * currentAuto3DObjective.transform.up;
                // The template is inactive, so the clone starts inactive and has to be switched
                // on.
                selector = (GameObject)Instantiate(objectiveSelectorPrefab);
                selector.transform.position = pos;
                selector.transform.parent = currentAuto3DObjective.transform;
                selector.transform.rotation = currentAuto3DObjective.transform.rotation;
                selector.SetActive(true);   
            } else {
                objectiveSelector.Enable();
            }
        }
    }

    public virtual void UnmarkSelectableObjects()
    {
        // Only active selectors are found, so the deactivated template is left alone.
        Auto3DObjectiveSelector[] auto3DObjectiveSelectors = (Auto3DObjectiveSelector[])FindObjectsOfType(typeof(Auto3DObjectiveSelector));
        foreach (Auto3DObjectiveSelector currentAuto3DObjectiveSelector in auto3DObjectiveSelectors)
        {
            currentAuto3DObjectiveSelector.Disable();
        }
    }

    public virtual void DisableEnemiesAI()
    {
        AIPatrolController[] aiPatrolControllers = (AIPatrolController[])FindObjectsOfType(typeof(AIPatrolController));
        foreach (AIPatrolController aiPatrolController in aiPatrolControllers)
        {
            // The objective's own AI stays enabled so it can keep running during the mode.
            if(aiPatrolController != objectiveAIController)
            {
                aiPatrolController.enabled = false;
            }
        }
    }

    public virtual void EnableEnemiesAI()
    {
        AIPatrolController[] aiPatrolControllers = (AIPatrolController[])FindObjectsOfType(typeof(AIPatrolController));
        foreach (AIPatrolController aiPatrolController in aiPatrolControllers)
        {
            // Every patrol controller found is re-enabled; which ones DisableEnemiesAI turned off
            // is not recorded.
            aiPatrolController.enabled = true;
        }
    }

    public virtual void Activate()
    {
        // Starts only from DISABLED with the item ready; every other path reports a failed
        // activation.
        if (currentAuto3DControllerState == EAuto3DControllerState.eSTATE_DISABLED && itemController.ready)
        {
            if (objectivePuzzleController)
            {
                if (objectivePuzzleController.resolved) //puzzle for auto3d done before; avoid another activation on it
                {
                    GameUtils.playerController.OnFailedItemActivation();
                }
                else
                {
                    // The puzzle path sets the objective directly and goes to activation without
                    // the select state.
                    objectivePuzzleController.Begin();
                    objective = objectivePuzzleController.objective;
                    currentAuto3DControllerState = EAuto3DControllerState.eSTATE_ACTIVATION;
                    GameUtils.playerController.OnSuccessfulItemActivation();
                }
            } else {
                Auto3DObjective[] auto3DObjectives = (Auto3DObjective[])FindObjectsOfType(typeof(Auto3DObjective));
                if (auto3DObjectives.Length > 0)
                {
                    Auto3DObjective auto3DObjective = null;
                    // Holds the smallest squared distance found so far; squared distances avoid a
                    // square root and keep the same order.
                    float closestSqrMagnitude = float.PositiveInfinity;
                    Vector3 toTargetObjective;
                    float sqrMagnitude;
                    foreach (Auto3DObjective currentVictim in auto3DObjectives)
                    {
                        toTargetObjective = currentVictim.transform.position - GameUtils.playerTransform.position;
                        sqrMagnitude = toTargetObjective.sqrMagnitude;
                        // Squared distances keep the same order, so the smallest one also belongs
                        // to the nearest objective.
                        if (sqrMagnitude < closestSqrMagnitude)
                        {
                            auto3DObjective = currentVictim;
                            closestSqrMagnitude = sqrMagnitude;
                        }
                    }
                    // Only the nearest objective is tested. If it is not ready or not rendered,
                    // activation fails even when a farther one would qualify.
                    SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)auto3DObjective.GetComponentInChildren(typeof(SkinnedMeshRenderer));                    

                    if (auto3DObjective.readyToUseAuto3DOnIt && skinnedMeshRenderer && skinnedMeshRenderer.isVisible)
                    {
                        BeginSelectState();
                        GameUtils.playerController.OnSuccessfulItemActivation();
                    }
                    else
                    {
                        GameUtils.playerController.OnFailedItemActivation();
                    }
                }
                else
                {
                    GameUtils.playerController.OnFailedItemActivation();
                }
            }
        }
        else
        {
            GameUtils.playerController.OnFailedItemActivation();
        }
    }

    public virtual void BeginSelectState()
    {
        selectionTimer = 0;
        MarkSelectableObjects();
        AudioController.PlayAtPosition(itemsManager.auto3DBeginSlowMotion, Vector3.zero);
        currentAuto3DControllerState = EAuto3DControllerState.eSTATE_SELECT;
        // Set here for the whole session and cleared at the end of NotifyDeactivation.
        itemsManager.activated = true;
    }

    public virtual void NotifyActivation()
    {
        gameManager.SuspendGameplayWithoutAudioListener();

        // With RequireReceiver, Unity logs an error when nothing on the camera object handles the
        // message.
        GameUtils.cameraController.SendMessage("OnSetCameraMode", ECameraMode.eMODE_AUTO3D, SendMessageOptions.RequireReceiver);
        itemController.currentState = EItemControllerState.eSTATE_ON;

        AudioController.UpdateSlowMotionEffect();
        //stop main theme if playing
        foreach (MusicSource currentBGM in backgroundMusicAudioSources)
        {
            if (currentBGM.isMainTheme)
            {
                // Only sources flagged as the main theme are switched.
                currentBGM.PlayOnPause();
            }
        }
        AudioController.PlayAtPosition(itemsManager.auto3DEnterVRBox, Vector3.zero);
        AudioController.Play(audioSourceLoop);
    }

    public virtual void BeginDeactivation()
    {
        // The guard only skips the state write; exit audio, AI re-enable and the camera message
        // still run on every call.
        if (currentAuto3DControllerState != EAuto3DControllerState.eSTATE_DEACTIVATION_DELAY)
        {
            currentAuto3DControllerState = EAuto3DControllerState.eSTATE_DEACTIVATION_DELAY;    
        }
        GameUtils.cameraController.SendMessage("OnExitAuto3D", SendMessageOptions.RequireReceiver);
        AudioController.PlayAtPosition(itemsManager.auto3DExitVRBox, Vector3.zero);
        AudioController.Stop(audioSourceLoop);
        EnableEnemiesAI();
        if(objectiveAIController)
        {
            // Skipped for puzzles, which have no AI controller.
            objectiveAIController.BeginExitAuto3D();
        }
    }

    public virtual void Deactivate()
    {
        // In PLAY the mode runs the exit sequence. In DEACTIVATION_DELAY nothing happens because
        // an exit is already under way. Any other state restores at once.
        if (currentAuto3DControllerState == EAuto3DControllerState.eSTATE_PLAY)
        {
            BeginDeactivation();
        } else if (currentAuto3DControllerState != EAuto3DControllerState.eSTATE_DEACTIVATION_DELAY) {
            NotifyDeactivation();
        }
    }

    public virtual void NotifyDeactivation()
    {
        // objectiveTransform is set only in OnAuto3DCameraInitiated, so an exit during selection
        // or activation has nothing to restore.
        if (objectiveTransform)
        {
            objectiveTransform.position = objectiveOriginalPosition;
            objectiveTransform.rotation = objectiveOriginalRotation;
            objectiveTransform.localScale = objectiveOriginalScale;
            objectiveTransform = null;
        }
        if (objectiveAIController)
        {
            if (successfulAttack)
            {
                objectiveAIController.SetStateBackFromAuto3DObjectiveState(EAIState.eSTATE_STUNNED);
            }
            else
            {
                objectiveAIController.SetStateBackFromAuto3DObjectiveState(EAIState.eSTATE_IDLE);
            }
            objectiveAIController = null;
        }
        // Time scale and gameplay are restored even when the state is already DISABLED.
        Time.timeScale = 1f;
        AudioController.UpdateSlowMotionEffect();
        gameManager.ResumeSuspendedGameplayWithoutAudioListener();
        UnmarkSelectableObjects();
        // Camera mode, item state and player notification are reset only when a session was
        // active, so a repeated call does not end the item twice.
        if (currentAuto3DControllerState != EAuto3DControllerState.eSTATE_DISABLED)
        {
            if (levelManager.levelType == ELevelType.ePLANET)
            {
                GameUtils.cameraController.SendMessage("OnSetCameraMode", ECameraMode.eMODE_PLANET);
            }
            else
            {
                GameUtils.cameraController.SendMessage("OnSetCameraMode", ECameraMode.eMODE_THIRDPERSON);
            }
            GameUtils.playerController.OnEndUsingItem();
            itemController.currentState = EItemControllerState.eSTATE_OFF;
            currentAuto3DControllerState = EAuto3DControllerState.eSTATE_DISABLED;
        }
        if (objective && objective.CompareTag(GameTags.Puzzle))
        {
            // Ends the puzzle on every exit. The resolved notification is sent only when the
            // alignment succeeded.
            objectivePuzzleController.End();
            if (objectivePuzzleController.resolved)
            {
                objectivePuzzleController.NotifyDeactivationAndSolved();
            }
        }
        //auto3DTargets disable
        foreach (Auto3DTarget currentAuto3DTarget in auto3DTargets)
        {
            currentAuto3DTarget.Disable();
        }

        // Clearing the objective makes HandlePlay idle until a new one is set.
        objective = null;
        GameUtils.playerController.invisible = false;
        itemsManager.activated = false;
    }

    public virtual void OnSelectedEnemy(GameObject enemy)
    {
        // Selections outside the select state are ignored.
        if (currentAuto3DControllerState == EAuto3DControllerState.eSTATE_SELECT)
        {
            objective = enemy;
            currentAuto3DControllerState = EAuto3DControllerState.eSTATE_ACTIVATION;
        }
    }

    public virtual void OnAuto3DCameraInitiated()
    {
        if (objective.CompareTag(GameTags.Puzzle))
        {
            objectiveTransform = objective.transform;
            PlacePuzzleObjective();
            // Keys are target GameObject names. Targets not listed keep their old position and are
            // not re-initialised.
            currentTargetsDistribution = objectivePuzzleController.GetRandomPiecesDistribution();
            foreach (Auto3DTarget auto3DTarget in auto3DTargets)
            {
                if (currentTargetsDistribution.ContainsKey(auto3DTarget.gameObject.name))
                {
                    auto3DTarget.transform.position = (Vector3)currentTargetsDistribution[auto3DTarget.gameObject.name];
                    auto3DTarget.Init();
                }
            }
        } else
        {
            objectiveTransform = objective.transform;
            objectiveAIController = (AIBase)objective.GetComponent(typeof(AIBase));
            PlaceAIObjective();
            // The AI controller is fetched just before this, because PlaceAIObjective and this
            // call both need it.
            currentTargetsDistribution = objectiveAIController.GetRandomTargetsDistribution();
            foreach (Auto3DTarget auto3DTarget in auto3DTargets)
            {
                if (currentTargetsDistribution.ContainsKey(auto3DTarget.gameObject.name))
                {
                    auto3DTarget.transform.position = (Vector3)currentTargetsDistribution[auto3DTarget.gameObject.name];
                    auto3DTarget.Init();
                }

            }
        }
        // The markers are removed once the objective is placed, and every other patrol AI is
        // frozen for the session.
        UnmarkSelectableObjects();
        DisableEnemiesAI();
        // Play starts only after placement, so the first HandlePlay already sees the new target
        // positions.
        currentAuto3DControllerState = EAuto3DControllerState.eSTATE_PLAY;
        GameUtils.playerController.invisible = true;
    }

    public virtual void OnObjectiveHitEnd()
    {
        // Goes through BeginDeactivation so the exit audio, AI re-enable and camera message all
        // run.
        BeginDeactivation();
    }

    public virtual void OnFinishedAuto3D()
    {
        // Ends the session directly, including from DEACTIVATION_DELAY, which Deactivate ignores.
        NotifyDeactivation();
    }
}
