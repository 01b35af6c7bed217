// Stand-in for NGUI's AnimatedColor (the NGUI UI plug-in is not here): keeps its widget at the colour it holds
// (an animation drives the colour).
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;
	UIWidget mWidget;

	void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}

	void LateUpdate()
	{
		if (mWidget != null) mWidget.color = color;
	}
}
