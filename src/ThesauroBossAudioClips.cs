/*
 * Serializable group of boss sound clips filled in from the Unity inspector; it holds references
 * only, with no playback logic.
 */
using UnityEngine;

/// <summary>
/// Thesauro boss audio clips.
/// </summary>
[System.Serializable]
public class ThesauroBossAudioClips
{
	public AudioClip idleAudioClip;
	public AudioClip walkingAudioClip;
	public AudioClip runningAudioClip;
	public AudioClip flyingAudioClip;
	public AudioClip landedAudioClip;
	public AudioClip weaponShootAudioClip;
	public AudioClip weaponExplosionAudioClip;
	public AudioClip shieldImpactAudioClip;
	public AudioClip shieldOffAudioClip;
	public AudioClip shieldOnAudioClip;

	/// <summary>
	/// Kept separate from deathAudioClip, so a death can use both an explosion sound and a death
	/// sound.
	/// </summary>
	public AudioClip deathExplosionAudioClip;

	public AudioClip liftUpAudioClip;
	public AudioClip landingAudioClip;
	public AudioClip tauntAudioClip;

	public AudioClip hitAudioClip;
	public AudioClip deathAudioClip;
}
