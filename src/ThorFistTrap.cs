/*
 * Drives a crushing trap back and forth between two marker objects with chained iTween moves.
 * Start caches the markers, waits initialDelay if it is positive, and starts the first strike.
 * Each finished move calls SwitchPlayDirection: after a strike it shakes the camera and plays the
 * impact sound if the player is nearby, clears makesHurt and starts the return; after a return it
 * strikes again. ThorFistTrapCollisionController reads makesHurt to decide whether a contact does
 * damage. In the editor, gizmos draw the path between the markers.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThorFistTrap : MonoBehaviour
{
      public float initialDelay;
      public float forwardMovementTime;
      public float forwardMovementDelay;
      public float backwardMovementTime;
      public float backwardMovementDelay;
      public int damageInflicted;
      public bool makesHurt;
      public float maxDistanceToFeelShake;
      public GameObject origin;
      public Texture originIcon;
      public GameObject destination;
      public Texture destinationIcon;
      public AudioSource movementAudioSource;
      public AudioSource impactAudioSource;
      private Transform originTransform;
      private Transform destinationTransform;
      private bool playDirection;
      Hashtable iTweenHashtable;
      Transform mTransform;
      
      public ThorFistTrap()
      {
            forwardMovementTime = 0.75f;
            forwardMovementDelay = 0.5f;
            backwardMovementTime = 2.5f;
            backwardMovementDelay = 2f;
            damageInflicted = 1;
            maxDistanceToFeelShake = 10f;
            // True means the next move is a strike; it matches the first move that Start makes.
            playDirection = true;
      }
      
      /// <summary>
      /// Declared as an IEnumerator, so Unity runs Start as a coroutine, which allows the optional
      /// wait before the first strike.
      /// </summary>
      public virtual IEnumerator Start()
      {
            originTransform = origin.transform;
            destinationTransform = destination.transform;
            mTransform = transform;
            // A zero or negative delay skips the wait, and the strike begins in the same frame.
            if (!(initialDelay <= 0)) yield return new WaitForSeconds(initialDelay);
            PlayForwardMovement();
      }
      
      public virtual void SwitchPlayDirection()
      {
            // With the defaults a cycle takes 0.5 s of delay plus 0.75 s striking, then 2 s of
            // delay plus 2.5 s returning, which is 5.75 s.
            playDirection = !playDirection;
            if (playDirection) PlayForwardMovement();
            else
            {
                  // The shake and impact sound only happen when WithinDistance reports the player
                  // within maxDistanceToFeelShake, which defaults to 10 units; the trap itself
                  // moves either way.
                  if (MathFunctions.WithinDistance(GameUtils.player.transform.position, mTransform.position, maxDistanceToFeelShake))
                  {
                        // A new shake is built on every impact and handed to the camera manager.
                        ShakeParameters shake = new ShakeParameters(new Vector3(0.1f, 0.05f, 0.1f), 1f);
                        GameUtils.cameraManager.ShakePosition(shake);
                        AudioController.Play(impactAudioSource);
                  }
                  // Harm ends on impact, so only the 0.75 s strike can injure.
                  SetMakesHurt(false);
                  PlayBackwardMovement();
            }
      }
      
      public virtual void PlayForwardMovement()
      {
            // The marker positions are read each time a move starts, so moving a marker at runtime
            // changes the following strikes; onstart fires after the delay.
            iTweenHashtable = iTween.Hash("position", destinationTransform.position, "time", forwardMovementTime, "delay", forwardMovementDelay, "easetype", iTween.EaseType.easeInBack, "onstart", "SetMakesHurt", "onstartparams", true, "oncomplete", "SwitchPlayDirection");
            iTween.MoveTo(gameObject, iTweenHashtable);
      }
      
      public virtual void PlayBackwardMovement()
      {
            // The return is linear and slower than the strike, and its sound starts when the
            // movement begins.
            iTweenHashtable = iTween.Hash("position", originTransform.position, "time", backwardMovementTime, "delay", backwardMovementDelay, "easetype", iTween.EaseType.linear, "onstart", "PlayMovementAudio", "oncomplete", "SwitchPlayDirection");
            iTween.MoveTo(gameObject, iTweenHashtable);
      }
      
      public virtual void PlayMovementAudio()
      {
            AudioController.Play(movementAudioSource);
      }
      
      public virtual void SetMakesHurt(bool hurt)
      {
            makesHurt = hurt;
      }
      
      public virtual bool GetMakesHurt()
      {
            return makesHurt;
      }
      
      /// <summary>
      /// Each part is drawn only when its pieces are assigned: a blue line needs both markers, and
      /// each icon needs its marker and texture.
      /// </summary>
      public virtual void OnDrawGizmos()
      {
            if (origin && destination)
            {
                  Gizmos.color = Color.blue;
                  Gizmos.DrawLine(origin.transform.position, destination.transform.position);
            }
            // Gizmos.DrawIcon is given the texture's name, not the texture itself.
            if (origin && originIcon) Gizmos.DrawIcon(origin.transform.position, originIcon.name);
            if (destination && destinationIcon) Gizmos.DrawIcon(destination.transform.position, destinationIcon.name);
      }
}
