// Stand-in for the ad plug-in's BecomeAdPlugin component (the plug-in and its ad service are not here):
// it initialises the first time it is asked while the device is online, shows banners and asks for
// permissions as the live plug-in would, saying so in the trace, and delivers offerwall points.
using System;
using System.Reflection;
using UnityEngine;

public class BecomeAdPlugin : SA.Common.Pattern.Singleton<BecomeAdPlugin>
{
	private bool initDone = false;

	public bool isInitSuccess
	{
		get
		{
			if (!initDone && StandIn.Device.Online)
			{
				initDone = true;
				StandIn.Trace.Write("ad init");
			}
			return initDone;
		}
	}

	/// <summary>Whether the plug-in's own ads are served: once it has initialised.</summary>
	public bool isUseBecomeAd()
	{
		return isInitSuccess;
	}

	public void requestPermission()
	{
		StandIn.Trace.Write("ad permission");
	}

	public void showBannerMain(bool isClosedADFront, bool isActiveADMid)
	{
		StandIn.Trace.Write("ad banner main");
	}

	public void showBannerInGame(bool isClosedADFront, bool isActiveADMid)
	{
		StandIn.Trace.Write("ad banner ingame");
	}

	/// <summary>
	/// The offerwall service paying points (the host's `offerwall <points>`): the plug-in hands them to the
	/// scene's BecomeOfferwallAds through GivePointForUser. False when nobody took them.
	/// </summary>
	public static bool PayOfferwall(int points)
	{
		StandIn.Trace.Write("ad offerwall " + points);
		Type type = null;
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			type = assembly.GetType("BecomeOfferwallAds");
			if (type != null) break;
		}
		UnityEngine.Object receiver = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
		if (receiver == null)
		{
			StandIn.Trace.Write("ad offerwall undelivered: no BecomeOfferwallAds");
			return false;
		}
		bool taken = (bool)type.GetMethod("GivePointForUser").Invoke(receiver, new object[] { points });
		if (!taken) StandIn.Trace.Write("ad offerwall undelivered: nobody listening");
		return taken;
	}
}
