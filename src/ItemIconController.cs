/*
 * Fades one item icon's alpha between icon states using a TweenColor. The alpha for each state
 * comes from a three-entry table indexed by EItemIconState. ChangeState animates the change and
 * records the new state, while SetState sets the alpha instantly. SwitchState toggles between SEMI
 * and ON, and OnSwitchItem picks SEMI for the matching item and OFF for all others.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemIconController : MonoBehaviour
{
	public EItemType itemType;

	public EItemIconState currentState;

	private UISprite sprite;

	private TweenColor colorTweener;

	/// <summary>
	/// Counts the tweens played; its parity picks the play direction in ChangeState.
	/// </summary>
	private int tweenCounter;

	private float[] itemIconStateColorValues;

	public ItemIconController()
	{
		currentState = EItemIconState.eSTATE_OFF;
		itemIconStateColorValues = new float[3] { 0f, 1f, 1f };
	}

	public virtual void Start()
	{
		sprite = (UISprite)gameObject.GetComponent(typeof(UISprite));
		colorTweener = (TweenColor)gameObject.GetComponent(typeof(TweenColor));
	}

	public virtual void ChangeState(EItemIconState newState)
	{
		float fromAlpha = itemIconStateColorValues[(int)currentState];
		float toAlpha = itemIconStateColorValues[(int)newState];
		// On odd counts the tweener plays forward from the old alpha to the new one. On even
		// counts from and to are swapped and it plays in reverse, which still moves from old to
		// new. Example: count 0, old alpha a, new alpha b gives from=b, to=a played backward, so a
		// goes to b.
		bool playForward = tweenCounter % 2 == 1;
		if (!playForward)
		{
			float swappedAlpha = fromAlpha;
			fromAlpha = toAlpha;
			toAlpha = swappedAlpha;
		}
		colorTweener.to.a = toAlpha;
		colorTweener.from.a = fromAlpha;
		colorTweener.Play(playForward);
		currentState = newState;
		tweenCounter++;
	}

	/// <summary>
	/// Sets the alpha at once without a tween and leaves currentState and tweenCounter unchanged.
	/// The sprite is fetched here too because this can be called before Start.
	/// </summary>
	public virtual void SetState(EItemIconState newState)
	{
		if (!sprite)
		{
			sprite = (UISprite)gameObject.GetComponent(typeof(UISprite));
		}
		Color color = sprite.color;
		color.a = itemIconStateColorValues[(int)newState];
		sprite.color = color;
	}

	public virtual void SwitchState()
	{
		// From OFF nothing happens, so an icon that is not equipped ignores use toggles.
		if (currentState == EItemIconState.eSTATE_SEMI)
		{
			ChangeState(EItemIconState.eSTATE_ON);
		}
		else if (currentState == EItemIconState.eSTATE_ON)
		{
			ChangeState(EItemIconState.eSTATE_SEMI);
		}
	}

	public virtual void OnSwitchItem(EItemType newItem)
	{
		if (newItem == itemType)
		{
			ChangeState(EItemIconState.eSTATE_SEMI);
		}
		else
		{
			ChangeState(EItemIconState.eSTATE_OFF);
		}
	}

	public virtual void Main()
	{
	}
}
