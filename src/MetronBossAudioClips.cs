/*
 * Holds the boss's audio clips as inspector fields; AIMetronBossController fetches this component
 * from its own GameObject and plays the clips through its audio sources.
 */
using UnityEngine;

[System.Serializable]
public class MetronBossAudioClips : MonoBehaviour
{
	public AudioClip secondSemiactivation;
	public AudioClip fullyActivation;
	public AudioClip fullyActivationVoice;

	public AudioClip rotating;
	public AudioClip targetting;

	public AudioClip stunnedHandsDown;
	public AudioClip stunnedHandsDownLoop;
	public AudioClip stunnedWeakSpotVisible;

	public AudioClip preAttack1;
	public AudioClip preAttack2;
	public AudioClip preAttack3;

	public AudioClip attack3;

	public AudioClip hitHand;
	public AudioClip hitWeakSpot;

	public AudioClip dead;
}
