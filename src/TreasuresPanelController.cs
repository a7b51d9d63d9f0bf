using UnityEngine;

[System.Serializable]
public class TreasuresPanelController : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	
	/// <summary>
	/// When shown, refreshes every slot and preselects the most recently found treasure, if it
	/// matches a slot.
	/// </summary>
	public virtual void SetActive(bool active)
	{
		if (active)
		{
			Component[] idButtons = null;
			TreasureIdButton ido = null;

			idButtons = gameObject.GetComponentsInChildren(typeof(TreasureIdButton));

			foreach(Object o in idButtons)
			{
				ido = (TreasureIdButton)o;
				ido.Activate();

				if (ido.id == TreasuresManager.GetInstance().GetLastTreasureFound())
					OnSelectedTreasure(ido.gameObject);
			}
		}
	}

	/// <summary>
	/// Shows the chosen treasure's text, then plays every slot's color tween backward and the
	/// chosen one forward, so only one looks highlighted.
	/// </summary>
	public virtual void OnSelectedTreasure(GameObject selectedButton)
	{
		TweenColor tweener;
		TreasureIdButton ido = (TreasureIdButton)selectedButton.GetComponent(typeof(TreasureIdButton));
		nameLabel.text = ido.GetTreasureName();
		descriptionLabel.text = ido.GetTreasureDescription();


		Component[] idButtons = null;
		TweenColor color = null;

		idButtons = gameObject.GetComponentsInChildren(typeof(TreasureIdButton));

		foreach(Object o in idButtons)
		{
			// Every treasure button needs a TweenColor or this cast gives null and Play fails.
			color = (TweenColor)((Component)o).GetComponent(typeof(TweenColor));
			color.Play(false);
		}

		tweener = (TweenColor)selectedButton.GetComponent(typeof(TweenColor));
		tweener.Play(true);
	}
}
