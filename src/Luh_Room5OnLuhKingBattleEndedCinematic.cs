/*
 * Plays the cinematic that follows the king battle. Sequence 0 messages the king object, plays the
 * helmet clip at its position and starts a 0.5 second timer that then starts the dialogues.
 * Sequence 1 scales the bomb item and its effects up from zero and fades the effects in.
 * StartCinematic must run before that timer fires, because StartDialogues uses the manager it
 * fetches.
 */
using UnityEngine;

[System.Serializable]
public partial class Luh_Room5OnLuhKingBattleEndedCinematic : ComposedCinematic {

	public string[] dialogues;
	public Transform luhKingTransform;
	public AudioClip helmetToTheGroundAudio;
	public GameObject bombItem, itemEffects;
	private DialogueManager dialogueManager;
	private TimerUtility timerBeforeStartDialogues;

	public Luh_Room5OnLuhKingBattleEndedCinematic ()
	{
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void StartCinematic()
	{
		base.StartCinematic();
		dialogueManager = DialogueManager.GetInstance();
	}

	public override void OnTriggerCinematic()
	{
		base.OnTriggerCinematic();
	}

	public override void PlayAnimation(int numSequence)
	{
		switch (numSequence)
		{
		case 0:
			ThrowLuhKingHelmet();
			break;
		case 1:
			ActivateBombItem();
			break;
		}
		// Runs for any numSequence, including numbers the switch ignores.
		ChangeState(ComposedCinematic.EState.ePLAYING_FOR_ANIMATION);
	}

	public virtual void ThrowLuhKingHelmet()
	{
		// A new timer component is added to this GameObject, so the dialogue begins half a second
		// after the message and sound below.
		timerBeforeStartDialogues = (TimerUtility) gameObject.AddComponent(typeof(TimerUtility));
		timerBeforeStartDialogues.AddCallback(new TimerUtility.Callback(StartDialogues));
		timerBeforeStartDialogues.SetTimerDuration(0.5);
		timerBeforeStartDialogues.StartTimer();
		// With RequireReceiver, Unity logs an error if nothing on the king object handles this
		// message.
		luhKingTransform.SendMessage("OnUnSetReadyToUseAuto3DOnIt", SendMessageOptions.RequireReceiver);
		AudioController.PlayAtPosition(helmetToTheGroundAudio, luhKingTransform.position);
	}

	public virtual void ActivateBombItem()
	{
		System.Collections.Hashtable ht = null;
		// Starting at zero scale and tweening to one over 1 second makes the item grow into view
		// instead of appearing at full size.
		bombItem.transform.localScale = Vector3.zero;
		bombItem.SetActive(true);
		ht = iTween.Hash("scale", Vector3.one, "time", 1f, "easetype", iTween.EaseType.linear);
		iTween.ScaleTo(bombItem, ht);
		itemEffects.transform.localScale = Vector3.zero;
		itemEffects.transform.parent.gameObject.SetActive(true);
		ht = iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.linear);
		iTween.ScaleTo(itemEffects, ht);
		// The original colour is kept as the tween target and alpha is zeroed first. The effects
		// therefore fade in over 1 second while reaching full scale in 0.5.
		Color from = itemEffects.renderer.material.color;
		Color color = itemEffects.renderer.material.color;
		color.a = 0;
		itemEffects.renderer.material.color = color;
		ht = iTween.Hash("color", from, "time", 1f, "easetype", iTween.EaseType.linear);
		iTween.ColorTo(itemEffects, ht);
	}

	public virtual void StartDialogues()
	{
		// OnPlayingAnimationCompleted on this object is given to the manager as the sequence's
		// target.
		dialogueManager.AddSequence(dialogues, new CustomTarget(gameObject, "OnPlayingAnimationCompleted"));
		dialogueManager.StartDialogues();
	}
}
