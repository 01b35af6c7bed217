/*
 * Builds a chat-style message list. Each bubble is created under list just below the previous one,
 * and list scrolls up when a bubble ends below viewBottom. deleteAllMessage removes every bubble
 * and restores the starting positions.
 */
using UnityEngine;
using TranslationSpace;

public class Phone : MonoBehaviour {
	public MentBubble myMessage;
	private const float leftX = -235f, rightX = 235f;
	public boyMessage bMessage;

	public Transform list;
	public Transform viewBottom;

	public Transform ScrollView;

	const float deListPosY = 339f, scrollPosY = -464f;

	/// <summary>
	/// Bottom y of the last bubble in list space; the next bubble is placed 10 units below it.
	/// </summary>
	float lastPosY = 0;
	void addMyMessage(string message){
		MentBubble my = Instantiate (myMessage);
		my.transform.parent = list;
		my.transform.localScale = new Vector3 (1f, 1f, 1f);
		my.transform.localPosition = new Vector3 (rightX, lastPosY - 10f, 0f);
		my.setMent (message);
		lastPosY = my.getBottomY();

		// viewBottom is moved into list to compare in the same space, then moved out before list
		// shifts so it stays fixed. For viewBottom at -500 and a bubble bottom at -560, list moves
		// up 60.
		viewBottom.parent = list;
		if (lastPosY < viewBottom.localPosition.y) {
			float moveScrollSize = viewBottom.localPosition.y - lastPosY;
			viewBottom.parent = this.transform;
			list.localPosition += new Vector3(0f, moveScrollSize, 0f);
		}
	}

	void addSomeoneMessage(string iconName, string name, string message){
		boyMessage boy = Instantiate (bMessage);
		boy.transform.parent = list;
		boy.transform.localScale = new Vector3 (1f, 1f, 1f);
		boy.transform.localPosition = new Vector3 (leftX, lastPosY - 10f, 0f);
		boy.setBoyMessage (iconName, name, message);
		lastPosY = boy.getBottomY ();

		viewBottom.parent = list;
		if (lastPosY < viewBottom.localPosition.y) {
			float moveScrollSize = viewBottom.localPosition.y - lastPosY;
			viewBottom.parent = this.transform;
			list.localPosition += new Vector3(0f, moveScrollSize, 0f);
		}
	}
	
	public void addMessage(string message){
		addMyMessage (message);
	}

	public void addMessage(string name, string message, int ch_idx){
		// ch_idx is 1-based into CH_Icon, and values below 1 drop the message.
		if (ch_idx < 1) return;
		addSomeoneMessage (DataTable.CH_Icon [ch_idx - 1], name, message);
	}
	
	public void deleteAllMessage()
	{
		// viewBottom is moved out of list first so the loop below does not destroy it.
		viewBottom.parent = this.transform;
		for (int i = list.childCount - 1; i >= 0; i--) {
			Destroy(list.GetChild(i).gameObject);
		}
		list.localPosition = new Vector3(0f, deListPosY, 0f);
		ScrollView.localPosition = new Vector3 (0f, scrollPosY, 0f);
		ScrollView.GetComponent<UIPanel> ().clipOffset = new Vector2 (0f, 0f);
		lastPosY = 0f;
	}
}
