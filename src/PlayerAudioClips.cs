/*
 * Inspector-assigned audio clips for player actions, mostly a voice clip and a sound effect per
 * event such as attacking, being hit, dying by cause, jumping, rolling, landing, pushing and
 * throwing, plus a pitch randomness value; the component only holds data and plays nothing itself.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerAudioClips : MonoBehaviour
{
	public float pitchRandomness = 0.08f;

	public AudioClip attackVoice;
    public AudioClip swordSwing1SFX;
    public AudioClip swordSwing2SFX;

    public AudioClip regularHitVoice;
    public AudioClip regularHitSFX;

    public AudioClip explosionHitVoice;
    public AudioClip explosionHitSFX;

    public AudioClip regularDeadVoice;
    public AudioClip regularDeadSFX;

    public AudioClip explosionDeadVoice;
    public AudioClip explosionDeadSFX;

    public AudioClip dropDeadVoice;
    public AudioClip dropDeadSFX;

    public AudioClip jumpVoice;
    public AudioClip jumpSFX;

    public AudioClip endJumpVoice;
    public AudioClip endJumpSFX;
    
    public AudioClip rollVoice;
    public AudioClip rollSFX;
    
    public AudioClip hardLandVoice;
    public AudioClip hardLandSFX;

    public AudioClip beginPush;
    public AudioClip pushing;
    
    public AudioClip throwObject;
}
