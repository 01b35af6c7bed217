/*
 * Draws an integer as a row of digit sprites by cloning a template for each character into a grid.
 */
using UnityEngine;

public class ImageNumber : MonoBehaviour {
	public UIGrid  grid;
	public UISprite number;

	public string namePattern = string.Empty;

	public void setNumber(int num)
	{	
		NGUITools.DestroyChildren(grid.transform);
		string numStr = num.ToString();
		for(int i = 0; i < numStr.Length; i ++)
		{
			// Example: 42 with namePattern "n_" creates sprites "n_4" and "n_2"; the zero-padded
			// object names number_00000 and number_00001 keep name order equal to digit order.
			UISprite s = UnityEngine.Object.Instantiate(number);
			s.transform.parent = grid.transform;
			s.transform.localScale = new Vector3(1, 1, 1);
            s.transform.localPosition = new Vector3(0,0,0);
            s.spriteName = namePattern+numStr[i];
            s.name = string.Format("number_{0:D5}",i);
            s.gameObject.SetActive(true);
        }
		grid.Reposition();
	}
}
