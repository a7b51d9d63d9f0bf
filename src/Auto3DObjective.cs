/*
 * Stores a scale and spawn position that are left unserialized so they are set at runtime, plus a
 * readiness flag that starts true.
 */
using UnityEngine;

// Controls an AutoObjective object
[System.Serializable]
public class Auto3DObjective : MonoBehaviour
{
      [System.NonSerialized]
      public float auto3DScale;
      [System.NonSerialized]
      public Vector3 spawnPosition;
      public bool readyToUseAuto3DOnIt;
      
      public Auto3DObjective()
      {
            readyToUseAuto3DOnIt = true;
            spawnPosition = Vector3.zero;
      }
}
