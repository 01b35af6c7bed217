using UnityEngine;

/// <summary>
/// The choice box of a story: three options, or two for a date choice. The story sets it, assigns
/// del and shows it; a touch on an option runs del with the option's index.
/// </summary>
public class Choice : MonoBehaviour
{
	public delegate void ChoiceEvent(int idx);
	public ChoiceEvent del;

	/// <summary>
	/// The option buttons top to bottom, with their labels; a two-way choice hides the third.
	/// </summary>
	public GameObject[] choiceBtns;
	public UILabel[] choiceLabels;
	/// <summary>
	/// The mark on each option, shown on the one the boy likes most, with his icon.
	/// </summary>
	public UISprite[] likeIcons;
	/// <summary>
	/// The price on the first option of a date choice.
	/// </summary>
	public GameObject costObj;
	public UILabel costLabel;

	/// <summary>
	/// Nothing can be chosen until a choice is set.
	/// </summary>
	private bool isChosen = true;

	/// <summary>
	/// nameIdx is the Ch_Id of the boy the choice is about, 1-based into DataTable.CH_Icon.
	/// </summary>
	public void setChoice3(string m1, string m2, string m3, int mostLikeIdx, int nameIdx)
	{
		string[] ments = { m1, m2, m3 };
		for (int i = 0; i < choiceBtns.Length; i++)
		{
			choiceBtns[i].SetActive(true);
			choiceLabels[i].text = ments[i];
			likeIcons[i].gameObject.SetActive(i == mostLikeIdx);
		}
		likeIcons[mostLikeIdx].spriteName = DataTable.CH_Icon[nameIdx - 1];

		costObj.SetActive(false);
		isChosen = false;
	}

	/// <summary>
	/// Only the first option of a date choice costs gold; a cost of 0 (the date item already
	/// owned) shows no price.
	/// </summary>
	public void setChoice2(string m1, string m2, int cost)
	{
		string[] ments = { m1, m2 };
		for (int i = 0; i < choiceBtns.Length; i++)
		{
			choiceBtns[i].SetActive(i < ments.Length);
			if (i < ments.Length)
			{
				choiceLabels[i].text = ments[i];
			}
			likeIcons[i].gameObject.SetActive(false);
		}

		costObj.SetActive(cost > 0);
		costLabel.text = cost.ToString();
		isChosen = false;
	}

	/// <summary>
	/// A touch counts once per choice, and not while a popup is open over the story. A touch that
	/// left the box showing only opened a prompt (the paid option's purchase), so once that prompt
	/// has closed the options can be touched again.
	/// </summary>
	public void OnChoice(int idx)
	{
		if (isChosen || GetComponentInParent<BCScene>().GetLayerCount() > 0)
		{
			return;
		}
		isChosen = true;

		if (del != null)
		{
			del(idx);
		}

		if (gameObject.activeSelf)
		{
			isChosen = false;
		}
	}

	public void CloseChoice()
	{
		gameObject.SetActive(false);
	}
}
