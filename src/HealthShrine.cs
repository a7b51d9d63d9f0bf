/*
 * Heals the player for as long as they stand inside this object's trigger and sends one message
 * the first time their health reaches its maximum. The trigger callbacks toggle playerInside by
 * tag, and Update applies the healing each frame while it is set.
 */
using UnityEngine;

// Makes the player health increase
[System.Serializable]
public class HealthShrine : MonoBehaviour
{
      public float recoverySpeed;
      public CustomTarget messageOnFullyRecovered;
      private bool didSendMessage;
      private bool playerInside;
      
      public HealthShrine() {}
      
      public virtual void Update()
      {
            if (playerInside)
            {
                  // The rate is per second: with recoverySpeed 10 and a 0.05 s frame, the player
                  // gains 0.5 health that frame.
                  GameUtils.playerController.OnGainHealth(recoverySpeed * Time.deltaTime);
                  // Checks against combat.healthMax after healing; the message must be valid and
                  // not yet sent.
                  if ((GameUtils.playerController.GetHealth() >= GameUtils.playerController.combat.healthMax) && (messageOnFullyRecovered.IsValid() && !(didSendMessage)))
                  {
                        // Never cleared, so the message goes out at most once per shrine, even if
                        // the player leaves and returns.
                        didSendMessage = true;
                        messageOnFullyRecovered.Send();
                  }
            }
      }
      
      public virtual void OnTriggerEnter(Collider other)
      {
            if (other.CompareTag(GameTags.Player)) playerInside = true;
      }
      
      public virtual void OnTriggerExit(Collider other)
      {
            if (other.CompareTag(GameTags.Player)) playerInside = false;
      }
}
