using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scene's root. Its layers wait in order by their groupId: only the first one of a group shows, and the
/// next of that group shows and starts when it is removed (a shop panel in its own group keeps showing under a popup).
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
		if (showing(layer.groupId) == layer)
			layer.StartLayer();
		else
			layer.gameObject.SetActive(false);
	}

	public void RemoveLayer(BCLayer layer)
	{
		int idx = layers.IndexOf(layer);
		if (idx < 0)
			return;
		bool wasShowing = showing(layer.groupId) == layer;
		layers.RemoveAt(idx);
		BCLayer next = showing(layer.groupId);
		if (wasShowing && next != null) {
			next.gameObject.SetActive(true);
			next.StartLayer();
		}
	}

	BCLayer showing(int groupId)
	{
		return layers.Find(l => l.groupId == groupId);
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
	/// The layer showing now (the one shown last), or null.
	/// </summary>
	public BCLayer TopLayer()
	{
		return layers.FindLast(l => showing(l.groupId) == l);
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
