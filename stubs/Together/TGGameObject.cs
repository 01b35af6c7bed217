// Stand-in for the Together (YoMob) video-ad SDK's TGGameObject, the object that carries the SDK's answers
// (the SDK is not here): a preload is ready a moment later when online; ShowAD plays the ad for
// VideoSeconds of game time, then reports it completed, rewarded and closed, and preloads the next one.
using System;
using System.Collections;
using UnityEngine;

namespace Together.Plugins
{
	public class TGGameObject : MonoBehaviour
	{
		public const float ReplyDelay = 0.5f;
		public const float VideoSeconds = 15f;

		public static string rewardName = "reward_video";
		public static bool IsPreloded;

		private static TGGameObject instance;
		private bool isLoading;
		private bool isPlaying;

		public static TGGameObject Instance()
		{
			if (instance == null)
			{
				GameObject go = new GameObject("TGSDKGameObject");
				instance = go.AddComponent<TGGameObject>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}

		internal void Later(Action action)
		{
			StartCoroutine(Run(ReplyDelay, action));
		}

		IEnumerator Run(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);
			action();
		}

		internal void Preload()
		{
			if (IsPreloded || isLoading) return;
			isLoading = true;
			Later(() =>
			{
				isLoading = false;
				if (StandIn.Device.Online)
				{
					IsPreloded = true;
					StandIn.Trace.Write("ad video ready");
					TGSDK.Call(TGSDK.PreloadAdSuccessCallback, rewardName);
				}
				else
				{
					StandIn.Trace.Write("ad video preload failed: no network");
					TGSDK.Call(TGSDK.PreloadAdFailedCallback, "no network");
				}
			});
		}

		public bool ShowAD(string scene)
		{
			if (!IsPreloded || isPlaying) return false;
			IsPreloded = false;
			isPlaying = true;
			StandIn.Trace.Write("ad video " + scene);
			TGSDK.Call(TGSDK.AdShowSuccessCallback, scene);
			StartCoroutine(Run(VideoSeconds, () =>
			{
				isPlaying = false;
				StandIn.Trace.Write("ad video " + scene + " completed");
				TGSDK.Call(TGSDK.AdCompleteCallback, scene);
				TGSDK.Call(TGSDK.AdRewardSuccessCallback, scene);
				TGSDK.Call(TGSDK.AdCloseCallback, scene);
				TGSDK.PreloadAd();
			}));
			return true;
		}
	}
}
