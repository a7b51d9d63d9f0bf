/*
 * Runs the HUD's dialogue and tutorial panels with one small state machine: hidden, tweening in,
 * showing, tweening out. Both panels share the one state field, so only one panel can be shown or
 * animating at a time. A show call fills the panel and starts its tween. When the tween ends, a
 * TypewriterEffect types the text, and OnTypewrittingEnded marks the panel ready to hide. The quit
 * button or a background press then either flushes the typing or hides the panel, and the end of
 * the hide tween notifies both the dialogue and tutorial managers. It also counts requests to hide
 * the HUD buttons and plays screen fade and flash tweens.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class HUDController : MonoBehaviour
{
	[NonSerialized]
	private static HUDController instance;

	/// <summary>
	/// Kind of panel shown most recently. It keeps that value after the panel hides, and until the
	/// first show it holds the enum's default value. Both CanShow methods branch on it.
	/// </summary>
	private ShowingType showingType;

	public UITweener[] tweensOnDialogue;

	public UITweener[] tweensOnTutorial;

	/// <summary>
	/// Number of outstanding HideHUDButtons calls. The buttons tween out when it goes from 0 to 1
	/// and back in when it returns to 0, so hide and show calls must be paired.
	/// </summary>
	public int onHideHUDButtonsPetitions;

	public UITweener fadeInOutTweener;

	public float defaultFadeInDuration;

	public float defaultFadeOutDuration;

	public UITweener flashFrameTweener;

	public float flashFrameDuration;

	private AudioSource hudAudioSource;

	public AudioClip tutorialPopupAudio;

	public UITweener dialogueTweener;

	public GameObject leftDialogueGo;

	public GameObject rightDialogueGo;

	public UISprite leftCharacterSprite;

	public UISprite rightCharacterSprite;

	public UILabel leftCharacterNameLabel;

	public UILabel rightCharacterNameLabel;

	private Dialogue currentDialogue;

	private UILabel currentDialogueLabel;

	private GameObject currentDialogueGo;

	private TypewriterEffect currentTwEffect;

	/// <summary>
	/// One state shared by the dialogue and tutorial panels, which is why a show or hide of one
	/// kind blocks the other.
	/// </summary>
	private EHudControllerState state;

	/// <summary>
	/// Set true only when typewriting ends or the quit button is pressed, and reset on every fresh
	/// show. OnHideDialoguePanel and OnHideTutorialPanel do nothing while it is false.
	/// </summary>
	private bool isReadyToHide;

	private DialogueManager dialogueManager;

	/// <summary>
	/// When false, HidePanels leaves the panel on screen and only tells the relevant manager that
	/// it has finished.
	/// </summary>
	private bool hideOnEnding;

	public UITweener tutorialTweener;

	public GameObject leftTutorialGo;

	public GameObject TutorialQuitButton;

	public UISprite tutorialSprite;

	private Tutorial currentTutorial;

	public UILabel currentTutorialTitleLabel;

	public UILabel currentTutorialTextLabel;

	private GameObject currentTutorialGo;

	private TutorialManager tutorialManager;

	private GameManager gameManager;

	/// <summary>
	/// Defaults for the durations. Values set in the inspector replace them once the component is
	/// deserialized.
	/// </summary>
	public HUDController()
	{
		defaultFadeInDuration = 1.5f;
		defaultFadeOutDuration = 1f;
		flashFrameDuration = 0.035f;
	}

	public virtual void Awake()
	{
		// Starts hidden, with every panel inactive, so the first show takes the hidden branch and
		// activates the panel.
		state = EHudControllerState.eHIDED;
		dialogueManager = DialogueManager.GetInstance();
		tutorialManager = TutorialManager.GetInstance();
		gameManager = GameManager.GetInstance();
		hudAudioSource = AudioController.InitAudioSource(gameObject);
		leftDialogueGo.SetActive(false);
		rightDialogueGo.SetActive(false);
		leftTutorialGo.SetActive(false);
	}

	/// <summary>
	/// Returns the cached instance, or else the first HUDController found in the scene, or else a
	/// new component on a new GameObject named "HUD".
	/// </summary>
	public static HUDController GetInstance()
	{
		if (!instance)
		{
			instance = (HUDController)UnityEngine.Object.FindObjectOfType(typeof(HUDController));
			if (!instance)
			{
				GameObject gameObject = new GameObject("HUD");
				instance = (HUDController)gameObject.AddComponent(typeof(HUDController));
			}
		}
		return instance;
	}

	/// <summary>
	/// True in two cases: a tutorial was last shown and the HUD is fully hidden, or a dialogue was
	/// last shown, in any state. In both cases the game must also not be paused. Example: with a
	/// tutorial still showing (eSHOWING), the first test fails and the second fails, so the result
	/// is false.
	/// </summary>
	public virtual bool CanShowNewDialoguePanel()
	{
		bool canShow = showingType == ShowingType.TUTORIAL;
		if (canShow)
		{
			canShow = state == EHudControllerState.eHIDED;
		}
		if (!canShow)
		{
			canShow = showingType == ShowingType.DIALOGUE;
		}
		if (canShow)
		{
			canShow = gameManager.currentGameState != EGameState.eSTATE_PAUSED;
		}
		return canShow;
	}

	/// <summary>
	/// Mirror of CanShowNewDialoguePanel: a new tutorial may follow a dialogue only after the HUD
	/// is fully hidden, but it may follow a tutorial in any state, as long as the game is not
	/// paused.
	/// </summary>
	public virtual bool CanShowNewTutorialPanel()
	{
		bool canShow = showingType == ShowingType.DIALOGUE;
		if (canShow)
		{
			canShow = state == EHudControllerState.eHIDED;
		}
		if (!canShow)
		{
			canShow = showingType == ShowingType.TUTORIAL;
		}
		if (canShow)
		{
			canShow = gameManager.currentGameState != EGameState.eSTATE_PAUSED;
		}
		return canShow;
	}

	/// <summary>
	/// The pause menu opens only while no panel is visible or animating.
	/// </summary>
	public virtual bool CanShowPauseMenu()
	{
		return state == EHudControllerState.eHIDED;
	}

	/// <summary>
	/// From the hidden state this builds the panel and tweens it in. From the showing state it
	/// skips the tween and types the new text into the panel already open, which keeps its side,
	/// portrait and name. In either tweening state it only stores the dialogue and the flag.
	/// </summary>
	public virtual void OnShowDialoguePanel(Dialogue dialog, bool hideOnEnding_)
	{
		currentDialogue = dialog;
		hideOnEnding = hideOnEnding_;
		if (state == EHudControllerState.eHIDED)
		{
			// Only align "left" selects the left panel; any other value selects the right one.
			currentDialogueGo = ((!(dialog.align == "left")) ? rightDialogueGo : leftDialogueGo);
			currentDialogueGo.SetActive(true);
			currentDialogueLabel = (UILabel)currentDialogueGo.GetComponentInChildren(typeof(UILabel));
			// Cleared so the previous line does not show while the panel tweens in.
			currentDialogueLabel.text = string.Empty;
			UISprite characterSprite = ((!(dialog.align == "left")) ? rightCharacterSprite : leftCharacterSprite);
			if (dialog.attitude != string.Empty)
			{
				// The portrait sprite name is actor, underscore, attitude. For example, actor
				// "hero" with attitude "angry" gives "hero_angry"; an empty attitude uses the
				// actor name alone.
				characterSprite.spriteName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(dialog.actor, "_"), dialog.attitude);
			}
			else
			{
				characterSprite.spriteName = dialog.actor;
			}
			if (dialog.align == "left")
			{
				leftCharacterNameLabel.text = dialog.name;
			}
			else
			{
				rightCharacterNameLabel.text = dialog.name;
			}
			dialogueTweener.Play(true);
			// Reset so that a press during the tween-in cannot hide the panel before its text is
			// typed.
			isReadyToHide = false;
			state = EHudControllerState.eTWEENING_FOR_SHOWING;
			showingType = ShowingType.DIALOGUE;
		}
		else if (state == EHudControllerState.eSHOWING)
		{
			state = EHudControllerState.eTWEENING_FOR_SHOWING;
			// Sets the state that OnDialogueTweenPositionEnded expects for a finished show, then
			// calls it directly, so typing starts at once without replaying the tween.
			OnDialogueTweenPositionEnded();
		}
	}

	public virtual void OnShowTutorialPanel(Tutorial tuto, bool hideOnEnding_)
	{
		currentTutorial = tuto;
		hideOnEnding = hideOnEnding_;
		UISprite quitButtonSprite = (UISprite)TutorialQuitButton.GetComponentInChildren(typeof(UISprite));
		// The quit button shows Ok_Icon when the panel will hide on ending and PauseIcon
		// otherwise.
		quitButtonSprite.spriteName = ((!hideOnEnding) ? "PauseIcon" : "Ok_Icon");
		if (state == EHudControllerState.eHIDED)
		{
			currentTutorialGo = leftTutorialGo;
			currentTutorialGo.SetActive(true);
			currentTutorialTitleLabel.text = tuto.titletext;
			currentTutorialTextLabel.text = string.Empty;
			// The value "Item3D" hides the 2D sprite; any other value is used as the sprite name.
			if (tuto.item == "Item3D")
			{
				tutorialSprite.enabled = false;
			}
			else
			{
				tutorialSprite.enabled = true;
				tutorialSprite.spriteName = tuto.item;
			}
			AudioController.Play(hudAudioSource, tutorialPopupAudio);
			tutorialTweener.Play(true);
			isReadyToHide = false;
			state = EHudControllerState.eTWEENING_FOR_SHOWING;
			showingType = ShowingType.TUTORIAL;
		}
		else if (state == EHudControllerState.eSHOWING && showingType == ShowingType.TUTORIAL)
		{
			// The next tutorial of a sequence has the same item, so only its title changes.
			currentTutorialTitleLabel.text = tuto.titletext;
			state = EHudControllerState.eTWEENING_FOR_SHOWING;
			// Same direct jump to typing as in the dialogue case.
			OnTutorialTweenPositionEnded();
		}
	}

	/// <summary>
	/// Starts the reverse tween only when the text is done and the panel is fully shown; otherwise
	/// the call is ignored.
	/// </summary>
	public virtual void OnHideDialoguePanel()
	{
		if (isReadyToHide && state == EHudControllerState.eSHOWING)
		{
			state = EHudControllerState.eTWEENING_FOR_HIDDING;
			dialogueTweener.Play(false);
		}
	}

	public virtual void OnHideTutorialPanel()
	{
		if (isReadyToHide && state == EHudControllerState.eSHOWING)
		{
			state = EHudControllerState.eTWEENING_FOR_HIDDING;
			tutorialTweener.Play(false);
		}
	}

	/// <summary>
	/// Handles the end of the dialogue tween in either direction. The state field tells a finished
	/// show, which starts typing, from a finished hide, which deactivates the panel and notifies
	/// the managers.
	/// </summary>
	public virtual void OnDialogueTweenPositionEnded()
	{
		if (state == EHudControllerState.eTWEENING_FOR_SHOWING)
		{
			state = EHudControllerState.eSHOWING;
			// The TypewriterEffect is looked up under the current label on each show, so left and
			// right panels each use their own effect.
			currentTwEffect = (TypewriterEffect)currentDialogueLabel.GetComponentInChildren(typeof(TypewriterEffect));
			// Points the effect's end notification at this GameObject.
			currentTwEffect.onEndingTarget = gameObject;
			currentTwEffect.StartTypewritting(currentDialogue.text);
		}
		else if (state == EHudControllerState.eTWEENING_FOR_HIDDING)
		{
			state = EHudControllerState.eHIDED;
			currentDialogueGo.SetActive(false);
			currentDialogueGo = null;
			// Both managers are told, since either may be waiting for the HUD to free up.
			dialogueManager.OnHidedDialogue();
			tutorialManager.OnHidedDialogue();
		}
	}

	/// <summary>
	/// Tutorial counterpart of OnDialogueTweenPositionEnded; here the tutorial manager is notified
	/// first.
	/// </summary>
	public virtual void OnTutorialTweenPositionEnded()
	{
		if (state == EHudControllerState.eTWEENING_FOR_SHOWING)
		{
			state = EHudControllerState.eSHOWING;
			currentTwEffect = (TypewriterEffect)currentTutorialTextLabel.GetComponentInChildren(typeof(TypewriterEffect));
			currentTwEffect.onEndingTarget = gameObject;
			currentTwEffect.StartTypewritting(currentTutorial.captiontext);
		}
		else if (state == EHudControllerState.eTWEENING_FOR_HIDDING)
		{
			state = EHudControllerState.eHIDED;
			currentTutorialGo.SetActive(false);
			currentTutorialGo = null;
			tutorialManager.OnHidedTutorial();
			dialogueManager.OnHidedTutorial();
		}
	}

	public virtual void HideHUDButtons()
	{
		// Example: two hide calls raise the count to 2, and one ShowHUDButtons brings it back to
		// 1, so the buttons stay hidden until the second show.
		onHideHUDButtonsPetitions++;
		if (onHideHUDButtonsPetitions == 1)
		{
			for (int i = 0; i < tweensOnDialogue.Length; i++)
			{
				tweensOnDialogue[i].Play(false);
			}
			for (int i = 0; i < tweensOnTutorial.Length; i++)
			{
				tweensOnTutorial[i].Play(false);
			}
		}
	}

	public virtual void ShowHUDButtons()
	{
		// An unpaired call pushes the count below zero. A later hide then stops at 0 instead of 1
		// and does not tween the buttons out.
		onHideHUDButtonsPetitions--;
		if (onHideHUDButtonsPetitions == 0)
		{
			for (int i = 0; i < tweensOnDialogue.Length; i++)
			{
				tweensOnDialogue[i].Play(true);
			}
			for (int i = 0; i < tweensOnTutorial.Length; i++)
			{
				tweensOnTutorial[i].Play(true);
			}
		}
	}

	/// <summary>
	/// Finishes the current panel by kind. Since showingType holds one value, at most one of the
	/// two branches runs.
	/// </summary>
	public virtual void HidePanels()
	{
		if (showingType == ShowingType.DIALOGUE)
		{
			if (hideOnEnding)
			{
				OnHideDialoguePanel();
			}
			else
			{
				dialogueManager.OnHidedDialogue();
			}
		}
		if (showingType == ShowingType.TUTORIAL)
		{
			if (hideOnEnding)
			{
				OnHideTutorialPanel();
			}
			else
			{
				tutorialManager.OnHidedTutorial();
			}
		}
	}

	public virtual void OnFadeIn(CustomTarget msg, float duration)
	{
		// Clears the previous receiver first so an earlier fade's callback is not fired again when
		// no valid target is given.
		fadeInOutTweener.eventReceiver = null;
		fadeInOutTweener.callWhenFinished = null;
		if (msg != null && msg.IsValid())
		{
			fadeInOutTweener.eventReceiver = msg.target;
			fadeInOutTweener.callWhenFinished = msg.message;
		}
		fadeInOutTweener.duration = duration;
		// Fade in plays the shared tweener forward with ease-in; OnFadeOut plays it in reverse
		// with ease-out.
		fadeInOutTweener.method = UITweener.Method.EaseIn;
		fadeInOutTweener.Play(true);
	}

	public virtual void OnFadeOut(CustomTarget msg, float duration)
	{
		fadeInOutTweener.eventReceiver = null;
		fadeInOutTweener.callWhenFinished = null;
		if (msg != null && msg.IsValid())
		{
			fadeInOutTweener.eventReceiver = msg.target;
			fadeInOutTweener.callWhenFinished = msg.message;
		}
		fadeInOutTweener.duration = duration;
		fadeInOutTweener.method = UITweener.Method.EaseOut;
		fadeInOutTweener.Play(false);
	}

	public virtual void OnFadeOut(CustomTarget msg)
	{
		OnFadeOut(msg, defaultFadeOutDuration);
	}

	public virtual void OnFadeIn(CustomTarget msg)
	{
		OnFadeIn(msg, defaultFadeInDuration);
	}

	public virtual void OnFlashFrame()
	{
		flashFrameTweener.duration = flashFrameDuration;
		flashFrameTweener.Play(true);
		// Reset after Play rewinds the flash, so each call runs it from its start.
		flashFrameTweener.Reset();
	}

	public virtual void OnFlashFrame(float duration)
	{
		flashFrameTweener.duration = duration;
		flashFrameTweener.Play(true);
		flashFrameTweener.Reset();
	}

	public virtual void OnTypewrittingEnded()
	{
		isReadyToHide = true;
	}

	/// <summary>
	/// A first press while text is still typing shows the rest at once; a press after typing has
	/// ended hides the panel. With no effect yet, it forces readiness and hides immediately.
	/// </summary>
	public virtual void OnQuitButtonPressed()
	{
		if (currentTwEffect)
		{
			if (currentTwEffect.IsEnded())
			{
				isReadyToHide = true;
				HidePanels();
			}
			else
			{
				currentTwEffect.Flush();
			}
		}
		else
		{
			isReadyToHide = true;
			HidePanels();
		}
	}

	/// <summary>
	/// Unlike the quit button, this never forces readiness and does nothing before a
	/// TypewriterEffect has been assigned.
	/// </summary>
	public virtual void OnBackgroundPressed()
	{
		if (currentTwEffect)
		{
			if (currentTwEffect.IsEnded())
			{
				HidePanels();
			}
			else
			{
				currentTwEffect.Flush();
			}
		}
	}

	public virtual void OnHidedPauseMenu()
	{
		dialogueManager.OnHidedPauseMenu();
	}

	public virtual void Main()
	{
	}
}
