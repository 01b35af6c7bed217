/*
 * A demo component that listens for the reward event while enabled and draws buttons that call the
 * ad wrapper.
 */
using UnityEngine;
using Together.Plugins;


public class VideoAdsSample : MonoBehaviour {

	// Use this for initialization
	void OnEnable()
	{
		BecomeVideoAds.BecomeVideoAdsFinished += BecomeVideoAdsFinished;
	}

	void OnDisable()
	{
		BecomeVideoAds.BecomeVideoAdsFinished -= BecomeVideoAdsFinished;
	}

	private void BecomeVideoAdsFinished()
	{
	}
	private void OnGUI() {
		// Integer division sizes the buttons at half the screen width and a tenth of its height,
		// and x = w/2 centres them; at 800x600, w=400, x=200, h=60.
		float w = Screen.width / 2 ;
		float h = Screen.height / 10 ;
		if (GUI.Button(new Rect(w / 2 , 0, w, h), "Show VideoAds"))
		{
			BecomeVideoAds.Instance.ShowVideo ();
		}
		if (GUI.Button(new Rect(w / 2, h, w , h), "Show UnityAds"))
		{
			BecomeVideoAds.Instance.ShowUnityAd ();
		}
		if (GUI.Button(new Rect(w / 2, h * 2, w , h), "Show Vungle"))
		{
		}
	}
}
