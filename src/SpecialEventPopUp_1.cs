/*
 * Event popup with a link button and a checkbox saved as IsEventCheck in the data table.
 * StartLayer loads the saved value with isUseMethod off, so setCheckbox calls made meanwhile are
 * ignored. Closing plays "Close"; the animation's end event requests the ad icon in the Main scene
 * and then destroys the object.
 */
using UnityEngine;

public class SpecialEventPopUp_1 : BCLayer {

	const string URL = "http://store.example/goods/goods_list.php?&category=007";

	public UIToggle checkBox;

	private bool isUseMethod = true;

	public void setCheckbox(bool value)
	{
		if (isUseMethod) {
			Singleton<DataTable>.Instance.IsEventCheck = value;
		}
	}

	public void GoBtnClicked() {
		Application.OpenURL (URL);
	}

	public override void StartLayer() {

		base.StartLayer ();

		isUseMethod = false;
		
		checkBox.value = Singleton<DataTable>.Instance.IsEventCheck;

		isUseMethod = true;

		gameObject.SetActive (true);
	}
	
	public void closePopUP() {
		if (BCSceneManager.Instance.CurrentScene ().name == SceneList.Main.ToString ()) {
			BC21ADLib.ReqADIcon (true);
		}
		base.EndLayer ();

		GameObject.Destroy (gameObject);
	}

	public override void EndLayer() {
		GetComponent<Animator>().Play("Close");
		AudioController.Play("e_button");
	}
	
	public void OnCloseAniEnd() {
		closePopUP ();
	}
}
