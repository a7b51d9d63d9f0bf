// Stand-in for UnityEngine (Unity 4): the legacy Animation component, AnimationState, WrapMode, PlayMode.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Any clip name plays: a state is made on demand with a placeholder length of 1 s. A playing state's time
	/// advances by dt * speed; at the end (or at 0 when playing backwards) it stops and rewinds unless wrapMode is Loop.</summary>
	public class Animation : Behaviour
	{
		[NonCopied] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public WrapMode wrapMode { get; set; }
		public bool playAutomatically { get; set; } = true;

		public AnimationState this[string name]
		{
			get {
				if (!states.TryGetValue(name, out AnimationState state)) states[name] = state = new AnimationState();
				return state;
			}
		}

		public bool isPlaying { get { foreach (AnimationState s in states.Values) if (s.playing) return true; return false; } }
		public bool IsPlaying(string name) { return states.TryGetValue(name, out AnimationState s) && s.playing; }

		/// <summary>Stops the other clips and plays this one from where its time is (0 unless set); a playing clip goes on.</summary>
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[animation];
			foreach (AnimationState s in states.Values) if (s != state) s.Stop();
			state.playing = true;
			return true;
		}

		/// <summary>No blending here: the same as Play.</summary>
		public void CrossFade(string animation) { Play(animation); }

		public void Stop() { foreach (AnimationState s in states.Values) s.Stop(); }

		internal override void EngineTick(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in states.Values) {
				if (!s.playing) continue;
				s.time += dt * s.speed;
				bool ended = s.speed >= 0.0f ? s.time >= s.length : s.time <= 0.0f;
				if (!ended) continue;
				if (wrapMode == WrapMode.Loop && s.length > 0.0f) s.time -= Mathf.Floor(s.time / s.length) * s.length;
				else s.Stop();
			}
		}
	}

	public class AnimationState
	{
		internal bool playing;

		public float length { get; internal set; } = 1.0f;
		public float speed { get; set; } = 1.0f;
		public float time { get; set; }

		internal void Stop() { playing = false; time = 0.0f; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
