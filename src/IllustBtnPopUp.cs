/*
 * Full-screen illustration popup. setIllustBtnPopUp prepares the share component, loads the image
 * through the overridable setImage, shows the back button and stores a close callback. Touch and
 * the button group stay disabled from Start until AnimationEnd turns them on. The banner is hidden
 * in StartLayer and restored in EndLayer, which also runs the callback and destroys the object at
 * once.
 */
using UnityEngine;
using static BundleManager;

public class IllustBtnPopUp : BCLayer
{
    public SNSImageShare sns;

    //일러스트 프리팹 들어갈 부분
    public GameObject backBtn;
    public GameObject popup;

    public GameObject Btns;

    public UIButton TouchObj;

    public EventDelegate.Callback OnIllustClose;

    private Sprite illustImage;

	public string ImgCommonPath = "Illust/";
    void Start()
    {
        if (Btns != null)
        {
            Btns.SetActive(false);
        }

		TouchObj.enabled = false;
    }

    public void AnimationEnd()
    {
		TouchObj.enabled = true;
        if (Btns != null)
        {
            Btns.SetActive(true);
        }
    }

    public override void StartLayer()
    {
        base.StartLayer();
        gameObject.SetActive(true);
		baseManager.ActiveBanner(false);
    }

    public override void EndLayer()
    {
        base.EndLayer();

        if (OnIllustClose != null)
        {
            OnIllustClose();
        }

		baseManager.ActiveBanner(true);
        close();

        AudioController.Play("e_button");
    }

    void close()
    {
        Destroy(gameObject);
    }


    public void galleryBtnClicked()
    {
    }


    public void setIllustBtnPopUp(string resName
         , EventDelegate.Callback OnClose = null)
    {
        sns.InitWithImg(resName);
        setImage(resName);
        backBtn.SetActive(true);
        OnIllustClose = OnClose;
    }

    protected virtual void setImage(string imgName)
    {
        AssetBundle bundle = BundleLogic.getAssetBundle(BundleName.illust);

        illustImage = bundle.LoadAsset<Sprite>(imgName + ".png");
        
        // If the bundle has no prefab with this name, go is null and go.transform throws.
        GameObject go = bundle.LoadAsset<GameObject>(imgName + ".prefab");
        Transform illust = GameObject.Instantiate(go.transform);

        // Assigning Transform.parent keeps the world transform, so local scale and position are
        // reset afterwards to place the illustration at the popup's origin at unit scale.
        illust.parent = popup.transform;
        illust.localScale = new Vector3(1f, 1f, 1f);
        illust.localPosition = new Vector3(0f, 0f, 0f);
    }
}
