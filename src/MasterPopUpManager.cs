using UnityEngine;

/// <summary>
/// Sits in the first scene with the top bar (gold bar, charm gauge, back button, title). Each
/// opener loads its popup prefab from "PopUp/", places it under the current scene, sets it up and
/// queues it on that scene's layers; nowpop is the popup opened last.
/// </summary>
public class MasterPopUpManager : Singleton<MasterPopUpManager> {

	public GoldBar goldBar;
	public Charisma charismaBar;
	public GameObject backBtn;
	public UILabel titleLabel;

	public BCLayer nowpop { get; private set; }

	private const string popUpPath = "PopUp/";
	private const string shopResPath = "Shop/";

	#region TopUI
	public void setTopUI(bool gold, bool charisma, bool back, bool title = false) {
		goldBar.gameObject.SetActive (gold);
		charismaBar.gameObject.SetActive (charisma);
		backBtn.SetActive (back);
		titleLabel.gameObject.SetActive (title);
	}

	public void setTitleTxt(string title) {
		titleLabel.text = title;
	}
	#endregion

	#region Common
	/// <summary>
	/// The prefab is placed under the current scene's root; it is not queued yet.
	/// </summary>
	private T load<T>(string prefabName) where T : BCLayer {
		GameObject go = Instantiate (Resources.Load<GameObject> (popUpPath + prefabName));
		go.transform.parent = BCSceneManager.Instance.CurrentScene ().scene.transform;
		go.transform.localScale = new Vector3 (1f, 1f, 1f);
		go.transform.localPosition = new Vector3 (0f, 0f, 0f);
		return go.GetComponent<T> ();
	}

	private T load<T>() where T : BCLayer {
		return load<T> (typeof(T).Name);
	}

	/// <summary>
	/// The popup waits on the current scene until the layers before it have closed. A scene that
	/// keeps no layers (the resource download) shows it at once.
	/// </summary>
	private void open(BCLayer layer) {
		nowpop = layer;
		BCScene scene = BCSceneManager.Instance.CurrentScene ().scene.GetComponent<BCScene> ();
		if (scene != null) {
			scene.AddWaitLayer (layer);
		} else {
			layer.StartLayer ();
		}
	}
	#endregion

	#region Ok, OkCancel
	public void OkPopUpOpen(string message) {
		OkPopUpOpen (message, null);
	}

	public void OkPopUpOpen(string message, EventDelegate.Callback OnOk) {
		OkPopUpManager pop = load<OkPopUpManager> ();
		pop.messagePopUp (message, OnOk);
		open (pop);
	}

	public void WarningPopUpOpen(string title, string message, EventDelegate.Callback OnOk) {
		OkPopUpOpen (title + "\n" + message, OnOk);
	}

	public void OkCancelPopOpen(string message, string caution, string okText, string cancelText, EventDelegate.Callback OnOk, EventDelegate.Callback OnCancel = null, bool goldBar = false, bool backKeyEnable = true) {
		OkCancelPopUp pop = load<OkCancelPopUp> ();
		pop.setChoicePopUP (message, caution, okText, cancelText, OnOk, OnCancel, goldBar);
		pop.backKeyEnable = backKeyEnable;
		open (pop);
	}

	public void EndingCheckPopUpOpen(string message, string caution, string okText, string cancelText, EventDelegate.Callback OnOk, EventDelegate.Callback OnCancel) {
		OkCancelPopOpen (message, caution, okText, cancelText, OnOk, OnCancel);
	}

	/// <summary>
	/// The terms text is the prefab's own; agreeing sets the flag PaymentWallManager.InappPurchase
	/// reads before a purchase.
	/// </summary>
	public void TermsPolicyPopup() {
		OkCancelPopUp pop = load<OkCancelPopUp> ("TermsPolicyPopUp");
		pop.setChoicePopUP (string.Empty, string.Empty, string.Empty, string.Empty, delegate {
			PlayerPrefs.SetInt ("TermsCheckFlag", 1);
		}, null);
		open (pop);
	}
	#endregion

	#region Item buy
	public void ItemBuyPopUpOpen(EquipItemManager item, EventDelegate.Callback OnBuy, EventDelegate.Callback OnCancel, float imagePosY) {
		OkCancelPopUp pop = itemBuyPopUp (item.ItemNameLabel.text, item.ItemID, OnBuy, OnCancel);
		setItemImage (pop, Instantiate (itemImage (item)), imagePosY);
		open (pop);
	}

	public void ItemBuyPopUpOpen(EquipItemManager item, int width, int height, EventDelegate.Callback OnBuy, EventDelegate.Callback OnCancel, float imagePosY) {
		OkCancelPopUp pop = itemBuyPopUp (item.ItemNameLabel.text, item.ItemID, OnBuy, OnCancel);
		UIWidget image = Instantiate (itemImage (item));
		setItemImage (pop, image, imagePosY);
		image.SetRect (-width * 0.5f, imagePosY - height * 0.5f, width, height);
		open (pop);
	}

	/// <summary>
	/// A UI2dSprite image is the item's icon from Resources under "Shop/"; a UISprite image is the
	/// icon by sprite name.
	/// </summary>
	public void ItemBuyPopUpOpen(ItemMetaData item, int width, int height, EventDelegate.Callback OnBuy, EventDelegate.Callback OnCancel, float imagePosY, ImageType imageType) {
		OkCancelPopUp pop = itemBuyPopUp (item.name, item.ID, OnBuy, OnCancel);
		GameObject go = new GameObject ("ItemImage");
		UIWidget image;
		if (imageType == ImageType.UI2dSprite) {
			UI2DSprite sprite = go.AddComponent<UI2DSprite> ();
			sprite.sprite2D = Resources.Load<Sprite> (shopResPath + item.iconImg);
			image = sprite;
		} else {
			UISprite sprite = go.AddComponent<UISprite> ();
			sprite.spriteName = item.iconImg;
			image = sprite;
		}
		setItemImage (pop, image, imagePosY);
		image.SetRect (-width * 0.5f, imagePosY - height * 0.5f, width, height);
		open (pop);
	}

	/// <summary>
	/// Shows the item's name and charm with the gold bar; OnBuy runs on Buy, OnCancel on cancel.
	/// </summary>
	private OkCancelPopUp itemBuyPopUp(string itemName, string itemID, EventDelegate.Callback OnBuy, EventDelegate.Callback OnCancel) {
		OkCancelPopUp pop = load<OkCancelPopUp> ();
		string charisma = TransLanguageManager.Instance.getTranslateText ("ATTRACTION_VALUE") + " +" + Singleton<ShopManager>.Instance.getShopItemData [itemID].charisma;
		pop.setChoicePopUP (itemName, charisma, TransLanguageManager.Instance.getTranslateText ("COMMON_BUY"), string.Empty, OnBuy, OnCancel, true);
		return pop;
	}

	/// <summary>
	/// The item's atlas icon when it has one, else its 2D sprite.
	/// </summary>
	private UIWidget itemImage(EquipItemManager item) {
		if (item.ItemSprite != null) {
			return item.ItemSprite;
		}
		return item.Item2DSprite;
	}

	private void setItemImage(OkCancelPopUp pop, UIWidget image, float posY) {
		image.transform.parent = pop.transform;
		image.transform.localScale = new Vector3 (1f, 1f, 1f);
		image.transform.localPosition = new Vector3 (0f, posY, 0f);
	}
	#endregion

	#region Share
	/// <summary>
	/// The share popup for a new look is made hidden and only set as nowpop: the caller queues it
	/// once the purchase is done, or destroys it. It shows character chIdx (0 the heroine, 1 to 5
	/// the boys, as DataTable.chPrefabName) and, for a couple set, the boy of page (1 to 5; -1 for
	/// none), dressed as they are when it shows. OnShare and OnClose are not kept: the share panel
	/// and its layer take no callback.
	/// </summary>
	public void LookChangeSharePopUpOpen(string itemID, int chIdx, int page, EventDelegate.Callback OnShare, EventDelegate.Callback OnClose) {
		SNSImageShareScreenShot share = Instantiate (Resources.Load<GameObject> (popUpPath + "SNSImageShareScreenShot")).GetComponent<SNSImageShareScreenShot> ();
		share.transform.parent = BCSceneManager.Instance.CurrentScene ().scene.transform;
		share.transform.localScale = new Vector3 (1f, 1f, 1f);
		share.transform.localPosition = new Vector3 (0f, 0f, 0f);
		share.gameObject.SetActive (false);

		share.message = Singleton<ShopManager>.Instance.getShopItemData [itemID].name + " " + TransLanguageManager.Instance.getTranslateText ("MY-ITEM_SHARE-MENT_1") + "\n" + GoldEventPopUp.Shared_URL;

		addLookCharacter (share.transform, chIdx);
		if (page > 0) {
			addLookCharacter (share.transform, page);
		}

		nowpop = share.GetComponent<BCLayer> ();
	}

	private void addLookCharacter(Transform parent, int chIdx) {
		AssetBundle bundle = BundleManager.BundleLogic.getAssetBundle (BundleManager.BundleName.character);
		Transform ch = Instantiate (bundle.LoadAsset<GameObject> (DataTable.chPrefabName [chIdx] + ".prefab").transform);
		ch.parent = parent;
		ch.localScale = new Vector3 (1f, 1f, 1f);
		ch.localPosition = new Vector3 (0f, 0f, 0f);
		ch.gameObject.SetActive (true);
	}
	#endregion

	#region Reward
	public void RewardGoldPopUpOpen(string tag, string message, int reward, EventDelegate.Callback OnClose = null, bool backKeyEnable = true) {
		RewardGoldPopUp pop = load<RewardGoldPopUp> ();
		pop.setRewardGoldPopUp (tag, message, reward, OnClose);
		pop.backKeyEnable = backKeyEnable;
		open (pop);
	}

	/// <summary>
	/// The coupon reward is an item shown by its icon, so the gold number is hidden.
	/// </summary>
	public void RewardCouponPopUpOpen(string imgName, string tag, string message, EventDelegate.Callback OnClose = null, bool backKeyEnable = true) {
		RewardCouponPopUp pop = load<RewardCouponPopUp> ();
		pop.setRewardCouponPopUp (imgName, tag, message, 0, OnClose);
		pop.number.gameObject.SetActive (false);
		pop.backKeyEnable = backKeyEnable;
		open (pop);
	}

	/// <summary>
	/// ch_idx values are 1-based into DataTable.CH_Icon, so the boys are 2 to 6.
	/// </summary>
	public void RewardLikePopUpOpen(int[] ch_idx, int[] like) {
		RewardLikePopUp pop = load<RewardLikePopUp> ();
		pop.setRewardLikePopUp (ch_idx, like);
		open (pop);
	}

	/// <summary>
	/// Every boy's affection, in the affection popup's list.
	/// </summary>
	public void LikeCheckPopUpOpen() {
		int[] ch_idx = new int[DataTable.BoyCount];
		int[] like = new int[DataTable.BoyCount];
		for (int i = 0; i < DataTable.BoyCount; i++) {
			ch_idx [i] = i + 2;
			like [i] = Singleton<DataTable>.Instance.LikePoint [i];
		}
		RewardLikePopUpOpen (ch_idx, like);
	}
	#endregion

	#region Cut, Illust
	public void MinicutPopUpOpen(string imgName, EventDelegate.Callback OnEnd) {
		minicutPopUpOpen ("MinicutPopUp", imgName, OnEnd);
	}

	public void DateMinicutPopUpOpen(string imgName, EventDelegate.Callback OnEnd) {
		minicutPopUpOpen ("MinicutPopUp", imgName, OnEnd);
	}

	/// <summary>
	/// Its prefab's MinicutPopUp reads the insertimg bundle.
	/// </summary>
	public void InsertImagePopUpOpen(string imgName, EventDelegate.Callback OnEnd) {
		minicutPopUpOpen ("InsertImagePopUp", imgName, OnEnd);
	}

	private void minicutPopUpOpen(string prefabName, string imgName, EventDelegate.Callback OnEnd) {
		MinicutPopUp pop = load<MinicutPopUp> (prefabName);
		pop.setMinicutPopUp (imgName, OnEnd);
		open (pop);
	}

	public void IllustBtnPopUpOpen(string illustName, EventDelegate.Callback OnClose = null) {
		IllustBtnPopUp pop = load<IllustBtnPopUp> ();
		pop.setIllustBtnPopUp (illustName, OnClose);
		open (pop);
	}

	public void DateMinicutBtnPopUpOpen(string imgName) {
		DateMinicutBtnPopUp pop = load<DateMinicutBtnPopUp> ();
		pop.setIllustBtnPopUp (imgName);
		open (pop);
	}
	#endregion

	#region Boys
	public void SpinOffPopUpOpen(int boyIdx, EventDelegate.Callback OnOk, EventDelegate.Callback OnClose) {
		SpinOffPopUp pop = load<SpinOffPopUp> ();
		pop.setSpinOffPopUp (boyIdx, OnOk, OnClose);
		open (pop);
	}

	public void DatePopUpOpen(int boyIdx, EventDelegate.Callback OnOk, EventDelegate.Callback OnClose) {
		DatePopUp pop = load<DatePopUp> ();
		pop.setDatePopUp (boyIdx, OnOk, OnClose);
		open (pop);
	}

	public void HisRoomPopUpOpen() {
		open (load<HisRoomPopUp> ());
	}

	public void ProposePopUpOpen(int boyIdx) {
		ProposePopUp pop = load<ProposePopUp> ();
		pop.setProposePopUp (boyIdx, null);
		open (pop);
	}

	public void EndingSelectPopUpOpen(string message, int idx, EventDelegate.Callback OnOk) {
		EndingSelectPopUp pop = load<EndingSelectPopUp> ();
		pop.setEndingSelectPopUp (message, idx, OnOk);
		open (pop);
	}
	#endregion

	#region Shop, Event
	public void ChargePopOpen() {
		open (load<GoldChargePopUp> ());
	}

	/// <summary>
	/// The package of pkg_1 is the paid package that gives item 101016.
	/// </summary>
	public void PackagePopUpOpen() {
		packagePopUpOpen ("pkg_1", "ilzzinch_package_9999");
	}

	/// <summary>
	/// The package of pkg_2 is the gold package that gives item 500001.
	/// </summary>
	public void PackagePopUpOpen2() {
		packagePopUpOpen ("pkg_2", "ilzzinch_gold_package");
	}

	private void packagePopUpOpen(string packageID, string productID) {
		PackagePopUp pop = load<PackagePopUp> ();
		pop.packageID = packageID;
		pop.IAP_sku_Android = productID;
		open (pop);
	}

	public void CouponPopUpOpen(bool backKeyEnable) {
		CouponPopUp pop = load<CouponPopUp> ();
		pop.backKeyEnable = backKeyEnable;
		open (pop);
	}

	public void SpecialEventPopUpOpen() {
		open (load<SpecialEventPopUp> ());
	}

	public void TimeEventPopUpOpen() {
		open (load<SpecialEventPopUp_1> ());
	}

	public void ReviewPopUpOpen() {
		open (load<ReviewPopUp> ());
	}
	#endregion

	#region Notice, Name
	public void NoticePopUpOpen(string message) {
		NoticePopUp pop = load<NoticePopUp> ();
		pop.setNoticePopUp (message);
		open (pop);
	}

	public void InsertNamePopUpOpen() {
		open (load<InsertNamePopUp> ());
	}
	#endregion
}
