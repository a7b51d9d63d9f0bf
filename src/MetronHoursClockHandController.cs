/*
 * Turns a clock's hour hand to match the system time. SetInTime spins the hand into place with a
 * tween that then messages levelScripting. After SetClockWorking, Update sets the z angle from the
 * system clock every frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MetronHoursClockHandController : MonoBehaviour
{
	public GameObject levelScripting;
	public float hourOffset = 0.0f;	// Used to determine the tween time of the initial movement. 
	private float currentHour;
	private float currentMinutes;
	private float currentSeconds;	
	private bool isWorking = false;	
	private Transform mTransform;

	public float DEBUG_HOUR = 0.0f;
	
	void Awake()
	{
		mTransform = transform;
	}
	
	void Update()
	{		
		if(isWorking)
		{
			float newRotation = GetCurrentHourRotationZ();
			Quaternion tempQuat = mTransform.rotation;
			Vector3 eulerRotation = tempQuat.eulerAngles;
			eulerRotation.z = newRotation;
			tempQuat.eulerAngles = eulerRotation;
			mTransform.rotation = tempQuat;
		}
	}
	
	public virtual void SetInTime()
	{
		Hashtable iTweenHashtable = new Hashtable();
		
		currentHour = System.DateTime.Now.Hour;
		
		float newRotation = 0;
		
		// Calculate the time it takes for the clock's hour hand to catch up with system time.
		hourOffset = currentHour%12 - 3.0f;
		if(hourOffset < 0) hourOffset += 12.0f;
		
		// For hours 0 to 2 and 12 to 14, a full extra turn is added to the rotation.
		if(currentHour%12 < 3)
		{									
			// Calculate time
			newRotation = GetCurrentHourRotationZ() + 360;			
			iTweenHashtable = iTween.Hash("z",newRotation,"time",0.3f*hourOffset,"easetype",iTween.EaseType.linear,"oncomplete","OnClockInTime");
			// Rotate the hand

			iTween.RotateAdd(gameObject,iTweenHashtable);			
		}
		else
		{
			newRotation = GetCurrentHourRotationZ();
			iTweenHashtable = iTween.Hash("z",newRotation,"time",0.3f*hourOffset,"easetype",iTween.EaseType.linear,"oncomplete","OnClockInTime");			
			iTween.RotateAdd(gameObject,iTweenHashtable);
		}
	}
	
	void OnClockInTime()
	{
		levelScripting.SendMessage("OnClockInTime",SendMessageOptions.RequireReceiver);
	}
	
	public virtual void SetClockWorking()
	{
		isWorking = true;
	}
	
	float GetCurrentHourRotationZ()
	{				
		currentHour = System.DateTime.Now.Hour;
		currentMinutes = System.DateTime.Now.Minute;
		currentSeconds = System.DateTime.Now.Second;
		
		// The angle in degrees is 30 per hour, 0.5 per minute and 30/3600 per second, shifted by
		// -90. For example, 14:30:00 gives 60 - 90 + 15 = -15.
		return (currentHour%12) * 30 - 90 + 30*currentMinutes/60 + 30*currentSeconds/3600;
	}
}
