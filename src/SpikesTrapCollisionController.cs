/*
 * Applies spike damage on contact. It looks at the SpikesTrap on the same object and only acts
 * while that trap's makesHurt is set.
 */
using UnityEngine;

[System.Serializable]
public class SpikesTrapCollisionController : MonoBehaviour
{
      private SpikesTrap spikesTrap;
      
      public SpikesTrapCollisionController() {}
      
      public virtual void Start()
      {
            gameObject.layer = LayerNames.CollisionTraps;
            // The SpikesTrap must sit on this same GameObject, or the reference is null.
            spikesTrap = gameObject.GetComponent<SpikesTrap>();
      }
      
      public virtual void OnCollisionEnter(Collision collision)
      {
            GameObject colliderGameObject = collision.gameObject;
            // The else belongs to the inner if, so enemies are only notified while the spikes are
            // harmful, and non-player objects on other layers are ignored.
            if (spikesTrap.makesHurt) if (colliderGameObject.CompareTag(GameTags.Player))
            {
                  GameUtils.playerController.OnExplosionHit(collision.contacts[0], spikesTrap.damageInflicted);
                  // This switches off Player and CollisionTraps collisions for the whole physics
                  // world, not only for this trap, and nothing here turns them back on.
                  Physics.IgnoreLayerCollision(LayerNames.Player, LayerNames.CollisionTraps, true);
            }
            else if (colliderGameObject.layer == LayerNames.Enemies) colliderGameObject.SendMessage("OnTrapHit", SendMessageOptions.DontRequireReceiver);
      }
}
