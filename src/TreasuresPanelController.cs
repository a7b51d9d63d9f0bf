/*
 * Treasure panel that, when activated, refreshes every child TreasureIdButton and selects the one
 * matching the last treasure found. Selecting fills the name and description labels. It then plays
 * every button's colour tween in reverse and the selected button's tween forward, so only that
 * button stays highlighted.
 */
using UnityEngine;

[System.Serializable]
public class TreasuresPanelController : MonoBehaviour {
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	
	public virtual void SetActive(bool active)
	{
		if (active)
		{
			// The buttons are looked up on each call; this overload skips inactive children.
			Component[] idButtons = gameObject.GetComponentsInChildren(typeof(TreasureIdButton));

			foreach(TreasureIdButton idButton in idButtons)
			{
				idButton.Activate();

				if (idButton.id == TreasuresManager.GetInstance().GetLastTreasureFound())
					OnSelectedTreasure(idButton.gameObject);
			}
		}
	}

	public virtual void OnSelectedTreasure(GameObject selectedButton)
	{
		TreasureIdButton selectedIdButton = (TreasureIdButton)selectedButton.GetComponent(typeof(TreasureIdButton));
		nameLabel.text = selectedIdButton.GetTreasureName();
		descriptionLabel.text = selectedIdButton.GetTreasureDescription();


		Component[] idButtons = gameObject.GetComponentsInChildren(typeof(TreasureIdButton));

		// The reverse pass also covers the selected button, which is then played forward below.
		foreach(Component idButton in idButtons)
		{
			TweenColor colorTweener = (TweenColor)idButton.GetComponent(typeof(TweenColor));
			colorTweener.Play(false);
		}

		TweenColor selectedColorTweener = (TweenColor)selectedButton.GetComponent(typeof(TweenColor));
		selectedColorTweener.Play(true);
	}
}
