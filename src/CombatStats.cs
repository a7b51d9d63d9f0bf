/*
 * Serializable bag of combat tuning and per-character state: static distance thresholds, health
 * with an untouchable timer, current damage, the targeted enemy and particle prefabs, with no
 * behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class CombatStats
{
	[NonSerialized]
	public static float BEGIN_DASH_DIST = 2.75f;

	[NonSerialized]
	public static float COMBO_ATTACK_MAX_DIST = 1.5f;

	[NonSerialized]
	public static float ATTACK_MAX_DIST = 1f;
	
	[NonSerialized]
	public static float AUTO_AIM_MAX_DIST = 3;
	
	public float healthMax = 100.0f;
	public float health;
	public float untouchableMaxTime = 2.0f;
	
	[NonSerialized]
	public float untouchableTimer;

	[NonSerialized]
	public bool isUntouchable;
	
	public float maxHeightDiffToAttack = 0.25f;

	[NonSerialized]
	public int currentAttackDamage = 10;
	public GameObject targetEnemy;
	
	[NonSerialized]
	public Vector3 autoAimTargetDir = Vector3.zero;

	public GameObject hitParticlesFX;
	public GameObject deathParticlesFX;

	public CombatStats()
	{
		// Runs after the field initializers, so health starts equal to healthMax's initial value
		// of 100.
		health = healthMax;
	}
}
