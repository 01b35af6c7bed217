/*
 * Reward popup showing a tag, a message and an amount drawn by ImageNumber, with a gold sound when
 * it starts. EndLayer only plays "Close". The animation's end event calls Close, which runs the
 * callback from setRewardGoldPopUp once and destroys the object.
 */
using UnityEngine;

public class RewardGoldPopUp : BCLayer {

	public UILabel tag;
	public UILabel message;
	public ImageNumber number;

	private EventDelegate.Callback OnEnd = null;

	private void Close() {
		base.EndLayer ();
		if (OnEnd != null) {
			OnEnd ();
		}
		OnEnd = null;
		GameObject.Destroy (gameObject);
	}

	public override void StartLayer() {
		base.StartLayer ();
		
		gameObject.SetActive (true);

		AudioController.Play ("e_gold");
	}
	public override void EndLayer() {
		GetComponent<Animator>().Play("Close");
	}

	public void OnCloseAniEnd() {
		Close ();
	}

	public void setRewardGoldPopUp(string tag, string message, int reward, EventDelegate.Callback OnClose = null) {
		this.tag.text = tag;
		this.message.text = message;
		number.setNumber (reward);

		OnEnd = OnClose;
	}
	
}
