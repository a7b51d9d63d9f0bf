// Stand-in for UnityEngine (Unity 4): Animator (Mecanim) without a controller asset, AnimatorStateInfo, MatchTargetWeightMask, AvatarTarget.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>Parameters are stored and read back. The state is the one the host set with Play or CrossFade (no controller,
	/// so no transitions of its own); its normalizedTime advances by dt * speed (a state lasts 1 s at speed 1).</summary>
	public class Animator : Behaviour
	{
		[NonCopied] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		int stateHash;
		float stateTime;
		// The running CrossFade, if any: its target state, that state's time, and the transition time left.
		int nextHash;
		float nextTime, fadeLeft;
		public float speed { get; set; } = 1.0f;

		// The running MatchTarget, if any.
		bool matching;
		Vector3 matchPosition;
		Quaternion matchRotation;
		MatchTargetWeightMask matchMask;
		float matchStart, matchEnd;

		/// <summary>Host surface: makes stateName (hashed exactly as given, e.g. "Base Layer.Idle") the current state, from its start.</summary>
		public void Play(string stateName)
		{
			stateHash = StringToHash(stateName);
			stateTime = 0.0f;
			fadeLeft = 0.0f;
			matching = false;
		}

		/// <summary>Host surface: a transition from the current state to stateName lasting transitionDuration (in the current
		/// state's normalized time); meanwhile IsInTransition is true and the next state is the target, then the target
		/// becomes the current state (a running MatchTarget ends with it).</summary>
		public void CrossFade(string stateName, float transitionDuration)
		{
			nextHash = StringToHash(stateName);
			nextTime = 0.0f;
			fadeLeft = Mathf.Max(transitionDuration, 1e-4f);
		}

		/// <summary>FNV-1a over the UTF-8 bytes: stable across runs.</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) hash = (hash ^ b) * 16777619;
			return unchecked((int) hash);
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0.0f; }
		public void SetInteger(string name, int value) { parameters[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(stateHash, stateTime); }
		/// <summary>The CrossFade's target while it runs; otherwise empty (nameHash 0).</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return fadeLeft > 0.0f ? new AnimatorStateInfo(nextHash, nextTime) : new AnimatorStateInfo(0, 0.0f); }
		public bool IsInTransition(int layerIndex) { return fadeLeft > 0.0f; }

		/// <summary>Moves the transform itself (not a body part: there is no skeleton) towards the target, weighted by the mask,
		/// while the current state's normalizedTime goes from startNormalizedTime to targetNormalizedTime; it arrives at
		/// targetNormalizedTime when the weights are 1. Ignored while a match runs or once the state is past targetNormalizedTime.</summary>
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1.0f)
		{
			if (matching || stateTime >= targetNormalizedTime) return;
			matching = true;
			this.matchPosition = matchPosition;
			this.matchRotation = matchRotation;
			matchMask = weightMask;
			matchStart = startNormalizedTime;
			matchEnd = targetNormalizedTime;
		}

		/// <summary>Stops the match; with completeMatch the transform goes to the (weighted) target at once.</summary>
		public void InterruptMatchTarget(bool completeMatch = true)
		{
			if (matching && completeMatch) MoveTowardsMatch(1.0f);
			matching = false;
		}

		void MoveTowardsMatch(float f)
		{
			Transform t = transform;
			Vector3 p = t.position, w = matchMask.positionXYZWeight;
			t.position = new Vector3(p.x + (matchPosition.x - p.x) * w.x * f, p.y + (matchPosition.y - p.y) * w.y * f, p.z + (matchPosition.z - p.z) * w.z * f);
			t.rotation = Quaternion.Slerp(t.rotation, matchRotation, matchMask.rotationWeight * f);
		}

		internal override void EngineTick(float dt)
		{
			if (!enabled) return;
			float before = stateTime;
			stateTime += dt * speed;
			if (fadeLeft > 0.0f) {
				nextTime += dt * speed;
				fadeLeft -= dt * speed;
				if (fadeLeft <= 0.0f) { stateHash = nextHash; stateTime = nextTime; matching = false; return; }
			}
			if (!matching || stateTime <= matchStart) return;
			float from = Mathf.Max(before, matchStart);
			// The fraction of the remaining way covered this frame.
			MoveTowardsMatch(stateTime >= matchEnd ? 1.0f : (stateTime - from) / (matchEnd - from));
			if (stateTime >= matchEnd) matching = false;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly int hash;
		readonly float time;

		internal AnimatorStateInfo(int nameHash, float normalizedTime) { hash = nameHash; time = normalizedTime; }

		public int nameHash { get { return hash; } }
		public float normalizedTime { get { return time; } }

		/// <summary>True for the state's name as played, with or without the "Base Layer." prefix.</summary>
		public bool IsName(string name)
		{
			const string prefix = "Base Layer.";
			if (Animator.StringToHash(name) == hash || Animator.StringToHash(prefix + name) == hash) return true;
			return name.StartsWith(prefix) && Animator.StringToHash(name.Substring(prefix.Length)) == hash;
		}
	}

	public struct MatchTargetWeightMask
	{
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; this.rotationWeight = rotationWeight; }

		public Vector3 positionXYZWeight { get; set; }
		public float rotationWeight { get; set; }
	}

	public enum AvatarTarget { LeftFoot = 2 }
}
