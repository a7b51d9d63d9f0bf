using UnityEngine;

/// <summary>
/// A countdown in real time (Time.realtimeSinceStartup), so it runs on through time scale
/// changes; GameManager pauses and suspends the gameplay timers itself. When the duration has
/// elapsed the timer stops, sets Finished and calls its callbacks once. Callbacks and duration
/// are kept, so StartTimer can run the same countdown again.
/// </summary>
[System.Serializable]
public class TimerUtility : MonoBehaviour
{
	public delegate void Callback();

	/// <summary>
	/// Set when the countdown has run out; cleared by StartTimer and ResetTimer.
	/// </summary>
	public bool Finished { get; private set; }
	/// <summary>
	/// Set by SuspendTimer, cleared by the next ResumeTimer. A suspended timer does not count.
	/// </summary>
	public bool Suspended { get; private set; }

	private Callback callbacks;
	private double duration;
	private double elapsed;
	private float lastTime;
	// Started and not yet finished or reset.
	private bool started;
	private bool paused;
	private bool gameplayTimer;

	private bool Counting {
		get { return started && !paused && !Suspended; }
	}

	/// <summary>
	/// Duration in seconds, used from the next start on.
	/// </summary>
	public void SetTimerDuration(double seconds)
	{
		duration = seconds;
	}

	/// <summary>
	/// Adds a callback to the ones called when the timer finishes; they are never removed.
	/// </summary>
	public void AddCallback(Callback callback)
	{
		callbacks += callback;
	}

	/// <summary>
	/// Marks the timer as one GameManager pauses and suspends with the gameplay.
	/// </summary>
	public void SetGameplayTimer()
	{
		gameplayTimer = true;
	}

	public bool IsGameplayTimer()
	{
		return gameplayTimer;
	}

	/// <summary>
	/// Starts (or restarts) the countdown from zero. A paused or suspended timer starts counting
	/// once it is resumed.
	/// </summary>
	public void StartTimer()
	{
		elapsed = 0;
		lastTime = Time.realtimeSinceStartup;
		started = true;
		Finished = false;
	}

	/// <summary>
	/// Stops the timer and clears its time, Finished and pause. Suspension, duration and
	/// callbacks stay.
	/// </summary>
	public void ResetTimer()
	{
		elapsed = 0;
		started = false;
		paused = false;
		Finished = false;
	}

	public void PauseTimer()
	{
		Accumulate();
		paused = true;
	}

	public void SuspendTimer()
	{
		Accumulate();
		Suspended = true;
	}

	/// <summary>
	/// Lifts the suspension if the timer is suspended, otherwise the pause. A pause made during a
	/// suspension thus outlasts it. A timer never started stays stopped.
	/// </summary>
	public void ResumeTimer()
	{
		Accumulate();
		if (Suspended) Suspended = false;
		else paused = false;
	}

	public virtual void Update()
	{
		Accumulate();
		if (!Counting || elapsed < duration) return;

		// The state is settled before the callbacks, so they may restart or reset the timer.
		started = false;
		Finished = true;
		if (callbacks != null) callbacks();
	}

	// Adds the real time since the last call while the timer is counting.
	private void Accumulate()
	{
		float now = Time.realtimeSinceStartup;
		if (Counting) elapsed += now - lastTime;
		lastTime = now;
	}
}
