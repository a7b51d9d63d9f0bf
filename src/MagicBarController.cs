/*
 * Works like the life bar, but for the equipped item's remaining units. The bar stays inactive
 * until an item is first equipped, and then Enable plays its three colour tweens once.
 */
using System;
using UnityEngine;

[Serializable]
public class MagicBarController : BarController
{
	public GameObject background;

	public GameObject foreground;

	private bool enable;

	private TweenColor mainColorTweener;

	private TweenColor backgroundColorTweener;

	private TweenColor foregroundColorTweener;

	private UISlicedSprite sprite;

	public override void Awake()
	{
		base.Awake();
		mainColorTweener = (TweenColor)gameObject.GetComponent(typeof(TweenColor));
		backgroundColorTweener = (TweenColor)background.GetComponent(typeof(TweenColor));
		foregroundColorTweener = (TweenColor)foreground.GetComponent(typeof(TweenColor));
		sprite = (UISlicedSprite)gameObject.GetComponent(typeof(UISlicedSprite));
		itemsManager = ItemsManager.GetInstance();
	}

	public override void Update()
	{
		// With no item equipped the size is not updated, so the bar holds its last displayed size;
		// only the visibility check below still runs.
		if (itemsManager.GetEquipedItem() != EItemType.eITEM_NONE)
		{
			if (!enable)
			{
				Enable();
			}
			// Example: 3 units left of 4 gives 0.75 before clamping to the 0 to MAX_SIZE range.
			currentSize = itemsManager.GetEquipedItemUnitsRemaining() / itemsManager.GetEquipedItemMaxUnits();
			currentSize = Mathf.Clamp(currentSize, 0f, BarController.MAX_SIZE);
			displayingSize = Mathf.SmoothDamp(displayingSize, currentSize, ref dampingVelocity, dampingTime);
			mTransform.localScale = new Vector3(displayingSize * maxScale.x, maxScale.y, maxScale.z);
		}
		if (displayingSize <= 0.01f)
		{
			sprite.enabled = false;
		}
		else if (!sprite.enabled)
		{
			sprite.enabled = true;
		}
	}

	public virtual void Enable()
	{
		// Nothing in this class sets the flag back to false, so the colour tweens play only on the
		// first equip.
		enable = true;
		mainColorTweener.Play(true);
		backgroundColorTweener.Play(true);
		foregroundColorTweener.Play(true);
	}
}
