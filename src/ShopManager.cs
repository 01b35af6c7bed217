/*
 * Holds the shop catalogue loaded from XML, keeps the heroine's charisma total from owned items,
 * and applies equip and unequip choices both to the saved per-character equipment table and to the
 * live Character objects listed per character index. Saved slots hold item ids, and "0" marks an
 * empty slot. Buying goes through GoldManager.loseGold, whose callback records ownership and
 * raises charisma. A language change reloads the set list and the item catalogue.
 */
using static BundleManager;
using SA.Common.Pattern;
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : Singleton<ShopManager>
{

    /// <summary>
    /// Declared order matters: loops cast 0 through Length-1 to this enum and compare indexes with
    /// set and couple, and catalogue bodyPart strings are parsed to these names.
    /// </summary>
    public enum ITEMTYPE
    {
        /// <summary>
        /// short : 0
        /// </summary>
        face,
        /// <summary>
        /// short : 1, m:m2~6
        /// </summary>
        acc,
        /// <summary>
        /// short : 2, m:2~6
        /// </summary>
        hair,
        /// <summary>
        /// short : 3, m:3~6
        /// </summary>
        bottom,
        /// <summary>
        /// short : 4, m:4~6
        /// </summary>
        top,
        /// <summary>
        /// short : 5, m:5~6
        /// </summary>
        set,
        /// <summary>
        /// 커플아이템 : m:5, f:0 연동키
        /// </summary>
        couple
    }

    public Dictionary<int, string> AnswerItemID = new Dictionary<int, string>()
    {
        {2, "402001"},
        {3, "403001"},
        {4, "404001"},
        {5, "405001"},
        {6, "406001"}
    };

    public Dictionary<int, string> costChoiceID = new Dictionary<int, string>()
    {
        {2, "402002"},
        {3, "403002"},
        {4, "404002"},
        {5, "405002"},
        {6, "406002"}
    };

    private const string ShopXml = "Shop/";


    public HeroineCharacter Heroine;
    /// <summary>
    /// One list per equippable character index, created in Awake; equip and unequip changes reach
    /// every Character in the matching list.
    /// </summary>
    public List<Character>[] mainCharacters = new List<Character>[DataTable.EquipCharacterCount];

    public class HeroineSet
    {
        public string name;
        public string detail;
        public string price;
        public string ID1;
        public string ID2;
        public string ID3;
        public string ID4;
        public string ID5;

        public string[] getIdArray()
        {
            // Order ID1 to ID5 is the order in which charisma is summed.
            return new string[5] { ID1, ID2, ID3, ID4, ID5 };
        }
    }

    public List<HeroineSet> NormalSetInfo = new List<HeroineSet>();
    public class CoupleSetItem
    {
        public string ID;
    }
    public List<CoupleSetItem> CoupleSetInfo = new List<CoupleSetItem>();
    public class SpecialSetItem
    {
        public string ID;
    }
    public List<SpecialSetItem> SpecialSetInfo = new List<SpecialSetItem>();

    private Dictionary<string, ItemMetaData> ShopItemData = new Dictionary<string, ItemMetaData>();
    public Dictionary<string, ItemMetaData> getShopItemData
    {
        get
        {
            // Goes through Instance, so any object reading this gets the singleton's dictionary.
            return Instance.ShopItemData;
        }
    }

    #region 히로인 총애도

    public readonly int totalCharisma = 450;
    private int heroineCharisma = 0;
    public static event System.Action<int> OnHeroineCharismaChange;
    public int HeroineCharisma
    {
        get
        {
            // Reads are capped at totalCharisma, but the setter stores and broadcasts the raw
            // value: a stored 500 reads as 450 while listeners received 500.
            return Mathf.Min(heroineCharisma, totalCharisma);
        }
        set
        {
            heroineCharisma = value;

            if (OnHeroineCharismaChange != null)
            {
                OnHeroineCharismaChange(heroineCharisma);
            }
        }
    }

    /// <summary>
    /// Sums catalogue charisma of owned ids that appear in normal sets and special sets; couple
    /// items are not counted, and an id listed twice adds twice. Every listed id must exist in
    /// ShopItemData or the dictionary indexer throws.
    /// </summary>
    private int CharismaCheck()
    {
        int charismaPoint = 0;

        #region 세트아이템 총애포인트 계산
        for (int i = 0; i < Instance.NormalSetInfo.Count; i++)
        {
            string[] setIds = Instance.NormalSetInfo[i].getIdArray();

            for (int j = 0; j < setIds.Length; j++)
            {
                if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(setIds[j]))
                {
                    charismaPoint += Instance.ShopItemData[setIds[j]].charisma;
                }
            }
        }

        for (int i = 0; i < SpecialSetInfo.Count; i++)
        {
            if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(SpecialSetInfo[i].ID))
            {
                charismaPoint += Instance.ShopItemData[SpecialSetInfo[i].ID].charisma;
            }
        }
        #endregion

        return charismaPoint;
    }
    #endregion

    /// <summary>
    /// Unknown ids do nothing. The price string goes through int.Parse, and the lambda runs only
    /// when loseGold finds enough gold, recording ownership before the gold is deducted.
    /// </summary>
    public void BuyItem(string id, EventDelegate.Callback callback)
    {
        if (Instance.ShopItemData.ContainsKey(id))
        {
			GoldManager.loseGold(int.Parse(Instance.ShopItemData[id].price), () => {
                BuyComplete(id);
				if (callback != null)
					callback();
			});
        }
    }

    public void BuyComplete(string id)
    {
        // Duplicate purchases are ignored, so each item adds its charisma once.
        if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(id))
        {
            Singleton<DataTable>.Instance.ItemBuyList.addItem(id);
            HeroineCharisma += Instance.ShopItemData[id].charisma;
        }
    }

    /// <summary>
    /// The saved slot is written before any image check, so an item with image "0" is still
    /// recorded. Index 0 uses equipImg_w, indexes 1 to 5 use equipImg_m, and other indexes are only
    /// saved.
    /// </summary>
    public void EquipItem(int chId, string id, EventDelegate.Callback callback, bool isSave = true)
    {
        if (!Instance.ShopItemData.ContainsKey(id))
        {
            return;
        }

        ITEMTYPE itemType = (ITEMTYPE)System.Enum.Parse(typeof(ITEMTYPE), Instance.ShopItemData[id].bodyPart);

        if (isSave)
        {
            Singleton<DataTable>.Instance.CharEquipData[chId, itemType] = id;
        }

        switch (chId)
        {
            case 0:
                if (Instance.ShopItemData[id].equipImg_w != "0"
                    && mainCharacters[chId].Count > 0)
                {
                    // A set clears every other slot, couple included; a non-set item clears only
                    // the set slot.
                    if (itemType == ITEMTYPE.set)
                    {
                        //세트아이템이면 기존에 착용중이던 다른 아이템 모두 해제
                        for (int i = 0; i < System.Enum.GetValues(typeof(ITEMTYPE)).Length; i++)
                        {
                            if (i != (int)ITEMTYPE.set)
                            {
                                string equippedId = Singleton<DataTable>.Instance.CharEquipData[chId, (ITEMTYPE)i];

                                if (equippedId != "0"
                                    && equippedId != string.Empty)
                                {
                                    // Passes isSave true, so cleared slots are saved as "0" even
                                    // when the outer call had isSave false.
                                    UnEquipItem(chId, (ITEMTYPE)i, null, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        //착용하려는게 세트가 아닐때 체크해서 세트 해제
                        string equippedId = Singleton<DataTable>.Instance.CharEquipData[chId, ITEMTYPE.set];

                        if (equippedId != "0"
                                    && equippedId != string.Empty)
                        {
                            UnEquipItem(chId, ITEMTYPE.set, null, true);
                        }
                    }

                    for (int i = 0; i < mainCharacters[chId].Count; i++)
                    {
                        mainCharacters[chId][i].setPartByItem(itemType, Instance.ShopItemData[id].equipImg_w);
                    }
                }
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                if (Instance.ShopItemData[id].equipImg_m != "0"
                    && mainCharacters[chId].Count > 0)
                {
                    for (int i = 0; i < mainCharacters[chId].Count; i++)
                    {
                        mainCharacters[chId][i].setPartByItem(itemType, Instance.ShopItemData[id].equipImg_m);
                    }
                }
                break;
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void UnEquipItem(int chId, string id, EventDelegate.Callback callback, bool isSave = true)
    {
        if (!Instance.ShopItemData.ContainsKey(id))
        {
            return;
        }

        // Looks up the item's slot type from the catalogue and then clears that whole slot,
        // whatever id it currently holds.
        ITEMTYPE itemType = (ITEMTYPE)System.Enum.Parse(typeof(ITEMTYPE), Instance.ShopItemData[id].bodyPart);

        UnEquipItem(chId, itemType, callback, isSave);
    }

    /// <summary>
    /// Writes "0" when saving, then restores default parts on every listed Character for indexes 0
    /// to 5.
    /// </summary>
    private void UnEquipItem(int chId, ITEMTYPE type, EventDelegate.Callback callback, bool isSave = true)
    {
        if (isSave)
        {
            Singleton<DataTable>.Instance.CharEquipData[chId, type] = "0";
        }

        switch (chId)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                if (mainCharacters[chId].Count > 0)
                {
                    for (int i = 0; i < mainCharacters[chId].Count; i++)
                    {
                        mainCharacters[chId][i].setDefaultPart(type);
                    }
                }
                break;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Clears all non-couple slots on both characters without saving, so their saved ids stay, then
    /// equips the item on both with the caller's isSave.
    /// </summary>
    public void CoupleEquipItem(int chId1, int chId2, string id, EventDelegate.Callback callback, bool isSave = true)
    {
        #region 커플이 장착중이던 옷 해제
        for (int i = 0; i < System.Enum.GetValues(typeof(ITEMTYPE)).Length; i++)
        {
            if (i != (int)ITEMTYPE.couple)
            {
                UnEquipItem(chId1, (ITEMTYPE)i, null, false);
                UnEquipItem(chId2, (ITEMTYPE)i, null, false);
            }
        }

        EquipItem(chId1, id, null, isSave);
        EquipItem(chId2, id, null, isSave);
        #endregion

        if (callback != null)
        {
            callback();
        }
    }

    public void CoupleUnEquipItem(int chId1, int chId2, string id, EventDelegate.Callback callback, bool isSave = true)
    {
        #region 커플해제
        UnEquipItem(chId1, id, null, isSave);
        UnEquipItem(chId2, id, null, isSave);
        #endregion

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Replays the saved table onto the live characters without saving; an empty couple slot is
    /// left untouched.
    /// </summary>
    public void characterUpdate(int chIdx)
    {
        for (int i = 0; i < System.Enum.GetValues(typeof(ITEMTYPE)).Length; i++)
        {
            string eqId = Singleton<DataTable>.Instance.CharEquipData[chIdx, (ITEMTYPE)i];

            if (eqId != "0")
            {
                EquipItem(chIdx, eqId, null, false);
            }
            else
            {
                if (i != (int)ITEMTYPE.couple)
                {
                    UnEquipItem(chIdx, (ITEMTYPE)i, null, false);
                }
            }
        }
    }

    /// <summary>
    /// Works on one Character directly, skipping the set-clearing logic and the per-index lists;
    /// chIdx above 0 uses the male image.
    /// </summary>
    public void characterUpdate(Character c)
    {
        for (int i = 0; i < System.Enum.GetValues(typeof(ITEMTYPE)).Length; i++)
        {
            ITEMTYPE type = (ITEMTYPE)i;

            string eqId = Singleton<DataTable>.Instance.CharEquipData[c.chIdx, type];

            if (eqId != "0")
            {
                if (c.chIdx > 0)
                {
                    if (Instance.ShopItemData[eqId].equipImg_m != "0")
                    {
                        c.setPartByItem(type, Instance.ShopItemData[eqId].equipImg_m);
                    }
                }
                else
                {
                    if (Instance.ShopItemData[eqId].equipImg_w != "0")
                    {
                        c.setPartByItem(type, Instance.ShopItemData[eqId].equipImg_w);
                    }
                }
            }
            else
            {
                if (i != (int)ITEMTYPE.couple)
                {
                    c.setDefaultPart(type);
                }
            }
        }
    }

    void Awake()
    {
        // Set list and catalogue paths get the language data path prefix; the couple and special
        // paths do not.
        NormalSetInfo = XmlParser.Read<HeroineSet>(TransLanguageManager.dataPath + ShopXml + "HeroineShopSetItem");
        CoupleSetInfo = XmlParser.Read<CoupleSetItem>(ShopXml + "HeroineShopCoupleItem");
        SpecialSetInfo = XmlParser.Read<SpecialSetItem>(ShopXml + "HeroineShopSpecialItem");

        List<ItemMetaData> shopItemList = XmlParser.Read<ItemMetaData>(TransLanguageManager.dataPath + ShopXml + "ShopItemMeta");

        for (int i = 0; i < shopItemList.Count; i++)
        {
            // Dictionary.Add throws on a repeated ID in the meta file.
            Instance.ShopItemData.Add(shopItemList[i].ID, shopItemList[i]);
        }

        // Must follow catalogue loading because CharismaCheck indexes ShopItemData.
        heroineCharisma = CharismaCheck();
        for (int i = 0; i < mainCharacters.Length; i++)
        {
            mainCharacters[i] = new List<Character>();
        }
    }

    void OnEnable()
    {
        TransLanguageManager.Instance.OnGlobalLanguageChange += OnGlobalLanguageChange;
    }

    void OnDisable()
    {
        TransLanguageManager.Instance.OnGlobalLanguageChange -= OnGlobalLanguageChange;
    }

    /// <summary>
    /// Reloads only normal sets and the catalogue; charisma is not recomputed and the character
    /// lists are kept.
    /// </summary>
    private void OnGlobalLanguageChange(TransLanguageManager.LanguageType language)
    {
        NormalSetInfo.Clear();

        NormalSetInfo = XmlParser.Read<HeroineSet>(TransLanguageManager.dataPath + ShopXml + "HeroineShopSetItem");

        ShopItemData.Clear();

        List<ItemMetaData> shopItemList = XmlParser.Read<ItemMetaData>(TransLanguageManager.dataPath + ShopXml + "ShopItemMeta");

        for (int i = 0; i < shopItemList.Count; i++)
        {
            Instance.ShopItemData.Add(shopItemList[i].ID, shopItemList[i]);
        }
    }

}
