/*
 * Checks that pausing freezes Time.timeScale, an ItemController's paused flag and a gameplay
 * timer, and that resuming restores the earlier 0.5 scale.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests : EngineTest
{
	[Fact]
	public void PauseFreezesTimeTimersAndPausablesAndResumePutsThemBack()
	{
		GameManager manager = (GameManager) Make("GameManager", typeof(GameManager)).GetComponent(typeof(GameManager));
		ItemController item = (ItemController) Make("Item", typeof(ItemController)).GetComponent(typeof(ItemController));
		TimerUtility timer = (TimerUtility) Make("Timer", typeof(TimerUtility)).GetComponent(typeof(TimerUtility));
		int fired = 0;
		timer.SetGameplayTimer();
		timer.SetTimerDuration(0.5);
		timer.AddCallback(() => fired++);
		// The scale is set to 0.5 and one step taken before the timer starts, so resume must
		// restore 0.5, not 1.
		Time.timeScale = 0.5f;
		Host.Step(0.1f);
		timer.StartTimer();

		manager.PauseGame();
		Assert.Equal(EGameState.eSTATE_PAUSED, manager.currentGameState);
		Assert.Equal(0.0f, Time.timeScale);
		Assert.True(item.paused);
		Host.Run(1.0f);
		Assert.Equal(0, fired);

		manager.ResumeGame();
		Assert.Equal(EGameState.eSTATE_PLAYING, manager.currentGameState);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(item.paused);
		Host.Run(0.6f);
		// The timer fires nothing during the one-second pause and exactly once in the 0.6 s after
		// resume.
		Assert.Equal(1, fired);
		Assert.Empty(errors);
	}
}
