// Stand-in for the ad plug-in's BC21ADLib (the plug-in and its ad service are not here): the ad icon, the
// mid (interstitial) ad and the exit ad, each request said in the trace.

public static class BC21ADLib
{
	public enum AniType
	{
		none,
	}

	/// <summary>No front (launch) ad is requested by this game, so none is ever left open.</summary>
	public static bool IsClosedADFront { get; private set; } = true;
	/// <summary>True while a mid ad is on screen.</summary>
	public static bool IsActiveADMid { get; private set; }

	public static void ReqADIcon(bool isShow)
	{
		StandIn.Trace.Write("ad icon");
	}

	public static void HideADIcon()
	{
		StandIn.Trace.Write("ad icon hide");
	}

	public static void ReqADMid(AniType aniType)
	{
		IsActiveADMid = true;
		StandIn.Trace.Write("ad mid");
	}

	public static void ReqADEnd()
	{
		StandIn.Trace.Write("ad end");
	}
}
