/*
 * Scales the life bar horizontally to the player's health fraction, eases the displayed size
 * toward it with SmoothDamp and hides the sprite when the bar is nearly empty.
 */
using System;
using UnityEngine;

[Serializable]
public class LifeBarController : BarController
{
	private UISlicedSprite sprite;

	public override void Awake()
	{
		base.Awake();
		sprite = (UISlicedSprite)gameObject.GetComponent(typeof(UISlicedSprite));
	}

	public override void Update()
	{
		// Example: health 30 of healthMax 120 gives 0.25, so the bar's x scale becomes 0.25 times
		// maxScale.x once the damping settles.
		currentSize = GameUtils.playerController.combat.health / GameUtils.playerController.combat.healthMax;
		currentSize = Mathf.Clamp(currentSize, 0f, BarController.MAX_SIZE);
		displayingSize = Mathf.SmoothDamp(displayingSize, currentSize, ref dampingVelocity, dampingTime);
		mTransform.localScale = new Vector3(displayingSize * maxScale.x, maxScale.y, maxScale.z);
		// Below 0.01 the sprite is turned off so no sliver remains; it is turned back on once the
		// size grows.
		if (displayingSize <= 0.01f)
		{
			sprite.enabled = false;
		}
		else if (!sprite.enabled)
		{
			sprite.enabled = true;
		}
	}
}
