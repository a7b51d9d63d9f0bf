/*
 * Plays a gate's open and close animation clips with sounds, and queues one opposite request that
 * arrives while a clip is still playing. OnOpen and OnClose flip isOpened as soon as they start a
 * clip, so isOpened holds the target pose. animationState tracks whether a clip is running and
 * what should follow it. Update spots the frame a clip stops and runs any queued call, and callers
 * such as a door controller poll IsPlaying.
 */
using UnityEngine;

[System.Serializable]
public class AnimatedGateController : MonoBehaviour
{
	public bool isOpened 			= false;
	public string animationOn		= string.Empty;
	public string animationOff	= string.Empty;
	
	private AudioSource audioSource;
	public AudioClip soundOn;
	public AudioClip soundOff;
	private EAnimationState animationState;	
	private bool isPlayingPrevFrame = false;
	
	// Cache
	private Animation mAnimation;
	
	void Awake()
	{
		mAnimation = animation;
		
		mAnimation.wrapMode = WrapMode.Once;
		mAnimation.playAutomatically = false;
		mAnimation.Stop();
	    
		audioSource = AudioController.InitAudioSource(gameObject);    
		
		if(isOpened)
		{
			// Starting the open clip at its end time puts a gate flagged as open straight into its
			// final pose, with no visible swing.
			mAnimation[animationOn].time = mAnimation[animationOn].length;
			mAnimation.Play(animationOn,PlayMode.StopAll);
		}
		
		animationState = EAnimationState.eDONE;		
	}

	void Update()
	{
		// This is true only on the first frame after a clip stops: playing last frame and not
		// playing now.
		if(isPlayingPrevFrame && !mAnimation.isPlaying)
		{
			switch(animationState)
			{
			case EAnimationState.eOPENING:
				animationState = EAnimationState.eDONE;
				break;
			case EAnimationState.eOPENING_BUT_PENDING_TO_CLOSE:
				animationState = EAnimationState.eDONE;
				// The queued call now sees eDONE with isOpened true, so it starts the close clip
				// at once, at the speed last set on that clip.
				OnClose();
				break;
			case EAnimationState.eCLOSING:
				animationState = EAnimationState.eDONE;
				break;
			case EAnimationState.eCLOSING_BUT_PENDING_TO_OPEN:
				animationState = EAnimationState.eDONE;
				OnOpen();
				break;
			}
		}
		isPlayingPrevFrame = mAnimation.isPlaying;
	}
	
	public bool IsPlaying()
	{
		return mAnimation.isPlaying;
	}
	
	public void OnOpen()
	{
		if(!isOpened)
		{
			// Only an idle gate starts a clip. Otherwise a close is running, so the open is queued
			// and Update runs it when that clip ends.
			if(animationState == EAnimationState.eDONE)
			{
				isOpened = true;
				mAnimation.Play(animationOn,PlayMode.StopAll);
				AudioController.Play(audioSource,soundOn);
				animationState = EAnimationState.eOPENING;
			}
			else
				animationState = EAnimationState.eCLOSING_BUT_PENDING_TO_OPEN;
		}
		else
		{
			// A second OnOpen during an opening cancels a queued close. For example, OnOpen, then
			// OnClose, then OnOpen while the clip runs leaves eOPENING, so the gate ends open.
			if( animationState == EAnimationState.eOPENING_BUT_PENDING_TO_CLOSE)
				animationState = EAnimationState.eOPENING;
		}
	}
	
	public void OnOpen(float animationSpeed)
	{
		if(!isOpened)
		{
			if(animationState == EAnimationState.eDONE)
			{
				isOpened = true;
				// The speed stays on the clip's state, so a later parameterless OnOpen or queued
				// open plays at this speed too.
				mAnimation[animationOn].speed = animationSpeed;
				mAnimation.Play(animationOn,PlayMode.StopAll);
				audioSource.clip = soundOn;
				audioSource.Play();
				animationState = EAnimationState.eOPENING;
			}
			else
				animationState = EAnimationState.eCLOSING_BUT_PENDING_TO_OPEN;
		}
		else
		{
			if( animationState == EAnimationState.eOPENING_BUT_PENDING_TO_CLOSE)
				animationState = EAnimationState.eOPENING;
		}
	}
	
	public void OnClose()
	{
		if(isOpened)
		{
			if(animationState == EAnimationState.eDONE)
			{
				isOpened = false;
				mAnimation.Play(animationOff,PlayMode.StopAll);
				audioSource.clip = soundOff;
				audioSource.Play();
				animationState = EAnimationState.eCLOSING;
			}
			else
				animationState = EAnimationState.eOPENING_BUT_PENDING_TO_CLOSE;
		}
		else
		{
			if(animationState == EAnimationState.eCLOSING_BUT_PENDING_TO_OPEN)
				animationState = EAnimationState.eCLOSING;
		}
	}
	
	public void OnClose(float animationSpeed)
	{
		if(isOpened)
		{
			if(animationState == EAnimationState.eDONE)
			{
				isOpened = false;
				mAnimation[animationOff].speed = animationSpeed;
				mAnimation.Play(animationOff,PlayMode.StopAll);
				audioSource.clip = soundOff;
				audioSource.Play();
				animationState = EAnimationState.eCLOSING;
			}
			else
				animationState = EAnimationState.eOPENING_BUT_PENDING_TO_CLOSE;
		}
		else
		{
			if(animationState == EAnimationState.eCLOSING_BUT_PENDING_TO_OPEN)
				animationState = EAnimationState.eCLOSING;
		}
	}
}
