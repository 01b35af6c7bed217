/*
 * Shifts NGUI widget depths across a hierarchy so its root starts at StartDepth.
 */
using UnityEngine;

public class depthSetting : MonoBehaviour {
	
	public int StartDepth;

	public void setDepthP(int p)
	{
		StartDepth = p;
		setDepth ();
	}

	public void setDepth()
	{
		int dep = StartDepth;
		UIWidget w = gameObject.GetComponent<UIWidget>();

		if(w != null){
			// E.g. StartDepth 10 and root depth 4: every widget gets +6, keeping relative order.
			dep = StartDepth - w.depth;
		}

		addDepth(transform, dep);
	}

	void addDepth(Transform root, int amount)
	{
		UIWidget w = root.GetComponent<UIWidget>();
		
		if(w != null){
			w.depth += amount;
		}

		for(int i = 0; i < root.childCount; i++)
			addDepth(root.GetChild(i), amount);
	}
	

}
