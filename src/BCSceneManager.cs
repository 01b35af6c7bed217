using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scene stack. Only the top scene is loaded: a push or replace unloads the current one, and a pop
/// loads the one below again with the data it was first given.
/// </summary>
public class BCSceneManager : Singleton<BCSceneManager>
{
	public enum ACTION
	{
		ACTION_PUSH,
		ACTION_REPLACE,
		ACTION_INSERT,
		ACTION_POP,
		ACTION_POPFORNAME,
		ACTION_BACKKEY
	}

	public class SceneInfo
	{
		public string name = string.Empty;
		public GameObject scene;
		public Dictionary<string, object> data;
	}

	public delegate void SceneChange(string sceneName);

	public event SceneChange SceneChageStart;
	public event SceneChange SceneChageEnd;
	public event EventDelegate.Callback Exit;

	/// <summary>
	/// Set by a SceneChageStart handler to hold the change back that long; used once.
	/// </summary>
	public float sceneChageStartDelay = 0f;

	List<SceneInfo> stack = new List<SceneInfo>();
	/// <summary>
	/// The changes asked for, by action, target and scene name; the first one runs until it is done.
	/// </summary>
	List<KeyValuePair<string, IEnumerator>> pending = new List<KeyValuePair<string, IEnumerator>>();
	bool isChanging = false;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			Action(ACTION.ACTION_BACKKEY);
	}

	public SceneInfo CurrentScene()
	{
		return stack.Count > 0 ? stack[stack.Count - 1] : new SceneInfo();
	}

	public void Action(ACTION action)
	{
		Action(action, string.Empty, string.Empty, null);
	}

	public void Action(ACTION action, string sceneName)
	{
		Action(action, string.Empty, sceneName, null);
	}

	public void Action(ACTION action, string sceneName, Dictionary<string, object> data)
	{
		Action(action, string.Empty, sceneName, data);
	}

	public void Action(ACTION action, string downTo, string sceneName, Dictionary<string, object> data = null)
	{
		switch (action) {
			case ACTION.ACTION_BACKKEY:
				BackKey();
				return;
			case ACTION.ACTION_POPFORNAME:
				// The name to go back to comes as the scene argument.
				downTo = sceneName;
				break;
		}
		// One change at a time: an action asked for while a scene is changing runs after it, and an
		// action asked again while it waits or runs is the same one.
		string key = action + ":" + downTo + ":" + sceneName;
		if (pending.Exists(p => p.Key == key))
			return;
		pending.Add(new KeyValuePair<string, IEnumerator>(key, Change(action, downTo, sceneName, data)));
		if (!isChanging)
			StartCoroutine(RunPending());
	}

	IEnumerator RunPending()
	{
		isChanging = true;
		while (pending.Count > 0) {
			yield return StartCoroutine(pending[0].Value);
			pending.RemoveAt(0);
		}
		isChanging = false;
	}

	IEnumerator Change(ACTION action, string downTo, string sceneName, Dictionary<string, object> data)
	{
		string target = sceneName;
		if (action == ACTION.ACTION_POP)
			target = stack.Count > 1 ? stack[stack.Count - 2].name : string.Empty;
		if (target == string.Empty)
			yield break;

		sceneChageStartDelay = 0f;
		if (SceneChageStart != null)
			SceneChageStart(target);
		if (sceneChageStartDelay > 0f)
			yield return new WaitForSeconds(sceneChageStartDelay);
		sceneChageStartDelay = 0f;

		Unload();
		switch (action) {
			case ACTION.ACTION_PUSH:
				stack.Add(new SceneInfo { name = sceneName, data = data });
				break;
			case ACTION.ACTION_REPLACE:
				if (stack.Count > 0)
					stack.RemoveAt(stack.Count - 1);
				stack.Add(new SceneInfo { name = sceneName, data = data });
				break;
			case ACTION.ACTION_INSERT:
				DownTo(downTo);
				stack.Add(new SceneInfo { name = sceneName, data = data });
				break;
			case ACTION.ACTION_POP:
				stack.RemoveAt(stack.Count - 1);
				break;
			case ACTION.ACTION_POPFORNAME:
				DownTo(downTo);
				if (data != null)
					CurrentScene().data = data;
				break;
		}
		Load(CurrentScene());

		if (SceneChageEnd != null)
			SceneChageEnd(CurrentScene().name);
	}

	void DownTo(string sceneName)
	{
		int idx = stack.FindLastIndex(s => s.name == sceneName);
		if (idx >= 0)
			stack.RemoveRange(idx + 1, stack.Count - idx - 1);
	}

	void Unload()
	{
		SceneInfo current = CurrentScene();
		if (current.scene != null) {
			current.scene.SetActive(false);
			Destroy(current.scene);
			current.scene = null;
		}
	}

	void Load(SceneInfo info)
	{
		SceneManager.LoadScene(info.name, LoadSceneMode.Additive);
		info.scene = GameObject.Find(info.name);
		if (info.data != null)
			info.scene.GetComponent<BCScene>().StartWithData(info.data);
	}

	/// <summary>
	/// The showing layer closes if it allows the back key; else the scene is left, and at the root the
	/// app asks to exit.
	/// </summary>
	void BackKey()
	{
		SceneInfo current = CurrentScene();
		if (current.scene == null || isChanging)
			return;
		BCScene scene = current.scene.GetComponent<BCScene>();
		// The download scene keeps no layers and cannot be left.
		if (scene == null)
			return;
		BCLayer top = scene.TopLayer();
		if (top != null) {
			if (top.backKeyEnable)
				top.EndLayer();
		} else if (stack.Count > 1) {
			scene.EndScene();
		} else if (Exit != null) {
			Exit();
		}
	}
}
