// Stand-in for NGUI's UITweener, TweenAlpha and TweenPosition (the NGUI UI plug-in is not here): while enabled a
// tween moves over its duration in simulated time (Time.deltaTime), then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;
	bool mForward = true;
	List<EventDelegate> mTemp;

	/// <summary>Gets or adds the tween on the object and starts it from the beginning.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.enabled = true;
		return comp;
	}

	/// <summary>Plays towards "to" (forward) or back towards "from".</summary>
	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	/// <summary>Drops every onFinished delegate, also while they are running.</summary>
	public void RemoveAllOnFinished()
	{
		onFinished.Clear();
		if (mTemp != null) mTemp.Clear();
	}

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor += mForward ? step : -step;
		// a hair's margin so that a duration of whole frames ends on its last frame
		if (mFactor > 0.0001f && mFactor < 0.9999f)
		{
			OnUpdate(mFactor);
			return;
		}
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);
		enabled = false;
		// The delegates run from a copy; those not removed meanwhile stay for the next time.
		mTemp = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(mTemp);
		foreach (EventDelegate ed in mTemp)
			if (ed != null && !onFinished.Contains(ed)) onFinished.Add(ed);
		mTemp = null;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor) { alpha = Mathf.Lerp(from, to, factor); }

	/// <summary>Fades the object's widget or panel from its present alpha to the given one.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.OnUpdate(1f);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}
