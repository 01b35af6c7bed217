/*
 * Drives the date room scene. Awake creates one heroine figure. For the selected page, setPage
 * shows that page's partner figure, place names and couple outfit, and shows whether the outfit is
 * unbought, bought but not worn, or worn. Every handler reads the static page index, so setPage
 * must run before any buy, equip or date action. Buying chains into EquipBtnClick with the heart
 * particle turned off. Both date buttons push a story cover. Its touch callback replaces the cover
 * with the story and queues end-of-dialogue rewards that depend on per-date check flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class DateManager : BCScene
{
    #region Class
    /// <summary>
    /// One row read from the date XML files. The lists are indexed directly by page, so each list
    /// needs a row for every page a toggle can select.
    /// </summary>
    public class DateInfo
    {
        public string xmlFile = string.Empty;
        public string datePlace = string.Empty;
        /// <summary>
        /// Points added to the partner's like total when this date's dialogue ends while its check
        /// flag is still unset.
        /// </summary>
        public int likePoint;
    }
    #endregion

    /// <summary>
    /// Static, so the last selected page survives reloading the scene and Start reopens that
    /// toggle. The closures built in the date handlers read it when they run, not when they are
    /// created.
    /// </summary>
    public static int page = 0;

    public ItemButtonManager button;
    public UILabel cost;

    public Transform ParticlePos;
    public Animator Door;
    public HeroineCharacter Heroine;
    public GameObject veil;
    private Character boy;
    public Transform left;
    public Transform right;

    public UIToggle[] toggles;
    public UILabel[] places;
    public GameObject tip;

    /// <summary>
    /// Full white leaves sprites untinted; the half grey below darkens both figures while the
    /// outfit is not worn.
    /// </summary>
    private static readonly Color origin = new Color(1, 1, 1);
    private static readonly Color dark = new Color(0.5f, 0.5f, 0.5f);

    private List<DateInfo> NormalDate = new List<DateInfo>();
    private List<DateInfo> SpecialDate = new List<DateInfo>();

    private ItemMetaData coupleItem;

    private AssetBundle bundle;

    /// <summary>
    /// The prefab is deactivated before cloning, so the clone starts inactive and is activated only
    /// after its flag and transform are set.
    /// </summary>
    private void Awake()
    {
        bundle = BundleManager.BundleLogic.getAssetBundle( BundleManager.BundleName.character );
        Transform charBase = bundle.LoadAsset<GameObject>("HeroineCharacter.prefab").transform;
        charBase.gameObject.SetActive(false);
        Transform ch1 = Instantiate(charBase);
        // Setting parent keeps the world transform, so scale and local position are reset
        // afterwards to sit exactly on the anchor.
        ch1.parent = left;
        ch1.localScale = new Vector3(1f, 1f, 1f);
        ch1.localPosition = new Vector3(0f, 0f, 0f);
        Heroine = ch1.GetComponent<HeroineCharacter>();
        Heroine.isEquipableCharacter = false;
        ch1.gameObject.SetActive(true);

        NormalDate = XmlParser.Read<DateInfo>("DateScene/xml/NormalDateInfo");
        SpecialDate = XmlParser.Read<DateInfo>("DateScene/xml/SpecialDateInfo");
    }

    void Start()
    {
        Singleton<MasterPopUpManager>.Instance.setTopUI(true, true, true);

        // Swapping from and to makes the selected toggle's position tween play in the opposite
        // direction.
        TweenPosition tween = toggles[page].GetComponent<TweenPosition>();
        Vector3 dummy = tween.from;
        tween.from = tween.to;
        tween.to = dummy;

        toggles[page].value = true;

        AudioController.PlayMusic("bgm_coupleroom");
    }

    void ActiveTip()
    {
        tip.SetActive(true);
    }

    /// <summary>
    /// Only the toggle being switched on changes the page; the one switching off passes false and
    /// is ignored, so setPage runs once per switch.
    /// </summary>
    public void onToggleChange(bool value, int num)
    {
        if (value)
            setPage(num);     
    }

    public void setPage(int num)
    {
        page = num;

        string normalPlace = TransLanguageManager.Instance.getTranslateText(NormalDate[page].datePlace);
        string specialPlace = TransLanguageManager.Instance.getTranslateText(SpecialDate[page].datePlace);

        places[0].text = normalPlace;
        places[1].text = specialPlace;

        // The page index selects an entry in the shop's couple set, and that entry's ID then
        // resolves to full item data with the women's and men's images.
        coupleItem = Singleton<ShopManager>.Instance.getShopItemData[Singleton<ShopManager>.Instance.CoupleSetInfo[page].ID];
        Heroine.setPartByItem(ShopManager.ITEMTYPE.couple, coupleItem.equipImg_w);
        Heroine.setDefaultPart(ShopManager.ITEMTYPE.face);

        // Removes the previous partner figure. Destroy is deferred until the end of the frame, so
        // childCount stays stable during this loop.
        for (int i = 0; i < right.childCount; ++i)
        {
            Destroy(right.GetChild(i).gameObject);
        }

        // The partner prefab name table is offset by one from page: page 0 loads entry 1, page 2
        // loads entry 3.
        Transform boyPrefab = bundle.LoadAsset< GameObject >(DataTable.chPrefabName[page + 1] + ".prefab" ).GetComponent<Character>().transform;
        Transform ch2 = Instantiate(boyPrefab);
        ch2.parent = right;
        ch2.localScale = new Vector3(1f, 1f, 1f);
        ch2.localPosition = new Vector3(0f, 0f, 0f);    
        boy = ch2.GetComponent<Character>();
        boy.isEquipableCharacter = false;
        ch2.gameObject.SetActive(true);

        boy.setPartByItem(ShopManager.ITEMTYPE.couple, coupleItem.equipImg_m);

        // Three states. Not bought shows the price and the sale button. Bought but not worn by
        // character 0 darkens both figures under the veil. Worn clears the veil and shows the
        // equip state.
        if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(coupleItem.ID))
        {
            if (Singleton<DataTable>.Instance.CharEquipData.containsItem(0, coupleItem.ID))
            {
                veil.SetActive(false);
                setCharColor(origin);
                button.setBtnState(EquipItemManager.ItemState.Equip);
            }
            else
            {
                veil.SetActive(true);
                setCharColor(dark);
                button.setBtnState(EquipItemManager.ItemState.UnEquipped);
            }
        }
        else
        {
            cost.text = coupleItem.price.ToString();
            veil.SetActive(true);
            setCharColor(dark);
            button.setBtnState(EquipItemManager.ItemState.Sale);
        }

        // Clears hearts left by an earlier equip, replays the door, and hides the tip for one
        // second until ActiveTip shows it again.
        NGUITools.DestroyChildren(ParticlePos);
        Door.PlayInFixedTime("OpenDoor");
        tip.SetActive(false);
        Invoke("ActiveTip", 1.0f);

        AudioController.Play("open_dressroom");
    }

    /// <summary>
    /// Cleared only around the EquipBtnClick call made after a purchase, so that path skips the
    /// heart effect; true otherwise.
    /// </summary>
    private bool isParticle = true;
    /// <summary>
    /// The share popup is opened first and its reference is taken from nowpop before the buy popup
    /// replaces it. After a successful purchase the outfit is equipped, the share popup goes to
    /// AddWaitLayer and a notice appears. On cancel the share popup is destroyed.
    /// </summary>
    public void BuyBtnClick()
    {
        Singleton<MasterPopUpManager>.Instance.LookChangeSharePopUpOpen(coupleItem.ID, 0, page + 1, null, null);
        BCLayer pop = Singleton<MasterPopUpManager>.Instance.nowpop;
        Singleton<MasterPopUpManager>.Instance.ItemBuyPopUpOpen( coupleItem, 226, 306, new EventDelegate.Callback( delegate {
            Singleton<ShopManager>.Instance.BuyItem(coupleItem.ID, delegate {
                isParticle = false;
                EquipBtnClick();
                isParticle = true;
                AddWaitLayer(pop);
                string alertString = TransLanguageManager.Instance.getTranslateText("SPECIAL-DATE_OPEN");
                Singleton<MasterPopUpManager>.Instance.NoticePopUpOpen(alertString);                
            });
        } ), delegate {
            Destroy(pop.gameObject);
        } , 7f , ImageType.UI2dSprite );

        AudioController.Play("e_button");
    }

    public void EquipBtnClick()
    {
        // 이전에 착용하고 있었던 아이템 착용해제.
        if (page + 1 != Singleton<DataTable>.Instance.NowCoupleBoy)
            Singleton<DataTable>.Instance.CharEquipData[Singleton<DataTable>.Instance.NowCoupleBoy, ShopManager.ITEMTYPE.couple] = "0";
        // Partner numbers are page + 1, so 0 can stand for no partner, as UuEquipBtnClick sets it.
        // The veil and button change inside the callback passed to CoupleEquipItem, while the
        // particle and sound run right away.
        Singleton<DataTable>.Instance.NowCoupleBoy = page + 1;
        Singleton<ShopManager>.Instance.CoupleEquipItem(0, page + 1, coupleItem.ID, delegate
        {
            veil.SetActive(false);
            setCharColor(origin);
            button.setBtnState(EquipItemManager.ItemState.Equip);
        }, true);
        if (isParticle)
            LookChangeParticle();

        AudioController.Play("e_button");
    }

    /// <summary>
    /// Mirrors EquipBtnClick: it clears the current partner to 0, removes the outfit for character
    /// 0 and darkens both figures in the callback.
    /// </summary>
    public void UuEquipBtnClick()
    {
        Singleton<DataTable>.Instance.NowCoupleBoy = 0;
        Singleton<ShopManager>.Instance.CoupleUnEquipItem(0, page + 1, coupleItem.ID , delegate
        {
            veil.SetActive(true);
            setCharColor(dark);
            button.setBtnState(EquipItemManager.ItemState.UnEquipped);
        }, true);

        AudioController.Play("e_button");
    }

    /// <summary>
    /// Tints every UI2DSprite found under both figures at call time. This is why setPage swaps
    /// outfit parts before calling it; parts added later would keep their old color.
    /// </summary>
    private void setCharColor(Color c)
    {
        /* Heroine Character Color */
        UI2DSprite[] hSprites = Heroine.GetComponentsInChildren<UI2DSprite>();

        foreach (UI2DSprite tempSprite in hSprites)
        {
            tempSprite.color = c;
        }

        /* Boy Character Color */
        UI2DSprite[] bSprites = boy.GetComponentsInChildren<UI2DSprite>();

        foreach (UI2DSprite tempSprite in bSprites)
        {
            tempSprite.color = c;
        }
    }

    /// <summary>
    /// The story path is set before the cover scene is pushed. Touching the cover may register the
    /// one-time like reward, then replaces the cover with the story scene and passes the cover's
    /// title.
    /// </summary>
    public void NmDateClick()
    {
        string xmlName = NormalDate[page].xmlFile;
        DataTable.StoryXmlPath = TransLanguageManager.dataPath + "StoryScene/xml/Date/" + xmlName;
        StoryCoverManager.StoryCoverData coverDt = new StoryCoverManager.StoryCoverData(
                StoryCoverManager.CoverType.Date, xmlName,
                null);

        coverDt.OnCoverTouch = delegate
        {
            //해당 Date를 처음 하는지 확인
            if (!Singleton<DataTable>.Instance.IsDateLikeCheck[0, page])
            {
                // The points and the flag are applied only when the dialogue ends, so a date left
                // before its end still grants the reward next time.
                DialogueManager.OnEndDialogue += delegate
                {
                    // Character index page + 2 is given to the reward popup, while addPoint uses
                    // page for the same partner.
                    int[] chIdxs = { page + 2 };
                    int[] points = { NormalDate[page].likePoint };
                    Singleton<DataTable>.Instance.LikePoint.addPoint(page, points[0]);
                    Singleton<DataTable>.Instance.IsDateLikeCheck[0, page] = true;

                    Singleton<MasterPopUpManager>.Instance.RewardLikePopUpOpen(chIdxs, points);
                };
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("title", coverDt.StoryTitle);
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Story.ToString(), dic);
        };

        Dictionary<string, object> dic2 = new Dictionary<string, object>();
        dic2.Add("CoverData", coverDt);
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.StoryCover.ToString(), dic2);

        AudioController.Play("e_button");
    }

    public void SpDateClick()
    {
        // A special date needs this page's couple outfit worn by character 0; otherwise only a
        // notice is shown.
        if (Singleton<DataTable>.Instance.CharEquipData.containsItem(0, coupleItem.ID))
        {
            string xmlName = SpecialDate[page].xmlFile;
            DataTable.StoryXmlPath = TransLanguageManager.dataPath + "StoryScene/xml/Date/" + xmlName;
            StoryCoverManager.StoryCoverData coverDt = new StoryCoverManager.StoryCoverData(
                    StoryCoverManager.CoverType.SpDate, xmlName,
                    null);

            coverDt.OnCoverTouch = delegate
            {
                //해당 Date를 처음 하는지 확인
                if (!Singleton<DataTable>.Instance.IsDateLikeCheck[1, page])
                {
                    DialogueManager.OnEndDialogue += delegate
                    {
                        int[] chIdxs = { page + 2 };
                        int[] points = { SpecialDate[page].likePoint };
                        Singleton<DataTable>.Instance.LikePoint.addPoint(page, points[0]);
                        Singleton<DataTable>.Instance.IsDateLikeCheck[1, page] = true;

                        Singleton<MasterPopUpManager>.Instance.RewardLikePopUpOpen(chIdxs, points);
                    };
                }
                // Unlike the like reward, this handler is added on every touch. Each finished
                // special date unlocks album column 1 for the page and offers that page's
                // illustration.
                DialogueManager.OnEndDialogue += delegate
                {
                    Singleton<DataTable>.Instance.AlbumUnLock[page, 1] = true;
                    RecordManager.RecordData recordData = new RecordManager.RecordData();
                    Singleton<MasterPopUpManager>.Instance.IllustBtnPopUpOpen(recordData.SpDt_IllustList[page]);
                };

                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("title", coverDt.StoryTitle);
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Story.ToString(), dic);
            };

            Dictionary<string, object> dic2 = new Dictionary<string, object>();
            dic2.Add("CoverData", coverDt);
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.StoryCover.ToString(), dic2);
        }
        else
        {
            string alertString = TransLanguageManager.Instance.getTranslateText("SPECIAL-DATE_ALERT_1");
            Singleton<MasterPopUpManager>.Instance.NoticePopUpOpen(alertString);
        }

        AudioController.Play("e_button");
    }

    #region LookChangeParticle
    /// <summary>
    /// The prefab's local position, rotation and scale are copied first and reapplied after
    /// parenting, because assigning parent keeps the world transform and would change them. setPage
    /// clears these hearts through DestroyChildren.
    /// </summary>
    public void LookChangeParticle()
    {
        Transform originParticle = Resources.Load<Transform>("Particle/heart");

        Vector3 originPos = originParticle.localPosition;
        Quaternion originRot = originParticle.localRotation;
        Vector3 originScale = originParticle.localScale;

        Transform particle = Instantiate(originParticle);
        particle.parent = ParticlePos;

        particle.localPosition = originPos;
        particle.localRotation = originRot;
        particle.localScale = originScale;

        AudioController.Play("e_lookchange");
    }
    #endregion
}
