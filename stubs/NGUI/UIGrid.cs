// Stand-in for NGUI's UIGrid (the NGUI UI plug-in is not here): Reposition lays the children out in one row,
// one cell apart, in the order of their names.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) children.Add(transform.GetChild(i));
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < children.Count; i++)
		{
			Transform t = children[i];
			t.localPosition = new Vector3(i * cellWidth, 0f, t.localPosition.z);
		}
	}
}
