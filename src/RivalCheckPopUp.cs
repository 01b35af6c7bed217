/*
 * Warning popup that instantiates one of three prefabs under panel, chosen by compNum. Play-anyway
 * runs the stored callback; the style button opens the room scene. Both buttons then play "Close",
 * and the animation's end event drops the callback and destroys the object.
 */
using UnityEngine;

public class RivalCheckPopUp : BCLayer {

	const string resPath = "PopUp/RivalCheck/";

	public Transform panel;

	private EventDelegate.Callback OnJustGo = null;

	public void setRivalCheckPopUp(int compNum, EventDelegate.Callback OnOk = null) {
		OnJustGo = OnOk;

		string resName = string.Empty;

		// For any compNum other than 0, 1 or 2, the method returns after storing the callback and
		// leaves the panel empty.
		switch (compNum) {
		case 0 : //전쟁 반
			resName = "b1";
			break;
		case 1 : //음악 반
			resName = "b3";
			break;
		case 2 : //메로나반
			resName = "b245";
			break;
		default :
			return;
		}

		Transform result = Instantiate ( Resources.Load<Transform>(resPath+resName) );
		result.parent = panel;
		result.localScale = new Vector3(1, 1, 1);
		result.localPosition = new Vector3(0, 0, 0);
	}

	void close() {
		base.EndLayer ();
		OnJustGo = null;
		GameObject.Destroy (gameObject);
	}
	
	public override void StartLayer() {
		base.StartLayer ();

	}
	public override void EndLayer() {
		GetComponent<Animator>().Play("Close");
	}
	public void OnCloseAniEnd() {
		close ();
	}

	//[JustGoBtn] 게임에 바로 플레이
	public void JustGoClicked() {
		if (OnJustGo != null) {
			OnJustGo ();
		}
		EndLayer ();
	}

	//[StyleCheckBtn] 새로운 스타일 확인하러 바로 가기
	public void StyleCheckClicked() {
		BCSceneManager.Instance.Action (BCSceneManager.ACTION.ACTION_POPFORNAME, SceneList.MyRoom.ToString(), null);
		EndLayer ();
	}
}
