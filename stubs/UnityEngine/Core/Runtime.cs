// Stand-in for UnityEngine (Unity 4): Time, Input and Touch, Screen, Application, PlayerPrefs, Resources, TextAsset, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1.0f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime = 0.02f;

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0.0f, value); }
		}

		internal static void BeginFrame(float realSeconds)
		{
			frameCount++;
			realtimeSinceStartup += realSeconds;
			deltaTime = realSeconds * scale;
			time += deltaTime;
		}

		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0.0f; frameCount = 0; scale = 1.0f; fixedDeltaTime = 0.02f; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		internal static readonly bool[] mouseButtons = new bool[3];
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Touch[] touches { get { return (Touch[]) touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchList.Length) throw new IndexOutOfRangeException("Index out of bounds.");
			return touchList[index];
		}

		public static bool GetMouseButton(int button) { return mouseButtons[button]; }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0.0f; }
		/// <summary>
		/// Only the axes are cleared here and mouse buttons keep their state, while Unity also
		/// resets the buttons.
		/// </summary>
		public static void ResetInputAxes() { axes.Clear(); }

		internal static void Reset() { touchList = new Touch[0]; Array.Clear(mouseButtons, 0, 3); axes.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, writable fields here, whereas Unity's width and height are read-only
		/// and report the real screen or window size.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum SystemLanguage { Unknown, English, Spanish, French, German, Italian, Portuguese }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback logCallback;

		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Loads a scene by name: at the end of the running frame, or at once outside a frame.</summary>
		public static void LoadLevel(string name) { Host.LoadLevel(name); }

		/// <summary>
		/// This only logs the address, whereas Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		public static SystemLanguage systemLanguage
		{
			get {
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) {
					case "en": return SystemLanguage.English;
					case "es": return SystemLanguage.Spanish;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "pt": return SystemLanguage.Portuguese;
					// Any language outside these six gives Unknown here, while Unity names many
					// more.
					default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		internal static void Log(string message, LogType type)
		{
			Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
			// The stack trace is always empty here, where Unity passes the stack trace of the
			// call.
			logCallback?.Invoke(message, "", type);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Log); }
		/// <summary>
		/// The context is ignored here, whereas in Unity it links the message to that object in the
		/// editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Application.Log(exception.ToString(), LogType.Exception); }
		/// <summary>Pauses the editor; there is no editor here.</summary>
		public static void Break() { }
	}

	/// <summary>Kept in memory; Save writes them to a file in the working folder, which the next start reads.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.prefs";
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs
		{
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FileName))
					foreach (string line in File.ReadAllLines(FileName)) {
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						prefs[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
							: p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object) p[2];
					}
				return prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0.0f) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void DeleteAll() { Prefs.Clear(); }

		public static void Save()
		{
			File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
				+ Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		/// <summary>Forgets what is in memory, so the next access reads the saved file again.</summary>
		internal static void Reload() { prefs = null; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>A TextAsset from the Resources folder beside the program ("XML/items" reads Resources/XML/items.*), or null.</summary>
		public static Object Load(string path)
		{
			// Only files become assets here, and each is a TextAsset; Unity also loads prefabs,
			// textures and other asset types.
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
			if (file == null) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}

		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }

		/// <summary>Nothing is cached here, so there is nothing to unload.</summary>
		public static void UnloadUnusedAssets() { }
	}
}
