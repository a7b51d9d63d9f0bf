/*
 * Serializable pair of prefabs used for the player marker and the objective marker on a map.
 */
using System;
using UnityEngine;

[Serializable]
public class MapSymbols
{
	public GameObject playerSymbolPrefab;

	public GameObject objectiveSymbolPrefab;
}
