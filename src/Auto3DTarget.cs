/*
 * Drives a puzzle target through three states: disabled, armed (Init), and on or off, with used
 * recording whether it was activated while on. Start turns the collider into a trigger, forces the
 * layer, sets the tag unless the object is already tagged as a puzzle, and finishes by disabling
 * the object until Init is called. Non-fake targets show their state through the material on their
 * particle system's renderer.
 */
using UnityEngine;

//
// Auto3D Target: Script that controls each one of the Auto3Dargets.
// Has the status ON or OFF. The On or Off Material must be assigned on the editor.
//
[System.Serializable]
public class Auto3DTarget : MonoBehaviour
{
      public bool on;
      public bool used;
      public bool fake;
      public Material materialOff;
      public Material materialOn;
      private ParticleSystem particles;
      
      public Auto3DTarget()
      {
            // Targets are fake by default, and fake ones never look up or recolor particles.
            fake = true;
      }
      
      public virtual void Start()
      {
            if (gameObject.collider) gameObject.collider.isTrigger = true;
            if (!gameObject.CompareTag(GameTags.Puzzle)) gameObject.tag = GameTags.Auto3DTarget;
            gameObject.layer = LayerNames.Auto3DTargets;
            if (!fake)
            {
                  particles = gameObject.GetComponent<ParticleSystem>();
                  // Starting from materialOff makes a freshly armed target read as off.
                  if (particles) particles.renderer.material = materialOff;
            }
            // Disable deactivates the GameObject, so the target stays hidden until something calls
            // Init.
            Disable();
      }
      
      public virtual void Init()
      {
            on = false;
            used = false;
            enabled = true;
            gameObject.SetActive(true);
            // The particles reference is only cached for non-fake targets in Start, so this reset
            // is skipped both for fake targets and before Start has run.
            if (!fake && particles) particles.renderer.material = materialOff;
      }
      
      public virtual void SetOn()
      {
            on = true;
            // Expects particles to have been cached, meaning a non-fake target whose object has a
            // ParticleSystem; SetOff has the same requirement.
            particles.renderer.material = materialOn;
      }
      
      public virtual void SetOff()
      {
            on = false;
            particles.renderer.material = materialOff;
      }
      
      public virtual void Disable()
      {
            on = false;
            used = false;
            enabled = false;
            gameObject.SetActive(false);
      }
      
      public virtual void OnUseAuto3DTarget()
      {
            // A use only counts while the target is on; an off target ignores the call.
            if (on) used = true;
      }
}
