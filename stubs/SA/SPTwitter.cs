// Stand-in for the Stans Assets Twitter plug-in's SPTwitter (the plug-in and Twitter are not here):
// sign-in and posting answer as the live service would (they succeed when the device is online), a moment
// later, through the plug-in's actions.
using System;
using System.Collections;
using UnityEngine;

public class SPTwitter : SA.Common.Pattern.Singleton<SPTwitter>
{
	const float ReplyDelay = 0.5f;

	public Action<TWResult> OnTwitterInitedAction = delegate { };
	public Action<TWResult> OnAuthCompleteAction = delegate { };
	public Action<TWResult> OnPostingCompleteAction = delegate { };

	public void AuthenticateUser()
	{
		StandIn.Trace.Write("twitter sign-in");
		StartCoroutine(Reply(() =>
		{
			StandIn.Trace.Write(StandIn.Device.Online ? "twitter signed in" : "twitter sign-in failed: no network");
			OnAuthCompleteAction(new TWResult(StandIn.Device.Online));
		}));
	}

	public void Post(string status)
	{
		Post(status, null);
	}

	public void Post(string status, Texture2D texture)
	{
		StandIn.Trace.Write("twitter post " + (texture != null ? "with image " : "") + status.Replace("\n", " "));
		StartCoroutine(Reply(() =>
		{
			StandIn.Trace.Write(StandIn.Device.Online ? "twitter posted" : "twitter post failed: no network");
			OnPostingCompleteAction(new TWResult(StandIn.Device.Online));
		}));
	}

	IEnumerator Reply(Action answer)
	{
		yield return new WaitForSeconds(ReplyDelay);
		answer();
	}
}
