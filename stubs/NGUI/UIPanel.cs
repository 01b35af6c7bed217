// Stand-in for NGUI's UIPanel (the NGUI UI plug-in is not here): a panel's alpha (for TweenAlpha) and the offset
// of its clipping area (a scroll view's scroll position).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
}
