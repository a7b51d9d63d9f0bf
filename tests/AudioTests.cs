using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AudioTests : EngineTest
{
	/// <summary>An inactive object with a source and its clip, then the components (awake when activated).</summary>
	static AudioSource Source(string name, bool loop, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		AudioSource source = (AudioSource) go.AddComponent(typeof(AudioSource));
		source.clip = new AudioClip();
		source.loop = loop;
		foreach (System.Type t in components) go.AddComponent(t);
		return source;
	}

	static void Near(float expected, float actual, float tolerance = 0.001f)
	{
		Assert.True(Mathf.Abs(expected - actual) < tolerance, "expected " + expected + ", got " + actual);
	}

	[Fact]
	public void CrossfadeAndFadesRunTheVolumesOverTime()
	{
		// A level's music (the main theme) and its combat music, silent and stopped until the fight.
		AudioSource level = Source("LevelMusic", true, typeof(MusicSource)), combat = Source("CombatMusic", true, typeof(MusicSource));
		MusicSource levelMusic = level.GetComponent<MusicSource>(), combatMusic = combat.GetComponent<MusicSource>();
		combatMusic.isMainTheme = false;
		combat.volume = 0;
		level.gameObject.SetActive(true);
		combat.gameObject.SetActive(true);
		Host.Step(1 / 30f);
		Assert.True(level.isPlaying);
		Assert.False(combat.isPlaying);

		// The fight starts (as the boss levels call it): combat music up to 0.8, the level's down to silence.
		MusicManager.Crossfade(combatMusic, 0.8f, levelMusic, 0, 0.5f);
		Assert.True(combatMusic.isMainTheme);
		Assert.False(levelMusic.isMainTheme);
		Host.Run(0.25f); // halfway, together
		Near(0.5f, level.volume, 0.1f);
		Near(1.0f, combat.volume / 0.8f + level.volume, 0.01f);
		Host.Run(0.3f);
		Near(0.8f, combat.volume);
		Near(0.0f, level.volume);
		Assert.True(combat.isPlaying);
		Assert.True(level.isPlaying); // faded out, not stopped

		// An ambient source faded in and out by scene messages.
		AudioSource ambient = Source("Waterfall", true, typeof(AudioSourceController));
		ambient.gameObject.SetActive(true);
		ambient.SendMessage("FadeIn");
		Assert.Equal(0.0f, ambient.volume);
		Host.Run(0.4f);
		Near(0.5f, ambient.volume, 0.1f);
		Host.Run(0.5f);
		Near(1.0f, ambient.volume);
		ambient.SendMessage("FadeOut");
		Host.Run(0.9f);
		Near(0.0f, ambient.volume);
		Assert.Empty(errors);
	}

	[Fact]
	public void FadingOutAPlayingSourceFadesItFromWhereItIs()
	{
		// Three one-second sounds, 0.6 s in, faded out by each form of the fade-out: they end at their
		// one second, not one second after the fade began.
		AudioSource ambient = Source("Waterfall", false, typeof(AudioSourceController));
		AudioSource music = Source("Music", false, typeof(MusicSource)), combat = Source("CombatMusic", false, typeof(MusicSource));
		foreach (AudioSource s in new[] { ambient, music, combat }) s.gameObject.SetActive(true);
		Host.Run(0.6f);
		ambient.SendMessage("FadeOut");
		music.GetComponent<MusicSource>().FadeOut(0.0f, 0.8f);
		combat.GetComponent<MusicSource>().FadeOut(1.0f, 0.0f, 0.8f);
		Host.Run(0.2f);
		Assert.True(ambient.isPlaying && music.isPlaying && combat.isPlaying);
		Assert.InRange(music.volume, 0.6f, 0.9f);
		Host.Run(0.3f);
		Assert.False(ambient.isPlaying || music.isPlaying || combat.isPlaying);
		Assert.Empty(errors);
	}

	[Fact]
	public void PlayRulesPlayAtAPositionAndStopOnlyTheGivenClip()
	{
		AudioSource source = AudioController.InitAudioSource(Make("Speaker"));
		Assert.False(source.playOnAwake);
		AudioClip voice = new AudioClip(), step = new AudioClip();

		AudioController.Play(source, voice);
		AudioController.PlayIfNotPlaying(source, step); // still playing: the voice is not cut off
		Assert.Same(voice, source.clip);
		AudioController.Play(source, null); // no clip: nothing changes
		Assert.Same(voice, source.clip);
		AudioController.Stop(source, step); // not its clip: it plays on
		Assert.True(source.isPlaying);
		AudioController.Stop(source, voice);
		Assert.False(source.isPlaying);
		AudioController.PlayIfNotPlaying(source, step);
		Assert.Same(step, source.clip);
		Assert.True(source.isPlaying);

		// A sound at a point plays on its own object there, which goes when the clip has played.
		AudioClip explosion = new AudioClip { length = 0.5f };
		AudioController.PlayAtPosition(explosion, new Vector3(3, 0, 4), 0.7f);
		AudioSource oneShot = (AudioSource) GameObject.Find("One shot audio").GetComponent(typeof(AudioSource));
		Assert.Equal(new Vector3(3, 0, 4), oneShot.transform.position);
		Assert.Same(explosion, oneShot.clip);
		Assert.True(oneShot.isPlaying);
		Assert.Equal(0.7f, oneShot.volume);
		Host.Run(0.6f);
		Assert.Null(GameObject.Find("One shot audio"));
		AudioController.PlayAtPosition(null, Vector3.zero);
		Assert.Null(GameObject.Find("One shot audio"));
		Assert.Empty(errors);
	}

	[Fact]
	public void SlowMotionPitchFollowsTheTimeScaleExceptOnGuiSources()
	{
		AudioSource sfx = Source("Sfx", false), gui = Source("ButtonSound", false, typeof(GUIAudioSource));
		sfx.gameObject.SetActive(true);
		gui.gameObject.SetActive(true);
		Assert.True(gui.ignoreListenerPause && gui.ignoreListenerVolume);

		Time.timeScale = 0.25f;
		AudioController.UpdateSlowMotionEffect();
		Assert.Equal(0.25f, sfx.pitch);
		Assert.Equal(1.0f, gui.pitch);
		Time.timeScale = 1.0f;
		AudioController.UpdateSlowMotionEffect();
		Assert.Equal(1.0f, sfx.pitch);
	}

	[Fact]
	public void TheMainThemePlaysThroughThePauseAndOtherMusicIsStoppedOnLoad()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		AudioSource theme = Source("LevelMusic", true, typeof(MusicSource)), combat = Source("CombatMusic", true, typeof(MusicSource));
		combat.GetComponent<MusicSource>().isMainTheme = false;
		theme.gameObject.SetActive(true);
		combat.gameObject.SetActive(true);
		Host.Run(3.0f); // past the level's fade-in
		Assert.True(theme.isPlaying);
		Assert.False(combat.isPlaying);

		PauseMenuController menu = (PauseMenuController) Object.FindObjectOfType(typeof(PauseMenuController));
		menu.OnPauseButtonEvent();
		Assert.Equal(EGameState.eSTATE_PAUSED, GameManager.GetInstance().currentGameState);
		Assert.True(AudioListener.pause);
		Assert.True(theme.isPlaying && theme.ignoreListenerPause);
		Assert.False(combat.isPlaying);
		GameManager.GetInstance().ResumeGame();
		Assert.False(AudioListener.pause);
		Assert.Empty(errors);
	}

	[Fact]
	public void RandomLoopingPlaysAtIntervalsAroundItsSetting()
	{
		AudioSource birds = Source("Birds", false, typeof(AudioSourceRandomLooping));
		birds.clip.length = 0.1f;
		birds.playOnAwake = false;
		AudioSourceRandomLooping looping = birds.GetComponent<AudioSourceRandomLooping>();
		looping.interval = 1.0f;
		looping.randomness = 0.5f;
		birds.gameObject.SetActive(true);

		List<float> starts = new List<float>();
		for (bool was = false; Time.time < 12; was = birds.isPlaying) {
			Host.Step(1 / 30f);
			if (birds.isPlaying && !was) starts.Add(Time.time);
		}
		Near(1.0f, starts[0], 0.07f); // the first after the interval set
		float shortest = 9, longest = 0;
		for (int i = 1; i < starts.Count; i++) {
			shortest = Mathf.Min(shortest, starts[i] - starts[i - 1]);
			longest = Mathf.Max(longest, starts[i] - starts[i - 1]);
		}
		Assert.True(shortest >= 0.5f - 0.04f && longest <= 1.5f + 0.04f, shortest + " .. " + longest);
		Assert.True(longest - shortest > 0.1f); // they vary
	}

	[Fact]
	public void FootstepsPlayTheSurfaceSoundWhereThereIsOne()
	{
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("ArmjobDungeon");
		Host.Run(0.2f);
		// A foot under the player, lifted above the floor.
		GameObject foot = new GameObject("LeftFoot");
		foot.transform.parent = GameUtils.playerTransform;
		foot.transform.localPosition = new Vector3(0, 0.5f, 0);
		((BoxCollider) foot.AddComponent(typeof(BoxCollider))).size = new Vector3(0.2f, 0.1f, 0.2f);
		AudioSource source = (AudioSource) foot.AddComponent(typeof(AudioSource));
		source.volume = 0.8f;
		FootstepEmissor emissor = (FootstepEmissor) foot.AddComponent(typeof(FootstepEmissor));
		Assert.Equal(LayerMask.NameToLayer("Footsteps"), foot.layer);
		Assert.True(foot.collider.isTrigger);
		emissor.footStepAudio = new AudioClip();
		emissor.useSurfaceMaterial = true;
		GameObject floor = GameObject.Find("Floor");

		// Stepping takes the foot down onto the floor and up again.
		System.Func<AudioClip> step = () => {
			source.Stop();
			foot.transform.localPosition = Vector3.zero;
			Host.Step(1 / 30f);
			foot.transform.localPosition = new Vector3(0, 0.5f, 0);
			Host.Step(1 / 30f);
			return source.isPlaying ? source.clip : null;
		};
		Assert.Same(emissor.footStepAudio, step()); // plain floor: the foot's own sound
		SurfaceType grass = (SurfaceType) floor.AddComponent(typeof(SurfaceType));
		grass.footstepAudio = new AudioClip();
		grass.volumeModifier = 0.5f;
		Assert.Same(grass.footstepAudio, step());
		Near(0.4f, source.volume);
		Assert.True(source.pitch >= 0.95f && source.pitch <= 1.05f);
		emissor.useSurfaceMaterial = false;
		Assert.Same(emissor.footStepAudio, step());
		Near(0.8f, source.volume);
		Assert.Empty(errors);
	}
}
