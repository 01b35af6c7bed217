// Stand-in for the Together (YoMob) video-ad SDK's TGSDK (the SDK and its ad service are not here): init,
// preload and the callbacks answer as the live service would; a shown rewarded video plays to its end.
using System;

namespace Together
{
	public static class TGSDK
	{
		public static Action<string> SDKInitFinishedCallback;
		public static Action<string> PreloadAdSuccessCallback;
		public static Action<string> PreloadAdFailedCallback;
		public static Action<string> AdShowSuccessCallback;
		public static Action<string> AdCompleteCallback;
		public static Action<string> AdCloseCallback;
		public static Action<string> AdRewardSuccessCallback;
		public static Action<string> AdRewardFailedCallback;

		internal static bool debugModel;

		public static void SetDebugModel(bool debug)
		{
			debugModel = debug;
		}

		public static void Initialize(string appID, string channelID)
		{
			StandIn.Trace.Write("ad video init");
			Plugins.TGGameObject.Instance().Later(() => Call(SDKInitFinishedCallback, appID));
		}

		public static void PreloadAd()
		{
			StandIn.Trace.Write("ad video preload");
			Plugins.TGGameObject.Instance().Preload();
		}

		internal static void Call(Action<string> callback, string msg)
		{
			if (callback != null) callback(msg);
		}
	}
}
