using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scene's root. Its layers wait in order: only the first one shows, and the next starts when it is
/// removed.
/// </summary>
public class BCScene : MonoBehaviour
{
	List<BCLayer> layers = new List<BCLayer>();

	public void AddWaitLayer(BCLayer layer)
	{
		if (layer == null || layers.Contains(layer))
			return;
		layer.parentScene = this;
		layers.Add(layer);
		if (layers.Count == 1)
			layer.StartLayer();
		else
			layer.gameObject.SetActive(false);
	}

	public void RemoveLayer(BCLayer layer)
	{
		int idx = layers.IndexOf(layer);
		if (idx < 0)
			return;
		layers.RemoveAt(idx);
		if (idx == 0 && layers.Count > 0)
			layers[0].StartLayer();
	}

	public bool ContainsLayer(BCLayer layer)
	{
		return layers.Contains(layer);
	}

	public int GetLayerCount()
	{
		return layers.Count;
	}

	/// <summary>
	/// The layer showing now, or null.
	/// </summary>
	public BCLayer TopLayer()
	{
		return layers.Count > 0 ? layers[0] : null;
	}

	public void ClearLayer()
	{
		BCLayer[] all = layers.ToArray();
		layers.Clear();
		for (int i = 0; i < all.Length; i++) {
			if (all[i] != null) {
				all[i].parentScene = null;
				Destroy(all[i].gameObject);
			}
		}
	}

	public virtual void StartWithData(Dictionary<string, object> datas)
	{
	}

	/// <summary>
	/// Leaving the scene goes back to the one below it.
	/// </summary>
	public virtual void EndScene()
	{
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_POP);
	}
}
