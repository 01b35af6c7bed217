/*
 * Wraps the TGSDK video ad plugin for one Unity scene object and turns its results into two static
 * events. Start registers the callbacks and initializes the SDK with IDs from BecomeSettings. When
 * initialization finishes, an ad preload is requested, and only then is the reward handler
 * attached. A granted reward raises BecomeVideoAdsFinished, while a close or a failed reward
 * raises VideoAdsCancel. ShowVideo plays an ad only once one is preloaded.
 */
using System;
using UnityEngine;
using Together;
using Together.Plugins;

public class BecomeVideoAds : MonoBehaviour
{
	private static BecomeVideoAds _instance;
	public static event Action BecomeVideoAdsFinished;
	public static event Action VideoAdsCancel;
	/// <summary>
	/// Searches the scene on first access and caches the result; if no such component exists it
	/// returns null and searches again next time.
	/// </summary>
	public static BecomeVideoAds Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(BecomeVideoAds)) as BecomeVideoAds;
			}
			return _instance;
		}
	}
	// Use this for initialization
	void Start ()
	{
		TGSDK.SetDebugModel(false);
		TGSDK.SDKInitFinishedCallback = OnYoMobInitFinished;
		TGSDK.AdShowSuccessCallback = OnAdShowSuccessCallback;
		TGSDK.AdCompleteCallback = OnAdCompleteCallback;
		TGSDK.AdCloseCallback = OnAdCloseCallback;
		TGSDK.AdRewardFailedCallback = OnAdRewardFailedCallback;
		TGSDK.PreloadAdSuccessCallback = OnYoMobPreloadSuccess;
		TGSDK.PreloadAdFailedCallback = OnYoMobPreloadFail;
		TGSDK.Initialize(BecomeSettings.Instance.VideoYoMobAppID,
			BecomeSettings.Instance.VideoYoMobChannelID);
	}

	private void OnYoMobInitFinished(string msg)
	{
		TGSDK.PreloadAd();
		TGSDK.AdRewardSuccessCallback = OnYoMobRewardFinished;
	}

	private void OnYoMobPreloadSuccess(string msg)
	{
		
	}

	private void OnYoMobPreloadFail(string msg)
	{
	}

	private void OnYoMobRewardFinished(string msg)
	{
		// The event is null when nobody has subscribed, so it is checked before being raised.
		if (BecomeVideoAdsFinished != null)
		{
			BecomeVideoAdsFinished();
		}
	}

	/// <summary>
	/// Close and reward failure raise VideoAdsCancel; an ad shown or played to its end is no
	/// cancellation.
	/// </summary>
	private void OnAdCloseCallback(string msg)
	{
		if (VideoAdsCancel != null)
		{
			VideoAdsCancel();
		}
	}
	private void OnAdShowSuccessCallback(string msg)
	{
	}
	private void OnAdCompleteCallback(string msg)
	{
	}
	private void OnAdRewardFailedCallback(string msg)
	{
		if (VideoAdsCancel != null)
		{
			VideoAdsCancel();
		}
	}

	public void ShowVideo()
	{
		ShowYoMob();
	}

	public bool ShowUnityAd()
	{
		return false;
	}

	public bool ShowYoMob()
	{
		// With no ad preloaded yet, this call starts a preload and returns false, so a later call
		// can succeed.
		if (TGGameObject.IsPreloded)
		{
			return TGGameObject.Instance().ShowAD(TGGameObject.rewardName);
		}
		TGSDK.PreloadAd();
		return false;
	}
}
