// Stand-in for iTween (tween library for Unity): Hash, the tween calls, Stop/StopByName/Pause/Resume, EaseType, LoopType, DrawPath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One tween: a component the static calls add to the tweened object. The engine's frame loop drives its Update,
/// which follows Time.deltaTime; it removes itself when done (or when stopped). Arguments are read with lower-cased
/// keys; a Transform given for a target value is read when the tween starts (after its delay).
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	enum Kind { MoveTo, MoveAdd, RotateTo, RotateAdd, ScaleTo, ScaleAdd, ColorTo, AudioTo, ValueTo, LookTo, Shake }

	// Every tween made, for Pause()/Resume(); destroyed ones are dropped as they are met.
	static readonly List<iTween> all = new List<iTween>();

	Kind kind;
	Dictionary<string, object> args;
	string tweenName;
	float duration = 1.0f, delay;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop;
	bool isLocal, orient, paused, started, finished, reverse;
	int ownerId;
	float waited, progress, lookAhead = 0.05f;
	Space space = Space.Self;
	Vector3 from, to, applied;
	Vector3[] path;
	float[] pathAt;
	Color colorTo, colorFrom;
	int valueType; // ValueTo: 0 float, 1 Vector3, 2 Color
	List<Renderer> renderers;
	List<Color[]> rendererColors;
	AudioSource audioSource;

	// ---- the calls ----

	/// <summary>A table of the given key/value pairs (keys compared ignoring case).</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if (args.Length % 2 != 0) Debug.LogError("iTween.Hash: an odd number of arguments; the last one is ignored.");
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>position (Vector3 or Transform) or x/y/z; or path (Vector3[]) with orienttopath and lookahead; islocal.</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	/// <summary>Moves by amount (or x/y/z) in space (default Self).</summary>
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveAdd); }
	/// <summary>rotation (Euler angles or Transform) or x/y/z, the short way round; islocal.</summary>
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }
	/// <summary>Rotates by amount (or x/y/z) degrees in space (default Self).</summary>
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateAdd); }
	/// <summary>scale (Vector3 or Transform) or x/y/z, of the local scale.</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
	/// <summary>Adds amount (or x/y/z) to the local scale.</summary>
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleAdd); }
	/// <summary>color of every material of the renderers on the object and (unless includechildren is false) its children.</summary>
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ColorTo); }
	/// <summary>volume and/or pitch of the object's AudioSource.</summary>
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, Kind.AudioTo); }
	/// <summary>from/to (float, Vector3 or Color); each value is sent to onupdate.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ValueTo); }
	/// <summary>Turns to face looktarget (Transform or Vector3).</summary>
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, args, Kind.LookTo); }
	/// <summary>Shakes around the start position by amount (or x/y/z), fading out over time, then puts the object back.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }

	/// <summary>Editor drawing; nothing is drawn here.</summary>
	public static void DrawPath(Vector3[] path, Color color) { }

	public static void Stop(GameObject target) { Stop(target, false); }

	public static void Stop(GameObject target, bool includeChildren)
	{
		foreach (iTween t in On(target, includeChildren)) t.End();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in On(target, false))
			if (t.tweenName == name) t.End();
	}

	/// <summary>Pauses every tween there is.</summary>
	public static void Pause() { foreach (iTween t in Live()) t.paused = true; }
	public static void Resume() { foreach (iTween t in Live()) t.paused = false; }
	public static void Pause(GameObject target, bool includeChildren) { foreach (iTween t in On(target, includeChildren)) t.paused = true; }
	public static void Resume(GameObject target, bool includeChildren) { foreach (iTween t in On(target, includeChildren)) t.paused = false; }

	static List<iTween> Live()
	{
		all.RemoveAll(t => t == null || t.finished);
		return new List<iTween>(all);
	}

	static IEnumerable<iTween> On(GameObject target, bool includeChildren)
	{
		if (target == null) return new iTween[0];
		return (iTween[]) (includeChildren ? target.GetComponentsInChildren(typeof(iTween), true) : target.GetComponents(typeof(iTween)));
	}

	static void Launch(GameObject target, Hashtable table, Kind kind)
	{
		if (target == null) { Debug.LogError("iTween: the target is null."); return; }
		iTween t = (iTween) target.AddComponent(typeof(iTween));
		t.kind = kind;
		t.args = new Dictionary<string, object>();
		foreach (DictionaryEntry e in table) t.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		if (t.args.ContainsKey("time")) t.duration = Num(t.args["time"]);
		if (t.args.ContainsKey("delay")) t.delay = Num(t.args["delay"]);
		if (t.args.TryGetValue("easetype", out object ease) && ease != null) t.ease = ease is EaseType et ? et : (EaseType) ParseEnum(typeof(EaseType), ease);
		if (t.args.TryGetValue("looptype", out object loop) && loop != null) t.loop = loop is LoopType lt ? lt : (LoopType) ParseEnum(typeof(LoopType), loop);
		if (t.args.TryGetValue("space", out object space) && space != null) t.space = space is Space sp ? sp : (Space) ParseEnum(typeof(Space), space);
		if (t.args.TryGetValue("name", out object name)) t.tweenName = name?.ToString();
		t.isLocal = Flag(t.args, "islocal");
		t.orient = Flag(t.args, "orienttopath");
		if (t.args.ContainsKey("lookahead")) t.lookAhead = Num(t.args["lookahead"]);
		t.ownerId = t.GetInstanceID();
		all.Add(t);
	}

	// ---- running ----

	void Update()
	{
		if (ownerId != GetInstanceID()) { // a copy made by Instantiate starts over on its own object
			ownerId = GetInstanceID();
			started = finished = reverse = false;
			waited = progress = 0.0f;
			all.Add(this);
		}
		if (paused || finished) return;
		float dt = Time.deltaTime;
		if (!started) {
			waited += dt;
			if (waited < delay) return;
			dt = waited - delay;
			if (!Begin()) return;
		}
		progress += duration > 0.0f ? dt / duration : 1.0f;
		if (progress < 1.0f) { Apply(progress); return; }
		Apply(1.0f);
		if (loop == LoopType.none) {
			End();
			Callback("oncomplete", null, false);
			return;
		}
		progress = duration > 0.0f ? Math.Min(progress - 1.0f, 0.999f) : 0.0f;
		if (loop == LoopType.pingPong) reverse = !reverse;
	}

	/// <summary>Stops the tween: no more steps or callbacks; a shake takes its offset back off.</summary>
	void End()
	{
		if (finished) return;
		finished = true;
		if (kind == Kind.Shake && started) Offset(Vector3.zero);
		Destroy(this);
	}

	/// <summary>Reads the start and end values. An older running tween of the same kind on the object gives way,
	/// unless its arguments are the same, in which case this one does (value tweens never clash).</summary>
	bool Begin()
	{
		started = true;
		if (kind != Kind.ValueTo)
			foreach (iTween other in GetComponents(typeof(iTween))) {
				if (other == this || other.finished || !other.started || other.kind != kind) continue;
				if (SameArgs(other.args)) { End(); return false; }
				other.End();
			}
		Transform tr = transform;
		switch (kind) {
			case Kind.MoveTo:
				from = isLocal ? tr.localPosition : tr.position;
				if (args.TryGetValue("path", out object p) && p != null) SetPath((Vector3[]) p);
				else to = Target(from, "position", t => isLocal ? t.localPosition : t.position);
				break;
			case Kind.RotateTo:
				from = isLocal ? tr.localRotation.eulerAngles : tr.rotation.eulerAngles;
				to = Shortest(from, Target(from, "rotation", t => isLocal ? t.localRotation.eulerAngles : t.rotation.eulerAngles));
				break;
			case Kind.LookTo:
				from = tr.rotation.eulerAngles;
				object look = Arg("looktarget");
				Vector3 dir = (look is Transform lt ? lt.position : look is Vector3 lv ? lv : tr.position) - tr.position;
				to = dir.sqrMagnitude > 1e-10f ? Shortest(from, Quaternion.LookRotation(dir).eulerAngles) : from;
				break;
			case Kind.ScaleTo:
				from = tr.localScale;
				to = Target(from, "scale", t => t.localScale);
				break;
			case Kind.ScaleAdd:
				from = tr.localScale;
				to = from + Amount();
				break;
			case Kind.MoveAdd: case Kind.RotateAdd: case Kind.Shake:
				to = Amount();
				applied = Vector3.zero;
				break;
			case Kind.ColorTo:
				colorTo = Arg("color") is Color c ? c : Color.white;
				renderers = new List<Renderer>();
				rendererColors = new List<Color[]>();
				bool children = !args.ContainsKey("includechildren") || Flag(args, "includechildren");
				foreach (Renderer r in children ? GetComponentsInChildren<Renderer>(true) : GetComponents(typeof(Renderer))) {
					if (r.materials.Length == 0) { Material made = r.material; } // a renderer always shows at least one material
					renderers.Add(r);
					rendererColors.Add(Array.ConvertAll(r.materials, m => m ? m.color : Color.white));
				}
				break;
			case Kind.AudioTo:
				audioSource = (AudioSource) GetComponent(typeof(AudioSource));
				if (!audioSource) { Debug.LogWarning("iTween.AudioTo: " + name + " has no AudioSource."); break; }
				from = new Vector3(audioSource.volume, audioSource.pitch, 0.0f);
				to = new Vector3(Has("volume") ? Num(args["volume"]) : from.x, Has("pitch") ? Num(args["pitch"]) : from.y, 0.0f);
				break;
			case Kind.ValueTo:
				object a = Arg("from"), b = Arg("to");
				if (a is Vector3 va) { valueType = 1; from = va; to = (Vector3) b; }
				else if (a is Color ca) { valueType = 2; colorFrom = ca; colorTo = (Color) b; }
				else { valueType = 0; from.x = Num(a); to.x = Num(b); }
				break;
		}
		Callback("onstart", null, false);
		return !finished;
	}

	/// <summary>Sets the values for a point p (0..1) of the current leg.</summary>
	void Apply(float p)
	{
		float f = Ease(ease, p);
		if (reverse) f = 1.0f - f;
		Transform tr = transform;
		switch (kind) {
			case Kind.MoveTo:
				Vector3 pos = path != null ? PathPoint(f) : Lerp(from, to, f);
				if (isLocal) tr.localPosition = pos; else tr.position = pos;
				if (orient) {
					Vector3 ahead = (path != null ? PathPoint(Math.Min(1.0f, f + lookAhead)) : to) - pos;
					if (isLocal && tr.parent != null) ahead = tr.parent.TransformDirection(ahead);
					if (ahead.sqrMagnitude > 1e-10f) tr.rotation = Quaternion.LookRotation(ahead);
				}
				break;
			case Kind.MoveAdd:
				tr.Translate(Step(f), space);
				break;
			case Kind.RotateAdd:
				tr.Rotate(Step(f), space);
				break;
			case Kind.RotateTo: case Kind.LookTo:
				Quaternion q = Quaternion.Euler(Lerp(from, to, f));
				if (isLocal && kind == Kind.RotateTo) tr.localRotation = q; else tr.rotation = q;
				break;
			case Kind.ScaleTo: case Kind.ScaleAdd:
				tr.localScale = Lerp(from, to, f);
				break;
			case Kind.ColorTo:
				for (int i = 0; i < renderers.Count; i++) {
					if (!renderers[i]) continue;
					Material[] mats = renderers[i].materials;
					for (int m = 0; m < mats.Length && m < rendererColors[i].Length; m++)
						if (mats[m]) mats[m].color = Lerp(rendererColors[i][m], colorTo, f);
				}
				break;
			case Kind.AudioTo:
				if (!audioSource) break;
				Vector3 v = Lerp(from, to, f);
				audioSource.volume = v.x;
				audioSource.pitch = v.y;
				break;
			case Kind.ValueTo:
				object value = valueType == 1 ? (object) Lerp(from, to, f) : valueType == 2 ? (object) Lerp(colorFrom, colorTo, f) : from.x + (to.x - from.x) * f;
				if (f == 1.0f) value = valueType == 1 ? (object) to : valueType == 2 ? (object) colorTo : to.x;
				Callback("onupdate", value, true);
				return;
			case Kind.Shake:
				// A fresh random offset each frame, its size falling from amount to nothing over the time.
				float fade = 1.0f - Math.Min(1.0f, p);
				Offset(fade <= 0.0f ? Vector3.zero : new Vector3(to.x * UnityEngine.Random.Range(-1.0f, 1.0f), to.y * UnityEngine.Random.Range(-1.0f, 1.0f), to.z * UnityEngine.Random.Range(-1.0f, 1.0f)) * fade);
				break;
		}
		Callback("onupdate", null, false);
	}

	/// <summary>The part of amount (to) not yet applied for fraction f; Add tweens move by steps so other motion adds up.</summary>
	Vector3 Step(float f)
	{
		Vector3 target = f == 1.0f ? to : to * f;
		Vector3 step = target - applied;
		applied = target;
		return step;
	}

	void Offset(Vector3 offset)
	{
		Vector3 step = offset - applied;
		applied = offset;
		if (isLocal) transform.localPosition += step; else transform.position += step;
	}

	/// <summary>Sends the message named by args[which] to args[which + "target"] (default: this object), with
	/// args[which + "params"] unless a value is given.</summary>
	void Callback(string which, object value, bool hasValue)
	{
		if (!args.TryGetValue(which, out object method) || method == null) return;
		GameObject receiver = gameObject;
		if (args.TryGetValue(which + "target", out object t)) receiver = t is Component c ? (c ? c.gameObject : null) : t as GameObject;
		if (receiver == null) return;
		if (!hasValue && args.TryGetValue(which + "params", out object extra)) { value = extra; hasValue = true; }
		if (hasValue) receiver.SendMessage(method.ToString(), value, SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(method.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	// ---- paths ----

	/// <summary>The path runs from the current position through every node (Catmull-Rom), timed by chord length.</summary>
	void SetPath(Vector3[] nodes)
	{
		List<Vector3> list = new List<Vector3>();
		if (nodes.Length == 0 || (nodes[0] - from).sqrMagnitude > 1e-10f) list.Add(from);
		list.AddRange(nodes);
		path = list.ToArray();
		pathAt = new float[path.Length];
		for (int i = 1; i < path.Length; i++) pathAt[i] = pathAt[i - 1] + (path[i] - path[i - 1]).magnitude;
		to = path[path.Length - 1];
	}

	Vector3 PathPoint(float f)
	{
		int n = path.Length;
		float total = pathAt[n - 1];
		if (n == 1 || f >= 1.0f || total <= 0.0f) return f <= 0.0f ? path[0] : path[n - 1];
		if (f <= 0.0f) return path[0];
		float s = f * total;
		int i = 0;
		while (i < n - 2 && pathAt[i + 1] < s) i++;
		float len = pathAt[i + 1] - pathAt[i];
		float u = len > 0.0f ? (s - pathAt[i]) / len : 1.0f;
		Vector3 p1 = path[i], p2 = path[i + 1];
		Vector3 p0 = i > 0 ? path[i - 1] : p1 * 2.0f - p2;
		Vector3 p3 = i + 2 < n ? path[i + 2] : p2 * 2.0f - p1;
		float u2 = u * u, u3 = u2 * u;
		return 0.5f * (p1 * 2.0f + (p2 - p0) * u + (p0 * 2.0f - p1 * 5.0f + p2 * 4.0f - p3) * u2 + (p1 * 3.0f - p0 - p2 * 3.0f + p3) * u3);
	}

	// ---- arguments ----

	object Arg(string key) { return args.TryGetValue(key, out object v) ? v : null; }
	bool Has(string key) { return args.ContainsKey(key) && args[key] != null; }

	/// <summary>current, replaced by args[key] (a Vector3, or a Transform read through read), then by any of x, y, z.</summary>
	Vector3 Target(Vector3 current, string key, Func<Transform, Vector3> read)
	{
		object v = Arg(key);
		if (v is Vector3 vec) current = vec;
		else if (v is Transform t && t) current = read(t);
		if (Has("x")) current.x = Num(args["x"]);
		if (Has("y")) current.y = Num(args["y"]);
		if (Has("z")) current.z = Num(args["z"]);
		return current;
	}

	Vector3 Amount() { return Target(Vector3.zero, "amount", t => t.position); }

	bool SameArgs(Dictionary<string, object> other)
	{
		if (other.Count != args.Count) return false;
		foreach (KeyValuePair<string, object> e in args)
			if (!other.TryGetValue(e.Key, out object v) || !Equals(v, e.Value)) return false;
		return true;
	}

	static float Num(object o) { return o == null ? 0.0f : Convert.ToSingle(o, CultureInfo.InvariantCulture); }

	static bool Flag(Dictionary<string, object> args, string key)
	{
		return args.TryGetValue(key, out object v) && v != null && (v is bool b ? b : Convert.ToBoolean(v, CultureInfo.InvariantCulture));
	}

	static object ParseEnum(Type type, object value)
	{
		return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, Convert.ToInt32(value, CultureInfo.InvariantCulture));
	}

	// ---- maths ----

	static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return f == 0.0f ? a : f == 1.0f ? b : a + (b - a) * f; }

	static Color Lerp(Color a, Color b, float f)
	{
		if (f == 1.0f) return b;
		return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
	}

	/// <summary>The end angles moved by whole turns so each axis turns the short way from start.</summary>
	static Vector3 Shortest(Vector3 start, Vector3 end)
	{
		return new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));
	}

	static float DeltaAngle(float a, float b)
	{
		float d = (b - a) % 360.0f;
		if (d > 180.0f) d -= 360.0f;
		if (d <= -180.0f) d += 360.0f;
		return d;
	}

	/// <summary>The eased fraction for t in 0..1 (0 at 0, 1 at 1; back, elastic and spring overshoot on the way).</summary>
	static float Ease(EaseType e, float t)
	{
		if (t <= 0.0f) return 0.0f;
		if (t >= 1.0f) return e == EaseType.punch ? 0.0f : 1.0f;
		int i = (int) e;
		switch (e) {
			case EaseType.linear: return t;
			case EaseType.spring: return 1.0f - (1.0f - t) * (1.0f - t) * MathF.Cos(1.25f * MathF.PI * t);
			case EaseType.punch: return MathF.Sin(3.0f * MathF.PI * t) * (1.0f - t); // a kick out that dies back to the start
		}
		// Families come in threes (in, out, in-out); out and in-out are built from the family's "in" curve.
		int family = i < 21 ? i / 3 : 7 + (i - 23) / 3, mode = i < 21 ? i % 3 : (i - 23) % 3;
		if (mode == 0) return In(family, t);
		if (mode == 1) return 1.0f - In(family, 1.0f - t);
		return t < 0.5f ? In(family, 2.0f * t) * 0.5f : 1.0f - In(family, 2.0f - 2.0f * t) * 0.5f;
	}

	/// <summary>Families: 0 quad, 1 cubic, 2 quart, 3 quint, 4 sine, 5 expo, 6 circ, 7 bounce, 8 back, 9 elastic.</summary>
	static float In(int family, float t)
	{
		switch (family) {
			case 4: return 1.0f - MathF.Cos(t * MathF.PI * 0.5f);
			case 5: return t <= 0.0f ? 0.0f : MathF.Pow(2.0f, 10.0f * (t - 1.0f));
			case 6: return 1.0f - MathF.Sqrt(Math.Max(0.0f, 1.0f - t * t));
			case 7: return 1.0f - BounceOut(1.0f - t);
			case 8: return t * t * (2.70158f * t - 1.70158f);
			case 9: return t <= 0.0f ? 0.0f : -MathF.Pow(2.0f, 10.0f * (t - 1.0f)) * MathF.Sin((t - 1.075f) * 2.0f * MathF.PI / 0.3f);
			default: return MathF.Pow(t, family + 2);
		}
	}

	/// <summary>Falls onto 1 and bounces three times, each bounce lower.</summary>
	static float BounceOut(float t)
	{
		const float k = 7.5625f;
		if (t < 1.0f / 2.75f) return k * t * t;
		if (t < 2.0f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}
}
