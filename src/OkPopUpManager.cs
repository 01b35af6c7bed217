/*
 * Single-button message popup. The two-argument messagePopUp wires OK to EndLayer, which plays
 * "Close". The animation's end event calls closePopUP, which runs the stored callback once and
 * destroys the object.
 */
using UnityEngine;

/// <summary>
/// 확인 Label 팝업창
/// </summary>
public class OkPopUpManager : BCLayer {
	//------------------------------------------------
	public UIButton okBtn; //[확인]
	public UILabel messageLabel; //표시 텍스트
	private EventDelegate.Callback okDel = null;
	//------------------------------------------------
	
	public void messagePopUp(string mes) {

		messageLabel.text = mes;
		
		gameObject.SetActive (true);

	}

	public void messagePopUp(string mes, EventDelegate.Callback del) {
		
		messageLabel.text = mes;

		// A null del keeps any callback stored earlier.
		if (del != null) {
			okDel = del;
		}

		okBtn.onClick.Add( new EventDelegate(EndLayer) );

		gameObject.SetActive (true);
		
	}
	
	public void closePopUP() {

		if (okDel != null) {
			okDel();
			okDel = null;
		}

		base.EndLayer ();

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
		closePopUP ();
	}
}
