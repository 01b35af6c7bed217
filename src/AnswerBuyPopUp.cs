/*
 * Shows a popup that offers the answer item for one character, priced from shop data, and closes
 * itself through an animation. setAnswerBuyPopUp must run first, because it fills itemID, cost and
 * onBuy for buyBtnClick. Closing starts at EndLayer, which plays the Close animation.
 * OnCloseAniEnd then calls close, which ends the base layer and destroys the object.
 */
using UnityEngine;

public class AnswerBuyPopUp : BCLayer {
    public UI2DSprite[] character;

    public UILabel ment;

    public UILabel price;

    private string[] boyMent = new [] {
        "ANSWER-SHEET_MENT_1", "ANSWER-SHEET_MENT_2", "ANSWER-SHEET_MENT_3", "ANSWER-SHEET_MENT_4",
        "ANSWER-SHEET_MENT_5"
    };

    private int cost;

    private string itemID = string.Empty;
    private EventDelegate.Callback onBuy;

    /// <summary>
    /// chIdx is offset differently per table: boyMent at chIdx - 2, AnswerItemID at chIdx, and
    /// sprite number chIdx - 1. For example, chIdx 3 gives the second message key and sprite
    /// b_p16_2.png.
    /// </summary>
    public void setAnswerBuyPopUp(int chIdx, EventDelegate.Callback onbuy) {
        setCharacter(chIdx);

        ment.text = TransLanguageManager.Instance.getTranslateText(boyMent[chIdx - 2]);
        itemID = Singleton<ShopManager>.Instance.AnswerItemID[chIdx];

        cost = int.Parse(Singleton<ShopManager>.Instance.getShopItemData[itemID].price);

        price.text = cost.ToString();

        onBuy = onbuy;
    }

    private void setCharacter(int chIdx) {
        var characterBundle = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.character);

        for (var i = 0; i < character.Length; i++) {
            character[i].sprite2D = characterBundle.LoadAsset<Sprite>("b_p16_" + (chIdx - 1) + ".png");
            character[i].MakePixelPerfect();
        }

        character[0].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
    }

    public void buyBtnClick() {
        // Recording the item, the retention report, onBuy and closing the popup happen only inside
        // the delegate passed to loseGold.
        GoldManager.loseGold(cost, delegate {
            Singleton<DataTable>.Instance.ItemBuyList.addItem(itemID);

            var aData = new AnalyzeTable();
            var item = aData.getItem("ITEM_" + itemID);
            if (item != null) BecomeOfferwallAds.Instance.SendRetention(item.ItemName);
            if (onBuy != null) onBuy();

            EndLayer();
        });

        AudioController.Play("e_button");
    }

    public void cancelBtnClick() {
        EndLayer();
    }

    private void close() {
        base.EndLayer();
        Destroy(gameObject);
    }

    public override void StartLayer() {
        base.StartLayer();
    }

    public override void EndLayer() {
        GetComponent<Animator>().Play("Close");
        AudioController.Play("e_button");
    }

    public void OnCloseAniEnd() {
        close();
    }
}
