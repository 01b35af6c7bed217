/*
 * Gold reward popup that also shows a coupon icon. The icon is loaded from Resources at "coupon/"
 * plus imgName, after the base class has set the text, amount and close callback.
 */
using UnityEngine;

public class RewardCouponPopUp : RewardGoldPopUp {

	public UI2DSprite iconImg;

	private readonly string imgResPath = "coupon/";

	public void setRewardCouponPopUp(string imgName, string tag, string message, int reward, EventDelegate.Callback OnClose = null) {
	
		setRewardGoldPopUp (tag, message, reward, OnClose);

		iconImg.sprite2D = Resources.Load<Sprite> ( imgResPath + imgName );
		iconImg.MakePixelPerfect ();
	}

}
