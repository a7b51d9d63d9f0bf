/*
 * Holds the sound clips an enemy plays for each combat event, assigned in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class EnemyAudioClips : MonoBehaviour 
{
	public AudioClip preparingAttack;
	public AudioClip attack;
	public AudioClip postAttack;
	public AudioClip shootWeapon;
	public AudioClip hit;
	public AudioClip hitImpact;
	public AudioClip die;
	public AudioClip deathRattle;
	public AudioClip detectedTarget;
	public AudioClip lostTarget;
}
