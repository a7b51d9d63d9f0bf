/*
 * Drives the boss as a per-frame state machine whose pacing comes from its Animator. Update
 * dispatches on currentState, and each handler watches the current Animator state hash, normalized
 * time or out-transition to decide when to move on. Idle waits, then Attack aims at the player and
 * plays one of three attack patterns before returning to Idle. Public entry points called from
 * other components (activation stages, SetStunnedHandsDown, HandHit, WeakSpotHit, HitGround) set
 * Animator parameters and switch to the animation-driven state, where stun timers and the
 * weak-spot reaction lead through Recover back to Idle. ChangeState records the previous state and
 * zeroes the shared timer on every switch, and the attack handlers rely on that to run their setup
 * once.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class AIMetronBossController : MonoBehaviour
{
    /// <summary>
    /// Update handles only Idle, Recover, Attack and AnimationDriven; in any other state, Off
    /// included, it dispatches nothing. lastState differs from currentState on the first Attack
    /// frame after ChangeState, and the attack handlers then copy it over so their setup runs once.
    /// </summary>
    public EMetronBossState currentState = EMetronBossState.eSTATE_OFF;
    public EMetronBossState lastState = EMetronBossState.eSTATE_OFF;

    /// <summary>
    /// Selects which attack handler runs and which hit predictors AimPlayer shows; every change is
    /// mirrored to the Animator's AttackType integer.
    /// </summary>
    private EMetronBossAttackType currentAttackType = EMetronBossAttackType.eATTACK_1;
    /// <summary>
    /// Changed only by SetNextAttackState. In sequence 3 the attack types chain 1, 2, 3 and back to
    /// 1, one step per attack; in earlier sequences attacks 1 and 2 repeat unchanged.
    /// </summary>
    public EMetronBossAttackSequence currentAttackSequence = EMetronBossAttackSequence.eATTACK_SEQUENCE_1;

    public AnimatorStateInfo currentAnimatorState;

    public GameObject laserBarriers;
    public MetronBoss_LevelScript levelScript;

    public float damageInflicted = 10.0f;
    public float rotationSpeedFactor = 35.0f;

    public float idleTime = 0.2f;
    public float stunnedHandsDownTime = 10.0f;
    public float stunnedCoreExposedTime = 10.0f;

    /// <summary>
    /// Seconds spent in the current state; zeroed by ChangeState and read by Idle and both stun
    /// handlers.
    /// </summary>
    private float timer;

    public GameObject blinkingCore;
    public Material deactivatedMaterial;
    public Material semiactivatedMaterial;
    public Material activatedMaterial;

    public ParticleSystem leftArmParticles;
    public ParticleSystem leftArmLightingParticles;
    public ParticleSystem rightArmParticles;
    public ParticleSystem rightArmLightingParticles;

    public RotatingPlatform leftBaseGear03;
    public RotatingPlatform leftBaseGear04;
    public RotatingPlatform rightBaseGear01;
    public RotatingPlatform rightBaseGear02;

    public GameObject hitPredictor1;
    public GameObject hitPredictor2;
    public GameObject hitPredictor3;
    public GameObject hitPredictor4;
    public GameObject hitPredictor5;
    public GameObject hitPredictor6;
    public GameObject hitPredictor7;

    public AudioSource engineAudioSource;
    public AudioSource gearsAudioSource;
    public AudioSource sfxAudioSource;
    public AudioSource voiceAudioSource;
    public AudioSource loopAudioSource;

    private MetronBossAudioClips metronBossAudioClips;

    /// <summary>
    /// Degrees per second passed to RotateTowards, shared by Recover, AimPlayer and RotateAtPlayer.
    /// It grows 10% per frame up to 70 while turning to find the player, and shrinks 15% per frame,
    /// never below 1, while tracking during attack 1. Starting from 1, it hits the 70 cap on the
    /// 45th growing frame.
    /// </summary>
    private float lookAtTargetSpeed = 1.0f;
    private Quaternion desiredRotation;
    /// <summary>
    /// Captured in Awake so Destroyed can tween back to it.
    /// </summary>
    private Quaternion originalRotation;
    /// <summary>
    /// Attack 3 spin rate, eased toward a target each frame and kept between frames, so the spin
    /// ramps up and winds down gradually.
    /// </summary>
    private float rotationSpeed;

    /// <summary>
    /// Each counted weak-spot hit removes one point: with 3, the first two hits advance the attack
    /// sequence and the third calls Destroyed.
    /// </summary>
    private float health = 3.0f;
    private float healthMax = 3.0f;

    public BossLifeBarController lifeBarController;

    private Transform targetTransform;

    private Hashtable iTweenHashtable;

    /// <summary>
    /// Compared against AnimatorStateInfo.nameHash, which hashes the full layer-qualified path, so
    /// these strings must keep the layer prefix and match the controller's state names exactly.
    /// </summary>
    public static int ANIM_RECOVER = Animator.StringToHash("Base Layer.Recover");
    public static int ANIM_ATTACK_1 = Animator.StringToHash("Base Layer.Attack01");
    public static int ANIM_ATTACK_2 = Animator.StringToHash("Base Layer.Attack02");
    public static int ANIM_ATTACK_3 = Animator.StringToHash("Base Layer.Attack03");
    public static int ANIM_STUNNED_HANDS_DOWN = Animator.StringToHash("Base Layer.StunnedHandsDown");
    public static int ANIM_STUNNED_CORE_EXPOSED = Animator.StringToHash("Base Layer.StunnedCoreExposed");
    public static int ANIM_HIT_WEAK_SPOT = Animator.StringToHash("Base Layer.HitWeakSpot");
    public static int ANIM_OFF = Animator.StringToHash("Base Layer.Off");

    private SkinnedMeshRenderer mRenderer;
    private Transform mTransform;
    private Animator mAnimator;
    private MetronBossTerminalsManager terminalsManager;

    /// <summary>
    /// Caches components and puts the boss in its dormant look: deactivated material, paused arm
    /// particles and hidden predictors, which the activation and attack methods turn on later. The
    /// player transform is read only here, so it must already be set when Awake runs.
    /// </summary>
    public virtual void Awake()
    {
        mRenderer = (SkinnedMeshRenderer)gameObject.GetComponentInChildren(typeof(SkinnedMeshRenderer));
        mTransform = transform;
        mAnimator = (Animator)gameObject.GetComponent(typeof(Animator));
        terminalsManager = (MetronBossTerminalsManager)gameObject.GetComponent(typeof(MetronBossTerminalsManager));
        metronBossAudioClips = (MetronBossAudioClips)gameObject.GetComponent(typeof(MetronBossAudioClips));
        mRenderer.material = deactivatedMaterial;
        targetTransform = GameUtils.playerTransform;
        originalRotation = mTransform.rotation;

        leftArmParticles.Pause();
        leftArmLightingParticles.Pause();
        rightArmParticles.Pause();
        rightArmLightingParticles.Pause();

        hitPredictor1.SetActive(false);
        hitPredictor2.SetActive(false);
        hitPredictor3.SetActive(false);
        hitPredictor4.SetActive(false);
        hitPredictor5.SetActive(false);
        hitPredictor6.SetActive(false);
        hitPredictor7.SetActive(false);

        health = healthMax;
    }

    public virtual void Update()
    {
        // Suspend sets speed to 0, which freezes the whole state machine and the life bar refresh
        // until ResumeSuspended.
        if (mAnimator.speed != 0)
        {
            lifeBarController.SetParameters(health, healthMax);
            // Read once per frame so every handler sees the same Animator state.
            currentAnimatorState = mAnimator.GetCurrentAnimatorStateInfo(0);
            switch (currentState)
            {
                case EMetronBossState.eSTATE_IDLE:
                    HandleIdle();
                    break;
                case EMetronBossState.eSTATE_RECOVER:
                    HandleRecover();
                    break;
                case EMetronBossState.eSTATE_ATTACK:
                    HandleAttack();
                    break;
                case EMetronBossState.eSTATE_ANIMATION_DRIVEN:
                    HandleAnimationDriven();
                    break;
            }
        }
    }

    public virtual void HandleIdle()
    {
        // HandleStunnedCoreExposed raises DidntHitCore just before entering Idle; it is lowered
        // here on the first Idle frame.
        if (mAnimator.GetBool("DidntHitCore"))
        {
            mAnimator.SetBool("DidntHitCore", false);
        }
        // ChangeState zeroed timer on entry, so the boss waits idleTime seconds (0.2 by default)
        // before attacking.
        timer += Time.deltaTime;
        if (timer >= idleTime)
            ChangeState(EMetronBossState.eSTATE_ATTACK);
    }

    public virtual void HandleRecover()
    {
        // Keeps turning toward the player while the recovery animation plays, speeding up 10% per
        // frame to at most 70 degrees per second.
        desiredRotation = Quaternion.LookRotation(targetTransform.position - mTransform.position);
        mTransform.rotation = Quaternion.RotateTowards(mTransform.rotation, desiredRotation, lookAtTargetSpeed * Time.deltaTime);
        lookAtTargetSpeed = Mathf.Clamp(1.1f * lookAtTargetSpeed, lookAtTargetSpeed, 70);
        // Recover counts as finished once the Animator starts transitioning out of it; only then
        // do the barriers return and the puzzle reset.
        if (currentAnimatorState.nameHash == ANIM_RECOVER && mAnimator.IsInTransition(0))
        {
            laserBarriers.SetActive(true);
            levelScript.ResetAuto3DPuzzle();
            ChangeState(EMetronBossState.eSTATE_IDLE);
        }
    }

    public virtual void HandleAttack()
    {
        switch (currentAttackType)
        {
            case EMetronBossAttackType.eATTACK_1:
                HandleAttack1();
                break;
            case EMetronBossAttackType.eATTACK_2:
                HandleAttack2();
                break;
            case EMetronBossAttackType.eATTACK_3:
                HandleAttack3();
                break;
        }
    }

    public virtual void HandleAttack1()
    {
        if (currentState != lastState)
        {
            mAnimator.SetBool("ShouldAim", true);
            lastState = currentState;
        }

        // Aims until AimPlayer finds the boss lined up within 5 degrees and sets ShouldAttack;
        // after that it tracks the player with slowing rotation while Attack01 plays.
        if (!mAnimator.GetBool("ShouldAttack")) AimPlayer();
        else
        {
            RotateAtPlayer();
            // The attack ends when the Animator starts leaving Attack01: the targeting loop stops,
            // flags clear and the predictor is hidden before Idle.
            if (currentAnimatorState.nameHash == ANIM_ATTACK_1 && mAnimator.IsInTransition(0))
            {
                AudioController.Stop(loopAudioSource);
                mAnimator.SetBool("ShouldAttack", false);
                mAnimator.SetBool("ShouldAim", false);
                hitPredictor1.SetActive(false);
                ChangeState(EMetronBossState.eSTATE_IDLE);
                // Only the last sequence moves on to attack 2; otherwise attack 1 repeats.
                if (currentAttackSequence == EMetronBossAttackSequence.eATTACK_SEQUENCE_3)
                {
                    currentAttackType = EMetronBossAttackType.eATTACK_2;
                    mAnimator.SetInteger("AttackType", (int)currentAttackType);
                }
            }
        }
    }

    public virtual void HandleAttack2()
    {
        if (currentState != lastState)
        {
            mAnimator.SetBool("ShouldAim", true);
            lastState = currentState;
        }

        // Unlike attack 1, there is no rotation once ShouldAttack is set; it only waits for
        // Attack02 to start transitioning out.
        if (!mAnimator.GetBool("ShouldAttack")) AimPlayer();
        else if (currentAnimatorState.nameHash == ANIM_ATTACK_2 && mAnimator.IsInTransition(0))
        {

            AudioController.Stop(loopAudioSource);
            mAnimator.SetBool("ShouldAttack", false);
            mAnimator.SetBool("ShouldAim", false);
            // Hides all seven predictors, covering any that HitGround calls did not already hide.
            hitPredictor1.SetActive(false);
            hitPredictor2.SetActive(false);
            hitPredictor3.SetActive(false);
            hitPredictor4.SetActive(false);
            hitPredictor5.SetActive(false);
            hitPredictor6.SetActive(false);
            hitPredictor7.SetActive(false);
            ChangeState(EMetronBossState.eSTATE_IDLE);
            if (currentAttackSequence == EMetronBossAttackSequence.eATTACK_SEQUENCE_3)
            {
                currentAttackType = EMetronBossAttackType.eATTACK_3;
                mAnimator.SetInteger("AttackType", (int)currentAttackType);
            }
        }
    }

    public virtual void HandleAttack3()
    {
        // A multiplier of 0 makes the Lerp factor 0. Before 20% of Attack03, or while another
        // Animator state is current, rotationSpeed therefore keeps its previous value.
        float rotationIntensity = 0;
        float speedMultiplier = 0;
        // Attack 3 skips aiming: ShouldAttack is set on entry, and the pre-attack and voice clips
        // play once.
        if (currentState != lastState)
        {
            mAnimator.SetBool("ShouldAttack", true);
            AudioController.Play(sfxAudioSource, metronBossAudioClips.preAttack3);
            AudioController.Play(voiceAudioSource, metronBossAudioClips.attack3);
            lastState = currentState;
        }
        // From 80% of the animation the spin eases toward 0 with multiplier 18. Between 20% and
        // 80% it eases toward 15 with multiplier 8, so winding down is faster than spinning up.
        if (currentAnimatorState.nameHash == ANIM_ATTACK_3 && currentAnimatorState.normalizedTime >= 0.8f)
        {
            rotationIntensity = 0;
            speedMultiplier = 18;
        }
        else if (currentAnimatorState.nameHash == ANIM_ATTACK_3 && currentAnimatorState.normalizedTime >= 0.2f)
        {
            rotationIntensity = 15;
            speedMultiplier = 8;
        }
        // The Lerp factor is 0.1 × multiplier × deltaTime, e.g. about 0.013 per frame at 60 fps
        // during spin-up. At rotationSpeed 15 and factor 35, the boss turns about 525 degrees per
        // second around Y.
        rotationSpeed = Mathf.Lerp(rotationSpeed, rotationIntensity, 0.1f * speedMultiplier * Time.deltaTime);
        mTransform.Rotate(new Vector3(0, rotationSpeedFactor * rotationSpeed * Time.deltaTime, 0));
        // Attack 3 always hands back to attack 1, closing the 1, 2, 3 cycle.
        if (currentAnimatorState.nameHash == ANIM_ATTACK_3 && mAnimator.IsInTransition(0))
        {
            currentAttackType = EMetronBossAttackType.eATTACK_1;
            mAnimator.SetInteger("AttackType", (int)currentAttackType);
            mAnimator.SetBool("ShouldAttack", false);
            ChangeState(EMetronBossState.eSTATE_IDLE);
        }
    }

    /// <summary>
    /// Acts only once the Animator is in one of these three states; in any other state nothing
    /// happens, so the stun timers count only time spent in their own animation.
    /// </summary>
    public virtual void HandleAnimationDriven()
    {
        int currentHashName = currentAnimatorState.nameHash;
        if (currentHashName == ANIM_STUNNED_HANDS_DOWN) HandleStunnedHandsDown();
        else if (currentHashName == ANIM_STUNNED_CORE_EXPOSED) HandleStunnedCoreExposed();
        else if (currentHashName == ANIM_HIT_WEAK_SPOT) HandleHitWeakSpot();
    }

    public virtual void HandleStunnedHandsDown()
    {
        // timer was zeroed by the ChangeState in SetStunnedHandsDown.
        timer += Time.deltaTime;
        if (timer >= stunnedHandsDownTime)
        {
            // When the stun runs out, the help hands are re-enabled and the puzzle reset before
            // the boss returns to Idle.
            levelScript.EnableHelpHands();
            levelScript.ResetAuto3DPuzzle();
            mAnimator.SetBool("StunnedHandsDown", false);
            ChangeState(EMetronBossState.eSTATE_IDLE);
        }
    }

    public virtual void HandleStunnedCoreExposed()
    {
        timer += Time.deltaTime;
        // timer restarts at HandHit's ChangeState. If the core is not hit within
        // stunnedCoreExposedTime, the barriers come back and DidntHitCore is raised for the
        // Animator.
        if (timer >= stunnedCoreExposedTime)
        {
            laserBarriers.SetActive(true);
            levelScript.ResetAuto3DPuzzle();
            mAnimator.SetBool("DidntHitCore", true);
            mAnimator.SetBool("HitHand", false);
            ChangeState(EMetronBossState.eSTATE_IDLE);
        }
    }

    public virtual void HandleHitWeakSpot()
    {
        // Waits for the hit reaction to start transitioning out, then clears every combat flag and
        // hands over to Recover. Clearing HitCore is what re-arms WeakSpotHit.
        if (mAnimator.IsInTransition(0))
        {
            mAnimator.SetBool("HitCore", false);
            mAnimator.SetBool("DidntHitCore", false);
            mAnimator.SetBool("HitHand", false);
            mAnimator.SetBool("StunnedHandsDown", false);
            mAnimator.SetBool("ShouldAim", false);
            mAnimator.SetBool("ShouldAttack", false);
            ChangeState(EMetronBossState.eSTATE_RECOVER);
        }
    }

    public virtual void AimPlayer()
    {
        // The turn speed grows each frame until the boss is lined up, so large angles are covered
        // faster.
        desiredRotation = Quaternion.LookRotation(targetTransform.position - mTransform.position);
        mTransform.rotation = Quaternion.RotateTowards(mTransform.rotation, desiredRotation, lookAtTargetSpeed * Time.deltaTime);
        // Only the yaw component of the Euler angle difference is tested; the attack commits once
        // it is under 5 degrees.
        Vector3 rotationDifference = desiredRotation.eulerAngles - mTransform.rotation.eulerAngles;
        if (Mathf.Abs(rotationDifference.y) < 5)
        {
            // Setting ShouldAttack stops the attack handlers from calling AimPlayer from the next
            // frame on, so the predictors and clips below start once per attack.
            mAnimator.SetBool("ShouldAttack", true);
            if (currentAttackType == EMetronBossAttackType.eATTACK_1)
            {
                hitPredictor1.SetActive(true);
                AudioController.Play(sfxAudioSource, metronBossAudioClips.preAttack1);
                AudioController.Play(loopAudioSource, metronBossAudioClips.targetting);
            }
            else if (currentAttackType == EMetronBossAttackType.eATTACK_2)
            {
                // Attack 2 shows six predictors, 2 to 7, which HitGround then hides one per
                // impact.
                hitPredictor2.SetActive(true);
                hitPredictor3.SetActive(true);
                hitPredictor4.SetActive(true);
                hitPredictor5.SetActive(true);
                hitPredictor6.SetActive(true);
                hitPredictor7.SetActive(true);
                AudioController.Play(sfxAudioSource, metronBossAudioClips.preAttack2);
                AudioController.Play(loopAudioSource, metronBossAudioClips.targetting);
            }
        }
        else lookAtTargetSpeed = Mathf.Clamp(1.1f * lookAtTargetSpeed, lookAtTargetSpeed, 70);

        AudioController.PlayIfNotPlaying(sfxAudioSource, metronBossAudioClips.rotating);
    }

    public virtual void RotateAtPlayer()
    {
        // Decays 15% per frame but never below 1, e.g. 70 → 59.5 → 50.6, so tracking during attack
        // 1 keeps slowing.
        lookAtTargetSpeed = Mathf.Clamp(0.85f * lookAtTargetSpeed, 1, lookAtTargetSpeed);
        desiredRotation = Quaternion.LookRotation(targetTransform.position - mTransform.position);
        mTransform.rotation = Quaternion.RotateTowards(mTransform.rotation, desiredRotation, lookAtTargetSpeed * Time.deltaTime);
    }

    /// <summary>
    /// First of three activation stages. Called in order, each later stage clears the previous
    /// stage's Animator bool before setting its own, so one stage flag is on at a time.
    /// </summary>
    public virtual void FirstSemiactivation()
    {
        leftBaseGear03.TurnOn();
        leftBaseGear04.TurnOn();
        rightBaseGear01.TurnOn();
        rightBaseGear02.TurnOn();
        mAnimator.SetBool("Semiactivated01", true);
        AudioController.Play(engineAudioSource);
        AudioController.Play(gearsAudioSource);
    }

    public virtual void SecondSemiactivation()
    {
        leftArmParticles.Play();
        leftArmLightingParticles.Play();
        mRenderer.material = semiactivatedMaterial;
        mAnimator.SetBool("Semiactivated01", false);
        mAnimator.SetBool("Semiactivated02", true);
        AudioController.Play(sfxAudioSource, metronBossAudioClips.secondSemiactivation);
    }

    /// <summary>
    /// Final stage: the core, the activated material and the life bar appear, and WakeUp is raised
    /// until SetIdleState clears it.
    /// </summary>
    public virtual void FullyActivation()
    {
        rightArmParticles.Play();
        rightArmLightingParticles.Play();
        blinkingCore.SetActive(true);
        mRenderer.material = activatedMaterial;
        mAnimator.SetBool("Semiactivated02", false);
        mAnimator.SetBool("WakeUp", true);
        lifeBarController.SetParameters(health, healthMax);
        lifeBarController.SetActive();
        AudioController.Play(sfxAudioSource, metronBossAudioClips.fullyActivation);
        AudioController.Play(voiceAudioSource, metronBossAudioClips.fullyActivationVoice);
    }

    /// <summary>
    /// Starts combat: Idle begins the attack loop and the terminals manager lights its first
    /// terminal. This relies on that manager's Start having already collected the terminals.
    /// </summary>
    public virtual void SetIdleState()
    {
        mAnimator.SetBool("WakeUp", false);
        ChangeState(EMetronBossState.eSTATE_IDLE);
        terminalsManager.ChangeActiveTerminal();
    }

    /// <summary>
    /// Cancels any attack in progress by clearing aim and attack flags and every predictor. The
    /// stun then belongs to the Animator and HandleAnimationDriven, with the stunned loop replacing
    /// the targeting loop.
    /// </summary>
    public virtual void SetStunnedHandsDown()
    {
        mAnimator.SetBool("ShouldAttack", false);
        mAnimator.SetBool("ShouldAim", false);
        mAnimator.SetBool("StunnedHandsDown", true);
        hitPredictor1.SetActive(false);
        hitPredictor2.SetActive(false);
        hitPredictor3.SetActive(false);
        hitPredictor4.SetActive(false);
        hitPredictor5.SetActive(false);
        hitPredictor6.SetActive(false);
        hitPredictor7.SetActive(false);
        ChangeState(EMetronBossState.eSTATE_ANIMATION_DRIVEN);
        AudioController.Play(loopAudioSource, metronBossAudioClips.stunnedHandsDownLoop);
        AudioController.Play(sfxAudioSource, metronBossAudioClips.stunnedHandsDown);
    }

    /// <summary>
    /// handID goes straight to the Animator's HandId. The laser barriers drop here and come back in
    /// HandleStunnedCoreExposed or HandleRecover.
    /// </summary>
    public virtual void HandHit(int handID)
    {
        laserBarriers.SetActive(false);
        mAnimator.SetBool("StunnedHandsDown", false);
        mAnimator.SetBool("HitHand", true);
        mAnimator.SetInteger("HandId", handID);
        ChangeState(EMetronBossState.eSTATE_ANIMATION_DRIVEN);
        AudioController.Stop(loopAudioSource);
        AudioController.Play(voiceAudioSource, metronBossAudioClips.hitHand);
    }

    public virtual void WeakSpotHit()
    {
        // HitCore stays set until HandleHitWeakSpot clears it, so further hits during one hit
        // reaction are ignored and cost no health.
        if (!mAnimator.GetBool("HitCore"))
        {
            AudioController.Stop(loopAudioSource);
            health--;
            if (health > 0)
            {
                mAnimator.SetBool("HitCore", true);
                AudioController.Play(voiceAudioSource, metronBossAudioClips.hitWeakSpot);
                SetNextAttackState();
            }
            else
            {
                Destroyed();
            }

            // The shake runs on every counted hit, the fatal one included.
            ShakeParameters shakeParameters = new ShakeParameters(new Vector3(0.2f * 0.6f, 0.1f * 0.75f, 0.15f * 0.6f), 2.5f);
            GameUtils.cameraManager.ShakePosition(shakeParameters);
        }
    }

    public virtual void Destroyed()
    {
        mAnimator.SetBool("Dead", true);
        AudioController.Play(voiceAudioSource, metronBossAudioClips.dead);
        // StartCoroutine_Auto runs the level's coroutine on this component, so it stops if this
        // object is disabled or destroyed.
        StartCoroutine_Auto(levelScript.MetronBossIsDead());
        // Tweens the boss back to the rotation saved in Awake over one second, with an
        // overshooting ease-out.
        iTweenHashtable = iTween.Hash("name", "ResetRotation", "rotation", originalRotation.eulerAngles, "time", 1.0f, "easetype", iTween.EaseType.easeOutBack);
        iTween.RotateTo(gameObject, iTweenHashtable);
    }

    public virtual void SetNextAttackState()
    {
        // Steps both enums to their next integer value and mirrors the type to the Animator; with
        // healthMax 3 this happens at most twice.
        currentAttackSequence = (EMetronBossAttackSequence)(((int)currentAttackSequence) + 1);
        currentAttackType = (EMetronBossAttackType)(((int)currentAttackType) + 1);
        mAnimator.SetInteger("AttackType", (int)currentAttackType);
    }

    public virtual void ChangeState(EMetronBossState newState)
    {
        // Every switch records the previous state and zeroes timer; the attack handlers and the
        // timed states depend on both.
        lastState = currentState;
        currentState = newState;
        timer = 0;
    }

    public virtual void HitGround()
    {
        // Each call handles one impact. Attack 1 hides its single predictor. Attack 2 hides the
        // first still-active predictor among 2 to 7, in order, and the targeting loop stops with
        // the last one. Calls during attack 3 do nothing.
        if (currentAttackType == EMetronBossAttackType.eATTACK_1 && hitPredictor1.activeSelf)
        {
            hitPredictor1.SetActive(false);
            AudioController.Stop(loopAudioSource);
        }
        else if (currentAttackType == EMetronBossAttackType.eATTACK_2)
        {
            if (hitPredictor2.activeSelf) hitPredictor2.SetActive(false);
            else if (hitPredictor3.activeSelf) hitPredictor3.SetActive(false);
            else if (hitPredictor4.activeSelf) hitPredictor4.SetActive(false);
            else if (hitPredictor5.activeSelf) hitPredictor5.SetActive(false);
            else if (hitPredictor6.activeSelf) hitPredictor6.SetActive(false);
            else if (hitPredictor7.activeSelf)
            {
                hitPredictor7.SetActive(false);
                AudioController.Stop(loopAudioSource);
            }
        }
    }

    public virtual void Suspend()
    {
        // Update skips all state handling while speed is 0.
        mAnimator.speed = 0;
    }

    public virtual void ResumeSuspended()
    {
        mAnimator.speed = 1;
    }
}
