using UnityEngine;

public class PhoneAlarm : MonoBehaviour {
	public StoryObject obj;
	public Animator AlarmAni;
	public UILabel AlarmLabel;
	public GameObject Notice;
	public AnimatedColor aColor;
	public void AlarmOn(string notice){
		// Each alarm starts a new chat, so earlier messages are cleared.
		obj.phone.deleteAllMessage ();
		AlarmLabel.text = notice;
        GetComponent<BoxCollider>().enabled = true;
		Notice.GetComponent<Animator>().enabled = true;
		AlarmAni.enabled = true;
		AlarmAni.Play ("PhoneAlarm", -1, 0f);
	}
	void AlarmOff(){
		Notice.GetComponent<Animator>().enabled = false;
		Notice.SetActive(false);
		aColor.color = new Color (1f, 1f, 1f);
		AlarmAni.enabled = false;
		GetComponent<BoxCollider>().enabled = false;
	}
	/// <summary>
	/// Opens the phone before advancing the story, so the next row already sees the phone as
	/// active.
	/// </summary>
	public void AlarmClicked(){
		obj.phone.gameObject.SetActive (true);
		obj.Dialogue.nextDialogue ();
		AlarmOff ();
	}
}
