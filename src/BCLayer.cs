/*
 * MonoBehaviour layer owned by a BCScene; EndLayer detaches it from that scene, then, if the
 * current scene is Story and has a scene object, sends that object popUpCheck.
 */
using UnityEngine;

public class BCLayer : MonoBehaviour 
{
	private BCScene _parentScene;
	public int groupId;
	public bool backKeyEnable = true;
	
	public BCScene parentScene{
		get
		{
			return _parentScene;
		}
		set
		{
			_parentScene = value;
		}
	}
	
	public virtual void StartLayer() {
	}
	
	public virtual void EndLayer() {
		if(parentScene != null){
			parentScene.RemoveLayer(this);
			parentScene = null;
		}

		if (BCSceneManager.Instance.CurrentScene().name == SceneList.Story.ToString() && BCSceneManager.Instance.CurrentScene().scene != null)
		{
			BCSceneManager.Instance.CurrentScene().scene.SendMessage("popUpCheck");	
		}
	}
}
