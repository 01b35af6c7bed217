/*
 * On a screen touch, asks the ad plugin to request permissions and then replaces the current scene
 * with the intro scene.
 */
using SA.Common.Pattern;
using UnityEngine;

public class permissionManager : BCScene {

	public void ScreenTouch () {

        BecomeAdPlugin.Instance.requestPermission();

        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Intro.ToString());
	}
}
