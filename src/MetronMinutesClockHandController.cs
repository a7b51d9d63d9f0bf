/*
 * Turns a clock's minute hand. SetInTime spins it alongside the hour hand, and after
 * SetClockWorking, Update moves it each time the system minute changes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MetronMinutesClockHandController : MonoBehaviour
{
	public MetronHoursClockHandController clockHourHand;
	
	private float currentMinute;
	private float lastMinute;
	private bool isWorking = false;
	private Hashtable iTweenHashtable;
	
	private Transform mTransform;
	
	void Awake()
	{
		mTransform = transform;
	}
	
	void Update()
	{
		if(isWorking)
		{
			currentMinute = System.DateTime.Now.Minute;	
			
			// lastMinute starts at 0, so when the current minute is 0, no tween runs until the
			// minute changes.
			if(currentMinute != lastMinute)
			{
						
				iTweenHashtable = iTween.Hash(
					"z", GetCurrentMinuteRotationZ(), 
					"time", 0.25f, 
					"easetype", iTween.EaseType.easeOutBounce
				);			    
			
				iTween.RotateTo(gameObject,iTweenHashtable);
				
				lastMinute = currentMinute;
			}
		}
	}
	
	public virtual void SetInTime()
	{
		currentMinute = System.DateTime.Now.Minute;
		
		float newRotation = GetCurrentMinuteRotationZ();
		
		// Adds one full turn per hour of hourOffset and uses the hour hand's 0.3 s per hour, so
		// both hands finish together. This needs the hour hand's SetInTime to run first.
		iTweenHashtable = iTween.Hash(
			"z", newRotation + 360.0f*clockHourHand.hourOffset, 
			"time", 0.3f*clockHourHand.hourOffset, 
			"easetype", iTween.EaseType.linear				
		);
		
		iTween.RotateAdd(gameObject,iTweenHashtable);		
	}
	
	public virtual void SetClockWorking()
	{
		isWorking = true;
	}
	
	float GetCurrentMinuteRotationZ()
	{
		return currentMinute*6; 
	}
}
