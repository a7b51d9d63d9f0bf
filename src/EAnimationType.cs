/*
 * A serializable two-value enum whose default, zero, is eHUMANOID.
 */
using UnityEngine;

[System.Serializable]
public enum EAnimationType
{
	eHUMANOID,
	eGENERIC
}
