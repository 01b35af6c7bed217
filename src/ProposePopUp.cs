/*
 * Extends the OK popup with a gift line and icon for one boy. boyIdx picks both the translated
 * name key and the sprite from images, so it must be 0 to 4.
 */
using UnityEngine;

public class ProposePopUp : OkPopUpManager {

	public UILabel itemLabel;
	public UISprite itemImage;

	private readonly string[] images = {  "s_g1_acc_4","s_g1_acc_5","s_g1_acc_6","s_g1_acc_7","s_g1_acc_8"};

	public void setProposePopUp(int boyIdx, EventDelegate.Callback okDel) {

		messagePopUp(TransLanguageManager.Instance.getTranslateText( "BOY_GIFT_DESC" ), okDel);

		itemLabel.text = string.Format( TransLanguageManager.Instance.getTranslateText("BOY_PRESENT"), TransLanguageManager.Instance.getTranslateText( TranslateKey.BoyFriendlyNamesKey[boyIdx] ) );
		itemImage.spriteName = images[boyIdx];
		itemImage.MakePixelPerfect();
	}
}
