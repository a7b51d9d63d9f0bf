/*
 * Debug hooks that reach scene objects directly. Boss controllers found by type are forced to
 * activate, die or take a mortal hit, and a dialogue is shown by its hashed key. Mute silences
 * audio and marks the DebugManager on this object as muted.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugInput : MonoBehaviour
{
	private DebugManager debugManager;

	public virtual void Start ()
	{
		// Mute writes to this DebugManager, so one must be on the same object.
		debugManager = (DebugManager)gameObject.GetComponent(typeof(DebugManager));
	}

	public virtual void Update ()
	{
	}

	public virtual void MetronBossFullActive ()
	{
		((AIMetronBossController)FindObjectOfType(typeof(AIMetronBossController))).FullyActivation();
	}

	public virtual void MetronBossDead ()
	{
		((AIMetronBossController)FindObjectOfType(typeof(AIMetronBossController))).Destroyed();
	}

	public virtual void ThesauroBossDead ()
	{
		// The coroutine runs on this component, so it stops if this object is disabled.
		StartCoroutine(((AIThesauroBossController)FindObjectOfType(typeof(AIThesauroBossController))).ReceiveMortalHit());
	}

	public virtual void BeginCinematic ()
	{
		LocalizationManager.GetInstance().ShowDialogue(Animator.StringToHash("BoxWasEmpty"));
	}

	public virtual void Mute ()
	{
		var listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
		AudioListener.pause = true;
		AudioListener.volume = 0;
		debugManager.mute = true;
	}
}
