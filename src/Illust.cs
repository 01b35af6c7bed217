/*
 * Shows one illustration prefab from the illust bundle under center and runs the caller's callback
 * on a screen touch.
 */
using UnityEngine;

public class Illust : MonoBehaviour {
	public GameObject center;
	
	public EventDelegate.Callback OnScreenTouch;
	public void ScreenTouch(){
		if(OnScreenTouch != null)
			OnScreenTouch();
	}

	public void AnimationEnd(){

	}

	/// <summary>
	/// Earlier children of center are destroyed first so only one illustration is shown, and the
	/// new callback replaces the old one.
	/// </summary>
	public void setIllustPopUp(string resName, EventDelegate.Callback OnTouch){
		AssetBundle bundle = BundleManager.BundleLogic.getAssetBundle (BundleManager.BundleName.illust);
		NGUITools.DestroyChildren (center.transform);
		Transform illust = Instantiate(bundle.LoadAsset<GameObject> (resName + ".prefab").transform);
		illust.parent = center.transform;
		illust.localScale = new Vector3 (1f, 1f, 1f);
		illust.localPosition = new Vector3 (0f, 0f, 0f);

		OnScreenTouch = OnTouch;
	}
}
