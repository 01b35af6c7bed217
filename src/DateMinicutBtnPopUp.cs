/*
 * Overrides the illustration popup's image step to load one sprite from the minicut bundle instead
 * of instantiating a prefab, then sizes the widget to the sprite.
 */
using UnityEngine;
using static BundleManager;

public class DateMinicutBtnPopUp : IllustBtnPopUp {

    public UI2DSprite image;

	protected override void setImage (string imgName)
	{	
        AssetBundle bundle = BundleLogic.getAssetBundle(BundleName.minicut);

        image.sprite2D = bundle.LoadAsset<Sprite>(imgName + ".png");
        image.MakePixelPerfect();
	}
}
