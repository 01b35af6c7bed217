/*
 * Event popup with three link buttons. Each click sets its flag in SpecialEventMark, remembers
 * which link was opened and opens it. When the app resumes, the remembered link's mark is shown,
 * and StartLayer restores all marks from the saved flags. Closing plays "Close"; the animation's
 * end event requests the ad icon when the current scene is Main and then destroys the object.
 */
using UnityEngine;

public class SpecialEventPopUp : BCLayer {

	const string KasURL = "https://story.example/ch/sample-channel/post-0001";
	const string twitURL = "https://social.example/sample-account/status/0001";
	const string faceURL = "https://sns.example/sample-page/posts/0001";

	public GameObject[] marks;

	int eventNumber = -1;

	public void kasBtnClicked() {
		Singleton<DataTable>.Instance.SpecialEventMark [0] = true;
		eventNumber = 0;

		Application.OpenURL (KasURL);
	}
	public void twitBtnClicked() {
		Singleton<DataTable>.Instance.SpecialEventMark [1] = true;
		eventNumber = 1;

		Application.OpenURL (twitURL);
	}
	public void faceBtnClicked() {
		Singleton<DataTable>.Instance.SpecialEventMark [2] = true;
		eventNumber = 2;

		Application.OpenURL (faceURL);
	}

	public override void StartLayer() {
		base.StartLayer ();

		eventNumber = -1;
		for (int i=0; i<marks.Length; i++) {
			marks[i].SetActive( Singleton<DataTable>.Instance.SpecialEventMark[i] );
		}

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

	void OnApplicationPause(bool pause) {
		if (pause) {
		} else {
			// eventNumber is reset before CompleteEvent so that one visit marks only once; -1
			// means no link is pending.
			if (eventNumber > -1) {
				int temp = eventNumber;
				eventNumber = -1;
				CompleteEvent(temp);
			}
		}
	}

	void CompleteEvent(int number) {
		marks[number].SetActive (true);
	}

}
