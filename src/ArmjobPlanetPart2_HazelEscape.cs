/*
 * Lets the player escape to the next level. At Start both enemies are frozen in forced idle. When
 * the camera path starts, the player runs to a destination, and 1.5 s later the enemies resume
 * patrolling. PlayAnimation stops the player and ends the level, loading nextLevelName.
 */
using UnityEngine;

[System.Serializable]
public class ArmjobPlanetPart2_HazelEscape : SimpleCinematic 
{
    public Transform playerDestination;

    public GameObject enemy1;
    public GameObject enemy2;
    public AIPatrolController enemy1PatrolCtrl, enemy2PatrolCtrl;

    public string nextLevelName;

    private TimerUtility spawnEnemiesTimer;

    public override void Start()
    {
        base.Start();

        enemy1PatrolCtrl = (AIPatrolController)enemy1.GetComponent(typeof(AIPatrolController));
        enemy2PatrolCtrl = (AIPatrolController)enemy2.GetComponent(typeof(AIPatrolController));

        enemy1PatrolCtrl.currentState = EAIState.eSTATE_FORCED_IDLE;
        enemy2PatrolCtrl.currentState = EAIState.eSTATE_FORCED_IDLE;
    }

    public override void StartCinematic ()
    {
        base.StartCinematic();
    }

    public override void StartCameraPath ()
    {
        base.StartCameraPath();
        this.cinematicPlayerController.GoToPosition(this.playerDestination.position, this.playerController.GetMaxRunSpeed(), null);

        this.spawnEnemiesTimer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
        this.spawnEnemiesTimer.AddCallback(new TimerUtility.Callback(OnSpawnEnemies));
        // The enemies start moving 1.5 s after the camera path begins.
        this.spawnEnemiesTimer.SetTimerDuration(1.5f);
        this.spawnEnemiesTimer.StartTimer();
    }

    public virtual void OnSpawnEnemies ()
    {
        enemy1PatrolCtrl.currentState = EAIState.eSTATE_CHOOSE_WPT;
        enemy2PatrolCtrl.currentState = EAIState.eSTATE_CHOOSE_WPT;
    }

    public override void PlayAnimation()
    {
        // With RequireReceiver, Unity logs an error if nothing on the player handles this message.
        GameUtils.player.SendMessage("CinematicStopMovement", SendMessageOptions.RequireReceiver);

        LevelManager levelManager = LevelManager.GetInstance();
        // Ends the level and goes to nextLevelName without calling OnAnimationCompleted.
        levelManager.EndLevel(nextLevelName);
    }
}
