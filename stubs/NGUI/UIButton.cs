// Stand-in for NGUI's UIButton (the NGUI UI plug-in is not here): a touch (the OnClick message) runs the onClick
// delegates while the button is enabled; the normal sprite shows on the button's own sprite widget.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string mNormalSprite = string.Empty;
	Sprite mNormalSprite2D;

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}

	public Sprite normalSprite2D
	{
		get { return mNormalSprite2D; }
		set
		{
			mNormalSprite2D = value;
			UI2DSprite sprite = GetComponent<UI2DSprite>();
			if (sprite != null) sprite.sprite2D = value;
		}
	}

	/// <summary>The touch: NGUI sends OnClick to the touched object.</summary>
	public void OnClick()
	{
		if (isActiveAndEnabled) EventDelegate.Execute(onClick);
	}
}
