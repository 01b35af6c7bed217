// Stand-in for NGUI's UILabel and UIFont (the NGUI UI plug-in is not here): a label's text (each change is a trace
// line "label <object>: <text>"), its fonts, and its size from the text under the overflow method (a character is
// half the font size wide, a wide CJK character the full size, a line the font size high).
using System;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = string.Empty;
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	UIFont mFont;
	Font mTrueTypeFont;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = string.Empty;
			if (mText == value) return;
			mText = value;
			StandIn.Trace.Write("label " + gameObject.name + ": " + value.Replace("\n", "\\n"));
			ProcessText();
		}
	}

	public UIFont font { get { return mFont; } set { mFont = value; } }
	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			if (mOverflow == value) return;
			mOverflow = value;
			ProcessText();
		}
	}

	protected override void OnResize() { ProcessText(); }

	float CharWidth(char c) { return c < '\u1100' ? mFontSize * 0.5f : mFontSize; }

	/// <summary>ResizeFreely takes the text's own width and height; ResizeHeight wraps at the width and takes the height.</summary>
	void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		string[] lines = mText.Split('\n');
		int count = 0;
		float widest = 0f;
		foreach (string line in lines)
		{
			float w = 0f;
			count++;
			foreach (char c in line)
			{
				float cw = CharWidth(c);
				if (mOverflow == Overflow.ResizeHeight && w > 0f && w + cw > mWidth)
				{
					count++;
					w = 0f;
				}
				w += cw;
			}
			widest = Math.Max(widest, w);
		}
		if (mOverflow == Overflow.ResizeFreely) mWidth = Math.Max(Mathf.CeilToInt(widest), 2);
		mHeight = Math.Max(count * mFontSize, 2);
	}
}

public class UIFont : MonoBehaviour
{
	UIFont mReplacement;
	Font mDynamicFont;

	public UIFont replacement { get { return mReplacement; } set { mReplacement = value; } }
	public Font dynamicFont { get { return mDynamicFont; } set { mDynamicFont = value; } }
}
