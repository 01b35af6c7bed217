/*
 * Choice popup that shows one of six ending images and plays the matching animation. idx selects
 * from two parallel arrays, so entry i of imageName pairs with entry i of AniName.
 */
using UnityEngine;
using static BundleManager;

public class EndingSelectPopUp : OkCancelPopUp {

    //Ending/btn_p11_1.png ~ 6.png

    public UI2DSprite centerImage;
    //파일 이름
    string path = "Ending/";
    //이미지 이름
    string[] imageName = { "btn_p11_1", "btn_p11_2", "btn_p11_3", "btn_p11_4", "btn_p11_5", "btn_p11_6" };
    string[] AniName = { "ending1", "ending2", "ending3", "ending4", "ending5", "NormalEnding" };

    string selectAni = string.Empty;
    public void setEndingSelectPopUp(string mes, int idx, EventDelegate.Callback del)
    {
        setChoicePopUP(mes, del);
        //필요한이미지 로드
        AssetBundle bundle = BundleLogic.getAssetBundle(BundleName.ending);
        // An idx outside 0 to 5 throws here, after the message is set but before selectAni is.
        centerImage.sprite2D = bundle.LoadAsset<Sprite>(imageName[idx] + ".png");

        selectAni = AniName[idx];
        centerImage.MakePixelPerfect();
    }

    public override void StartLayer()
    {
        base.StartLayer();
        // Plays selectAni, so setEndingSelectPopUp has to run before StartLayer.
        GetComponent<Animator>().Play(selectAni);
    }
}
