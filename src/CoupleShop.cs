/*
 * Runs a couple-set shop page as a layer inside MyRoomManager. setCoupleShopPage loads the chosen
 * set into the CoupleSet card and wires the card's buttons back to this class. It then ends every
 * other open shop and queues this layer. Buying goes through ShopManager and, on success, chains
 * into equip, the share popup and an offer to jump to the Date scene. SetIndex remembers the
 * loaded page, and EndLayer resets it to -1.
 */
using UnityEngine;

public class CoupleShop : BCLayer {
	public MyRoomManager myroom;
	ShopManager.CoupleSetItem CoupleSetInfo = new ShopManager.CoupleSetItem();

	public EquipItemManager CoupleSet;
	public GameObject[] otherShops;

	/// <summary>
	/// Zero-based page of the loaded set. -1 means none, so the next setCoupleShopPage call reloads
	/// whatever page it gets.
	/// </summary>
	int SetIndex = -1;

	public Animator anim;

	/// <summary>
	/// Cleared while a purchase auto-equips, so CoupleItemEquip skips the look-change particle for
	/// that one call.
	/// </summary>
	bool isParticle = true;

	public void setCoupleShopPage(int PageIdx) {
		// A repeat call for the page already loaded does nothing until EndLayer resets SetIndex.
		if (SetIndex != PageIdx) {
			SetIndex = PageIdx;
			CoupleSetInfo = ShopManager.Instance.CoupleSetInfo[PageIdx];

			Sprite setImg = Resources.Load<Sprite>("Shop/s_date_set" + (PageIdx + 1));
			// Set before SetItem, because its ItemMetaData overload builds the 2D icon's Resources
			// path from resPath plus the icon name.
			CoupleSet.resPath = "Shop/";
			CoupleSet.SetItem(ShopManager.Instance.getShopItemData [CoupleSetInfo.ID]);
			CoupleSet.OnBuyBtnClick = CoupleItemBuy;
			CoupleSet.OnEquipBtnClick = CoupleItemEquip;
			CoupleSet.OnUnEquipBtnClick = CoupleItemUnEquip;

			// Owned and equipped in character slot 0 shows Equip. Owned only shows UnEquipped, and
			// not owned shows Sale.
			if (DataTable.Instance.ItemBuyList.ContainsItem (CoupleSetInfo.ID)) {
				if (DataTable.Instance.CharEquipData.containsItem(0, CoupleSetInfo.ID))
					CoupleSet.setItemState (EquipItemManager.ItemState.Equip);
				else
					CoupleSet.setItemState (EquipItemManager.ItemState.UnEquipped);
			} else {
				CoupleSet.setItemState (EquipItemManager.ItemState.Sale);
			}

			// Every other shop that is active is ended first. Then this layer is taken out of
			// myroom if present and queued again with AddWaitLayer.
			for (int i = 0; i < otherShops.Length; i++) {
				if (otherShops [i].activeSelf == true) {
					otherShops [i].GetComponent<BCLayer> ().EndLayer ();
				}
			}

			if (myroom.ContainsLayer(this)) myroom.RemoveLayer(this);
			myroom.AddWaitLayer (this);
		}
	}

	public void CoupleItemBuy(int idx, string ID) {
		MasterPopUpManager.Instance.LookChangeSharePopUpOpen(
			ID,
			0,
			SetIndex + 1,
			null, null
		);

		// nowpop is read right after the share popup opens, so it holds that popup. It is queued
		// as a layer on a successful purchase and destroyed on cancel.
		var share = MasterPopUpManager.Instance.nowpop;
		MasterPopUpManager.Instance.ItemBuyPopUpOpen(CoupleSet, 226, 306,new EventDelegate.Callback(() => {
			ShopManager.Instance.BuyItem (ID, new EventDelegate.Callback (delegate () {
				isParticle = false;
				CoupleItemEquip(idx, ID);
				isParticle = true;
				myroom.AddWaitLayer(share);

				string noticeText = TransLanguageManager.Instance.getTranslateText("ILLUST_OPEN");
				string okText = TransLanguageManager.Instance.getTranslateText("COMMON_OK_2");
				string cancelText = TransLanguageManager.Instance.getTranslateText("COMMON_CANCEL_2");

				MasterPopUpManager.Instance.OkCancelPopOpen(noticeText, string.Empty, okText, cancelText,
					new EventDelegate.Callback(() => {
						DateManager.page = SetIndex;
						BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.Date.ToString());
					}), null);
			}));
		}), new EventDelegate.Callback(() => {
			Destroy(share.gameObject);
		}), 7f);
	}


	public void CoupleItemEquip(int idx, string ID) {
		// NowCoupleBoy holds the one-based set number, and 0 after unequip. For example, with
		// NowCoupleBoy 2 and SetIndex 0, 1 differs from 2, so slot [2, couple] is cleared to "0"
		// before set 1 is recorded.
		if ((SetIndex + 1) != DataTable.Instance.NowCoupleBoy)
			DataTable.Instance.CharEquipData[DataTable.Instance.NowCoupleBoy, ShopManager.ITEMTYPE.couple] = "0";

		DataTable.Instance.NowCoupleBoy = SetIndex + 1;
		ShopManager.Instance.CoupleEquipItem (0, SetIndex + 1, ID, new EventDelegate.Callback(()=>{
			CoupleSet.setItemState (EquipItemManager.ItemState.Equip);
		}), true);

		if (isParticle == true) myroom.LookChangeParticle();
	}

	public void CoupleItemUnEquip(int idx, string ID) {
		DataTable.Instance.NowCoupleBoy = 0;
		ShopManager.Instance.CoupleUnEquipItem (0, SetIndex + 1, ID, new EventDelegate.Callback(()=>{
			CoupleSet.setItemState (EquipItemManager.ItemState.UnEquipped);
		}), true);
	}

	public override void StartLayer() {
		base.StartLayer ();
		this.gameObject.SetActive (true);
		anim.PlayInFixedTime ("CoupleSet");
		AudioController.Play ("e_button");
	}

	public override void EndLayer() {
		// Acts only while myroom contains this layer; otherwise the close animation, sound and
		// SetIndex reset are all skipped.
		if (myroom.ContainsLayer (this)) {
			base.EndLayer ();
			SetIndex = -1;
			anim.PlayInFixedTime ("CoupleSetClose");
			AudioController.Play ("e_button");
		}
	}

	public void Close() {
		this.gameObject.SetActive (false);
	}
}
