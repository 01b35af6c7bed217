/*
 * Lets the player redeem a coupon code. okBtnClicked normalizes the typed code with CodeCheck and,
 * when a network is reachable, hands it to the CouponManager singleton. While the popup is enabled
 * it listens to that manager's OnReward and OnFailed events, so results only reach an active
 * popup. A reward list is applied entry by entry through the compIdx switch in getReward, and a
 * failure code is turned into a warning popup; both paths then close the popup. Closing happens in
 * two steps: EndLayer only starts the Close animation, and OnCloseAniEnd later runs base teardown
 * and destroys the object.
 */
using UnityEngine;
using System.Text;


public class CouponPopUp : BCLayer
{
    /// <summary>
    /// 코드 전환
    /// </summary>
    public string CodeCheck(string code)
    {
        // Strips every hyphen, then re-inserts hyphens between groups of four when exactly 12
        // characters remain. For example, "ABCD-EFGHIJKL" becomes "ABCDEFGHIJKL" and then
        // "ABCD-EFGH-IJKL". Any other length returns the input exactly as given, hyphens included,
        // so "AB-CD" stays "AB-CD". A null code throws at Contains.
        string rvalue = string.Empty;

        if (code.Contains("-"))
        {
            string[] codes = code.Split('-');

            StringBuilder sb = new StringBuilder(string.Empty);
            for (int i = 0; i < codes.Length; ++i)
            {
                sb.Append(codes[i]);
            }

            rvalue = sb.ToString();
        }

        else
        {
            rvalue = code;
        }

        // The length is checked after the hyphens are removed, so "ABCD--EFGH-IJKL" also passes
        // and comes out with single hyphens.
        if (rvalue.Length == 12)
        {
            string[] codes = new string[3];

            codes[0] = rvalue.Substring(0, 4);
            codes[1] = rvalue.Substring(0 + 4, 4);
            codes[2] = rvalue.Substring(0 + 8, 4);
            StringBuilder sb = new StringBuilder(string.Empty);
            for (int i = 0; i < codes.Length; ++i)
            {
                sb.Append(codes[i]);
                if (i < codes.Length - 1)
                {
                    sb.Append('-');
                }
            }
            rvalue = sb.ToString();

            return rvalue;
        }

        // Returns code rather than rvalue, so the hyphen-stripped form is discarded for every
        // length other than 12.
        return code;
    }


    /// <summary>
    /// 보상 정보.
    /// MASTER-OTHER-50개, COMPENSATION-GOLD-60개
    /// 0 : 예약자 아이템
    /// 1 : 보상 지급
    /// 2 : 인스타 아이템
    /// </summary>
    /// <param name="rewards"></param>
    private void getReward(CouponServerData.Reward[] rewards)
    {
        // Applies each reward in order and closes the popup once afterwards. An empty array grants
        // nothing but still closes it, and a null array throws before closing.
        for (int i = 0; i < rewards.Length; ++i)
        {
            getReward(rewards[i]);
        }

        EndLayer();
    }

    /// <summary>
    /// 보상 정보.
    /// MASTER-OTHER-50개, COMPENSATION-GOLD-60개
    /// 0 : 예약자 아이템
    /// 1 : 보상 지급
    /// 2 : 인스타 아이템
    /// </summary>
    /// <param name="reward"></param>
    private void getReward(CouponServerData.Reward reward)
    {
        // Dispatches on compIdx. Only 0 to 4 have cases, so any other value grants nothing and
        // shows no popup, though the array overload still closes the layer. compCnt is read only
        // in case 1; the other cases use fixed item IDs or product amounts.
        int compIdx = reward.compIdx;
        string itemID = string.Empty;
        int goldCount = 0;
        string paymentKey = string.Empty;
        switch (compIdx)
        {
            case 0:
                itemID = "101002";
                goldCount = 600;

                GoldManager.gainGold(goldCount);

                // Case 0 always grants 600 gold first. The item itself goes through BuyComplete
                // only when it is not already in ItemBuyList; a player who owns it is paid the
                // item's shop price in gold instead, so this path does not grant the item twice.
                if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemID))
                {
                    Singleton<ShopManager>.Instance.BuyComplete(itemID);

                    AnalyzeTable analyzeTable = new AnalyzeTable();
                    // The analytics lookup uses the ID with an "ITEM_" prefix. When no entry
                    // matches, the retention event is skipped but the item is still granted.
                    AnalyzeTable.AnalyzeItem item  =analyzeTable.getItem("ITEM_" + itemID);
                    if (item != null)
                    {
                        BecomeOfferwallAds.Instance.SendRetention(item.ItemName);
                    }
                }
                else
                {
                    // int.Parse throws if the shop price string is not a plain integer.
                    GoldManager.gainGold(int.Parse(Singleton<ShopManager>.Instance.getShopItemData[itemID].price));
                }

                Singleton<MasterPopUpManager>.Instance.RewardCouponPopUpOpen("image_gift", TransLanguageManager.Instance.getTranslateText("RESERVATION_GIFT"), TransLanguageManager.Instance.getTranslateText("COMMON_CELEBRATE"), null, false);
                break;

            case 1:
                // Case 1 is the only case whose gold comes from the server's compCnt; for example,
                // compCnt 60 adds 60 gold and shows 60 in the popup.
                goldCount = reward.compCnt;

                GoldManager.gainGold(goldCount);
                Singleton<MasterPopUpManager>.Instance.RewardGoldPopUpOpen(TransLanguageManager.Instance.getTranslateText("EVENT_REWARD"), TransLanguageManager.Instance.getTranslateText("COMMON_CELEBRATE"), goldCount, null, false);
                break;

            case 2:
                itemID = "101003";

                // Case 2 grants no base gold. Unlike case 0, the popup depends on the branch: a
                // new owner sees an item popup, and an existing owner sees a gold popup with the
                // converted price.
                if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemID))
                {
                    Singleton<ShopManager>.Instance.BuyComplete(itemID);

                    AnalyzeTable analyzeTable = new AnalyzeTable();
                    AnalyzeTable.AnalyzeItem item = analyzeTable.getItem("ITEM_" + itemID);
                    if (item != null)
                    {
                        BecomeOfferwallAds.Instance.SendRetention(item.ItemName);
                    }

                    Singleton<MasterPopUpManager>.Instance.RewardCouponPopUpOpen("image_gift2", TransLanguageManager.Instance.getTranslateText("EVENT_REWARD"), TransLanguageManager.Instance.getTranslateText("COMMON_CELEBRATE"), null, false);
                }
                else
                {
                    GoldManager.gainGold(int.Parse(Singleton<ShopManager>.Instance.getShopItemData[itemID].price));

                    Singleton<MasterPopUpManager>.Instance.RewardGoldPopUpOpen(TransLanguageManager.Instance.getTranslateText("EVENT_REWARD"), TransLanguageManager.Instance.getTranslateText("COMMON_CELEBRATE"), int.Parse(Singleton<ShopManager>.Instance.getShopItemData[itemID].price), null, false);
                }
                break;

            case 3: //일찐-팬시 이벤트
                paymentKey = "ilzzinch_package_9999";
                itemID = "101016";
                // The gold amount is the payment product's product_give_cash, so it follows that
                // product's configuration rather than a number in this file.
                goldCount = Singleton<PaymentWallManager>.Instance.GetProduct(paymentKey).product_give_cash;
                GoldManager.gainGold(goldCount);
                string[] itemIDs = { "302001", "303001", "304001", "305001", "306001", "402001", "403001", "404001", "405001", "406001" };
                // The ten listed items are marked bought directly. The item with itemID then goes
                // through BuyItem, whose callback passes it to EquipItem. The first notice reads
                // that item's charisma from the shop data.
                for (int i = 0; i < itemIDs.Length; ++i)
                {
                    Singleton<ShopManager>.Instance.BuyComplete(itemIDs[i]);
                }
                Singleton<ShopManager>.Instance.BuyItem(itemID, delegate () { Singleton<ShopManager>.Instance.EquipItem(0, itemID, null); });
                Singleton<MasterPopUpManager>.Instance.NoticePopUpOpen(TransLanguageManager.Instance.getTranslateText("FULL_ATTRACTION") + " +" + Singleton<ShopManager>.Instance.getShopItemData[itemID].charisma);
                Singleton<MasterPopUpManager>.Instance.NoticePopUpOpen(string.Format("+{0} {1}", goldCount, TransLanguageManager.Instance.getTranslateText("GOLD")));
                break;

            case 4:
                paymentKey = "ilzzinch_gold_package";
                itemID = "500001";
                goldCount = Singleton<PaymentWallManager>.Instance.GetProduct(paymentKey).product_give_cash;

                GoldManager.gainGold(goldCount);
                // Unlike cases 0 and 2, this item is granted without checking ItemBuyList.
                Singleton<ShopManager>.Instance.BuyComplete(itemID);
                Singleton<MasterPopUpManager>.Instance.NoticePopUpOpen(string.Format("+{0} {1}", goldCount, TransLanguageManager.Instance.getTranslateText("GOLD")));
                break;

        }
    }

    void Onfailed(string code, string des)
    {
        string text = string.Format("{0}\n({1})", des, code);
        // Each listed code shows the warning text whose translation key is the code itself. Any
        // other code, including an empty one, shows the generic network error with the code
        // appended in parentheses.
        switch (code)
        {
            case "CUBU":
                Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText(code), null);
                break;
            case "CUA":
                Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText(code), null);
                break;
            case "CEA":
                Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText(code), null);
                break;

            case "IC":
                Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText(code), null);
                break;

            case "NEU":
                Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText(code), null);
                break;
            case "AC":
                Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText(code), null);
                break;
            case "N":
                Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText(code), null);
                break;
            default:
                Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText("NETWORK_ERROR_1")+"("+code+")", null);
                break;
        }

        // Every failure closes the popup, so the player has to reopen it to try another code.
        EndLayer();
    }




	/// <summary>
	/// 데이터 구독
	/// </summary>
	void OnEnable()
	{
        // Subscribing here and removing in OnDisable limits the handlers to the time the popup is
        // active, so a disabled or destroyed popup receives no reward or failure calls.
        Singleton<CouponManager>.Instance.OnReward += this.getReward;
        Singleton<CouponManager>.Instance.OnFailed += this.Onfailed;
	}

	/// <summary>
	/// 데이터 구독 취소
	/// </summary>
	void OnDisable()
	{
		// Skips unsubscribing when the manager instance is null, which avoids a
		// NullReferenceException during teardown.
		if (Singleton<CouponManager>.Instance != null)
		{
            Singleton<CouponManager>.Instance.OnReward -= this.getReward;
            Singleton<CouponManager>.Instance.OnFailed -= this.Onfailed;
		}
	}

	public override void StartLayer()
	{
        base.StartLayer();
		gameObject.SetActive (true);
	}

    public override void EndLayer()
    {
        // Does not call base.EndLayer. Close does that once OnCloseAniEnd runs, so base teardown
        // waits until the Close animation has been handled.
        GetComponent<Animator>().Play("Close");
        AudioController.Play("e_button");
    }

    public void OnCloseAniEnd()
    {
        Close();
    }

	private void Close()
	{
        base.EndLayer();

		// Destroy runs after base teardown, and Unity removes the object at the end of the current
		// frame.
		Destroy(gameObject);
	}



    public void okBtnClicked(string input)
    {
        // The check only reads Application.internetReachability, so a code is sent whenever any
        // network is available; without one, nothing is sent and a warning appears. The button
        // sound plays in both cases.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Singleton<CouponManager>.Instance.CouponCheck(CodeCheck(input));
        }
        else
        {
            Singleton<MasterPopUpManager>.Instance.WarningPopUpOpen(TransLanguageManager.Instance.getTranslateText("COUPON_INPUT"), TransLanguageManager.Instance.getTranslateText("NETWORK_ERROR_2"), null);
        }
        AudioController.Play("e_button");
    }
}
