// Stand-in for NGUI's UISprite, UI2DSprite and UIAtlas (the NGUI UI plug-in is not here): the image a widget shows,
// by sprite name from an atlas or by a Sprite; each change is a trace line "sprite <object>: <name>".
using System;
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = string.Empty;
	UIAtlas mAtlas;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (value == null) value = string.Empty;
			if (mSpriteName == value) return;
			mSpriteName = value;
			StandIn.Trace.Write("sprite " + gameObject.name + ": " + value);
		}
	}
}

public class UI2DSprite : UIWidget
{
	Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set
		{
			if (ReferenceEquals(mSprite, value)) return;
			mSprite = value;
			StandIn.Trace.Write("sprite " + gameObject.name + ": " + (value == null ? "(none)" : value.name));
		}
	}

	/// <summary>Also takes the sprite's own size.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite == null) return;
		int w = Mathf.RoundToInt(mSprite.rect.width), h = Mathf.RoundToInt(mSprite.rect.height);
		if (w > 0 && h > 0)
		{
			mWidth = w;
			mHeight = h;
		}
	}
}

/// <summary>The atlas a UISprite draws its named sprite from (a component of the atlas prefab).</summary>
public class UIAtlas : MonoBehaviour
{
}
