/*
 * Loads ArmjobDungeon through Scenes.Build and runs half a second so the HUD exists, then checks
 * its bars, fade, flash and button counter against numbers. HUD children are found by name and
 * read through their UIWidget.
 */
using UnityEngine;
using Xunit;

/// <summary>The HUD of the start's level: bars, fades, flash and its buttons (JOBS.md 17).</summary>
public class HudTests : EngineTest
{
	/// <summary>Counts the messages it gets.</summary>
	public class Receiver : MonoBehaviour
	{
		public int calls;
		/// <summary>
		/// Reached by name through SendMessage from a CustomTarget; each delivery adds one.
		/// </summary>
		void Done() { calls++; }
	}

	static HUDController Level()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.5f);
		return HUDController.GetInstance();
	}

	static Transform Child(HUDController hud, string name) { return hud.transform.Find(name); }

	static UIWidget Widget(Component c) { return (UIWidget) c.GetComponent(typeof(UIWidget)); }

	[Fact]
	public void LifeBarFollowsHealthAndMagicBarTheEquippedItemsUnits()
	{
		HUDController hud = Level();
		Transform life = Child(hud, "LifeBar"), magic = Child(hud, "MagicBar");
		GameUtils.playerController.combat.health = 25.0f;
		Host.Run(1.0f);
		// Health 25 gives a life bar 50 wide (within 0.1) at a fixed height of 20.
		Assert.Equal(50.0f, life.localScale.x, 1);
		Assert.Equal(20.0f, life.localScale.y);
		GameUtils.playerController.combat.health = 0.0f;
		Host.Run(1.0f);
		// At zero health the bar's widget is disabled.
		Assert.False(Widget(life).enabled);

		// The magic bar shows the equipped item's units.
		ItemsManager items = ItemsManager.GetInstance();
		items.SetItemAvailable(EItemType.eITEM_GRABBER);
		items.EquipItem(EItemType.eITEM_GRABBER);
		ItemController grabber = null;
		foreach (ItemController item in Object.FindObjectsOfType(typeof(ItemController)))
			if (item.type == EItemType.eITEM_GRABBER) grabber = item;
		grabber.units = 40.0f;
		Host.Run(1.0f);
		// The units refill meanwhile; the bar trails them by its smoothing.
		Assert.InRange(grabber.units, 41.0f, 99.0f);
		// The bar's width is twice the units and may trail them by up to 8 (4 units).
		Assert.InRange(magic.localScale.x, grabber.units * 2 - 8, grabber.units * 2);
		Assert.Empty(errors);
	}

	/// <summary>A boss's life bar, 300 wide when full, with its background and foreground.</summary>
	static BossLifeBarController BossBar()
	{
		GameObject bar = new GameObject("BossBar");
		// 300 is the full width the boss bar scales down from, 20 its height.
		bar.transform.localScale = new Vector3(300, 20, 1);
		bar.AddComponent<UISlicedSprite>();
		BossLifeBarController boss = bar.AddComponent<BossLifeBarController>();
		boss.background = new GameObject("Background");
		boss.background.AddComponent<UISprite>();
		boss.foreground = new GameObject("Foreground");
		boss.foreground.AddComponent<UISprite>();
		return boss;
	}

	[Fact]
	public void BossBarShowsItsBossesHealthAndFadesOut()
	{
		Level();
		BossLifeBarController boss = BossBar();
		GameObject bar = boss.gameObject;
		boss.SetParameters(90.0f, 120.0f);
		boss.SetActive();
		Host.Run(1.0f);
		// 90 of 120 health gives 300 × 90 / 120 = 225.
		Assert.Equal(225.0f, bar.transform.localScale.x, 1);
		boss.SetParameters(0.0f, 120.0f);
		Host.Run(1.0f);
		Assert.False(((UIWidget) bar.GetComponent(typeof(UIWidget))).enabled);

		boss.Disable();
		Host.Run(1.5f);
		// After Disable, 1.5 s is enough for the foreground's alpha to reach 0.
		Assert.Equal(0.0f, ((UIWidget) boss.foreground.GetComponent(typeof(UIWidget))).alpha);
		Assert.Empty(errors);
	}

	[Fact]
	public void BossBarRunningBeforeItsBossGivesValuesStaysFullUntilGiven()
	{
		// The bar's frames come before its boss's first SetParameters: it keeps its full size, a number.
		Level();
		BossLifeBarController boss = BossBar();
		Host.Run(0.5f);
		// With no SetParameters yet, half a second of frames leaves the width at its full 300.
		Assert.Equal(300.0f, boss.transform.localScale.x, 1);
		boss.SetParameters(90.0f, 120.0f);
		boss.SetActive();
		Host.Run(1.0f);
		Assert.Equal(225.0f, boss.transform.localScale.x, 1);
		Assert.Empty(errors);
	}

	[Fact]
	public void FadeOutCallsBackWhenItEndsAndAFadeInDropsThatCallback()
	{
		HUDController hud = Level();
		UIWidget fade = Widget(hud.fadeInOutTweener);
		// 2.5 s lets the level's opening fade-in finish, at alpha 0.
		Host.Run(2.5f);
		Assert.Equal(0.0f, fade.alpha);
		Receiver receiver = (Receiver) Make("Receiver", typeof(Receiver)).GetComponent(typeof(Receiver));

		hud.OnFadeOut(new CustomTarget(receiver.gameObject, "Done"), 1.0f);
		Host.Run(0.5f);
		Assert.Equal(0, receiver.calls);
		// Halfway through the one-second fade-out the alpha is between 0.1 and 0.9 and the
		// callback has not run.
		Assert.InRange(fade.alpha, 0.1f, 0.9f);
		Host.Run(0.6f);
		Assert.Equal(1, receiver.calls);
		Assert.Equal(1.0f, fade.alpha);

		// The default fade-in: no callback, even from the fade before it.
		hud.OnFadeIn(null);
		Host.Run(1.6f);
		Assert.Equal(0.0f, fade.alpha);
		// A fade-in with null drops the earlier callback, so the count stays 1.
		Assert.Equal(1, receiver.calls);
		Assert.Empty(errors);
	}

	[Fact]
	public void FlashShowsAtOnceAndFadesWithinItsDuration()
	{
		HUDController hud = Level();
		UIWidget flash = Widget(hud.flashFrameTweener);
		Assert.Equal(0.0f, flash.alpha);
		hud.OnFlashFrame();
		// The flash reaches alpha 1 at once, without a step, and its default duration ends within
		// 0.1 s.
		Assert.Equal(1.0f, flash.alpha);
		Host.Run(0.1f);
		Assert.Equal(0.0f, flash.alpha);
		hud.OnFlashFrame(0.5f);
		Host.Run(0.2f);
		// With a 0.5 s duration the alpha is still partway after 0.2 s.
		Assert.InRange(flash.alpha, 0.1f, 0.9f);
	}

	[Fact]
	public void HudButtonsHideOnTheFirstRequestAndShowOnTheLast()
	{
		HUDController hud = Level();
		UIWidget pause = Widget(Child(hud, "PauseButton")), item = Widget(Child(hud, "ItemButton"));
		hud.HideHUDButtons();
		hud.HideHUDButtons();
		Host.Run(0.5f);
		Assert.Equal(0.0f, pause.alpha);
		Assert.Equal(0.0f, item.alpha);
		hud.ShowHUDButtons();
		Host.Run(0.5f);
		// Two hide requests need two shows: after one show the buttons stay at alpha 0.
		Assert.Equal(0.0f, pause.alpha);
		hud.ShowHUDButtons();
		Host.Run(0.5f);
		Assert.Equal(1.0f, pause.alpha);
		Assert.Equal(1.0f, item.alpha);
		// The request counter is back to 0 once both shows are in.
		Assert.Equal(0, hud.onHideHUDButtonsPetitions);
	}
}
