// Stand-in for UnityEngine (Unity 4): the player loop. Host is the host program's handle: it steps frames,
// sets the input and the screen, and builds the scenes that Application.LoadLevel names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static int deferDepth;
		static readonly List<Component> deferred = new List<Component>();
		static bool inFrame;
		internal static string pendingLevel;

		/// <summary>Builds the scene that Application.LoadLevel names; called after the old scene is gone.
		/// The objects it creates wake up (Awake, OnEnable) when it returns, as a loaded scene does.</summary>
		public static Action<string> SceneBuilder;

		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

		/// <summary>The touches of the next frames (until set again); no touches is an empty array.</summary>
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches ?? new Touch[0]; }
		public static void SetMouseButton(int button, bool down) { Input.mouseButtons[button] = down; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		/// <summary>Steps frames of 1/30 s for the given (real) seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int) Math.Round(seconds * 30.0f));
			for (int i = 0; i < frames; i++) Step(1.0f / 30.0f);
		}

		/// <summary>Runs one frame of the given real duration.</summary>
		public static void Step(float seconds)
		{
			inFrame = true;
			try {
				Time.BeginFrame(seconds);
				RunStarts();
				if (Time.deltaTime > 0.0f) {
					// FixedUpdate and the physics step run exactly once in every frame that has
					// scaled time, using that frame's deltaTime. Unity instead runs them zero or
					// more times a frame at a fixed timestep.
					ForEachScript("FixedUpdate");
					Physics.Step(Time.deltaTime);
				}
				ForEachScript("Update");
				foreach (GameObject go in objects.ToArray())
					if (!go.isDestroyed && go.activeInHierarchy)
						foreach (Component c in go.components.ToArray())
							if (!c.isDestroyed) c.EngineTick(Time.deltaTime);
				RunCoroutines();
				ForEachScript("LateUpdate");
				foreach (var entry in destroyQueue.ToArray())
					if (entry.at <= Time.time) { destroyQueue.Remove(entry); DestroyNow(entry.obj); }
			}
			finally { inFrame = false; }
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadLevelNow(level); }
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.isDestroyed).ToArray(); }

		internal static void Register(GameObject go) { objects.Add(go); }

		static IEnumerable<MonoBehaviour> Scripts()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.isDestroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb && !mb.isDestroyed && mb.enabled) yield return mb;
		}

		static void RunStarts()
		{
			for (bool again = true; again; ) {
				again = false;
				foreach (MonoBehaviour mb in Scripts().ToArray())
					if (!mb.started && mb.awoken && mb.enabled && !mb.isDestroyed && mb.gameObject.activeInHierarchy) {
						mb.started = true;
						Call(mb, "Start", null, false);
						again = true;
					}
			}
		}

		static void ForEachScript(string message)
		{
			foreach (MonoBehaviour mb in Scripts().ToArray())
				if (mb.started && !mb.isDestroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message, null, false);
		}

		// ---- waking up ----

		/// <summary>While disposed-of scope is open, added components wait to wake up until it closes.</summary>
		internal static IDisposable DeferWake()
		{
			deferDepth++;
			return new Scope();
		}

		sealed class Scope : IDisposable
		{
			public void Dispose()
			{
				if (--deferDepth > 0) return;
				Component[] pending = deferred.Distinct().ToArray();
				deferred.Clear();
				foreach (Component c in pending)
					if (c is MonoBehaviour mb && !mb.isDestroyed && mb.gameObject.activeInHierarchy) WakeScript(mb);
			}
		}

		internal static void Added(Component c)
		{
			if (deferDepth > 0) { deferred.Add(c); return; }
			if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) WakeScript(mb);
		}

		static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.isDestroyed) WakeScript(mb);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Wake(child.gameObject);
		}

		// The script inside its Awake: it has had no OnEnable yet, so destroying it there sends no OnDisable (as in Unity).
		static MonoBehaviour waking;

		static void WakeScript(MonoBehaviour mb)
		{
			if (!mb.awoken) { MonoBehaviour outer = waking; mb.awoken = true; waking = mb; Call(mb, "Awake", null, false); waking = outer; }
			if (mb.enabled && !mb.isDestroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null, false);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (deferDepth > 0) { deferred.AddRange(go.Tree(true).SelectMany(g => g.components)); return; }
			if (nowActive) { Wake(go); return; }
			foreach (GameObject g in go.Tree(true).ToArray())
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && mb.enabled) {
						mb.StopAllCoroutines();
						Call(mb, "OnDisable", null, false);
					}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.gameObject || !mb.gameObject.activeInHierarchy || deferDepth > 0) return;
			if (mb.enabled) WakeScript(mb);
			else if (mb.awoken) Call(mb, "OnDisable", null, false);
		}

		// ---- destroying and loading ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (!obj) return;
			if (!inFrame && delay <= 0.0f) { DestroyNow(obj); return; }
			destroyQueue.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) {
				foreach (GameObject g in go.Tree(true).Reverse().ToArray()) {
					foreach (Component c in g.components.ToArray()) Kill(c, g.activeInHierarchy);
					g.isDestroyed = true;
					objects.Remove(g);
				}
				go.transform.SetParentRaw(null);
			}
			else if (obj is Component c && !(c is Transform)) {
				Kill(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else obj.isDestroyed = true;
		}

		static void Kill(Component c, bool active)
		{
			if (c.isDestroyed) return;
			if (c is MonoBehaviour mb) {
				mb.StopAllCoroutines();
				if (active && mb.awoken && mb.enabled && mb != waking) Call(mb, "OnDisable", null, false);
				if (mb.awoken) Call(mb, "OnDestroy", null, false);
			}
			c.isDestroyed = true;
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame) pendingLevel = name;
			else LoadLevelNow(name);
		}

		static void LoadLevelNow(string name)
		{
			foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(root);
			destroyQueue.RemoveAll(e => !e.obj);
			Application.loadedLevelName = name;
			using (DeferWake()) SceneBuilder?.Invoke(name);
		}

		/// <summary>Forgets every object and resets time and input: a fresh engine, for the host's tests.</summary>
		public static void Reset()
		{
			// Components too: the scripts' static singletons must see the last test's objects as gone.
			foreach (GameObject go in objects.ToArray()) {
				go.isDestroyed = true;
				foreach (Component c in go.components) c.isDestroyed = true;
			}
			objects.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			deferDepth = 0;
			pendingLevel = null;
			SceneBuilder = null;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			AudioListener.pause = false;
			AudioListener.volume = 1.0f;
			Application.loadedLevelName = "";
		}

		// ---- messages ----

		internal static void Send(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets.ToArray()) {
				if (go.isDestroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.isDestroyed && Call(mb, methodName, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Sends a Unity message to the scripts of one object (triggers and collisions reach disabled scripts too).</summary>
		internal static void SendToScripts(GameObject go, string methodName, object value)
		{
			if (go.isDestroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.isDestroyed && mb.awoken) Call(mb, methodName, value, true);
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			methodCache[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the named method (any access, 0 or 1 argument) by reflection; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (hasValue && value != null) {
				MethodInfo typed = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
				if (typed != null) m = typed;
			}
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? new object[0]
				: new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			if (ps.Length == 1 && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0]))
				args[0] = Convert.ChangeType(args[0], ps[0].ParameterType);
			object result;
			// As in Unity, an exception in a script is logged and the frame goes on.
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (result is IEnumerator routine) StartCoroutine(mb, routine);
			return true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			mb.coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void RunCoroutines()
		{
			foreach (MonoBehaviour mb in objects.ToArray().Where(g => !g.isDestroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
				foreach (Coroutine co in mb.coroutines.ToArray())
					if (!co.done && !mb.isDestroyed && Ready(co)) Advance(co);
		}

		static bool Ready(Coroutine co)
		{
			if (co.waitFor != null) return co.waitFor.done;
			return Time.frameCount >= co.resumeFrame && Time.time >= co.waitUntil;
		}

		static void Advance(Coroutine co)
		{
			co.waitFor = null;
			co.waitUntil = float.NegativeInfinity;
			co.resumeFrame = Time.frameCount + 1;
			while (co.stack.Count > 0 && !co.done) {
				IEnumerator top = co.stack.Peek();
				if (!top.MoveNext()) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSeconds w) { co.waitUntil = Time.time + w.seconds; return; }
				if (y is Coroutine other) { if (!other.done) { co.waitFor = other; return; } continue; }
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				return;
			}
			co.done = true;
			co.owner.coroutines.Remove(co);
		}
	}
}
