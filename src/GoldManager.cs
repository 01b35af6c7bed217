/*
 * Applies gold changes to the shared data table and broadcasts each new total through a static
 * event that UI listeners subscribe to. While enabled, it turns offerwall points, finished reward
 * videos and successful payments into gold, and a popup reports each amount. Spending checks the
 * balance first: when it falls short, a recharge prompt opens, and neither the caller's callback
 * nor the deduction happens.
 */
using UnityEngine;
using System;
using SA.Common.Pattern;

public class GoldManager : MonoBehaviour
{
    /// <summary>
    /// Gold granted per finished video; vLimit caps the stored video counter.
    /// </summary>
    public const int vRewardGold = 60;
    public const int vLimit = 5;
    public static event Action<int> goldUIset;
    public static event EventDelegate.Callback videoUIChange;

    #region 무료충전에 따른 변경될 경우 활용해주세요
    public void FreeCharge1() {
    }
    public void FreeCharge2() {
    }
    public void FreeCharge3() {
    }
    public void FreeCharge4() {
    }
    #endregion

    /// <summary>
    /// Adds the signed amount to the stored total, then pushes the new total to goldUIset
    /// listeners; isSound controls the gold sound.
    /// </summary>
    public static void gainGold(int gold, bool isSound = true)
    {
        int prevGold = Singleton<DataTable>.Instance.Gold;
        prevGold += gold;
        Singleton<DataTable>.Instance.Gold = prevGold;

        if (goldUIset != null)
        {
            goldUIset(prevGold);
        }
        if (isSound) AudioController.Play("e_gold");
    }

    /// <summary>
    /// The callback runs before the deduction, while the stored balance still holds the old value.
    /// Example: balance 100 and cost 150 opens the prompt, whose OK leads to the charge popup; cost
    /// 60 runs the callback, then stores 40.
    /// </summary>
    public static void loseGold(int gold, EventDelegate.Callback callback)
    {
        int prevGold = Singleton<DataTable>.Instance.Gold;


        if (gold > prevGold)
        {

            MasterPopUpManager.Instance.OkCancelPopOpen(
                TransLanguageManager.Instance.getTranslateText("RECHARGE_GOLD"), string.Empty,
                TransLanguageManager.Instance.getTranslateText("COMMON_OK_2"),
                TransLanguageManager.Instance.getTranslateText("COMMON_CANCEL_2"),
                MasterPopUpManager.Instance.ChargePopOpen, null);

            return;
        }

        if (callback != null)
        {
            callback();
        }

        prevGold -= gold;


        if (prevGold < 0)
        {
            prevGold = 0;
        }

        Singleton<DataTable>.Instance.Gold = prevGold;

        if (goldUIset != null)
        {
            goldUIset(prevGold);
        }
    }

    void OnEnable()
    {
        // Reward events raised while this component is disabled reach no handler here, so they
        // credit no gold.
        BecomeOfferwallAds.Event_OfferwallSuccess += OfferwallSuccess;
        BecomeVideoAds.BecomeVideoAdsFinished += VideoReward;
        PaymentWallManager.PurchaseSucceedEvent += OnPurchaseSucceed;
    }

    void OnDisable()
    {
        BecomeOfferwallAds.Event_OfferwallSuccess -= OfferwallSuccess;
        BecomeVideoAds.BecomeVideoAdsFinished -= VideoReward;
        PaymentWallManager.PurchaseSucceedEvent -= OnPurchaseSucceed;
    }


    // Use this for initialization
    void Start()
    {

    }

    private void OfferwallSuccess(int point)
    {
        gainGold(point);
        MasterPopUpManager.Instance.NoticePopUpOpen(
            string.Format("+{0} {1}", point, TransLanguageManager.Instance.getTranslateText("GOLD")));
    }

    private void VideoReward()
    {

        gainGold(vRewardGold);
        // Counter increments up to vLimit and then stays there: 3 becomes 4, 5 stays 5.
        Singleton<DataTable>.Instance.VideoCount = Singleton<DataTable>.Instance.VideoCount >= vLimit ? vLimit : Singleton<DataTable>.Instance.VideoCount + 1;

        if (videoUIChange != null)
        {
            videoUIChange();
        }
        MasterPopUpManager.Instance.NoticePopUpOpen(string.Format("+{0} {1}", vRewardGold,
        TransLanguageManager.Instance.getTranslateText("GOLD")));

    }

    /// <summary>
    /// 결제 성공시 처리
    /// </summary>
    private bool OnPurchaseSucceed(PaymentWallManager.Product product)
    {
		       
        // Cash is credited for every product first, before any product-specific items are granted.
        gainGold(product.product_give_cash, true);

        if (product.product_id == "ilzzinch_gold_package")
        {
            string eqId = "500001";
            Singleton<ShopManager>.Instance.BuyComplete(eqId);
        }

        // BuyComplete skips ids already owned, so a repeated purchase adds no duplicate items or
        // charisma.
        if (product.product_id == "ilzzinch_package_9999")
        {
            string[] idArray = { "302001", "303001", "304001", "305001", "306001", "402001", "403001", "404001", "405001", "406001" };

            foreach (string item in idArray)
            {
                Singleton<ShopManager>.Instance.BuyComplete(item);
            }

            string eqId = "101016";
            // The paid package gives its item without charging gold, then equips it.
            Singleton<ShopManager>.Instance.BuyComplete(eqId);
            // Equips on character index 0 with saving on, after ownership was recorded by the line
            // above.
            Singleton<ShopManager>.Instance.EquipItem(0, eqId, null);

            // Only when the current scene is MyRoom with a live scene object: it is told to
            // refresh its package button, and the stored package popup moves into that scene's
            // wait layer after its static reference is cleared.
            if (BCSceneManager.Instance.CurrentScene().name == SceneList.MyRoom.ToString()
            && BCSceneManager.Instance.CurrentScene().scene != null)
            {
                BCSceneManager.Instance.CurrentScene().scene.SendMessage("packageBtnCheck");

                BCLayer popUp = MyRoomManager.packagePopUp;
				MyRoomManager.packagePopUp = null;

				BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene> ().AddWaitLayer (popUp);
            }

			MasterPopUpManager.Instance.NoticePopUpOpen(
                TransLanguageManager.Instance.getTranslateText("FULL_ATTRACTION") + " +" + Singleton<ShopManager>.Instance.getShopItemData[eqId].charisma);
        }

        // The gold notice opens for every product, after any package notice.
        MasterPopUpManager.Instance.NoticePopUpOpen(
                string.Format("+{0} {1}", product.product_give_cash, TransLanguageManager.Instance.getTranslateText("GOLD")));

        return true;
    }

}
