/*
 * Shows one special item set in the room as a layer, with buy, equip and unequip actions bound to
 * its EquipItemManager. setSpecialShopPage fills the set from ShopManager data, sets its state
 * from the purchase and equip records, closes other open shop layers and queues itself on the room
 * manager. Buying goes through the room's package page, and a completed purchase of the package
 * product marks the set equipped.
 */
using UnityEngine;

public class SpecialShop : BCLayer{
    public MyRoomManager myroom;
    public EquipItemManager SpecialSet;
    public GameObject[] otherShops;

    ShopManager.SpecialSetItem SpecialSetInfo = new ShopManager.SpecialSetItem();
    int SetIndex = -1;

    bool isParticle = true;

    public Animator anim;

    void OnEnable(){
        // Subscribed only while enabled; OnDisable removes the handler, so a hidden shop receives
        // no purchase events.
        PaymentWallManager.PurchaseSucceedEvent += OnPurchase;
    }

    void OnDisable(){
        PaymentWallManager.PurchaseSucceedEvent -= OnPurchase;
    }

    /// <summary>
    /// The paid package puts the special set in its equipped state.
    /// </summary>
    bool OnPurchase(PaymentWallManager.Product product){ 

        if (product.product_id == "ilzzinch_package_9999")
        {
            SpecialSet.setItemState(EquipItemManager.ItemState.Equip);
        }

        // Returns true whatever the product.
        return true;
    }

    public void setSpecialShopPage(int PageIdx)
    {
        // Requesting the page already shown does nothing. EndLayer sets SetIndex back to -1, so
        // the same page rebuilds after closing.
        if (SetIndex != PageIdx)
        {
            SetIndex = PageIdx;
            SpecialSetInfo = Singleton<ShopManager>.Instance.SpecialSetInfo[PageIdx];

            Sprite titleRes = Resources.Load<Sprite>("Shop/s_date_set" + (PageIdx+1));
            SpecialSet.resPath = "Shop/";
            SpecialSet.SetItem(Singleton<ShopManager>.Instance.getShopItemData[SpecialSetInfo.ID],0);
            SpecialSet.OnBuyBtnClick = SpecialItemBuy;
            SpecialSet.OnEquipBtnClick = SpecialItemEquip;
            SpecialSet.OnUnEquipBtnClick = SpecialItemUnEquip;
            // Bought and equipped on character 0 gives Equip, bought but not equipped gives
            // UnEquipped, and not bought gives Sale.
            if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(SpecialSetInfo.ID))
            {
                if (Singleton<DataTable>.Instance.CharEquipData.containsItem(0,SpecialSetInfo.ID))
                {
                    SpecialSet.setItemState(EquipItemManager.ItemState.Equip);
                }
                else
                {
                    SpecialSet.setItemState(EquipItemManager.ItemState.UnEquipped);
                }
            }
            else
            {
                SpecialSet.setItemState(EquipItemManager.ItemState.Sale);
            }

            for (int i = 0; i < otherShops.Length; i++)
            {
                if (otherShops[i].activeSelf)
                {
                    otherShops[i].GetComponent<BCLayer>().EndLayer();
                }
            }

            // Removing first keeps this layer to a single entry before it is added to the wait
            // list again.
            if (myroom.ContainsLayer(this))
            {
                myroom.RemoveLayer(this);
            }
            myroom.AddWaitLayer(this);
        }
    }

    public override void StartLayer(){
        base.StartLayer();

        this.gameObject.SetActive(true);
        anim.PlayInFixedTime("CoupleSet");
        AudioController.Play("e_button");
    }

    public override void EndLayer(){
        // Closes only when the room holds this layer, so repeated calls do not replay the close
        // animation or reset SetIndex.
        if (myroom.ContainsLayer(this))
        {
            base.EndLayer();

            SetIndex = -1;
            anim.PlayInFixedTime("CoupleSetClose");
            AudioController.Play("e_button");
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignores its arguments; buying always opens the room's package page.
    /// </summary>
    public void SpecialItemBuy(int idx, string ID) {
        myroom.packagePageOpen();
    }

    /// <summary>
    /// Equips the item on character 0. The item state changes in ShopManager's callback, while the
    /// particle plays at once when isParticle is set.
    /// </summary>
    public void SpecialItemEquip(int idx, string ID)
    {
        //Shop아이템 장착
        Singleton<ShopManager>.Instance.EquipItem(0, ID, 
            delegate(){
                SpecialSet.setItemState(EquipItemManager.ItemState.Equip);
            }, true);

        if (isParticle)
        {
            myroom.LookChangeParticle();
        }
    }

    /// <summary>
    /// Unequips the item from character 0 and sets UnEquipped in ShopManager's callback.
    /// </summary>
    public void SpecialItemUnEquip(int idx, string ID)
    {
        Singleton<ShopManager>.Instance.UnEquipItem(0, ID,
            delegate()
            {
                SpecialSet.setItemState(EquipItemManager.ItemState.UnEquipped);
            }, true);
    }
}
