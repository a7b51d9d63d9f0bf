/*
 * Treasure slot button identified by id. Owned treasures show their sprite, and locked ones show a
 * placeholder with the collider disabled so they can't be tapped. The name and description are
 * looked up by the same id.
 */
using UnityEngine;

[System.Serializable]
public class TreasureIdButton : MonoBehaviour
{
	public string id;
	private TreasuresManager treasuresManager;
	
	private BoxCollider mCollider;
	private UISprite sprite;
	
	public virtual void Awake()
	{
		treasuresManager = TreasuresManager.GetInstance();
		mCollider = (BoxCollider)collider;
		sprite = (UISprite)GetComponentInChildren(typeof(UISprite));
	}
	
	public virtual void Activate()
	{
		// The id doubles as the sprite name.
		if (treasuresManager.HasTreasure(id))
			sprite.spriteName = id;
		else
		{
			mCollider.enabled = false;
			sprite.spriteName = "Treasure_Locked";
		}
	}
	
	public virtual string GetTreasureName()
	{
		return treasuresManager.GetTreasureName(id);
	}
	
	public virtual string GetTreasureDescription()
	{
		return treasuresManager.GetTreasureDescription(id);
	}
}
