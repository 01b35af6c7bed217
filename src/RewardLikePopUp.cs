/*
 * Shows one like-increase item per character index, revealing them one after another, then enables
 * the touch target. setRewardLikePopUp must run before StartLayer, which reads both arrays.
 * Closing runs the stored callback after the "Close" animation and then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class RewardLikePopUp : BCLayer {

	public UIGrid grid;
	public LikePopItem iconItem;
	public UILabel message;

	public GameObject touchObj;

	int[] ch_Idx;
	int[] like;

	private EventDelegate.Callback OnEnd = null;

	public void setRewardLikePopUp(int[] ch_Idx, int[] like, EventDelegate.Callback OnClose = null) {
		this.ch_Idx = ch_Idx;
		this.like = like;

		OnEnd = OnClose;
	}

	IEnumerator delayExecute(EventDelegate.Callback del, float time) {
		yield return new WaitForSeconds (time);
		del ();
	}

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

		// Item i appears at i*0.25 s and sets the message to its own like value. touchObj turns on
		// one second after the last item: with three items, the items appear at 0, 0.25 and 0.5 s
		// and the touch target at 1.5 s. like must be at least as long as ch_Idx, and the
		// character indexes are 1-based into CH_Icon.
		for(int i=0; i<ch_Idx.Length; i++) {
			LikePopItem clone = Instantiate (iconItem);
			clone.transform.parent = grid.transform;
			clone.transform.localScale = new Vector3(1, 1, 1);
			clone.transform.localPosition = new Vector3(0, 0, 0);
			clone.setItem(DataTable.CH_Icon [ch_Idx [i]-1], like[i], i);
			clone.name = "LikePopItem_" + string.Format ("{0:D5}", i);
			int value = like[i];
			StartCoroutine (delayExecute (delegate {
				clone.gameObject.SetActive (true);
				message.text = string.Format(TransLanguageManager.Instance.getTranslateText("LIKE-VALUE_UP"), value);
			}, i*0.25f));
		}

		grid.Reposition ();

		StartCoroutine (delayExecute (delegate {
			touchObj.SetActive(true);
		}, (ch_Idx.Length-1)*0.25f+1f));

		AudioController.Play ("e_loveup");
	}
	public override void EndLayer() {
		GetComponent<Animator>().Play("Close");
	}

	public void OnCloseAniEnd() {
		Close ();
	}
}
