/*
 * Cycles the active terminal with three gameplay timers added in Start. ChangeActiveTerminal
 * lights a terminal and restarts the deactivation and change timers. The first timer makes that
 * terminal blink; the second turns every terminal off and starts the pause timer, whose callback
 * calls ChangeActiveTerminal again, so the loop repeats until Stop. The boss controller starts the
 * first cycle, which needs Start to have run.
 */
using UnityEngine;

[System.Serializable]
public class MetronBossTerminalsManager : MonoBehaviour
{

	public float beginDeactivationTime = 1.0f;
	private TimerUtility beginDeactivationTimerTrigger;

	public float changeActiveTerminalTime;
	private TimerUtility changeActiveTerminalTimerTrigger;

	public float pausedTime = 1.0f;
	private TimerUtility pausedTimerTrigger;

	/// <summary>
	/// Index into terminalControllers; it starts at 0, so index 0 is excluded on the first pick.
	/// </summary>
	private int currentActiveTerminal;
	private MetronBossTerminalController[] terminalControllers;

	public virtual void Start()
	{
		beginDeactivationTimerTrigger = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		beginDeactivationTimerTrigger.SetGameplayTimer();
		beginDeactivationTimerTrigger.AddCallback(BeginTerminalDeactivation);
		beginDeactivationTimerTrigger.SetTimerDuration(beginDeactivationTime);
		
		changeActiveTerminalTimerTrigger = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		changeActiveTerminalTimerTrigger.SetGameplayTimer();
		changeActiveTerminalTimerTrigger.AddCallback(TurnOffAllTerminals);
		changeActiveTerminalTimerTrigger.SetTimerDuration(changeActiveTerminalTime);

		pausedTimerTrigger = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		pausedTimerTrigger.SetGameplayTimer();
		pausedTimerTrigger.AddCallback(ChangeActiveTerminal);
		pausedTimerTrigger.SetTimerDuration(pausedTime);
		
		terminalControllers = (MetronBossTerminalController[])FindObjectsOfType(typeof(MetronBossTerminalController));
		foreach (MetronBossTerminalController terminal in terminalControllers)
		{
			terminal.TurnOff();
		}
	}

	public virtual void BeginTerminalDeactivation()
	{
		terminalControllers[currentActiveTerminal].BeginDeactivation();
	}

	public virtual void TurnOffAllTerminals()
	{
		terminalControllers = (MetronBossTerminalController[])FindObjectsOfType(typeof(MetronBossTerminalController));
		foreach (MetronBossTerminalController terminal in terminalControllers)
		{
			terminal.TurnOff();
		}
		pausedTimerTrigger.ResetTimer();
		pausedTimerTrigger.StartTimer();
	}

	public virtual void ChangeActiveTerminal()
	{
		// Squared distances are enough to find the nearest terminal without square roots.
		float nearestDistance = float.PositiveInfinity;
		MetronBossTerminalController nearestTerminal = null;
		foreach (MetronBossTerminalController terminal in terminalControllers)
		{
			Vector3 playerToTerminal = terminal.transform.position - GameUtils.playerTransform.position;
			float distanceToPlayer = playerToTerminal.sqrMagnitude;
			if (distanceToPlayer < nearestDistance)
			{
				nearestTerminal = terminal;
				nearestDistance = distanceToPlayer;
			}
		}

		// Redraws until the pick is neither the terminal nearest the player nor the current one.
		// The loop ends only if such a terminal exists, which three or more terminals always
		// guarantee.
		int randomIndex = UnityEngine.Random.Range(0, terminalControllers.Length);
		while(terminalControllers[randomIndex] == nearestTerminal || randomIndex == currentActiveTerminal)
		{
			randomIndex = UnityEngine.Random.Range(0, terminalControllers.Length);
		}

		terminalControllers[randomIndex].TurnOn();
		currentActiveTerminal = randomIndex;

		// Both timers restart together, so the terminal starts blinking beginDeactivationTime
		// seconds after lighting and goes off at changeActiveTerminalTime.
		beginDeactivationTimerTrigger.ResetTimer();
		beginDeactivationTimerTrigger.StartTimer();
		changeActiveTerminalTimerTrigger.ResetTimer();
		changeActiveTerminalTimerTrigger.StartTimer();
	}

	/// <summary>
	/// Turns everything off and stops all three timers so no callback relights a terminal (a
	/// paused timer would resume when a cinematic or the pause menu ends).
	/// </summary>
	public virtual void Stop()
	{
		terminalControllers = (MetronBossTerminalController[])FindObjectsOfType(typeof(MetronBossTerminalController));
		foreach (MetronBossTerminalController terminal in terminalControllers)
		{
			terminal.TurnOff();
		}
		beginDeactivationTimerTrigger.ResetTimer();
		changeActiveTerminalTimerTrigger.ResetTimer();
		pausedTimerTrigger.ResetTimer();
	}
}
