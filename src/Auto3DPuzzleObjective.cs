/*
 * Stores the scale and spawn position that Auto3DPuzzleController fills from XML at runtime;
 * neither is serialized.
 */
using UnityEngine;

//
// Auto3DPuzzle objective.
//
[System.Serializable]
public class Auto3DPuzzleObjective : MonoBehaviour
{
      [System.NonSerialized]
      public float auto3DScale;
      [System.NonSerialized]
      public Vector3 spawnPosition;
      
      public Auto3DPuzzleObjective()
      {
            spawnPosition = Vector3.zero;
      }
}
