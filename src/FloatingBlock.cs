/*
 * Moves a platform between its starting position and a point heightOffset above it using iTween,
 * playing a sound at the start and end of each trip. OnMoveToDestination and OnMoveToOrigin start
 * the trips; iTween then calls OnPlatformReachedDestination or OnPlatformReachedGround by name
 * when the movement finishes. Messages go out when the platform arrives at the top and as soon as
 * it starts to descend.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FloatingBlock : MonoBehaviour
{
      public float heightOffset;
      private AudioSource audioSource;
      public AudioClip goingUpSound;
      public AudioClip goingDownSound;
      public AudioClip reachedDestinationSound;
      public AudioClip reachedGroundSound;
      public float durationToDestination;
      public float durationToOrigin;
      public iTween.EaseType easetypeToDestination;
      public iTween.EaseType easetypeToOrigin;
      public CustomTarget [] onPlatformInPlaceMessages;
      public CustomTarget[] onPlatformGoingDownMessages;
      private Vector3 destinationPosition;
      private Vector3 originalPosition;
      private Hashtable iTweenHashtable;
      
      public FloatingBlock()
      {
            heightOffset = 3f;
            easetypeToDestination = iTween.EaseType.easeInSine;
            easetypeToOrigin = iTween.EaseType.easeInOutSine;
            destinationPosition = Vector3.zero;
            originalPosition = Vector3.zero;
      }
      
      public virtual void Awake()
      {
            originalPosition = transform.position;
            destinationPosition = originalPosition;
            // The target is fixed in Awake: a block at (2, 0, 5) with heightOffset 3 rises to (2,
            // 3, 5), and changing heightOffset afterwards has no effect.
            destinationPosition.y += heightOffset;
            // Both trips share this single source, so a new clip started mid-trip replaces the
            // previous one.
            audioSource = AudioController.InitAudioSource(gameObject);
      }
      
      public virtual void OnMoveToDestination()
      {
            // The oncomplete value is a method name that iTween invokes on this GameObject, so
            // renaming OnPlatformReachedDestination breaks the callback silently.
            iTweenHashtable = iTween.Hash("x", destinationPosition.x, "y", destinationPosition.y, "z", destinationPosition.z, "easetype", easetypeToDestination, "time", durationToDestination, "oncomplete", "OnPlatformReachedDestination");
            iTween.MoveTo(gameObject, iTweenHashtable);
            AudioController.Play(audioSource, goingUpSound);
      }
      
      public virtual void OnPlatformReachedDestination()
      {
            AudioController.Play(audioSource, reachedDestinationSound);
            // Sent only once the rise finishes, not when it begins.
            foreach (CustomTarget target in onPlatformInPlaceMessages) target.Send();
      }
      
      public virtual void OnMoveToOrigin()
      {
            // Returns to the position captured in Awake, again naming its completion handler as a
            // string.
            iTweenHashtable = iTween.Hash("x", originalPosition.x, "y", originalPosition.y, "z", originalPosition.z, "easetype", easetypeToOrigin, "time", durationToOrigin, "oncomplete", "OnPlatformReachedGround");
            iTween.MoveTo(gameObject, iTweenHashtable);
            AudioController.Play(audioSource, goingDownSound);
            // Unlike the arrival messages, these go out immediately at the start of the descent,
            // before the platform reaches the ground.
            foreach (CustomTarget target in onPlatformGoingDownMessages) target.Send();
      }
      
      public virtual void OnPlatformReachedGround()
      {
            AudioController.Play(audioSource, reachedGroundSound);
      }
}
