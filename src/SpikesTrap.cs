/*
 * Raises and lowers spikes in an endless loop of two iTween moves that hand off to each other.
 * Start records the rest position, computes the raised position, and begins rising. Each finished
 * move calls SwitchPlayDirection, which flips playDirection and starts the opposite move.
 * makesHurt is set true when the rise starts, playing soundUp, and cleared as soon as the rise
 * completes. SpikesTrapCollisionController reads makesHurt to decide whether a contact does
 * damage.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class SpikesTrap : MonoBehaviour
{
      public Vector3 localPositionOffset;
      public float forwardMovementTime;
      public float forwardMovementDelay;
      public float backwardMovementTime;
      public float backwardMovementDelay;
      public int damageInflicted;
      private AudioSource audioSource;
      public AudioClip soundUp;
      public AudioClip soundDown;
      [System.NonSerialized]
      public bool makesHurt;
      private Vector3 originPosition;
      private Vector3 destinationPosition;
      /// <summary>
      /// True while the next or current move is the rise; it starts true to match the first move
      /// that Start triggers.
      /// </summary>
      private bool playDirection;
      private Hashtable iTweenHashtable;
      Transform mTransform;
      
      public SpikesTrap()
      {
            localPositionOffset = new Vector3(0, 1f, 0);
            forwardMovementTime = 0.5f;
            forwardMovementDelay = 2.5f;
            backwardMovementTime = 1.5f;
            backwardMovementDelay = 1f;
            damageInflicted = 1;
            originPosition = Vector3.zero;
            destinationPosition = Vector3.zero;
            playDirection = true;
      }
      
      public virtual void Start()
      {
            mTransform = transform;
            originPosition = mTransform.position;
            // TransformDirection rotates the offset but ignores scale, so the default (0, 1, 0)
            // moves the spikes one unit along their own up axis.
            destinationPosition = mTransform.position + mTransform.TransformDirection(localPositionOffset);
            audioSource = AudioController.InitAudioSource(gameObject);
            // The loop starts without a callback, so the first rise waits forwardMovementDelay
            // before it moves.
            PlayForwardMovement();
      }
      
      public virtual void SwitchPlayDirection()
      {
            // With the defaults a full cycle takes 2.5 s of delay plus 0.5 s up, then 1 s of delay
            // plus 1.5 s down, which is 5.5 s.
            playDirection = !playDirection;
            if (playDirection) PlayForwardMovement();
            else
            {
                  // The spikes are harmful only during the 0.5 s rise; they stop hurting the
                  // moment they reach the top.
                  SetMakesHurt(false);
                  PlayBackwardMovement();
            }
      }
      
      public virtual void PlayForwardMovement()
      {
            // onstart fires after the delay, so SetMakesHurt(true) and its sound come at the
            // moment the spikes begin to move.
            iTweenHashtable = iTween.Hash("position", destinationPosition, "time", forwardMovementTime, "delay", forwardMovementDelay, "easetype", iTween.EaseType.easeInOutBack, "onstart", "SetMakesHurt", "onstartparams", true, "oncomplete", "SwitchPlayDirection");
            iTween.MoveTo(gameObject, iTweenHashtable);
      }
      
      public virtual void PlayBackwardMovement()
      {
            // The descent plays its own sound at the start and sets no harm flag, so it stays
            // harmless.
            iTweenHashtable = iTween.Hash("position", originPosition, "time", backwardMovementTime, "delay", backwardMovementDelay, "easetype", iTween.EaseType.linear, "onstart", "PlayAudioDown", "oncomplete", "SwitchPlayDirection");
            iTween.MoveTo(gameObject, iTweenHashtable);
      }
      
      public virtual void PlayAudioDown()
      {
            AudioController.Play(audioSource, soundDown);
      }
      
      public virtual void SetMakesHurt(bool hurt)
      {
            makesHurt = hurt;
            // Only a true value plays the rising sound; clearing the flag is silent.
            if (makesHurt) AudioController.Play(audioSource, soundUp);
      }
      
      public virtual bool GetMakesHurt()
      {
            return makesHurt;
      }
}
