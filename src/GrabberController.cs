/*
 * Runs the grabber item as a state machine polled in Update. Activate finds the pickable object
 * closest to the player and, if it is visible, enters SELECT and puts selector markers on visible
 * pickables. A chosen object arrives through OnUseGrabberOnPickableObject, which starts a lift
 * tween and a sound loop and moves to ACTIVATION; the next frame turns the item ON and enters
 * PLAY, where a held finger steers the object. Releasing drops it into FALLING, and
 * NotifyDeactivation clears the target and returns to DISABLED.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GrabberController : MonoBehaviour
{
    public EGrabberControllerState currentGrabberControllerState = EGrabberControllerState.eSTATE_DISABLED;
    public GameObject target;

    private Transform targetTransform;
    private Rigidbody targetRigidbody;
    private PickableObject targetPickableObject;
    private AudioSource audioSourceLoop;
    private float movementSpeed;
    private Hashtable iTweenHashtable;

    public GameObject objectiveSelectorPrefab;
    public float objectiveSelectorHeightOffset = 0.1f;

    private ItemController itemController;

    private Vector3 desiredDirection = Vector3.zero;
    private Vector3 touchPosition = Vector3.zero;
    private Vector3 targetScreenPosition = Vector3.zero;
    private Vector3 targetToTouchPositionDirection = Vector3.zero;

    private InputManager inputManager;
    private ItemsManager itemsManager;

    public virtual void Awake()
    {
        inputManager = InputManager.GetInstance();
        itemsManager = ItemsManager.GetInstance();
        itemController = (ItemController)gameObject.GetComponent(typeof(ItemController));
        
        // A GrabberObjectiveSelector already in the scene serves as the marker template; hiding it
        // keeps it out of later FindObjectsOfType searches, which see only active objects, so each
        // clone must be activated after Instantiate.
        objectiveSelectorPrefab = ((GrabberObjectiveSelector)FindObjectOfType(typeof(GrabberObjectiveSelector))).gameObject;
        objectiveSelectorPrefab.SetActive(false);
    }
	
    public virtual void Update()
	{
        if (currentGrabberControllerState == EGrabberControllerState.eSTATE_DISABLED)
        {
	        return;
        }
        else if (currentGrabberControllerState == EGrabberControllerState.eSTATE_SELECT)
        {
	        HandleSelect();
        }
        else if (currentGrabberControllerState == EGrabberControllerState.eSTATE_ACTIVATION)
        {
	        HandleActivation();
        }
        else if (currentGrabberControllerState == EGrabberControllerState.eSTATE_PLAY)
        {
	        HandlePlay();
        }
        else if (currentGrabberControllerState == EGrabberControllerState.eSTATE_FALLING)
        {
        }
	}

	/// <summary>
	/// Selection needs no polling: OnUseGrabberOnPickableObject moves on to ACTIVATION once an
	/// object is chosen.
	/// </summary>
	public virtual void HandleSelect()
	{

	}

	/// <summary>
	/// Runs once, on the frame after a target was chosen: markers are hidden before the item turns
	/// ON and the camera switches.
	/// </summary>
	public virtual void HandleActivation()
	{
		UnmarkSelectableObjects();
		NotifyActivation();

		currentGrabberControllerState = EGrabberControllerState.eSTATE_PLAY;
	}
	
	public virtual void HandlePlay()
	{
		desiredDirection = Vector3.zero;
		
		if (inputManager.IsFingerDown())
		{
			touchPosition = inputManager.touchPosition;
			// The screen offset from object to finger becomes a ground-plane direction, screen x
			// to world x and screen y to world z; a finger 100 px right and 50 px above gives
			// (100, 0, 50).
			targetScreenPosition = GameUtils.mainCamera.WorldToScreenPoint(targetTransform.position);

			targetToTouchPositionDirection = touchPosition - targetScreenPosition;
			desiredDirection = new Vector3(targetToTouchPositionDirection.x, 0, targetToTouchPositionDirection.y);
			
			// Remove default movement when moved in this way.
			targetRigidbody.velocity = Vector3.zero;
		}
		else
		{
			// Leaves desiredDirection at zero, so the move below adds nothing; DropIt switches to
			// FALLING, so this method is not called again.
			DropIt();
		}
		
		// Apply movement.
		targetTransform.position = targetTransform.position + desiredDirection.normalized * movementSpeed * Time.deltaTime;
	}
	
	public virtual void DropIt()
	{
		// Both tweens are stopped so they no longer overwrite the object's height; STANDBY freezes
		// unit drain while the target stays held until NotifyDeactivation.
		iTween.StopByName(gameObject, "LiftingEffect");
		iTween.StopByName(gameObject, "FloatingEffect");

		itemController.currentState = EItemControllerState.eSTATE_STANDBY;

		targetPickableObject.Drop();
        
        currentGrabberControllerState = EGrabberControllerState.eSTATE_FALLING;
	}

	public virtual void MarkSelectableObjects()
	{
		PickableObject[] pickableObjects = (PickableObject[]) FindObjectsOfType(typeof(PickableObject));
		
		GrabberObjectiveSelector objectiveSelector;
		Vector3 selectorPosition;
		GameObject objectiveSelectorInstance;

		foreach (PickableObject pickableObject in pickableObjects)
		{
			// Skips pickables no camera sees this frame and those on the PickedUpObjects layer;
			// each pickable needs a MeshRenderer on itself or a child.
			if (!((MeshRenderer)pickableObject.GetComponentInChildren(typeof(MeshRenderer))).isVisible || pickableObject.gameObject.layer == LayerNames.PickedUpObjects)
				continue;
			
			objectiveSelector = null;
			objectiveSelector = (GrabberObjectiveSelector)pickableObject.GetComponentInChildren(typeof(GrabberObjectiveSelector));
			
			// Reuses a marker left under the object by an earlier selection; otherwise clones the
			// template, raised along the object's up axis and parented so it follows.
			if (!objectiveSelector)
			{
				selectorPosition = pickableObject.transform.position + objectiveSelectorHeightOffset * pickableObject.transform.up;
				
				objectiveSelectorInstance = (GameObject)Instantiate(objectiveSelectorPrefab);
				objectiveSelectorInstance.transform.position = selectorPosition;
				objectiveSelectorInstance.transform.parent = pickableObject.transform;
				
				objectiveSelectorInstance.SetActive(true);
			}
			else
			{
				objectiveSelector.Enable();
			}
		}
	}

	public virtual void UnmarkSelectableObjects()
	{
		GrabberObjectiveSelector[] markedObjects = (GrabberObjectiveSelector[]) FindObjectsOfType(typeof(GrabberObjectiveSelector));
		
		foreach (GrabberObjectiveSelector markedObject in markedObjects)
		{
			// Every active marker is disabled, including those on objects that were not chosen.
			markedObject.Disable();
		}
	}

	public virtual void BeginLiftingEffect()
	{
		// Raises the target 0.65 units over movementSpeed seconds, so weight 2 gives a 0.5 s lift;
		// iTween feeds each value to UpdateLiftingEffect, then calls BeginFloatingEffect.
		iTweenHashtable = iTween.Hash("name", "LiftingEffect",
		                              "from", targetTransform.position.y,
		                              "to", targetTransform.position.y + 0.65f,
		                              "time", 1f * movementSpeed,
		                              "easetype", iTween.EaseType.easeOutSine,
		                              "onupdate", "UpdateLiftingEffect",
		                              "oncomplete", "BeginFloatingEffect");
		iTween.ValueTo(gameObject, iTweenHashtable);
	}
		
	public virtual void UpdateLiftingEffect(float y)
	{
		// Only y is written, so HandlePlay's x and z steering works alongside the tween.
		targetTransform.position = new Vector3(targetTransform.position.x, y, targetTransform.position.z);
	}
	
	public virtual void BeginFloatingEffect()
	{
		// Bobs between the lifted height and 0.1 below it, ping-ponging until DropIt or
		// ObjectWasDestroyed stops it by name.
		iTweenHashtable = iTween.Hash("name", "FloatingEffect",
		                              "from", targetTransform.position.y,
		                              "to", targetTransform.position.y - 0.1f,
		                              "time", 1f * movementSpeed,
		                              "easetype", iTween.EaseType.easeInOutSine,
		                              "looptype", iTween.LoopType.pingPong,
		                              "onupdate", "UpdateFloatingEffect");
		iTween.ValueTo(gameObject, iTweenHashtable);
	}
	
	public virtual void UpdateFloatingEffect(float y)
	{
		targetTransform.position = new Vector3(targetTransform.position.x, y, targetTransform.position.z);
	}

	public virtual void Activate()
	{
		// Needs the grabber idle and the item ready; ready is false after ItemController drains
		// units to zero, until they refill.
		if (currentGrabberControllerState == EGrabberControllerState.eSTATE_DISABLED && itemController.ready)
		{
			// There's no sense in allowing to mark the same object that's being hold.
			
			PickableObject[] pickableObjects = (PickableObject[]) FindObjectsOfType(typeof(PickableObject));
			
			if (pickableObjects.Length > 0)
			{
				PickableObject closestPickableObject = null;
				float closestPickableObjectDistSqr = Mathf.Infinity;

				foreach (PickableObject pickableObject in pickableObjects)
				{
					Vector3 playerToObject = pickableObject.transform.position - GameUtils.playerTransform.position;
	                float distSqr = playerToObject.sqrMagnitude;

					// Strict comparison keeps the first-found object when two distances tie.
					if (distSqr >= closestPickableObjectDistSqr || GameUtils.playerController.pickedUpObject == pickableObject.gameObject)
						continue;

					closestPickableObject = pickableObject;
					closestPickableObjectDistSqr = distSqr;
				}
				
				if (closestPickableObject)
				{
					MeshRenderer meshRenderer = (MeshRenderer)closestPickableObject.GetComponentInChildren(typeof(MeshRenderer));
		
					// Only the closest object's visibility is checked: if it is hidden, activation
					// fails even when farther pickables are on screen.
					if (meshRenderer && meshRenderer.isVisible)
					{
						BeginSelectState();
						GameUtils.playerController.OnSuccessfulItemActivation();
					}
					else
					{
						GameUtils.playerController.OnFailedItemActivation();
					}
				}
				else
				{
					GameUtils.playerController.OnFailedItemActivation();
				}
			}
			else
			{
				GameUtils.playerController.OnFailedItemActivation();
			}
		}
		else
		{
			GameUtils.playerController.OnFailedItemActivation();
		}
	}
	
	public virtual void BeginSelectState()
	{
		MarkSelectableObjects();
		currentGrabberControllerState = EGrabberControllerState.eSTATE_SELECT;
		itemsManager.activated = true;
	}
	
	public virtual void NotifyActivation()
	{
		// ON makes ItemController drain units, which ends the grab through Deactivate when they
		// run out.
		itemController.currentState = EItemControllerState.eSTATE_ON;
		targetPickableObject.SendMessage("UsedGrabberOnPickableObject");
		GameUtils.cameraManager.SetCameraMode(ECameraMode.eMODE_GRABBER, targetTransform);
	}
	
	/// <summary>
	/// Called by name through SendMessage, from ItemsManager and from ItemController when units run
	/// out, both reaching the GameObject this component is on.
	/// </summary>
	public virtual void Deactivate()
	{
		// An object in PLAY is dropped and released later, when it lands. Any other active state
		// is ended at once, stopping a lift just begun. In FALLING this unmarks and deactivates
		// immediately.
		if (currentGrabberControllerState == EGrabberControllerState.eSTATE_PLAY)
		{
			DropIt();
		}
		else if (currentGrabberControllerState != EGrabberControllerState.eSTATE_DISABLED)
		{
			iTween.StopByName(gameObject, "LiftingEffect");
			UnmarkSelectableObjects();
			NotifyDeactivation();
		}
	}
	
	public virtual void NotifyDeactivation()
	{
		if (currentGrabberControllerState != EGrabberControllerState.eSTATE_DISABLED)
		{
			// The camera returns to third person only if it is still in grabber mode.
			if (GameUtils.cameraManager.currentCameraMode == ECameraMode.eMODE_GRABBER)
			{
				GameUtils.cameraManager.SetCameraMode(ECameraMode.eMODE_THIRDPERSON, GameUtils.playerTransform);
			}

            GameUtils.playerController.OnEndUsingItem();
			AudioController.Stop(audioSourceLoop);

			target = null;
			targetTransform = null;
			targetRigidbody = null;
			currentGrabberControllerState = EGrabberControllerState.eSTATE_DISABLED;
            itemController.currentState = EItemControllerState.eSTATE_OFF;
		}

		itemsManager.activated = false;
	}
	
	public virtual void ObjectLanded()
	{
		NotifyDeactivation();
    }

	public virtual void OnUseGrabberOnPickableObject(GameObject pickableObject)
	{
		// Ignored unless selecting, so another choice while lifting or playing does nothing.
		if (currentGrabberControllerState == EGrabberControllerState.eSTATE_SELECT)
		{
			target = pickableObject;
			targetTransform = target.transform;
			targetRigidbody = target.rigidbody;
			targetPickableObject = (PickableObject)target.GetComponent(typeof(PickableObject));
			
			// Lighter objects move faster: weight 4 gives 0.25 units per second and a 0.25 s lift;
			// weight 0 gives Infinity.
			movementSpeed = 1.0f / targetPickableObject.GetWeight();
			
			BeginLiftingEffect();
			PlayAudioLoop();
			
			currentGrabberControllerState = EGrabberControllerState.eSTATE_ACTIVATION;
		}
	}

    public virtual void PlayAudioLoop()
    {
		audioSourceLoop = null;
		Component[] objectAudioSources = target.GetComponents(typeof(AudioSource));

		// Reuses an AudioSource already holding the grabber loop clip (the last match wins), so
		// regrabbing an object adds no further source; otherwise adds a looping one.
		foreach (AudioSource audioSource in objectAudioSources)
		{
			if (audioSource.clip == itemsManager.grabberPlayUseLoop)
				audioSourceLoop = audioSource;
		}
		
		if (!audioSourceLoop)
		{
			audioSourceLoop = (AudioSource) target.AddComponent(typeof(AudioSource));
			
			audioSourceLoop.loop = true;
			audioSourceLoop.playOnAwake = false;
			audioSourceLoop.clip = itemsManager.grabberPlayUseLoop;
			audioSourceLoop.dopplerLevel = 1.0f;
			audioSourceLoop.maxDistance = 45;
			audioSourceLoop.rolloffMode = AudioRolloffMode.Linear;
		}
		
		audioSourceLoop.Play();
	}

	public virtual void ObjectWasDestroyed()
	{
		iTween.StopByName(gameObject, "LiftingEffect");
		iTween.StopByName(gameObject, "FloatingEffect");
		NotifyDeactivation();
	}
}
