/*
 * Averages frame rates over half-second windows and publishes the result in fps, which
 * DebugManager reads.
 */
using System;
using UnityEngine;

[Serializable]
public class FramesPerSecond : MonoBehaviour
{
	public float fps;

	private float updateInterval = 0.5f;
	private float accum;
	private int frames;
	private float timeleft;

	public virtual void Start()
	{
		timeleft = updateInterval;
	}

	public virtual void Update ()
	{
		timeleft -= Time.deltaTime;
		if (Time.deltaTime != 0)
		{
			// Dividing timeScale by the frame time gives frames per scaled second. For example,
			// timeScale 0.5 at 0.02 seconds adds 25.
			accum += Time.timeScale/Time.deltaTime;
		}
		++frames;

		//Interval ended - start new interval
		if (timeleft <= 0.0f)
		{
			fps = accum / frames;
			fps = MathFunctions.ToPrecisionCut(fps, 3);
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
