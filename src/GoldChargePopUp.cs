/*
 * Gold shop popup built on the social-event slots of GoldEventPopUp. It adds tab toggles, a
 * rewarded-video charge button limited by a count, four fixed in-app gold products and a restore
 * button. Start opens the tab stored in the static page field and refreshes the video count. The
 * count is re-evaluated whenever GoldManager or the video ad component raises its event. Closing
 * resets page to 0 for the next popup.
 */
using UnityEngine;

public class GoldChargePopUp : GoldEventPopUp {

    static GoldChargePopUp()
    {
        page = 0;
    }

    /// <summary>
    /// 유니티에디터용 도메인 변경 이벤트 발생시키지 않기 위해
    /// </summary>
    public static int page;

    public UIToggle[] toggles;
    public UILabel vReward;
    public UILabel vCountLabel;
    public UILabel idLabel;
    public UISprite checkSprite;

    public BoxCollider2D videoBtn;
    private bool isUseAd = false;
    public GameObject[] DeActives;
    bool isToggleSound = true;

    public GameObject blockPanel;

    protected override void OnEnable()
    {
        base.OnEnable();

        GoldManager.videoUIChange += VideoCountUpdate;
        BecomeVideoAds.VideoAdsCancel += VideoCancel;

        Singleton<PaymentWallManager>.Instance.OnPurchaseActivityOpen += OnPurchaseActivityOpen;
    }
    protected override void OnDisable()
    {
        base.OnDisable();


        GoldManager.videoUIChange -= VideoCountUpdate;
        BecomeVideoAds.VideoAdsCancel -= VideoCancel;
        //콜백 구독 취소
        Singleton<PaymentWallManager>.Instance.OnPurchaseActivityOpen -= OnPurchaseActivityOpen;
    }

    // Use this for initialization
    protected override void Start()
    {
        isUseAd = BecomeAdPlugin.Instance.isUseBecomeAd();

        base.Start();

        VideoCountUpdate();
        // The first true value that ToggleChange receives after this re-enables sound instead of
        // playing it. That covers the toggle set by code below, so only later changes make a
        // sound.
        isToggleSound = false;

        // page must be a valid index into toggles. Swapping from and to reverses the selected
        // toggle's TweenPosition, so it runs in the opposite direction from the other tabs.
        TweenPosition tp = toggles[page].GetComponent<TweenPosition>();

        Vector3 temp = tp.from;

        tp.from = tp.to;
        tp.to = temp;

        toggles[page].value = true;

        string defaultText = "+{0}골드 즉석 충전소 ";
        // Falls back to the built-in text when the translation table lacks the key; either way {0}
        // receives GoldManager.vRewardGold.
        if (TransLanguageManager.Instance.textDataTable.ContainsKey("RECHARD_GOLD_VALUE"))
        {
            defaultText = TransLanguageManager.Instance.textDataTable["RECHARD_GOLD_VALUE"].text;
        }


        vReward.text = string.Format(defaultText, GoldManager.vRewardGold);
        idLabel.text = "Game ID : " + Singleton<CouponID>.Instance.UserID;

        // blockPanel is optional; when assigned, it is hidden once setup has finished.
        if (blockPanel != null)
        {
            blockPanel.SetActive(false);
        }
    }

    public void ToggleChange(bool value)
    {
        if (value)
        {
            if (isToggleSound)
            {
                AudioController.Play("e_button");
            }
            else
            {
                isToggleSound = true;
            }
                
        }
    }

    private void Close()
    {
        // The ad icon request is made only when closing over the Main scene.
        if (BCSceneManager.Instance.CurrentScene().name == SceneList.Main.ToString() )
        {
            BC21ADLib.ReqADIcon(true);
        }

        if (!isSomeEvent && BecomeAdPlugin.Instance.isUseBecomeAd())
        {
        }
        // Resetting page makes the next popup open on the first tab unless page is set again
        // before its Start.
        page = 0;

        base.EndLayer();

        Destroy(gameObject);
    }

    public override void StartLayer()
    {
        base.StartLayer();
    }

    public override void EndLayer()
    {
        GetComponent<Animator>().Play("Close");
        AudioController.Play("e_button");
    }

    public void OnCloseAniEnd()
    {
        Close();
    }


    /// <summary>
    /// 영상 충전
    /// </summary>
    public void VideoCharge()
    {
        // The button stays disabled until VideoCountUpdate runs again, either from the reward
        // event or from VideoCancel.
        isSomeEvent = true;
        BecomeVideoAds.Instance.ShowVideo();
        videoBtn.enabled = false;
        AudioController.Play("e_button");
    }

    /// <summary>
    /// Enables the button only while VideoCount is below GoldManager.vLimit. For example, a count
    /// of 4 with a limit of 5 enables it and the label shows "[4/5]"; a count of 5 disables it and
    /// the label shows "[5/5]".
    /// </summary>
    void VideoCountUpdate()
    {
        //리워드 콜백에연동
        videoBtn.enabled = Singleton<DataTable>.Instance.VideoCount < GoldManager.vLimit;
        videoBtn.gameObject.SetActive(false);
        videoBtn.gameObject.SetActive(true);
        vCountLabel.text = string.Format("[{0}/{1}]", Singleton<DataTable>.Instance.VideoCount, GoldManager.vLimit);

    }

    void VideoCancel()
    {
        VideoCountUpdate();
    }

    public void InAppGold1()
    {
        // Each of the four InAppGold handlers passes one fixed product key to InappPurchase and
        // plays the button sound.
        Singleton<PaymentWallManager>.Instance.InappPurchase("ilzzinch_gold_6000");
        AudioController.Play("e_button");
    }

    public void InAppGold2()
    {
        Singleton<PaymentWallManager>.Instance.InappPurchase("ilzzinch_gold_10500");
        AudioController.Play("e_button");
    }

    public void InAppGold3()
    {
        Singleton<PaymentWallManager>.Instance.InappPurchase("ilzzinch_gold_22000");
        AudioController.Play("e_button");
    }

    public void InAppGold4()
    {
        Singleton<PaymentWallManager>.Instance.InappPurchase("ilzzinch_gold_36000");
        AudioController.Play("e_button");
    }

    public bool TermsCheck()
    {
        // Returns true only when the stored TermsPolicy value is nonzero. A missing key reads as
        // 0, so it returns false until a nonzero value is stored.
        if (PlayerPrefs.GetInt("TermsPolicy", 0) == 0)
        {
            return false;
        }

        return true;
    }
    

    /// <summary>
    /// Terms OpenPopUp
    /// </summary>
    public void OnClickTerms()
    {
        Singleton<MasterPopUpManager>.Instance.TermsPolicyPopup();
    }

    public void OnPurchaseActivityOpen(bool _isOpen)
    {
    }

    public void OnClickRestoreButton()
    {
        Singleton<PaymentWallManager>.Instance.Restore(1);
    }

}
