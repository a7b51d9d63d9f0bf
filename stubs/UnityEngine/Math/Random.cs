// Stand-in for UnityEngine (Unity 4): Random, deterministic (System.Random seeded with a fixed seed; `seed` restarts it).
namespace UnityEngine {

public static class Random {
	const int DefaultSeed = 12345;
	static int mSeed = DefaultSeed;
	static System.Random rng = new System.Random(DefaultSeed);

	/// <summary>Setting the seed restarts the sequence.</summary>
	public static int seed {
		get { return mSeed; }
		set { mSeed = value; rng = new System.Random(value); }
	}

	/// <summary>A float in [min, max], both ends included.</summary>
	public static float Range(float min, float max)
	{
		float u = (float)(rng.Next() / (double)(int.MaxValue - 1));
		return min + (max - min) * u;
	}

	/// <summary>An int in [min, max): max is excluded; min when max == min (if max &lt; min, in (max, min]).</summary>
	public static int Range(int min, int max)
	{
		if (max > min) return (int)(min + rng.NextInt64((long)max - min));
		if (max < min) return (int)(min - rng.NextInt64((long)min - max));
		return min;
	}
}

}
