// Stand-in for NGUI's UIToggle (the NGUI UI plug-in is not here): a checkbox or tab whose value change runs the
// onChange delegates; turning one on turns off the others of its group; a touch (OnClick) flips it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;
	bool mInit;

	public bool value
	{
		get { return mInit ? mIsActive : startsActive; }
		set
		{
			if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void Set(bool state)
	{
		if (!mInit)
		{
			mIsActive = startsActive;
			mInit = true;
		}
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			list.RemoveAll(t => t == null);
			foreach (UIToggle other in list.ToArray())
				if (other != this && other.group == group && other.value) other.Set(false);
		}
		mIsActive = state;
		EventDelegate.Execute(onChange);
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	/// <summary>The touch: NGUI sends OnClick to the touched object.</summary>
	public void OnClick()
	{
		if (isActiveAndEnabled) value = !value;
	}
}
