/*
 * Exposes two inspector-assignable audio clips as public component fields.
 */
using System;
using UnityEngine;

[Serializable]
public class LuhKingAudioClips : MonoBehaviour
{
	public AudioClip frightReaction;
	
	public AudioClip beginEscape;
	
	public virtual void Main()
	{
	}
}
