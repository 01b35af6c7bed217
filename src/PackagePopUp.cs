/*
 * Package offer popup whose checkbox adds or removes packageID in the data table's IsPackageCheck
 * list. The buy button starts an in-app purchase and closes the popup. Closing plays "Close", and
 * the animation's end event destroys the object.
 */
using UnityEngine;
using System.Xml.Serialization;

public class PackagePopUp : BCLayer {
	public UIToggle checkBox;
	public string packageID = string.Empty;

	/// <summary>
	/// In - App Purchase 상품코드
	/// </summary>
	public string IAP_sku_Android = "package_9999";
	public string IAP_sku_iOS = "ilzzin_package_9999";

	private bool isUseMethod = true;

	public void setCheckbox(bool value)
	{
		if (isUseMethod) {
			if (value) {
				Singleton<DataTable>.Instance.IsPackageCheck.addItem (packageID);
			} else {
				Singleton<DataTable>.Instance.IsPackageCheck.RemoveItem (packageID);
			}
		}
	}

	public void buyBtnClick() {
		Singleton<PaymentWallManager>.Instance.InappPurchase (IAP_sku_Android);
		EndLayer ();
	}

	public override void StartLayer() {

		base.StartLayer ();

		// While the flag is false, setCheckbox ignores calls, so loading the saved state into the
		// toggle cannot add or remove the entry again.
		isUseMethod = false;
		
		checkBox.value = Singleton<DataTable>.Instance.IsPackageCheck.ContainsItem(packageID);

		isUseMethod = true;

		gameObject.SetActive (true);
	}
	
	private void Close() {
		base.EndLayer ();
		GameObject.Destroy (gameObject);
	}

	public override void EndLayer() {
		GetComponent<Animator>().Play("Close");
		AudioController.Play("e_button");
	}

	public void OnCloseAniEnd() {
		Close ();
	}

}
