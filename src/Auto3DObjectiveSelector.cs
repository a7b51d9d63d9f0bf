/*
 * Switches the selector's visuals as a pair: Enable activates the animated texture object and
 * turns its rotator on, Disable undoes both, so both fields must be assigned.
 */
using UnityEngine;

//
// Control the blue selector the needs a Auto3DObjective
//
[System.Serializable]
public class Auto3DObjectiveSelector : MonoBehaviour
{
      public GameObject animatedTexture;
      public RotateOverAxis rotator;
      
      public Auto3DObjectiveSelector() {}
      
      public virtual void Enable()
      {
            animatedTexture.SetActive(true);
            rotator.enabled = true;
      }
      
      public virtual void Disable()
      {
            animatedTexture.SetActive(false);
            rotator.enabled = false;
      }
}
