/*
 * Opens a gate when one chosen object, the player unless set, enters the trigger from an enabled
 * side. It closes the gate when that object leaves, either at once or after
 * timeToWaitBeforeClosing seconds. The trigger callbacks start gate moves and set state. Update
 * polls the gate's IsPlaying to turn opening and closing into opened and closed, and it runs the
 * delayed close.
 */
using UnityEngine;

[RequireComponent(typeof(AnimatedGateController))]
[RequireComponent(typeof(BoxCollider))]
[System.Serializable]
public class AutomaticDoorsController : MonoBehaviour 
{
	public GameObject instigator = null;
	public float animationSpeed = 4;
	public bool frontEntryActivated = true;
	public bool backEntryActivated = true;
	public float timeToWaitBeforeClosing;
	
	private EGateState state;
	private AnimatedGateController gateController;
	private float timeOnExit = 0;

	void Awake()
	{
		state = EGateState.eDOORS_CLOSED;
		gateController = (AnimatedGateController) gameObject.GetComponent(typeof(AnimatedGateController));
		
		if(instigator == null) instigator = GameUtils.player;
	}
	
	void Update()
	{
		switch(state)
		{
			case EGateState.eDOORS_OPENING:
			if(!gateController.IsPlaying())
			{
				state = EGateState.eDOORS_OPENED;
			}
			break;
			case EGateState.eDOORS_CLOSING:			
			if(!gateController.IsPlaying())
			{
				state = EGateState.eDOORS_CLOSED;		
			}
			break;
			case EGateState.eDOORS_OPENED_WAITING_FOR_CLOSING:
			// For example, with a wait of 2 and an exit at 10.0 s, the doors close on the first
			// frame after 12.0 s. Re-entering before then sets the state back to opened.
			if( (Time.time - timeOnExit) > timeToWaitBeforeClosing)
			{
				gateController.OnClose(animationSpeed);
				state = EGateState.eDOORS_CLOSING;
			}
			break;			
		}
	}
	
	void OnTriggerEnter(Collider other)
	{		
		if(other.gameObject == instigator)
		{
			if(state == EGateState.eDOORS_CLOSED)
			{
				if( InstigatorIsInActivatedEntry(other.transform.position) )
				{
					gateController.OnOpen(animationSpeed);
					state = EGateState.eDOORS_OPENING;				
				}
			}
			else if(state == EGateState.eDOORS_OPENED_WAITING_FOR_CLOSING)
			{
				state = EGateState.eDOORS_OPENED;
			}
		}
	}
	
	void OnTriggerStay(Collider other)
	{		
		// The entry check repeats on every frame the object stays inside, so doors that finished
		// closing on someone still in the trigger open again.
		if(other.gameObject == instigator)
		{
			if(state == EGateState.eDOORS_CLOSED)
			{
				if( InstigatorIsInActivatedEntry(other.transform.position) )
				{
					gateController.OnOpen(animationSpeed);
					state = EGateState.eDOORS_OPENING;				
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{		
		// Leaving while the doors are still opening queues the close too; the gate runs it once open.
		if((state == EGateState.eDOORS_OPENED || state == EGateState.eDOORS_OPENING) && other.gameObject == instigator)
		{
			
			// A wait of zero or less closes the doors immediately.
			if( timeToWaitBeforeClosing > 0)
			{
				timeOnExit = Time.time;
				state = EGateState.eDOORS_OPENED_WAITING_FOR_CLOSING;
			}
			else
			{
				gateController.OnClose(animationSpeed);
				state = EGateState.eDOORS_CLOSING;
			}
		}
	}
	
	void OnDrawGizmos()
	{
		// The icons sit 0.85 units in front of and behind the door and show which sides can open
		// it.
		if(frontEntryActivated)
			Gizmos.DrawIcon(transform.TransformPoint(new Vector3(0.0f,0.5f,0.85f)),"goal_ok.png");	
		if(backEntryActivated)
			Gizmos.DrawIcon(transform.TransformPoint(new Vector3(0.0f,0.5f,-0.85f)),"goal_ok.png");
	}

	/// <summary>
	/// The side comes from the sign of local z: positive is front and negative is back, while
	/// exactly zero counts as neither. For example, with only the front enabled, local z of -0.3
	/// returns false.
	/// </summary>
	bool InstigatorIsInActivatedEntry(Vector3 instigatorPosition)
	{
		Vector3 localPosition = transform.InverseTransformPoint(instigatorPosition);	//returns a <Vector3>  
		
		if( localPosition.z > 0 && frontEntryActivated )
			return true;
		else if(localPosition.z < 0 && backEntryActivated )
			return true;
			
		return false;
	}
}
