/*
 * Runs the intro scene: it hides the banner on start, and EnterGame or initAdComplete replaces it
 * with the Main scene.
 */
using UnityEngine;

public class IntroManager : BCScene {
	void Start () {
		baseManager.ActiveBanner (false);
	}
	
	public void EnterGame() {
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Main.ToString());
	}

	void OnEnable () {
	}

	void OnDisable () {
	}

	void initAdComplete (bool flag) {
		if (flag) {
		}
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Main.ToString());
	}
}
