/*
 * Draws a horizontal bar whose width eases toward a target fraction. Awake records the starting
 * scale as full size, and each Update smooth-damps the shown size toward currentSize and scales
 * only x by it.
 */
using System;
using UnityEngine;

[Serializable]
public class BarController : MonoBehaviour
{
	[NonSerialized]
	protected static float MAX_SIZE = 1.0f;

	protected Vector3 maxScale;

	protected float currentSize;

	protected float displayingSize;

	protected float dampingVelocity;

	protected float dampingTime;

	protected Transform mTransform;

	
	protected ItemsManager itemsManager;

	public virtual void Awake ()
	{
		mTransform = transform;
		// The scale at load is the full bar; later widths are fractions of its x.
		maxScale = mTransform.localScale;
		currentSize = BarController.MAX_SIZE;
		displayingSize = currentSize;
		dampingVelocity = 0.0f;
		// A smoothing time of 0.1 seconds makes width changes settle quickly rather than jump.
		dampingTime = 0.1f;
	}

	public virtual void Update ()
	{

		displayingSize = Mathf.SmoothDamp(displayingSize, currentSize, ref dampingVelocity, dampingTime);
		mTransform.localScale = new Vector3(displayingSize * maxScale.x, maxScale.y, maxScale.z);
	}
}
