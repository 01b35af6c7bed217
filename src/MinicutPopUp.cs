/*
 * Shows one cut-in image and destroys itself when the layer ends, after running the caller's end
 * callback. setMinicutPopUp loads the image according to bundleType and stores the callback. Start
 * keeps the touch target and buttons inactive until the animation calls AnimationEnd. EndLayer
 * runs OnEnd before destroying the object.
 */
using UnityEngine;

public class MinicutPopUp : BCLayer {
	public UI2DSprite image;

    public UISprite imageSprite;

	public UIButton TouchObj;

	public GameObject Btns;

    public BundleManager.BundleName bundleType = BundleManager.BundleName.minicut;
    public string commonPath = "Minicut/";
	public EventDelegate.Callback OnEnd = null;

	private void close() {
		GameObject.Destroy (gameObject);
	}

	void Start () {
		if (Btns != null)
		{
			Btns.SetActive (false);
		}
		TouchObj.enabled = false;
	}

	public override void StartLayer() {
		base.StartLayer ();

		this.gameObject.SetActive (true);
	}
	public override void EndLayer() {
		base.EndLayer ();

		if (OnEnd != null) {
			OnEnd ();
		}

		close ();
	}

	public void AnimationEnd()
	{
		TouchObj.enabled = true;
		if (Btns != null)
		{
			Btns.SetActive (true);
		}
	}

	/// <summary>
	/// With insertimg, ImageName is a sprite name inside an atlas taken from the bundle's
	/// "insertImage.prefab". With minicut, the sprite assigned last is the bundle asset named
	/// ImageName plus ".png". Any other bundle type changes no image but still stores the callback.
	/// </summary>
	public void setMinicutPopUp(string ImageName, EventDelegate.Callback OnEndCut) {
        AssetBundle assetBundle = BundleManager.BundleLogic.getAssetBundle(bundleType);
        switch (bundleType)
        {
            case BundleManager.BundleName.insertimg:
                GameObject go = assetBundle.LoadAsset<GameObject>("insertImage.prefab");
                imageSprite.atlas = go.GetComponent<UIAtlas>();
                imageSprite.spriteName = ImageName;
                imageSprite.MakePixelPerfect();
                break;
            case BundleManager.BundleName.minicut:
                image.sprite2D = Resources.Load<Sprite>(commonPath + ImageName);
                image.sprite2D = assetBundle.LoadAsset<Sprite>(ImageName + ".png");
                image.MakePixelPerfect();
                break;
        }

		OnEnd = OnEndCut;
	}
}
