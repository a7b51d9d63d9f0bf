/*
 * Runs the pickup sequence for a collectible item through a chain of iTween callbacks.
 * BeginInteraction marks the item type as available and grows the object. When that finishes,
 * FinishedScaleIn shrinks it while moving it to the player, then ShowGotItemInfo starts a
 * cinematic and queues a tutorial line. The tutorial's callback, OnShowGotItemInfoEnded, ends the
 * cinematic, sends the configured messages and deactivates the item. Start must have run before
 * interaction, because it caches the managers and the collider.
 */
using System.Collections;
using UnityEngine;
using System;

[Serializable]
[RequireComponent(typeof(SphereCollider))]
public class Item : MonoBehaviour
{
      public EItemType itemType;
      public string tutorialLineOnGotItem;
      public CustomTarget[] messagesOnGotItem;
      public AudioSource ambientLoopAudioSource;
      public AudioSource onGotItemAudioSource;
      public AudioClip onGotItemAudioClip;
      
      /// <summary>
      /// Reused for each tween; iTween.Hash builds a new table on every call, so earlier tweens
      /// keep their own.
      /// </summary>
      Hashtable iTweenHashtable;
      
      Transform mTransform;
      Collider mCollider;
      
      GameManager gameManager;
      ItemsManager itemsManager;
      TutorialManager tutorialManager;
      
      
      public Item() {}
      
      public virtual void Start()
      {
            // Putting the item on the interactive layer is what lets it be picked up, so this step
            // must not be removed.
            gameObject.layer = LayerNames.InteractiveObjects;
            mTransform = transform;
            mCollider = collider;
            gameManager = GameManager.GetInstance();
            itemsManager = ItemsManager.GetInstance();
            tutorialManager = TutorialManager.GetInstance();
      }
      
      public virtual void GetItem()
      {
            itemsManager.SetItemAvailable(itemType);
            // The availability is recorded before any animation runs, so the item counts as
            // collected even if the sequence is interrupted.
            iTweenHashtable = iTween.Hash("scale", Vector3.one * 1.5f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "FinishedScaleIn");
            iTween.ScaleTo(gameObject, iTweenHashtable);
            AudioController.Play(onGotItemAudioSource, onGotItemAudioClip);
            AudioController.Stop(ambientLoopAudioSource);
      }
      
      public virtual void FinishedScaleIn()
      {
            // Making the collider a trigger stops it from physically pushing the player as it
            // flies toward them.
            mCollider.isTrigger = true;
            // The shrink and the move below run together over the same 0.3 s, and only the
            // shrink's completion continues the chain.
            iTweenHashtable = iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "ShowGotItemInfo");
            iTween.ScaleTo(gameObject, iTweenHashtable);
            // Passing the player's Transform makes iTween use the player's current position as the
            // target.
            iTweenHashtable = iTween.Hash("position", GameUtils.playerTransform, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad);
            iTween.MoveTo(gameObject, iTweenHashtable);
      }
      
      public virtual void ShowGotItemInfo()
      {
            gameManager.BeginCinematic();
            // The callback names OnShowGotItemInfoEnded on this object, which closes the cinematic
            // once the line has been shown.
            tutorialManager.AddTutorial(tutorialLineOnGotItem, true, new CustomTarget(gameObject, "OnShowGotItemInfoEnded"));
            tutorialManager.StartTutorials();
      }
      
      public virtual void BeginInteraction()
      {
            GetItem();
      }
      
      public virtual void OnShowGotItemInfoEnded()
      {
            gameManager.EndCinematic();
            foreach (CustomTarget target in messagesOnGotItem) target.Send();
            // Deactivating comes last, after the messages, so the object stays active until the
            // whole sequence has run.
            gameObject.SetActive(false);
      }
}
