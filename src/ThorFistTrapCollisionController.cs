/*
 * Applies Thor fist damage on contact. It reads the ThorFistTrap on its parent object and only
 * acts while that trap's makesHurt is set.
 */
using UnityEngine;

[System.Serializable]
public class ThorFistTrapCollisionController : MonoBehaviour
{
      /// <summary>
      /// Passed along with the contact to the player's hit handler; it stays zero unless set in the
      /// editor.
      /// </summary>
      public Vector3 hitDirection;
      private ThorFistTrap thorFistTrap;
      
      public ThorFistTrapCollisionController()
      {
            hitDirection = Vector3.zero;
      }
      
      public virtual void Start()
      {
            gameObject.layer = LayerNames.CollisionTraps;
            // Requires a parent that carries ThorFistTrap; the lookup does not search further up
            // the hierarchy.
            thorFistTrap = gameObject.transform.parent.gameObject.GetComponent<ThorFistTrap>();
      }
      
      public virtual void OnCollisionEnter(Collision collision)
      {
            GameObject colliderGameObject = collision.gameObject;
            // The else belongs to the inner if, so enemies are only notified during a strike, and
            // non-player objects on other layers are ignored.
            if (thorFistTrap.makesHurt) if (colliderGameObject.CompareTag(GameTags.Player))
            {
                  GameUtils.playerController.OnExplosionHit(collision.contacts[0], hitDirection, thorFistTrap.damageInflicted);
                  // This switches off Player and CollisionTraps collisions globally, and the same
                  // layer is used by the spike traps.
                  Physics.IgnoreLayerCollision(LayerNames.Player, LayerNames.CollisionTraps, true);
            }
            else if (colliderGameObject.layer == LayerNames.Enemies) colliderGameObject.SendMessage("OnTrapHit", SendMessageOptions.DontRequireReceiver);
      }
}
