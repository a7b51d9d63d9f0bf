/*
 * Manages the on-screen item activation button and the icons for the 3D glasses and the grabber.
 * Start maps item types to their icon controllers, disables the button and registers callbacks
 * with the player controller. Those callbacks fire when item use begins and when it ends, and each
 * one toggles the equipped item's icon and scales the button. Switching item enables the button
 * and sends OnSwitchItem to every ItemIconController in the scene.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ItemActivationButtonController : MonoBehaviour
{
	/// <summary>
	/// Wraps an Action as a Boo ICallable so it can be passed to the player controller's register
	/// methods. It ignores its arguments and returns null.
	/// </summary>
	private class UsingItemCallback : ICallable
	{
		private readonly Action callback;

		public UsingItemCallback(Action callback)
		{
			this.callback = callback;
		}

		public object Call(object[] args)
		{
			callback();
			return null;
		}
	}

	public GameObject itemActivationButton;

	private Collider itemActivationButtonCollider;

	private TweenScale itemActivationButtonScaleTweener;

	private ItemIconController[] itemIconControllers;

	public ItemIconController auto3DItemIconController;

	public ItemIconController grabberItemIconController;

	private ItemsManager itemsManager;

	public virtual void Start()
	{
		itemsManager = ItemsManager.GetInstance();
		// Indexed by item type and sized to the item count. Only the 3D glasses and grabber slots
		// are filled; the rest stay null.
		itemIconControllers = new ItemIconController[(int)EItemType.eITEM_COUNT];
		itemIconControllers[(int)EItemType.eITEM_3DGLASSES] = auto3DItemIconController;
		itemIconControllers[(int)EItemType.eITEM_GRABBER] = grabberItemIconController;
		itemActivationButtonCollider = itemActivationButton.collider;
		itemActivationButtonScaleTweener = (TweenScale)itemActivationButton.GetComponent(typeof(TweenScale));
		// The button stays unclickable until OnSwitchItem runs for the first time.
		DisableItemActivationButton();
		itemIconControllers[(int)EItemType.eITEM_3DGLASSES].SetState(EItemIconState.eSTATE_OFF);
		itemIconControllers[(int)EItemType.eITEM_GRABBER].SetState(EItemIconState.eSTATE_OFF);
		GameUtils.playerController.RegisterBeginUsingItemDelegateFunction(new UsingItemCallback(OnBeginUsingItem));
		GameUtils.playerController.RegisterEndUsingItemDelegateFunction(new UsingItemCallback(OnEndUsingItem));
	}

	public virtual void EnableItemActivationButton()
	{
		itemActivationButtonCollider.enabled = true;
	}

	public virtual void DisableItemActivationButton()
	{
		itemActivationButtonCollider.enabled = false;
	}

	public virtual void SwitchItemIconState()
	{
		// Direction is chosen from the icon's state before it toggles: from SEMI the button scales
		// forward, from any other state it scales back. SwitchState then flips the icon.
		if (itemIconControllers[(int)itemsManager.GetEquipedItem()].currentState == EItemIconState.eSTATE_SEMI)
		{
			itemActivationButtonScaleTweener.method = (UITweener.Method)6;
			itemActivationButtonScaleTweener.Play(true);
		}
		else
		{
			itemActivationButtonScaleTweener.method = UITweener.Method.EaseIn;
			itemActivationButtonScaleTweener.Play(false);
		}
		itemIconControllers[(int)itemsManager.GetEquipedItem()].SwitchState();
	}

	public virtual void OnItemButtonEvent()
	{
		GameUtils.playerController.OnActivateItem();
	}

	public virtual void OnSwitchItem(EItemType newItem)
	{
		EnableItemActivationButton();
		// Each icon found decides for itself whether it matches newItem, so the icons need no
		// array here.
		ItemIconController[] sceneItemIconControllers = (ItemIconController[])UnityEngine.Object.FindObjectsOfType(typeof(ItemIconController));
		ItemIconController itemIconController = null;
		System.Collections.IEnumerator enumerator = sceneItemIconControllers.GetEnumerator();
		while (enumerator.MoveNext())
		{
			itemIconController = (ItemIconController)enumerator.Current;
			itemIconController.SendMessage("OnSwitchItem", newItem);
		}
	}

	public virtual void OnBeginUsingItem()
	{
		// Beginning and ending use both toggle; SwitchState alternates SEMI and ON, so a matched
		// begin/end pair returns the icon to where it started.
		SwitchItemIconState();
	}

	public virtual void OnEndUsingItem()
	{
		SwitchItemIconState();
	}

	public virtual void Main()
	{
	}
}
