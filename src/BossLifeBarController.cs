/*
 * Shows a boss health bar. SetParameters stores current and maximum health, and each Update turns
 * their ratio into a clamped width eased by the inherited smoothing. The sprite is hidden once the
 * shown width is 0.01 or less, and enabled again above that. SetActive turns on the bar and its
 * background and foreground objects and applies one smoothing step at once. Disable adds a colour
 * tween to each of the three objects, fading alpha from its current value to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class BossLifeBarController : BarController
{
	public GameObject background;

	public GameObject foreground;

	private float currentHealth = 1.0f;

	private float maxHealth = 1.0f;

	private UISlicedSprite sprite;

	public override void Awake ()
	{
		base.Awake();
		// Update toggles this sprite, so it has to sit on the same GameObject.
		sprite = (UISlicedSprite)gameObject.GetComponent(typeof(UISlicedSprite));
	}

	public override void Update ()
	{
		// Health ratio, clamped to 0..1; e.g. 30 of 120 gives a 0.25 width. Before SetParameters
		// both values are one, a full bar.
		currentSize = currentHealth / maxHealth;
		currentSize = Mathf.Clamp(currentSize, 0.0f, BarController.MAX_SIZE);
		displayingSize = Mathf.SmoothDamp(displayingSize, currentSize, ref dampingVelocity, dampingTime);
		mTransform.localScale = new Vector3(displayingSize * maxScale.x, maxScale.y, maxScale.z);
		// This hides the sprite while the eased width is still a sliver above zero, for example
		// 0.005.
		if (displayingSize <= 0.01f)
		{
			sprite.enabled = false;
		}
		else
		{
			if (!sprite.enabled)
			{
				sprite.enabled = true;
			}
		}
	}

	public virtual void SetParameters (float currentValue, float maxValue)
	{
		// Values are only stored here; the bar picks them up on the next Update or SetActive.
		currentHealth = currentValue;
		maxHealth = maxValue;
	}

	public virtual void SetActive ()
	{
		gameObject.SetActive(true);
		background.SetActive(true);
		foreground.SetActive(true);
		currentSize = currentHealth / maxHealth;
		currentSize = Mathf.Clamp(currentSize, 0.0f, BarController.MAX_SIZE);
		displayingSize = Mathf.SmoothDamp(displayingSize, currentSize, ref dampingVelocity, dampingTime);
		mTransform.localScale = new Vector3(displayingSize * maxScale.x, maxScale.y, maxScale.z);
	}

	public virtual void Disable ()
	{
		// Each call adds a fresh TweenColor component and sets only the alpha ends.
		TweenColor alphaTweener = (TweenColor)gameObject.AddComponent(typeof(TweenColor));
		alphaTweener.from.a = ((UISprite)gameObject.GetComponent(typeof(UISprite))).color.a;
		alphaTweener.to.a = 0f;
		alphaTweener.Play(true);
		alphaTweener = (TweenColor)background.AddComponent(typeof(TweenColor));
		alphaTweener.from.a = background.GetComponent<UISprite>().color.a;
		alphaTweener.to.a = 0f;
		alphaTweener.Play(true);
		alphaTweener = (TweenColor)foreground.AddComponent(typeof(TweenColor));
		alphaTweener.from.a = foreground.GetComponent<UISprite>().color.a;
		alphaTweener.to.a = 0f;
		alphaTweener.Play(true);
	}
}
