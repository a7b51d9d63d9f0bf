using UnityEngine;

[System.Serializable]
public enum EAIAttackType
{
	/// <summary>
	/// Contact is zero, so an Attack whose type is never set is a contact attack.
	/// </summary>
	eCONTACT_ATTACK,
	eSHOOT_ATTACK,
	eAOE_ATTACK,
	eKAMIKAZE_ATTACK
}
