/*
 * Switches the selector's visuals as a pair: Enable activates the animated texture object and
 * turns its rotator on, Disable undoes both, so both fields must be assigned.
 */
using UnityEngine;

//
// Controls the red selector which needs a Grabber Objective
//
[System.Serializable]
public class GrabberObjectiveSelector : MonoBehaviour
{
      public GameObject animatedTexture;
      public RotateOverAxis rotator;
      
      public GrabberObjectiveSelector() {}
      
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
