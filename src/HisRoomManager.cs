/*
 * Builds one boy's room scene, with the boy chosen by DataTable.hisRoomBoyIdx before load.
 * HisRoomLogic holds that boy's two item IDs, his background and the rules that unlock two
 * spin-off stories. Awake loads the story and line tables. Start fires any one-shot OnStart
 * handlers, builds the item cards, background, character, title, random line and music, and then
 * checks the story locks. Buying an item equips it, queues a share popup and rechecks the locks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HisRoomManager : BCScene {
    public class HisRoomLogic {
        const string ItemInfoXmlPath = "Shop/boyItemInfoData";

        public int BoyIdx = 0;
        public string bg = string.Empty;
        /// <summary>
        /// One row per boy with two item IDs each. Column 0 gates the first spin-off story and
        /// column 1 the second, paired by index in SpinOffItemCheck and lockBtnCheck.
        /// </summary>
        public string[,] boyItemIDs;

        public class boyItemInfo {
            public string ItemId_1;
            public string ItemId_2;
        }

        public HisRoomLogic() {}

        /// <summary>
        /// Expects boyIdx 0 to 4, since the background array has five entries and any other value
        /// throws.
        /// </summary>
        public HisRoomLogic(int boyIdx) {
            BoyIdx = boyIdx;

            // Rows are taken by position, so row order in the XML decides which boy each row
            // belongs to.
            var boyItemInfoList = XmlParser.Read<boyItemInfo>(ItemInfoXmlPath);
            boyItemIDs = new string[boyItemInfoList.Count, 2];
            for (int i = 0; i < boyItemInfoList.Count; i++) {
                boyItemIDs[i, 0] = boyItemInfoList[i].ItemId_1;
                boyItemIDs[i, 1] = boyItemInfoList[i].ItemId_2;
            }

            string[] hisroombg = new string[] { "bg_21", "bg_23", "bg_24", "bg_25", "bg_26" };
            bg = hisroombg[boyIdx];
        }

        /// <summary>
        /// Story 0 opens once an ending exists or Episode is past the boy's threshold. Story 1
        /// opens only once an ending exists, and any other index gives false.
        /// </summary>
        public bool SpinOffTimingCheck(int btnIdx) {
            switch (btnIdx) {
                case 0:
                    if (DataTable.Instance.IsHasEnding) return true;

                    var normalEpilogueList = new Dictionary<int, int> {
                        { 0, 7 },
                        { 1, 10 },
                        { 2, 5 },
                        { 3, 14 },
                        { 4, 9 },
                    };

                    // For example, BoyIdx 2 needs Episode > 5, so 6 passes and 5 does not. A
                    // BoyIdx outside 0 to 4 throws KeyNotFoundException.
                    int requireEpisode = normalEpilogueList[BoyIdx];

                    if (DataTable.Instance.Episode > requireEpisode)
                        return true;
                    else
                        return false;
                case 1:
                    return DataTable.Instance.IsHasEnding;
            }

            return false;
        }

        /// <summary>
        /// True when the boy's item for that story index has been bought. Indexes other than 0 and
        /// 1 give false.
        /// </summary>
        public bool SpinOffItemCheck(int itemIdx) {
            switch (itemIdx) {
                case 0:
                    return DataTable.Instance.ItemBuyList.ContainsItem(boyItemIDs[BoyIdx, itemIdx]);
                case 1:
                    return DataTable.Instance.ItemBuyList.ContainsItem(boyItemIDs[BoyIdx, itemIdx]);
            }

            return false;
        }
    }

    /// <summary>
    /// Both story and line tables have two entries per row, and this is also the exclusive upper
    /// bound of the random line pick.
    /// </summary>
    const int mentCount = 2;
    const string HisMindStoryXmlPath = "HisRoomScene/xml/HisMindInfo";
    const string HisMentXmlPath = "HisRoomScene/xml/HisRoomMent";


    public HisRoomLogic logic;

    public EquipItemManager[] Items;
    public List<GameObject> locks;
    public Transform CharObj;

    public UILabel roomTitle;
    public MentBubble boyMent;

    // 파티클 카피 포지션 object
    public Transform ParticlePos;

    public class HisMindStory {
        public string story1;
        public string story2;
    }

    /// <summary>
    /// Story file names per boy row, kept untranslated because hisMindBtnClick uses them in a path.
    /// </summary>
    string[,] hisMindStorys;

    public class HisMent {
        public string ment1;
        public string ment2;
    }
    /// <summary>
    /// Translated lines per boy row, filled in Awake.
    /// </summary>
    string[,] hisMents;


    public UI2DSprite bg;

    void Awake() {
        // hisRoomBoyIdx must be set before the scene loads, as it picks the boy for everything
        // built below.
        logic = new HisRoomLogic(DataTable.hisRoomBoyIdx);

        var hisMindStoryLists = XmlParser.Read<HisMindStory>(HisMindStoryXmlPath);
        hisMindStorys = new string[hisMindStoryLists.Count, mentCount];
        for (int i = 0; i < hisMindStoryLists.Count; i++) {
            hisMindStorys[i, 0] = hisMindStoryLists[i].story1;
            hisMindStorys[i, 1] = hisMindStoryLists[i].story2;
        }

        var hisMentLists = XmlParser.Read<HisMent>(HisMentXmlPath);
        hisMents = new string[hisMentLists.Count, mentCount];
        for(int i=0; i<hisMentLists.Count; i++) {
            hisMents[i, 0] = TransLanguageManager.Instance.getTranslateText(hisMentLists[i].ment1);
            hisMents[i, 1] = TransLanguageManager.Instance.getTranslateText(hisMentLists[i].ment2);
        }
    }

    private static EventDelegate.Callback onStart;
    /// <summary>
    /// The field is static and cleared after the call, so handlers added here run once at the next
    /// Start of this scene.
    /// </summary>
    public static event EventDelegate.Callback OnStart {
        add {
            onStart += value;
        }
        remove {
            onStart -= value;
        }
    }

    void Start() {
        if (onStart != null) {
            onStart();
            onStart = null;
        }

        // The room is built before lockBtnCheck, which may open notice popups about unlocks.
        setHisRoom(logic.BoyIdx);
        lockBtnCheck();

        MasterPopUpManager.Instance.setTopUI(true, true, true, false);
    }

    string[] bgms = new string[] { "bgm_jhhroom", "bgm_kahroom", "bgm_sjhroom", "bgm_cshroom", "bgm_jjsroom" };

    bool isParticle = true;

    void setHisRoom(int boyIdx) {
        for (int i = 0; i < Items.Length; i++) {
            // Items[i] reads column i of boyItemIDs, so only two cards can be filled.
            Items[i].SetItem(ShopManager.Instance.getShopItemData[logic.boyItemIDs[boyIdx, i]], i);
            Items[i].OnBuyBtnClick = ItemBuy;
            Items[i].OnEquipBtnClick = ItemEquip;
            Items[i].OnUnEquipBtnClick = ItemUnEquip;

            if (DataTable.Instance.ItemBuyList.ContainsItem(logic.boyItemIDs[boyIdx, i])) {
                // Character slots are the boy index plus one, the same numbering ItemEquip and
                // ItemUnEquip pass to ShopManager.
                if (DataTable.Instance.CharEquipData.containsItem(boyIdx + 1, logic.boyItemIDs[boyIdx, i]))
                    Items[i].setItemState(EquipItemManager.ItemState.Equip);
                else
                    Items[i].setItemState(EquipItemManager.ItemState.UnEquipped);
            } else {
                Items[i].setItemState(EquipItemManager.ItemState.Sale);

                // An unbought second item shows NotSale until its timing rule passes. The first
                // item stays on Sale either way.
                bool isTime = logic.SpinOffTimingCheck(i);
                if (i == 1 && isTime == false) {
                    Items[i].setItemState(EquipItemManager.ItemState.NotSale);
                    continue;
                }
            }
        }

        AssetBundle assetBG = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.bg);
        bg.sprite2D = assetBG.LoadAsset<Sprite>(logic.bg + ".png");

        AssetBundle assetCH = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.character);
        // Prefab names use the same offset index. Scale and position are reset after parenting, so
        // the model sits at CharObj's origin.
        Transform boyObj = Instantiate(assetCH.LoadAsset<GameObject>(DataTable.chPrefabName[boyIdx + 1] + ".prefab").transform);
        boyObj.parent = CharObj;
        boyObj.localScale = new Vector3(1f, 1f, 1f);
        boyObj.localPosition = new Vector3(0f, 0f, 0f);
        boyObj.gameObject.SetActive(true);

        string boyName = TransLanguageManager.Instance.getTranslateText(TranslateKey.BoyFriendlyNamesKey[boyIdx]);
        string format = TransLanguageManager.Instance.getTranslateText("BOY-ROOM");
        roomTitle.text = string.Format(format, boyName);

        // The integer Range excludes its top value, so mentIdx is 0 or 1.
        int mentIdx = UnityEngine.Random.Range(0, mentCount);
        boyMent.setMent(hisMents[boyIdx, mentIdx]);
        AudioController.PlayMusic(bgms[boyIdx]);
    }

    public void ItemBuy(int idx, string ID) {
        MasterPopUpManager.Instance.LookChangeSharePopUpOpen(
            ID,
            logic.BoyIdx + 1,
            -1,
            null, null
            );

        var share = MasterPopUpManager.Instance.nowpop;
        // On confirm the purchase runs. On success the item is equipped without the particle, the
        // share popup is queued and locks are rechecked, because the purchase can satisfy the item
        // rule. Cancel destroys the share popup.
        MasterPopUpManager.Instance.ItemBuyPopUpOpen(Items[idx], new EventDelegate.Callback(() => {
            ShopManager.Instance.BuyItem(ID, new EventDelegate.Callback(delegate () {
                isParticle = false;
                ItemEquip(idx, ID);
                isParticle = true;
                AddWaitLayer(share);
                lockBtnCheck();
            }));
        }),
        new EventDelegate.Callback(() => {
            Destroy(share.gameObject);
        }),
        0f);
    }

    public void ItemEquip(int idx, string ID) {
        ShopManager.Instance.EquipItem(logic.BoyIdx + 1, ID, new EventDelegate.Callback(() => {
            Items[idx].setItemState(EquipItemManager.ItemState.Equip);
        }), true);

        if (isParticle == true) LookChangeParticle();
    }

    public void ItemUnEquip(int idx, string ID) {
        ShopManager.Instance.UnEquipItem(logic.BoyIdx + 1, ID, new EventDelegate.Callback(() => {
            Items[idx].setItemState(EquipItemManager.ItemState.UnEquipped);
        }), true);
    }

    public void hisMindBtnClick(int num) {
        string fileName = hisMindStorys[logic.BoyIdx, num];
        // With dataPath P and file F this gives P + "StoryScene/xml/SpinOff/" + F, with dataPath
        // placed inside the format string itself.
        DataTable.StoryXmlPath = string.Format(TransLanguageManager.dataPath + "{0}SpinOff/{1}", "StoryScene/xml/", fileName);

        var storyCoverData = new StoryCoverManager.StoryCoverData(StoryCoverManager.CoverType.SpinOff, fileName, null);
        // Touching the cover replaces the cover scene with the Story scene and passes along the
        // title read from the cover data.
        storyCoverData.OnCoverTouch = new EventDelegate.Callback(() => {
            var param = new Dictionary<string, object> {
                { "title", storyCoverData.StoryTitle },
            };

            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Story.ToString(), param);
        });

        var coverParam = new Dictionary<string, object> {
            { "CoverData", storyCoverData }
        };

        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.StoryCover.ToString(), coverParam);

        AudioController.Play("e_button");
    }

    public void storyLockClick(GameObject obj) {
        string noticeText = string.Empty;
        // A lock not in the list gives index -1, which the timing check rejects. A lock still
        // shown with its timing met means its item is missing, so LOCK_1 is used; otherwise
        // LOCK_2.
        if (logic.SpinOffTimingCheck(locks.IndexOf(obj)))
            noticeText = TransLanguageManager.Instance.getTranslateText("BOY-ROOM_LOCK_1");
        else
            noticeText = TransLanguageManager.Instance.getTranslateText("BOY-ROOM_LOCK_2");

        MasterPopUpManager.Instance.NoticePopUpOpen(noticeText);
    }

    public void LookChangeParticle() {
        var star2 = Resources.Load<Transform>("Particle/Star2");

        // Read before parenting, because assigning parent keeps the world pose and changes the
        // local values. Reapplying them keeps the prefab's own offset relative to ParticlePos.
        var pos = star2.localPosition;
        var rot = star2.localRotation;
        var scale = star2.localScale;

        Transform particle = Instantiate(star2);
        particle.parent = ParticlePos;

        particle.localPosition = pos;
        particle.localRotation = rot;
        particle.localScale = scale;

        AudioController.Play("e_lookchange");
    }

    void lockBtnCheck() {
        for (int i = 0; i < locks.Count; i++) {
            // A story unlocked once stays unlocked through the stored flag, and its conditions are
            // not checked again.
            if (DataTable.Instance.SpinOffUnLock[logic.BoyIdx, i]) {
                locks[i].SetActive(false);
                continue;
            }

            // Both the purchase and the timing rule must pass. The first time they do, the flag is
            // stored and a notice shows the one-based story number.
            if (logic.SpinOffItemCheck(i) && logic.SpinOffTimingCheck(i)) {
                DataTable.Instance.SpinOffUnLock[logic.BoyIdx, i] = true;
                locks[i].SetActive(false);

                string format = TransLanguageManager.Instance.getTranslateText("BOY-ROOM_ALERT_1");
                string message = string.Format(format, i + 1);
                MasterPopUpManager.Instance.NoticePopUpOpen(message);
            } else {
                locks[i].SetActive(true);
            }
        }

        // With neither item bought, one more notice follows the lock pass.
        if (!logic.SpinOffItemCheck(0) && !logic.SpinOffItemCheck(1)) {
            string message = TransLanguageManager.Instance.getTranslateText("BOY-ROOM_ALERT_2");
            MasterPopUpManager.Instance.NoticePopUpOpen(message);
            return;
        }
    }
}
