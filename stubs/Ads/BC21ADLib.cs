// Stand-in for the ad plug-in's BC21ADLib (the plug-in and its ad service are not here): the ad icon, the
// mid (interstitial) ad and the exit ad, each request said in the trace. The mid and exit ads stay on
// screen until the player closes them (UserClose, the player's touch on the ad's own buttons); closing the
// exit ad with its exit button quits the app, as the live plug-in does.
using UnityEngine;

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

	private static bool isActiveADEnd;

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
		isActiveADEnd = true;
		StandIn.Trace.Write("ad end");
	}

	/// <summary>
	/// The player closing the ad on screen: the exit ad's exit button (exitApp) quits the app, its cancel
	/// button or a mid ad's close button just closes it.
	/// </summary>
	public static void UserClose(bool exitApp)
	{
		if (isActiveADEnd)
		{
			isActiveADEnd = false;
			StandIn.Trace.Write(exitApp ? "ad end exit" : "ad end closed");
			if (exitApp) Application.Quit();
		}
		else if (IsActiveADMid)
		{
			IsActiveADMid = false;
			StandIn.Trace.Write("ad mid closed");
		}
	}
}
