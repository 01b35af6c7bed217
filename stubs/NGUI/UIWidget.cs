// Stand-in for NGUI's UIWidget (the NGUI UI plug-in is not here): the base of the drawn widgets, holding their
// colour and alpha, depth and size (pivot in the centre), SetRect and MakePixelPerfect.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } }
	public int height { get { return mHeight; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>Places the widget so that its rectangle starts at (x, y) with that size; the centre pivot moves the object.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		int w = Math.Max(Mathf.FloorToInt(width + 0.5f), 2);
		int h = Math.Max(Mathf.FloorToInt(height + 0.5f), 2);
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.FloorToInt(x + w * 0.5f + 0.5f), Mathf.FloorToInt(y + h * 0.5f + 0.5f), pos.z);
		mWidth = w;
		mHeight = h;
		OnResize();
	}

	/// <summary>After a size change (a label measures its text again).</summary>
	protected virtual void OnResize() { }

	/// <summary>Whole-pixel position and unit scale.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3((float)Math.Round(pos.x), (float)Math.Round(pos.y), (float)Math.Round(pos.z));
		Vector3 ls = transform.localScale;
		transform.localScale = new Vector3(ls.x < 0f ? -1f : 1f, ls.y < 0f ? -1f : 1f, 1f);
	}
}
