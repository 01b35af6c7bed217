using UnityEngine;
using System.Collections;

/// <summary>
/// One staged part of the prologue (a state_N prefab of the prologue bundle). It plays once its
/// object is shown, then runs OnEndState once; the Prologue scene plays the part's story there.
/// </summary>
public class PrologueState : MonoBehaviour {

	/// <summary>
	/// The Prologue scene's camera, handed over when the stage is loaded.
	/// </summary>
	public CameraShake camera;

	public EventDelegate.Callback OnEndState;

	/// <summary>
	/// How long the stage's animation plays, in seconds.
	/// </summary>
	public float playTime = 3f;

	void OnEnable()
	{
		BCSceneManager.Instance.SceneChageStart += Leave;
	}

	void OnDisable()
	{
		BCSceneManager.Instance.SceneChageStart -= Leave;
	}

	/// <summary>
	/// A stage whose scene is being left (the prologue's skip) does not end: no story follows it.
	/// </summary>
	void Leave(string sceneName)
	{
		OnEndState = null;
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds(playTime);

		if (OnEndState != null)
		{
			EventDelegate.Callback end = OnEndState;
			OnEndState = null;
			end();
		}
	}
}
