/*
 * Popup that puts one boy's standing sprite in every character slot and offers a move to his room.
 * OK stores the index, then runs the OK callback or replaces the scene with HisRoom, and closes
 * only after the scene change ends. The close animation path runs OnClose before destroying the
 * object.
 */
using UnityEngine;

public class SpinOffPopUp : BCLayer {

	public UI2DSprite[] character;

	protected int bIdx;

	protected EventDelegate.Callback OnOk = null;
	protected EventDelegate.Callback OnClose = null;

	public void setSpinOffPopUp(int boyIdx, EventDelegate.Callback OnOk = null, EventDelegate.Callback OnClose = null) {

		AssetBundle assetBundle = BundleManager.BundleLogic.getAssetBundle( BundleManager.BundleName.character );
		bIdx = boyIdx;

		string[] cName = new string[]{"b_p16_1","b_p16_2","b_p16_3","b_p16_4","b_p16_5" };
		string cPth = "Character/Standing/";


		for (int i = 0; i < character.Length; i++) {
			// boyIdx indexes cName, so it must be 0 to 4, and every slot gets the same sprite.
			character[i].sprite2D = assetBundle.LoadAsset<Sprite>( cName[boyIdx] + ".png");
			character[i].MakePixelPerfect ();
		}

		this.OnOk = OnOk;
		this.OnClose = OnClose;
	}

	/// <summary>
	/// OnClose is dropped first, so leaving through OK never runs it. CloseSceneEnd unsubscribes
	/// itself before calling Close, so it fires only once.
	/// </summary>
	public virtual void okBtnClick() {
		DataTable.hisRoomBoyIdx = bIdx;
		OnClose = null;

		if (OnOk != null) {
			OnOk();
		} else {
			BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_REPLACE, SceneList.HisRoom.ToString (), null);
		}

		BCSceneManager.Instance.SceneChageEnd += CloseSceneEnd;

		AudioController.Play ("e_button");
	}

	protected void CloseSceneEnd(string scene) {
		BCSceneManager.Instance.SceneChageEnd -= CloseSceneEnd;
		Close ();
	}

	private void Close() {
		base.EndLayer ();

		if (OnClose != null) {
			OnClose();
		}

		for (int i = 0; i < character.Length; i++) {
			character [i] = null;
		}

		GameObject.Destroy (gameObject);
	}

	public override void StartLayer() {
		base.StartLayer ();
		
		gameObject.SetActive (true);
	}
	public override void EndLayer() {
		GetComponent<Animator>().Play("Close");
	}

	public void OnCloseAniEnd() {
		Close ();
	}
}
