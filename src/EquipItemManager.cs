/*
 * Shows one shop item's name, price and icon on a card. It turns the card's buy, equip and unequip
 * presses into calls to delegates the owner assigns, each passing the card's index and item ID.
 * The owner fills the card with a SetItem overload and drives its look through setItemState, which
 * is reapplied on every enable.
 */
using UnityEngine;

public class EquipItemManager : MonoBehaviour {
	public enum ItemState {
		Sale,
		UnEquipped,
		Equip,
		NotSale,
	}

	public bool IsDisableIconOnNotSale = false;

	private string ID = string.Empty;
	/// <summary>
	/// Kept as text because the ItemMetaData overload copies item.price as is. ItemPrice parses it
	/// on each read and throws if the text is not a number.
	/// </summary>
	private string price = "0";

	public string ItemID { get {return ID;} }
	public int ItemPrice { get {return int.Parse(price) ;} }

	int itemIdx = 0;

	public ItemState State = ItemState.Sale;

	public UILabel ItemNameLabel;
	public UILabel ItemPriceLabel;
	public UISprite ItemSprite;
	public UI2DSprite Item2DSprite;
	public ItemButtonManager Button;

	public string resPath = string.Empty;

	public delegate void SendEvent(int idx, string ID);
	public SendEvent OnBuyBtnClick, OnEquipBtnClick, OnUnEquipBtnClick;

	/// <summary>
	/// Icon by atlas sprite name: shows ItemSprite and clears Item2DSprite if that one is assigned.
	/// </summary>
	public void SetItem(string itemName, int price, string spriteName, string ID, int itemIndex=0) {
		this.ID = ID;
		this.itemIdx = itemIndex;

		this.ItemNameLabel.text = itemName;
		
		this.price = price.ToString();
		this.ItemPriceLabel.text = price.ToString();
		
		this.ItemSprite.spriteName = spriteName;
		this.ItemSprite.MakePixelPerfect();
		this.ItemSprite.gameObject.SetActive(true);

		if (this.Item2DSprite != null) this.Item2DSprite.sprite2D = null;
	}

	/// <summary>
	/// Icon from a Sprite: needs Item2DSprite assigned, and hides ItemSprite if that one exists.
	/// </summary>
	public void SetItem(string itemName, int price, Sprite sprite2D, string ID, int itemIndex=0) {
		this.ID = ID;
		this.itemIdx = itemIndex;
		
		this.ItemNameLabel.text = itemName;
		
		this.price = price.ToString();
		this.ItemPriceLabel.text = price.ToString();
		
		this.Item2DSprite.sprite2D = sprite2D;
		this.Item2DSprite.MakePixelPerfect();

		if (this.ItemSprite != null) this.ItemSprite.gameObject.SetActive(false);
	}

	public void SetItem(ItemMetaData item, int itemIndex=0) {
		this.itemIdx = itemIndex;
		
		this.ID = item.ID;
		this.ItemNameLabel.text = item.name;
		this.price = item.price;
		this.ItemPriceLabel.text = item.price.ToString();
		
		// ItemSprite wins when both are assigned. Otherwise the icon is loaded from Resources at
		// resPath plus iconImg, for example "Shop/" followed by the icon name.
		if (this.ItemSprite != null) {
			this.ItemSprite.spriteName = item.iconImg;
			this.ItemSprite.MakePixelPerfect();
			this.ItemSprite.gameObject.SetActive(true);
		} else if (this.Item2DSprite != null) {
			this.Item2DSprite.sprite2D = Resources.Load<Sprite>(resPath + item.iconImg);
			this.Item2DSprite.MakePixelPerfect();
		}
	}

	public void BuyBtnClicked() {
		// The click sound plays even when no handler has been assigned.
		if (OnBuyBtnClick != null) OnBuyBtnClick (itemIdx, ID);
		AudioController.Play("e_button");
	}

	public void EquipBtnClicked() {
		if (OnEquipBtnClick != null) OnEquipBtnClick (itemIdx, ID);
		AudioController.Play("e_button");
	}

	public void UnEquipBtnClicked() {
		if (OnUnEquipBtnClick != null) OnUnEquipBtnClick (itemIdx, ID);
		AudioController.Play("e_button");
	}

	public void setItemState(ItemState state) {
		State = state;
		Button.setBtnState (state);

		// Icons fade only with this flag set: NotSale gives alpha 0.39, and any other state
		// restores 1.
		if (IsDisableIconOnNotSale) {
			bool IsAlpha = state == ItemState.NotSale;
			if (this.ItemSprite != null) this.ItemSprite.alpha = (IsAlpha) ? 0.39f : 1f;
			if (this.Item2DSprite != null) this.Item2DSprite.alpha = (IsAlpha) ? 0.39f : 1f;
		}
	}

	void OnEnable() {
		// Refreshes the button and icon alpha from the stored State each time the card is enabled.
		setItemState (State);
	}
}
