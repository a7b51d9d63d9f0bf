/*
 * Tracks one item's energy units each frame by state: while ON, units drain at consumSpeed per
 * second until empty, which clears ready and sends Deactivate to this GameObject; while OFF, they
 * refill at cooldownSpeed until full, which sets ready again. STANDBY freezes units, and Pause
 * stops all updating until Resume.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemController : MonoBehaviour
{
	public EItemControllerState currentState = EItemControllerState.eSTATE_OFF;
	public EItemType type = EItemType.eITEM_NONE;

	[NonSerialized]
	public static float MAX_UNITS = 100.0f;

	public bool	 available;
	public bool  knowHowToUseIt;
	public bool  ready;
	public float reachDistance;
	public float consumSpeed;
	public float cooldownSpeed;
	public float units;

	private float consumTimer = 0.0f;
	private float cooldownTimer = 0.0f;

	public bool paused = false;

	public Component controller;

	public virtual void Start()
	{
		Restart();
        
		gameObject.AddComponent(typeof(PausableObject));
	} 
	
	public virtual void Restart()
	{
		ready = true;
		units = MAX_UNITS;
	}
	
    public virtual void Update()
    {
        if (!paused)
        {
            if (currentState == EItemControllerState.eSTATE_OFF)
            {
                UpdateWhenNotUsing();
            }
            else if (currentState == EItemControllerState.eSTATE_STANDBY)
            {
                return;
            }
            else if (currentState == EItemControllerState.eSTATE_ON)
            {
                UpdateWhenUsing();
            }
        }
    }
	
	public virtual void UpdateWhenUsing()
	{
		units -= consumSpeed * Time.deltaTime;
		
		// The negated test also catches NaN; the clamp lifts an overshoot back to 0, e.g. 0.3
		// units minus 10 per second over 0.05 s gives -0.2, clamped to 0.
		if (!(units > 0))
		{
			units = Mathf.Clamp(units, 0, MAX_UNITS);
			ready = false;
			
			gameObject.SendMessage("Deactivate");
		}
	}
	
	public virtual void UpdateWhenNotUsing()
	{
		if (!(units >= MAX_UNITS))
		{
			units += cooldownSpeed * Time.deltaTime;
			
			// ready returns only once units reach MAX_UNITS, so a drained item stays unusable
			// until fully refilled.
			if (!(units < MAX_UNITS))
			{
				units = Mathf.Clamp(units, 0, MAX_UNITS);
				ready = true;
			}				
		}
	}
	
	public virtual bool IsInUse()
	{
		return currentState != EItemControllerState.eSTATE_OFF;
	}
	
	public virtual void Pause()
	{
		paused = true;
	}
	
	public virtual void Resume()
	{
		paused = false;
	}
}
