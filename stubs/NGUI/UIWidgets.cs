// Stand-in for NGUI (2.x): UIWidget, UILabel, UISprite, UISlicedSprite, UIPanel - the widget data the scripts read and write (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = new Color(1f, 1f, 1f, 1f);

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	/// <summary>The colour's alpha.</summary>
	public float alpha
	{
		get { return mColor.a; }
		set { mColor = new Color(mColor.r, mColor.g, mColor.b, value); }
	}
}

public class UILabel : UIWidget
{
	string mText = string.Empty;

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}
}

public class UISprite : UIWidget
{
	/// <summary>Name of the atlas sprite shown.</summary>
	public string spriteName { get; set; }
}

public class UISlicedSprite : UISprite
{
}

/// <summary>Groups the widgets under it; only its enabled flag is used.</summary>
public class UIPanel : MonoBehaviour
{
}
