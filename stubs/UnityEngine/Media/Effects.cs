// Stand-in for UnityEngine (Unity 4): ParticleSystem, ParticleEmitter, Light, Projector, Gizmos. Nothing is drawn or emitted.
namespace UnityEngine
{
	/// <summary>
	/// Only flags are kept here, so isPlaying stays true until Stop, unlike Unity, where a
	/// non-looping system stops playing once finished.
	/// </summary>
	public class ParticleSystem : Component
	{
		bool playing, paused;

		public bool isPlaying { get { return playing && !paused; } }

		public void Play() { playing = true; paused = false; }
		public void Pause() { if (playing) paused = true; }
		public void Stop() { playing = paused = false; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Projector : Behaviour { }

	/// <summary>Editor drawing: the calls draw nothing here.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}
}
