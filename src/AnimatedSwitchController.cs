using UnityEngine;

//------------------------------------------------
//
// Class: AnimatedSwitchController
//
// Description: Class in charge of controlling a switch behavior. A switch is a button that, once is pressed, it 
//              will keep in the pressed position until it is pressed again, or if it has timer, until the 
//              timer is out. <Edit Time 26 Jun 11:31> It is also locked once this is used.
//
// Revision History:
// Fri 24 Jun 2011 21:30:00 - Class Created
// Wed 07 Dec 2011 12:58:56: Class Updated.
//------------------------------------------------
[System.Serializable]
public class AnimatedSwitchController : MonoBehaviour 
{
	public GameObject instigator;
	
	// Animations associated with the button state change
	public string animationOn;
	public string animationOff;
	
	private AudioSource audioSource;
	
	// Sounds associated with the button state change
	public AudioClip soundOn;
	public AudioClip soundOff;
	
	// Current button state
	public ESwitchState currentState;
	
	// is this switch locked?
	public bool isLocked;
	// if this is true, we lock the switch after this is used, if no, we dont lock it.
	public bool lockOnUsed; 
	
	public bool hasTimer;
	
	[HideInInspector]
	public float timer;
	private float controlTimer;
	
	private Animation mAnimation;
	
	// Custom target to send custom messages
	public CustomTarget[] messagesOnInteractionBegin;
	public CustomTarget[] messagesOnTurnedOn;
	public CustomTarget[] messagesOnTurnedOff;
	
	private LocalizationManager localizationManager;
 	
	public AnimatedSwitchController()
	{
		animationOn = "switch_on";
		animationOff = "switch_off";
		
		currentState = ESwitchState.eSTATE_OFF;
		
		// By default the switch locks after the first use.
		lockOnUsed = true;
	}
	
	// Use this for initialization
	virtual public void Awake()
	{
		gameObject.layer = LayerNames.InteractiveObjects;
		
		mAnimation = animation;
		
		mAnimation.wrapMode = WrapMode.Once;
		mAnimation.playAutomatically = false;
		mAnimation.Stop();
		
		// We speed up the animations for being an automatic switch
		mAnimation[animationOn].speed = 2f;
		// Both clip names must exist on the Animation, or this indexing fails.
		mAnimation[animationOff].speed = 2f;
		
		audioSource = AudioController.InitAudioSource(gameObject);
		
		localizationManager = LocalizationManager.GetInstance();
		
		// A switch placed as on starts in the on pose.
		if (currentState == ESwitchState.eSTATE_ON)
			mAnimation.Play(animationOn, PlayMode.StopAll);
		
		if (instigator == null)
			instigator = GameUtils.player;
	}
	
	virtual public void Update()
	{
		switch (currentState)
		{
			case ESwitchState.eSTATE_OFF:
				return;
			case ESwitchState.eSTATE_SWITCHING_ON:
				if (!mAnimation.IsPlaying(animationOn))
				{
					currentState = ESwitchState.eSTATE_ON;
					controlTimer = 0;
					
					for(int i = 0; i < messagesOnTurnedOn.Length; ++i)
					{
						// We set the instigator as the target
						if (messagesOnTurnedOn[i].target == null)
							messagesOnTurnedOn[i].target = instigator;
					
						messagesOnTurnedOn[i].Send();
					}
				}
				break;
			case ESwitchState.eSTATE_ON:
				// A timed switch turns itself off after the timer, which starts once it is fully
				// on.
				if (hasTimer)
				{
					controlTimer += Time.deltaTime;
					if (controlTimer > timer)
					{
						currentState = ESwitchState.eSTATE_SWITCHING_OFF;
						mAnimation.Play(animationOff, PlayMode.StopAll);
						AudioController.Play(audioSource, soundOff);
						
						controlTimer = 0;
					}
				}
				break;
			case ESwitchState.eSTATE_SWITCHING_OFF:
				if (!mAnimation.IsPlaying(animationOff))
				{
					currentState = ESwitchState.eSTATE_OFF;
					
					for(int i = 0; i < messagesOnTurnedOff.Length; ++i)
					{
						// We set the instigator as the target
						if (messagesOnTurnedOff[i].target == null)
							messagesOnTurnedOff[i].target = instigator;
					
						messagesOnTurnedOff[i].Send();
					}
				}
				break;	
		}
	}
	
	
	/// <summary>
	/// Toggles without lock checks, begin messages or locking. Calls during a transition are
	/// ignored.
	/// </summary>
	virtual public void OnUsedWithoutInteractionBeginMessage()
	{
		switch (currentState)
		{
			case ESwitchState.eSTATE_OFF:
			{
				currentState = ESwitchState.eSTATE_SWITCHING_ON;
				mAnimation.Play(animationOn, PlayMode.StopAll);
				AudioController.Play(audioSource, soundOn);
			}
			break;
			case ESwitchState.eSTATE_ON:
			{
				currentState = ESwitchState.eSTATE_SWITCHING_OFF;
				mAnimation.Play(animationOff, PlayMode.StopAll);
				AudioController.Play(audioSource, soundOff);
			}
			break;
			case ESwitchState.eSTATE_SWITCHING_ON:
			case ESwitchState.eSTATE_SWITCHING_OFF:
				break;
		}
	}
	
	
	/// <summary>
	/// Does nothing while locked. Calls during a transition still send begin messages and can lock
	/// the switch.
	/// </summary>
	virtual public void OnUsed()
	{
		if (!isLocked)
		{
			switch (currentState)
			{
				case ESwitchState.eSTATE_OFF:
				{
					currentState = ESwitchState.eSTATE_SWITCHING_ON;
					mAnimation.Play(animationOn, PlayMode.StopAll);
					AudioController.Play(audioSource, soundOn);
				}
				break;
				case ESwitchState.eSTATE_ON:
				{
					currentState = ESwitchState.eSTATE_SWITCHING_OFF;
					mAnimation.Play(animationOff, PlayMode.StopAll);
					AudioController.Play(audioSource, soundOff);
				}
				break;
				case ESwitchState.eSTATE_SWITCHING_ON:
				case ESwitchState.eSTATE_SWITCHING_OFF:
					break;
			}
		
		
			// Send the first interaction below
			for(int i = 0; i < messagesOnInteractionBegin.Length; ++i)
			{
				// We set the instigator as the target
				if (messagesOnInteractionBegin[i].target == null)
					messagesOnInteractionBegin[i].target = instigator;
					messagesOnInteractionBegin[i].Send();
			}
			
			// We lock this switch if the variable is set to true. 
			if (lockOnUsed)
				isLocked = true;
		}
	}

	
	virtual public void BeginInteraction()
	{
		if( !isLocked )
		{
			OnUsed();	
		}
		else 
		{
			localizationManager.ShowDialogue(localizationManager.genericDialogues.SwitchBlocked);
		}
	}
}
