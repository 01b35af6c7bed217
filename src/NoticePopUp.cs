/*
 * Shows a message bubble that starts closing two seconds after it is enabled, or earlier on a
 * screen touch. EndLayer only plays the "Notice" animation, and that animation's end event calls
 * onAnimationEnd, which destroys the object.
 */
using UnityEngine;
using System.Collections;

public class NoticePopUp : BCLayer {

	public MentBubble ment;
	public Animator anim;

	public void setNoticePopUp(string message) {
		ment.setMent (message);
	}

	public void screenTouch() {
		StopCoroutine ("AutoClose");
		EndLayer ();
	}

	IEnumerator AutoClose(float time) {
		yield return new WaitForSeconds (time);
		EndLayer ();
	}

	void OnEnable() {
		StartCoroutine ("AutoClose", 2.0f);
		AudioController.Play ("e_tip_popup");
	}

	public override void StartLayer() {
		base.StartLayer ();

		this.gameObject.SetActive (true);
	}
	public override void EndLayer() {
		base.EndLayer ();

		anim.Play ("Notice");
	}

	public void onAnimationEnd() {
		Close ();
	}

	private void Close() {
		GameObject.Destroy (this.gameObject);
	}
}
