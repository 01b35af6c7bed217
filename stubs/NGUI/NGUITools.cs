// Stand-in for NGUI's NGUITools (the NGUI UI plug-in is not here): the helpers the game calls.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Takes every child off at once and destroys it (at the end of the frame, as Destroy does).</summary>
	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}
}
