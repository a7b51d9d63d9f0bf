// Stand-in for UnityEngine (Unity 4): AudioClip, AudioSource, AudioListener, AudioRolloffMode. No sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; a placeholder of 1 s that the host may set.</summary>
		public float length { get; set; } = 1.0f;
	}

	/// <summary>Plays its clip for clip.length / |pitch| seconds of real (unscaled) time, or forever when it loops. It does not
	/// advance while AudioListener.pause is set (unless ignoreListenerPause) or while the game's time scale is 0.</summary>
	public class AudioSource : Behaviour
	{
		[NonCopied] bool started, playing, paused;
		[NonCopied] float position;

		AudioClip clipValue;

		/// <summary>Setting the clip stops the source.</summary>
		public AudioClip clip { get { return clipValue; } set { clipValue = value; playing = paused = false; position = 0.0f; } }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1.0f;
		public float pitch { get; set; } = 1.0f;
		public float dopplerLevel { get; set; } = 1.0f;
		public float maxDistance { get; set; } = 500.0f;
		public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }

		public bool isPlaying { get { return playing && !paused && clip; } }

		/// <summary>Plays the clip from its start, or resumes it after Pause; without a clip, nothing.</summary>
		public void Play()
		{
			started = true;
			if (!clip) return;
			if (!paused) position = 0.0f;
			playing = true;
			paused = false;
		}

		public void Pause() { started = true; if (playing) paused = true; }
		public void Stop() { started = true; playing = paused = false; position = 0.0f; }

		/// <summary>Plays the clip on a new "One shot audio" object at the position, which goes once the clip has played.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1.0f)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = (AudioSource) go.AddComponent(typeof(AudioSource));
			source.clip = clip;
			source.volume = volume;
			source.Play();
			// Destroy counts scaled time; the clip plays in real time.
			Destroy(go, clip.length * Mathf.Max(Time.timeScale, 0.01f));
		}

		internal override void EngineTick(float dt)
		{
			// playOnAwake: the first frame the source is live stands in for its Awake.
			if (!started) {
				started = true;
				if (playOnAwake && clip && enabled) Play();
			}
			if (!isPlaying || !enabled || (AudioListener.pause && !ignoreListenerPause) || Time.timeScale <= 0.0f) return;
			position += dt / Time.timeScale * Mathf.Abs(pitch);
			if (position < clip.length) return;
			if (loop && clip.length > 0.0f) position -= Mathf.Floor(position / clip.length) * clip.length;
			else Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1.0f;
	}

	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }
}
