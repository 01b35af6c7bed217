/*
 * Two-button confirm dialog in which the OK or Cancel click decides which stored callback runs
 * once the close animation has finished. The setChoicePopUP overloads fill the labels and register
 * the button listeners. Ok and Cancel copy their callback into OnClose and play "Close". The
 * animation's end event then reaches closePopUP, which runs OnClose once, clears both buttons'
 * listeners, and either hides or destroys the object.
 */
using UnityEngine;

public class OkCancelPopUp : BCLayer {

	public bool isDontDestroy;
	public UILabel message;
	public UILabel cautionLabel;
	public UIButton okBtn;
	public UIButton cancelBtn;
	public UILabel okBtnLabel;
	public UILabel cancelBtnLabel;
	public GameObject gBar;

	private EventDelegate.Callback OnCancel = null;
	private EventDelegate.Callback OnOk = null;
	private EventDelegate.Callback OnClose = null;

	/// <summary>
	/// An empty mes or caution keeps the current label text. An empty okText or cancelText falls
	/// back to the translated default caption. A null okDel or cancelDel leaves whatever OnOk or
	/// OnCancel already held.
	/// </summary>
	public void setChoicePopUP(string mes, string caution, string okText, string cancelText, EventDelegate.Callback okDel, EventDelegate.Callback cancelDel, bool goldBar = false) {

		if(mes != string.Empty) {
			message.text = mes;
		}
		if (caution != string.Empty && cautionLabel != null) {
			cautionLabel.text = caution;
			cautionLabel.gameObject.SetActive(true);
		}
		if (okText != string.Empty) {
			okBtnLabel.text = okText;
		} else {
			okBtnLabel.text = TransLanguageManager.Instance.getTranslateText("COMMON_OK_2");
		}
		if (cancelText != string.Empty) {
			cancelBtnLabel.text = cancelText;
		} else {
			cancelBtnLabel.text = TransLanguageManager.Instance.getTranslateText("COMMON_CANCEL_2");
		}

		if (okDel != null) {
			OnOk = okDel;
		}
		okBtn.onClick.Add (new EventDelegate (Ok));

		if (cancelDel != null) {
			OnCancel = cancelDel;
		}

		cancelBtn.onClick.Add (new EventDelegate (Cancel));

		if(gBar != null) {
			gBar.SetActive(goldBar);
		}

		gameObject.SetActive (true);
	}
	/// <summary>
	/// In this overload and the shorter ones, the callback is added directly as an OK listener
	/// ahead of Ok. It therefore runs on the click itself, before the close animation, unlike OnOk,
	/// which runs after the animation.
	/// </summary>
	public void setChoicePopUP(string mes, string caution, EventDelegate.Callback d) {

		message.text = mes;
		if (cautionLabel != null) {
			cautionLabel.text = caution;
			cautionLabel.gameObject.SetActive(true);
		}
		okBtn.onClick.Add (new EventDelegate (d));
		okBtn.onClick.Add (new EventDelegate (Ok));

		gameObject.SetActive (true);

	}
	public void setChoicePopUP(string mes, EventDelegate.Callback d) {

		message.text = mes;

		okBtn.onClick.Add (new EventDelegate (d));
		okBtn.onClick.Add (new EventDelegate (Ok));

		gameObject.SetActive (true);

	}
	public void setChoicePopUP(EventDelegate.Callback d) {
		
		okBtn.onClick.Add (new EventDelegate (d));
		okBtn.onClick.Add (new EventDelegate (Ok));
		
		gameObject.SetActive (true);
		
	}
	/// <summary>
	/// y runs on the OK click itself, while a non-null n is stored as OnCancel for a later Cancel
	/// call.
	/// </summary>
	public void setChoicePopUP(EventDelegate.Callback y, EventDelegate.Callback n) {
		
		okBtn.onClick.Add (new EventDelegate (y));
		okBtn.onClick.Add (new EventDelegate (Ok));
		if (n != null) {
			OnCancel = n;
		}

		gameObject.SetActive (true);
	}

	/// <summary>
	/// OnClose is cleared after it runs so a reused popup does not repeat it, and so are both
	/// buttons' listeners. With isDontDestroy the object is only hidden for reuse.
	/// </summary>
	public void closePopUP() {

		base.EndLayer ();

		if (OnClose != null) {
			OnClose();
			OnClose = null;
		}

		okBtn.onClick.Clear ();
		cancelBtn.onClick.Clear ();

		if (cautionLabel != null) {
			cautionLabel.gameObject.SetActive (false);
		}

		if (isDontDestroy) {
			gameObject.SetActive (false);
		} else {
			GameObject.Destroy (gameObject);
		}
	}

	public override void StartLayer() {
		base.StartLayer ();

		gameObject.SetActive (true);
	}
	/// <summary>
	/// base.EndLayer is not called here; closePopUP calls it once the "Close" animation has ended.
	/// </summary>
	public override void EndLayer() {
		GetComponent<Animator>().Play("Close");
		AudioController.Play("e_button");
	}

	public void Ok() {
		if (OnOk != null) {
			OnClose = OnOk;
		}
		EndLayer ();
	}

	public void Cancel() {
		if (OnCancel != null) {
			OnClose = OnCancel;
		}
		EndLayer ();
	}

	public void OnCloseAniEnd() {
		closePopUP ();
	}
}
