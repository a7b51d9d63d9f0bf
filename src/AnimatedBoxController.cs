/*
 * Runs a treasure box that opens once. Start hangs the assigned treasure at the TreasureLocation
 * child; if that treasure is already owned, it shows the box open and disables itself.
 * BeginInteraction or OnOpen plays the open clip and sound, Update waits out the clip length, and
 * FinishInteraction then hands the treasure over through a one-second timer or shows the empty-box
 * dialogue. FinishInteraction also disables the component, so later interactions only get the
 * already-checked dialogue.
 */
using UnityEngine;

//------------------------------------------------
//
// Class: AnimatedBoxController
//
// Description:  Script that controls the animation on the box.
//  
// Revision History:
// Fri 10 Jun 2011 19:37:00 - Class Created
//------------------------------------------------

[System.Serializable]
public class AnimatedBoxController : MonoBehaviour
{
	public Treasure treasure;
	public string openAnimation;
	public AudioClip openSound;
	
	/// <summary>
	/// Set by BeginInteraction or OnOpen; while it is true, Update adds frame time toward the clip
	/// length.
	/// </summary>
	private bool isOpening;
	
	private float controlTimer;
	
	private Animation mAnimation;
	private AudioSource audioSource;
	
	private TimerUtility timer;
	
	private TreasuresManager treasuresManager;
	
	private LocalizationManager localizationManager;
	
	public AnimatedBoxController()
	{
		openAnimation = "box_open";
	}

	virtual public void Start()
	{
		gameObject.layer = LayerNames.InteractiveObjects;
		
		mAnimation = animation;
		
		mAnimation.wrapMode = WrapMode.Once;
		mAnimation.playAutomatically = false;
		// Stopped with playAutomatically off so the box stays closed until an interaction plays
		// the clip.
		mAnimation.Stop();
		
		audioSource = AudioController.InitAudioSource(gameObject);
		
		timer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		timer.SetGameplayTimer();
		
		treasuresManager = TreasuresManager.GetInstance();
		
		localizationManager = LocalizationManager.GetInstance();
		
		if (treasure)
		{
			treasure.transform.parent = transform;
			treasure.transform.localPosition = ((TreasureLocation)gameObject.GetComponentInChildren(typeof(TreasureLocation))).transform.localPosition;
			
			if (treasuresManager.HasTreasure(treasure.id))
			{
				mAnimation.Play(openAnimation, PlayMode.StopAll);
				// Once the component is disabled here, BeginInteraction takes the already-checked
				// branch.
				enabled = false;
			}
		}
	}
	
	virtual public void Update()
	{
		if (isOpening)
		{
			controlTimer += Time.deltaTime;
			// Compares elapsed seconds with the clip length, so a 1.5 second clip finishes on the
			// first frame where the summed deltas reach 1.5.
			if (controlTimer >= mAnimation[openAnimation].length)
			{
				FinishInteraction();
			}
		}
	}

	virtual public void BeginInteraction()
	{
		if( enabled )
		{
			mAnimation.Play(openAnimation, PlayMode.StopAll);
			
			AudioController.Play(audioSource, openSound);
			
			isOpening = true;
		}
		else 
		{
			// localization
			LocalizationManager.GetInstance().ShowDialogue(localizationManager.genericDialogues.BoxAlreadyChecked);
		}
	}
	
	virtual public void FinishInteraction ()
	{
		if (treasure)
		{
			timer.AddCallback(new TimerUtility.Callback(DeactivateParticleSystem));
			timer.SetTimerDuration(1f);
			
			timer.ResetTimer();
			timer.StartTimer();
		}
		else
		{	
			// localization
			LocalizationManager.GetInstance().ShowDialogue(localizationManager.genericDialogues.BoxWasEmpty);
		}
		
		mAnimation.enabled = false;
		enabled = false;
	}
	
	virtual public void DeactivateParticleSystem()
	{
		treasure.GetTreasure();
	}
	
	virtual public void OnOpen()
	{
		mAnimation.Play(openAnimation, PlayMode.StopAll);
			
		AudioController.Play(audioSource, openSound);
		
		isOpening = true;
	}
}
