// The start: loads the main menu and runs the frames. Typed lines on standard input stand in for the touch screen
// (and for the NGUI buttons); after each line one status line is printed. Scenes.cs builds the scenes.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
	const float Frame = 1.0f / 30.0f;
	const string Usage = "tap X Y | hold X Y SECONDS | swipe X1 Y1 X2 Y2 | press MESSAGE [BUTTON] | wait SECONDS | quit";

	static void Main()
	{
		Host.SetScreenSize(1024, 768);
		Host.SceneBuilder = Scenes.Build;
		Application.LoadLevel("MainMenu");
		Status();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			if (words[0] == "quit") break;
			Console.WriteLine("> " + line.Trim());
			try {
				if (!Run(words)) Console.WriteLine("? " + Usage);
			}
			catch (FormatException) { Console.WriteLine("? " + Usage); }
			catch (IndexOutOfRangeException) { Console.WriteLine("? " + Usage); }
			Status();
		}
		// As a game quitting does, what PlayerPrefs holds reaches the disk.
		PlayerPrefs.Save();
	}

	static bool Run(string[] w)
	{
		switch (w[0]) {
			case "tap":
				Finger(TouchPhase.Began, Point(w, 1), Vector2.zero);
				Finger(TouchPhase.Ended, Point(w, 1), Vector2.zero);
				break;
			case "hold":
				Finger(TouchPhase.Began, Point(w, 1), Vector2.zero);
				for (int i = Math.Max(1, (int) Math.Round(Number(w[3]) * 30)); i > 0; i--) Finger(TouchPhase.Stationary, Point(w, 1), Vector2.zero);
				Finger(TouchPhase.Ended, Point(w, 1), Vector2.zero);
				break;
			case "swipe":
				// Four moves of a frame each, then the finger leaves at once.
				Vector2 from = Point(w, 1), to = Point(w, 3), step = (to - from) / 4;
				Finger(TouchPhase.Began, from, Vector2.zero);
				for (int i = 1; i <= 4; i++) Finger(TouchPhase.Moved, from + step * i, step);
				Finger(TouchPhase.Ended, to, Vector2.zero);
				break;
			case "press":
				Press(w[1], w.Length > 2 ? GameObject.Find(w[2]) : null);
				Host.Step(Frame);
				return true;
			case "wait":
				Host.Run(Number(w[1]));
				return true;
			default:
				return false;
		}
		Host.SetTouches();
		return true;
	}

	/// <summary>One frame with one finger (id 0) in that phase.</summary>
	static void Finger(TouchPhase phase, Vector2 position, Vector2 delta)
	{
		Host.SetTouches(new Touch { fingerId = 0, position = position, deltaPosition = delta, deltaTime = Frame, tapCount = 1, phase = phase });
		Host.Step(Frame);
	}

	/// <summary>What an NGUI button does: sends the message (with the named button, when given) to the objects whose scripts handle it.</summary>
	static void Press(string message, GameObject button)
	{
		GameObject[] targets = Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
			.Where(m => m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(x => x.Name == message))
			.Select(m => m.gameObject).Distinct().ToArray();
		if (targets.Length == 0) Console.WriteLine("(no script here handles " + message + ")");
		foreach (GameObject go in targets) go.SendMessage(message, button, SendMessageOptions.DontRequireReceiver);
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static Vector2 Point(string[] w, int i) { return new Vector2(Number(w[i]), Number(w[i + 1])); }

	static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

	/// <summary>Level, game state, time scale, and the player's position, facing, health and animator Speed.</summary>
	static void Status()
	{
		GameManager game = (GameManager) Object.FindObjectOfType(typeof(GameManager));
		string s = "[" + Application.loadedLevelName + "] t=" + F(Time.realtimeSinceStartup) + "s state=" + (game ? game.currentGameState.ToString() : "-")
			+ " timeScale=" + F(Time.timeScale);
		GameObject player = GameObject.Find("Player");
		if (player) {
			Vector3 p = player.transform.position;
			PlayerController controller = player.GetComponent<PlayerController>();
			Animator animator = player.GetComponent<Animator>();
			s += " player=(" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ") facing=" + F(player.transform.eulerAngles.y) + "deg";
			if (controller && controller.combat != null) s += " health=" + F(controller.combat.health);
			if (animator) s += " Speed=" + F(animator.GetFloat("Speed"));
		}
		Console.WriteLine(s);
	}
}
