using UnityEngine;

/// <summary>
/// One row of the affection popup's list: a character's icon and an affection value.
/// </summary>
public class LikePopItem : MonoBehaviour {

	public UISprite icon;
	public UILabel likeLabel;

	/// <summary>
	/// iconName is a sprite of DataTable.CH_Icon; idx is the row's place in the list.
	/// </summary>
	public void setItem(string iconName, int like, int idx) {
		icon.spriteName = iconName;
		icon.MakePixelPerfect ();
		likeLabel.text = like.ToString ();
	}
}
