/*
 * Cycles a particle flame on and off on a timer and plays or stops two audio sources to match.
 * While isOn, Update advances controlTimer; once emitting has lasted more than maxTimeOn it stops,
 * and once it has been idle for more than maxTimeOff it starts again, with each switch resetting
 * the timer. TurnOn and TurnOff change isOn and force the matching emission state, while Switch
 * only flips isOn.
 */
using UnityEngine;

[System.Serializable]
public class FlamesTrap : MonoBehaviour
{
      public float damageInflicted;
      private ParticleEmitter mParticleEmitter;
      public float maxTimeOn;
      public float maxTimeOff;
      private bool isOn;
      private bool isEmitting;
      private float controlTimer;
      public AudioSource leakActionSource;
      public AudioSource leakLoopSource;
      
      public FlamesTrap()
      {
            damageInflicted = 10f;
            maxTimeOn = 3.5f;
            maxTimeOff = 1.5f;
            isOn = true;
            // The cycle begins in the emitting phase, so the first stop comes after maxTimeOn
            // seconds, not after maxTimeOff.
            isEmitting = true;
      }
      
      public virtual void Awake()
      {
            // The legacy particleEmitter is cached once here; the object needs one, because
            // StartEmitting and StopEmitting use it directly.
            mParticleEmitter = particleEmitter;
            // The loop source repeats by itself, so it only has to be started and stopped when the
            // phase changes.
            leakLoopSource.loop = true;
      }
      
      public virtual void Update()
      {
            if (isOn)
            {
                  controlTimer += Time.deltaTime;
                  // With the defaults the flame runs about 3.5 s and rests about 1.5 s; strict
                  // greater-than comparisons mean a phase ends on the first frame after its limit.
                  if ((isEmitting) && !(controlTimer <= maxTimeOn)) StopEmitting();
                  else if (!(isEmitting) && !(controlTimer <= maxTimeOff)) StartEmitting();
            }
      }
      
      public virtual void StartEmitting()
      {
            mParticleEmitter.emit = true;
            // Resetting the timer here means the off phase is timed from this call, including when
            // TurnOn or TurnOff calls it.
            controlTimer = 0;
            isEmitting = true;
            AudioController.Play(leakActionSource);
            AudioController.Play(leakLoopSource);
      }
      
      public virtual void StopEmitting()
      {
            mParticleEmitter.emit = false;
            controlTimer = 0;
            isEmitting = false;
            AudioController.Stop(leakActionSource);
            AudioController.Stop(leakLoopSource);
      }
      
      public virtual void TurnOn()
      {
            // Guarded, so repeated TurnOn calls do not restart the emission or the sounds.
            if (isOn==false)
            {
                  isOn = true;
                  StartEmitting();
            }
      }
      
      public virtual void TurnOff()
      {
            if (isOn)
            {
                  isOn = false;
                  StopEmitting();
            }
      }
      
      public virtual void Switch()
      {
            // Leaves emission and audio as they were; turning off this way freezes the current
            // phase instead of stopping the flame, and turning on resumes counting from the saved
            // timer.
            isOn = !isOn;
      }
}
