using UnityEngine;

//------------------------------------------------
//
// Class: AnimatedButtonController
//
// Description: Class in charge of controlling a pressure button behavior. A pressure button is a button that 
//              while it is being used, it stays on, and when nobody is using it it stays off. 
//              A pressure button could have a timer if it was set.
//
// Revision History:
// Thu 16 Jun 2011 19:50:00 - Class Created
//------------------------------------------------
[System.Serializable]
public class AnimatedButtonController : MonoBehaviour
{
	public GameObject instigator;
	public GameObject additionalInstigator;
	/// <summary>
	/// Remembers which instigator pressed the button, so only that one leaving the trigger releases
	/// it.
	/// </summary>
	private GameObject lastActiveInstigator;
	
	// Animations associated with the button state change
	public string animationOn;
	public string animationOff;
	
	private AudioSource audioSource;
	
	// Sounds associated with the button state change
	public AudioClip soundOn;
	public AudioClip soundOff;
	
	// Current button state
	private EButtonState currentState;
	
	public bool hasTimer;
	
	[HideInInspector]
	public float timer;
	private float controlTimer;
	
	private bool wasReleased;
	
	// Custom target to send custom messages
	public CustomTarget[] customTargetsOnPressed;
	public CustomTarget[] customTargetsOnReleased;
	public CustomTarget[] customTargetsOnTimedOut;
	
	private Animation mAnimation;
	
	public AnimatedButtonController()
	{
		animationOn = "button_on";
		animationOff = "button_off";
		
		currentState = EButtonState.eSTATE_OFF;
	}
	
	// Use this for initialization
	virtual public void Awake()
	{
		// This sits on the Dungeon layer, unlike the switch and box, which use the interactive
		// layer.
		gameObject.layer = LayerNames.Dungeon;
		
		mAnimation = animation;
		
		mAnimation.wrapMode = WrapMode.Once;
		mAnimation.playAutomatically = false;
		mAnimation.Stop();
		
		audioSource = AudioController.InitAudioSource(gameObject);
		
		currentState = EButtonState.eSTATE_OFF;
		
		// When no instigator is set, the player is used.
		if (instigator == null)
			instigator = GameUtils.player;
	}
	
	virtual public void Update ()
	{
		switch (currentState)
		{
			case EButtonState.eSTATE_OFF:
				return;
			case EButtonState.eSTATE_SWITCHING_ON:
				if (!mAnimation.IsPlaying(animationOn))
				{
					currentState = EButtonState.eSTATE_ON;
				}
				break;
			case EButtonState.eSTATE_ON:
				// The timeout counts only after release. Pressing again resets it.
				if (hasTimer && wasReleased)
				{
					controlTimer += Time.deltaTime;
					if (controlTimer > timer)
					{
						currentState = EButtonState.eSTATE_SWITCHING_OFF;
						
						// Targets left empty are aimed at the instigator, and that choice is
						// written back for later sends.
						for(int i = 0; i < customTargetsOnTimedOut.Length; ++i)
						{
							// We set the instigator as the target
							if (customTargetsOnTimedOut[i].target == null)
							customTargetsOnTimedOut[i].target = instigator;
						
							customTargetsOnTimedOut[i].Send();
						}
						
						mAnimation.Play(animationOff, PlayMode.StopAll);
						AudioController.Play(audioSource, soundOff);
						
						controlTimer = 0;
					}
				}
				// Without a timer, the release turns it off at once.
				else if (wasReleased)
				{
					currentState = EButtonState.eSTATE_SWITCHING_OFF;
					mAnimation.Play(animationOff, PlayMode.StopAll);
					AudioController.Play(audioSource, soundOff);
				}
				break;
			case EButtonState.eSTATE_SWITCHING_OFF:
				if (!mAnimation.IsPlaying(animationOff))
				{
					currentState = EButtonState.eSTATE_OFF;
					
					for(int i = 0; i < customTargetsOnReleased.Length; ++i)
					{
						// We set the instigator as the target
						if (customTargetsOnReleased[i].target == null)
						customTargetsOnReleased[i].target = instigator;
					
						customTargetsOnReleased[i].Send();
					}	
				}
				break;
		}
	}
	
	/// <summary>
	/// Pressed messages are sent only when the button goes from off. Re-pressing while it switches
	/// off cross-fades back on with no message.
	/// </summary>
	virtual public void OnPressed()
	{
		switch (currentState)
		{
			case EButtonState.eSTATE_OFF:
			{
				currentState = EButtonState.eSTATE_SWITCHING_ON;
				mAnimation.Play(animationOn, PlayMode.StopAll);
				AudioController.Play(audioSource, soundOn);
				
				for(int i = 0; i < customTargetsOnPressed.Length; ++i)
				{
					// We set the instigator as the target
					if (customTargetsOnPressed[i].target == null)
						customTargetsOnPressed[i].target = instigator;
					
					customTargetsOnPressed[i].Send();
				}
			}
			break;
			case EButtonState.eSTATE_SWITCHING_ON:
			case EButtonState.eSTATE_ON:
				break;
			case EButtonState.eSTATE_SWITCHING_OFF:
			{
				currentState = EButtonState.eSTATE_SWITCHING_ON;
				mAnimation.CrossFade(animationOn);
				AudioController.Play(audioSource, soundOn);
			}
			break;
		}
		
		if(hasTimer)
			controlTimer = 0;
		
		wasReleased = false;
	}
	
	virtual public void OnReleased()
	{
		wasReleased = true;
	}
	
	virtual public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == instigator)
		{
			OnPressed();
			lastActiveInstigator = instigator;
		}
		else if (additionalInstigator && additionalInstigator == other.gameObject)
		{
			OnPressed();
			lastActiveInstigator = additionalInstigator;
		}
	}
	
	/// <summary>
	/// Exits by anything other than the last presser are ignored.
	/// </summary>
	virtual public void OnTriggerExit(Collider other)
	{
		if (other.gameObject == lastActiveInstigator)
			OnReleased();
	}
}
