using UnityEngine;
using System.Collections;

//
// Will dictate the behaviour of a Game Object that can be picked up from the floor. 
// It will.
// 1) Appear in the unlocked treasure screen once has been picked up
// 2) Won't be picked up ever again when entering the level to which the object belongs
// 3) Can be shown in a picked up state. 
//
[System.Serializable]
public class Treasure : MonoBehaviour
{
      public string id;
      private AudioSource audioSource;
      public AudioClip getTreasureSound;
      private Hashtable iTweenHashtable;
      TreasuresManager treasuresManager;
      
      public Treasure() {}
      
      public virtual void Awake()
      {
            // Relies on TreasuresManager existing before this Awake runs.
            treasuresManager = TreasuresManager.GetInstance();
            audioSource = AudioController.InitAudioSource(gameObject);
            // A treasure already found loads in its picked-up state, with its particles stopped.
            if (treasuresManager.HasTreasure(id)) DeactivateParticles();
      }
      
      /// <summary>
      /// Calling this again replays the sound and saves the same id again; nothing here guards
      /// against a repeat.
      /// </summary>
      public virtual void GetTreasure()
      {
            AudioController.Play(audioSource, getTreasureSound);
            DeactivateParticles();
            treasuresManager.SaveTreasure(id);
      }
      
      public virtual void DeactivateParticles()
      {
            // Includes inactive children? No: only active ones are returned, so particles on
            // inactive children keep their state.
            Component[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in particleSystems)
            {
                  ps.Stop();
            }
      }
}
