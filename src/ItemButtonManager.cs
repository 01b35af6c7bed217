using UnityEngine;

/// <summary>
/// The buy, equip and unequip buttons of an item. setBtnState shows the one its state offers; a
/// touch goes to the EquipItemManager the buttons belong to (the date scene wires its own).
/// </summary>
public class ItemButtonManager : MonoBehaviour {

	public GameObject buyBtn;
	public GameObject equipBtn;
	public GameObject unEquipBtn;

	/// <summary>
	/// Sale offers the buy, an owned item not worn (UnEquipped) offers to wear it, a worn one
	/// (Equip) to take it off; NotSale offers nothing.
	/// </summary>
	public void setBtnState(EquipItemManager.ItemState state)
	{
		buyBtn.SetActive(state == EquipItemManager.ItemState.Sale);
		equipBtn.SetActive(state == EquipItemManager.ItemState.UnEquipped);
		unEquipBtn.SetActive(state == EquipItemManager.ItemState.Equip);
	}

	public void BuyBtnClick()
	{
		EquipItemManager item = GetComponentInParent<EquipItemManager>();
		if (item != null) item.BuyBtnClicked();
	}

	public void EquipBtnClick()
	{
		EquipItemManager item = GetComponentInParent<EquipItemManager>();
		if (item != null) item.EquipBtnClicked();
	}

	public void UnEquipBtnClick()
	{
		EquipItemManager item = GetComponentInParent<EquipItemManager>();
		if (item != null) item.UnEquipBtnClicked();
	}
}
