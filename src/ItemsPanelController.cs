/*
 * Drives the items menu panel. Every frame it re-tweens each icon's colour to show whether its
 * item is available or equipable. Selecting an equipable icon runs SwitchItem, which shrinks the
 * previous icon and grows the new one. SwitchItem also fills in the localized name and
 * description, sends OnSwitchItem to the HUD object and equips the item in ItemsManager. While
 * ItemsManager reports an item activated, selecting an icon plays a warning flash instead.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ItemsPanelController : MonoBehaviour
{
	public GameObject auto3DIcon;

	public GameObject grabberIcon;

	public TweenColor auto3DForbiddenTweener;

	public TweenColor grabberForbiddenTweener;

	public GameObject itemName;

	public GameObject itemDescription;

	private TweenColor auto3DIconColorTweener;

	private TweenScale auto3DIconScaleTweener;

	private TweenColor grabberIconColorTweener;

	private TweenScale grabberIconScaleTweener;

	private TweenColor itemDescriptionColorTweener;

	private UILabel itemNameLabel;

	private UILabel itemDescriptionLabel;

	public UITweener iconSelectorPositionTweener;

	private Color transparentColor;

	private Color fullColor;

	private HUDController hudController;

	private ItemsManager itemsManager;

	private LocalizationUtility localization;

	private LocalizationManager localizationManager;

	public virtual void Start()
	{
		hudController = HUDController.GetInstance();
		itemsManager = ItemsManager.GetInstance();
		auto3DIconColorTweener = (TweenColor)auto3DIcon.GetComponent(typeof(TweenColor));
		auto3DIconScaleTweener = (TweenScale)auto3DIcon.GetComponent(typeof(TweenScale));
		grabberIconColorTweener = (TweenColor)grabberIcon.GetComponent(typeof(TweenColor));
		grabberIconScaleTweener = (TweenScale)grabberIcon.GetComponent(typeof(TweenScale));
		itemNameLabel = (UILabel)itemName.GetComponent(typeof(UILabel));
		itemDescriptionColorTweener = (TweenColor)itemDescription.GetComponent(typeof(TweenColor));
		itemDescriptionLabel = (UILabel)itemDescription.GetComponent(typeof(UILabel));
		// Both colours are read from the tweeners' inspector endpoints before the Check calls
		// below. Those calls overwrite from and to, so reading the colours afterwards would
		// capture the wrong values.
		transparentColor = auto3DIconColorTweener.from;
		fullColor = grabberIconColorTweener.to;
		CheckAvailableItems();
		CheckEquipableItems();
		// Localization is set here, after the Check calls, which do not use it; SwitchItem and
		// OnSelectedItem do.
		localizationManager = LocalizationManager.GetInstance();
		localization = localizationManager.menusLocalization;
	}

	public virtual void Update()
	{
		CheckAvailableItems();
		CheckEquipableItems();
	}

	/// <summary>
	/// Availability is applied before equipability in each pass. An equipable item therefore ends
	/// on the full colour, and one that is only available stays on the transparent colour.
	/// </summary>
	public virtual void CheckAvailableItems()
	{
		if (itemsManager.IsItemAvailable(EItemType.eITEM_3DGLASSES))
		{
			MakeTransparentVisible((UISprite)auto3DIcon.GetComponent(typeof(UISprite)), auto3DIconColorTweener);
		}
		if (itemsManager.IsItemAvailable(EItemType.eITEM_GRABBER))
		{
			MakeTransparentVisible((UISprite)grabberIcon.GetComponent(typeof(UISprite)), grabberIconColorTweener);
		}
	}

	public virtual void CheckEquipableItems()
	{
		if (itemsManager.CanEquipItem(EItemType.eITEM_3DGLASSES))
		{
			MakeFullyVisible((UISprite)auto3DIcon.GetComponent(typeof(UISprite)), auto3DIconColorTweener);
		}
		if (itemsManager.CanEquipItem(EItemType.eITEM_GRABBER))
		{
			MakeFullyVisible((UISprite)grabberIcon.GetComponent(typeof(UISprite)), grabberIconColorTweener);
		}
	}

	public virtual void MakeTransparentVisible(UISprite sprite, TweenColor colorTweener)
	{
		// The tween starts from the sprite's current colour, so a new call continues from wherever
		// the icon is.
		colorTweener.from = sprite.color;
		colorTweener.to = transparentColor;
		colorTweener.Play(true);
	}

	public virtual void MakeFullyVisible(UISprite sprite, TweenColor colorTweener)
	{
		colorTweener.from = sprite.color;
		colorTweener.to = fullColor;
		colorTweener.Play(true);
	}

	public virtual void MakeSelectorVisible()
	{
		((UISprite)iconSelectorPositionTweener.gameObject.GetComponent(typeof(UISprite))).alpha = 1f;
	}

	/// <summary>
	/// Does nothing when the item does not change. Coming from no item, it shows the selector
	/// instead of reversing any tweens. Only the grabber moves the selector: forward when the
	/// grabber is selected and back when it is left.
	/// </summary>
	public virtual void SwitchItem(EItemType previousItem, EItemType newItem)
	{
		if (previousItem != newItem)
		{
			if (previousItem != EItemType.eITEM_NONE)
			{
				switch (previousItem)
				{
				case EItemType.eITEM_GRABBER:
					grabberIconScaleTweener.Play(false);
					// The old description fades out in 0.05 s, while the new one fades in over
					// 0.25 s.
					itemDescriptionColorTweener.duration = 0.05f;
					itemDescriptionColorTweener.Play(false);
					iconSelectorPositionTweener.Play(false);
					break;
				case EItemType.eITEM_3DGLASSES:
					auto3DIconScaleTweener.Play(false);
					itemDescriptionColorTweener.duration = 0.05f;
					itemDescriptionColorTweener.Play(false);
					break;
				}
			}
			else
			{
				MakeSelectorVisible();
			}
			switch (newItem)
			{
			case EItemType.eITEM_GRABBER:
				grabberIconScaleTweener.Play(true);
				// The localization key is the enum name plus "_Name", or "_Descr" for the
				// description.
				itemNameLabel.text = localization.Get(RuntimeServices.op_Addition(newItem.ToString(), "_Name"));
				itemDescriptionLabel.text = localization.Get(RuntimeServices.op_Addition(newItem.ToString(), "_Descr"));
				itemDescriptionColorTweener.duration = 0.25f;
				itemDescriptionColorTweener.Play(true);
				iconSelectorPositionTweener.Play(true);
				break;
			case EItemType.eITEM_3DGLASSES:
				auto3DIconScaleTweener.Play(true);
				itemNameLabel.text = localization.Get(RuntimeServices.op_Addition(newItem.ToString(), "_Name"));
				itemDescriptionLabel.text = localization.Get(RuntimeServices.op_Addition(newItem.ToString(), "_Descr"));
				itemDescriptionColorTweener.duration = 0.25f;
				itemDescriptionColorTweener.Play(true);
				break;
			}
			// Every component on the HUD's GameObject that has an OnSwitchItem method receives the
			// new item.
			hudController.gameObject.SendMessage("OnSwitchItem", newItem);
			itemsManager.EquipItem(newItem);
		}
	}

	/// <summary>
	/// Does nothing for the item already equipped. When no item is activated: an equipable item is
	/// switched to, while one that is available but not yet equipable shows its "_DontKnowHowTo"
	/// text. When an item is activated, the selected icon plays its warning tween instead.
	/// </summary>
	public virtual void OnSelectedItem(GameObject selectedIcon)
	{
		ItemIconIdentifier itemIconIdentifier = (ItemIconIdentifier)selectedIcon.GetComponentInChildren(typeof(ItemIconIdentifier));
		if (itemsManager.GetEquipedItem() == itemIconIdentifier.itemType)
		{
			return;
		}
		if (!itemsManager.activated)
		{
			if (itemsManager.CanEquipItem(itemIconIdentifier.itemType) && itemsManager.GetEquipedItem() != itemIconIdentifier.itemType)
			{
				SwitchItem(itemsManager.GetEquipedItem(), itemIconIdentifier.itemType);
			}
			else if (itemsManager.IsItemAvailable(itemIconIdentifier.itemType) && !itemsManager.CanEquipItem(itemIconIdentifier.itemType))
			{
				itemDescriptionLabel.text = localization.Get(RuntimeServices.op_Addition(itemIconIdentifier.itemType, "_DontKnowHowTo"));
			}
			return;
		}
		EItemType selectedItemType = itemIconIdentifier.itemType;
		if (selectedItemType == EItemType.eITEM_3DGLASSES)
		{
			OnAuto3DForbidden();
		}
		else if (selectedItemType == EItemType.eITEM_GRABBER)
		{
			OnGrabberForbidden();
		}
	}

	public virtual void OnAuto3DForbidden()
	{
		auto3DForbiddenTweener.Play(true);
		// Reset after Play rewinds the tween so each warning runs from its start.
		auto3DForbiddenTweener.Reset();
	}

	public virtual void OnGrabberForbidden()
	{
		grabberForbiddenTweener.Play(true);
		grabberForbiddenTweener.Reset();
	}

	public virtual void Main()
	{
	}
}
