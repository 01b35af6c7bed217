/*
 * Review prompt. The review button marks the review as done in the data table, starts closing and
 * opens GoldEventPopUp.Shared_URL; cancel only closes. Closing plays "Close", and the animation's
 * end event destroys the object. Start shows revGold as "+100".
 */
using UnityEngine;

public class ReviewPopUp : BCLayer {

	public UILabel goldLabel;

	static public readonly int revGold = 100;

	public void reviewBtnClick() {
		Singleton<DataTable>.Instance.IsReview = true;
		EndLayer();
		Application.OpenURL( GoldEventPopUp.Shared_URL );
	}

	public void cancelBtnClick() {
		EndLayer();
	}

	void close() {
		base.EndLayer ();
		GameObject.Destroy (gameObject);
	}

	void Start() {
		goldLabel.text = "+"+revGold;
	}

	public override void StartLayer() {
		base.StartLayer ();
		
		gameObject.SetActive (true);
	}
	public override void EndLayer() {
		GetComponent<Animator>().Play("Close");
		AudioController.Play("e_button");
	}
	public void OnCloseAniEnd() {
		close ();
	}
}
