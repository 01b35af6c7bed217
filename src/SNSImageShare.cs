/*
 * Share overlay that posts an illustration to Twitter for one share id and grants a one-time gold
 * reward when the post succeeds. Init or InitWithImg picks the id and the reward from
 * ImageShareTable. The Twitter button loads the image and text, then either starts authentication
 * or posts. The SPTwitter callbacks, subscribed only while the overlay is enabled, resume the post
 * after a successful login and grant the reward after a successful post, and both release
 * twitBtnLock. The reward is recorded under the id joined with the share type, which keeps the
 * button hidden on later visits.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using SA.Common.Pattern;

public class SNSImageShare : MonoBehaviour {

	public GameObject btns;
	public GameObject backBtn;
	public GameObject twitBtn;
	public GameObject faceBookBtn;
	public GameObject tip;

	public UILabel[] rewardLabel;

	string ShareID = string.Empty;
	int rewGold = 20;

	Sprite twitImage = null;
	string twitMent = string.Empty;

	protected bool twitBtnLock = false;
	protected bool faceBtnLock = false;

	protected virtual void OnEnable() {
		SPTwitter.Instance.OnAuthCompleteAction += OnTwitterAuth;
		SPTwitter.Instance.OnPostingCompleteAction += OnTwitterPost;
	}
	protected virtual void OnDisable() {
		if (SPTwitter.Instance != null) {
			SPTwitter.Instance.OnAuthCompleteAction -= OnTwitterAuth;
			SPTwitter.Instance.OnPostingCompleteAction -= OnTwitterPost;
		}
	}

	/// <summary>
	/// twitBtnLock blocks repeated clicks until the auth or post callback arrives. The image name
	/// and message come from the table row for ShareID, with GoldEventPopUp.Shared_URL appended on
	/// a new line.
	/// </summary>
	public virtual void twitBtnClicked() {
		if (twitBtnLock == false) {
			twitBtnLock = true;
			AssetBundle assetBundle = BundleManager.BundleLogic.getAssetBundle (BundleManager.BundleName.share_illust);
			ImageShareTable imgTable = new ImageShareTable ();
			twitImage = assetBundle.LoadAsset<Sprite> (imgTable.getTable () [ShareID].shareImg + ".png");
			twitMent = imgTable.getTable () [ShareID].message + "\n" + GoldEventPopUp.Shared_URL;

			shareTwit ();
			AudioController.Play ("e_button");
		}
	}

	private void shareTwit() {

		TwitterSendImage(twitMent, twitImage);
	}

	public virtual void FaceBtnCliked() {
		if (faceBtnLock == false) {
			faceBtnLock = true;

			shareFb();
			AudioController.Play ("e_button");
		}
	}

	private void shareFb() {
	}

	/// <summary>
	/// Adds the gold, records the share so that Init hides the button next time, and opens the
	/// reward popup with the amount filled into the SHARE-MENT_4 text, for example 20.
	/// </summary>
	protected virtual void twitReward() {
		
		GoldManager.gainGold (rewGold, false);
		Singleton<DataTable>.Instance.SharedIDList.addItem (ShareID + ImageShareTable.ShareType.twitter);
		
		twitBtn.SetActive (false);

		string message = string.Format(TransLanguageManager.Instance.getTranslateText ("SHARE-MENT_4") , rewGold);

		Singleton<MasterPopUpManager>.Instance.RewardGoldPopUpOpen (
			TransLanguageManager.Instance.getTranslateText ("TWITTER_SHARE_1"),
			message,
			rewGold,
			null,false
			);

		tip.SetActive (false);
	}
	protected virtual void faceBookReward() {

		GoldManager.gainGold (rewGold, false);
		Singleton<DataTable>.Instance.SharedIDList.addItem (ShareID + ImageShareTable.ShareType.facebook);

		faceBookBtn.SetActive (false);
		string message = "공유 보상으로 "+rewGold+"골드를 받았습니다.";
		Singleton<MasterPopUpManager>.Instance.RewardGoldPopUpOpen ("페이스북 공유 보상", message, rewGold);

		tip.SetActive (false);
	}

	/// <summary>
	/// Plays the button panel's "Disappear" animation if the panel is shown, and otherwise shows
	/// it. TouchDelay then ignores further touches for one second.
	/// </summary>
	public void ScreenTouch() {

		if (isdelay == false) {
			if (btns.activeSelf) {
				Animator anim = btns.GetComponent<Animator> ();
				anim.Play ("Disappear");
			} else {
				btns.SetActive (true);
			}
			StartCoroutine (TouchDelay (1.0f));
			AudioController.Play ("e_button");
		}
	}

	private bool isdelay = false;
	IEnumerator TouchDelay(float time) {
		isdelay = true;
		yield return new WaitForSeconds (time);
		isdelay = false;
	}

	IEnumerator delayExecute(float time, EventDelegate.Callback del) {
		yield return new WaitForSeconds (time);
		del ();
	}

	/// <summary>
	/// Shows the Twitter button only while this share id has not been rewarded (Facebook sharing is not
	/// here, so its button stays hidden), and the reward labels show the table value, e.g. "+20".
	/// </summary>
	public void Init(string shareID) {
		ImageShareTable imgTable = new ImageShareTable ();
		ShareID = shareID;
		rewGold = imgTable.getTable () [ShareID].reward;

		twitBtn.SetActive (!Singleton<DataTable>.Instance.SharedIDList.ContainsItem (ShareID + ImageShareTable.ShareType.twitter));
		faceBookBtn.SetActive (false);

		for (int i = 0; i < rewardLabel.Length; i++) {
			rewardLabel [i].text = "+" + rewGold;
		}
	}

	/// <summary>
	/// Every matching key whose table type is 0 is passed to Init, so when there are several
	/// matches the last one sets the share id and reward.
	/// </summary>
	public void InitWithImg(string imgName) {
		ImageShareTable imgTable = new ImageShareTable ();
		string[] matchKeys = imgTable.getMatchKeys (imgName);
		
		for (int i = 0; i < matchKeys.Length; i++) {
			if (imgTable.getTable()[matchKeys[i]].type == 0) {
				Init (matchKeys [i]);
			}
		}
	}

	private void OnTwitterInit(TWResult res) {
		if(res.IsSucceeded) {
		}
	}
	
	
	/// <summary>
	/// After a failed login the lock is released without posting. After a successful login the
	/// stored message and image are sent through shareTwit.
	/// </summary>
	protected virtual void OnTwitterAuth(TWResult res) {
		if(res.IsSucceeded) {
			GoldEventPopUp.IsTwitterAuthenticated = true;

			shareTwit();
		}

		twitBtnLock = false;
	}
	
	
	private void OnTwitterPost(TWResult res) {		
		if(res.IsSucceeded) {
			twitReward();
		}

		twitBtnLock = false;
	}

	private void TwitterTextSend(string message) {
		if(GoldEventPopUp.IsTwitterAuthenticated == false) {
			SPTwitter.Instance.AuthenticateUser();
		} else {
			SPTwitter.Instance.Post(message);
		}

	}

	/// <summary>
	/// Waits 0.1 s, reads the whole screen into an RGB texture, posts it, frees the texture and
	/// waits another 0.1 s. Without authentication it only starts the login.
	/// </summary>
	protected IEnumerator TwitterScreenShotSend(string message) {
		
		if(GoldEventPopUp.IsTwitterAuthenticated == false) {
			SPTwitter.Instance.AuthenticateUser();
		} else {
			yield return new WaitForSeconds(0.1f);
			int width = Screen.width;
			int height = Screen.height;
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			
			
			
			tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			tex.Apply();
			
			SPTwitter.Instance.Post(message, tex);
			
			Destroy(tex);
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// Without authentication this only starts the login, and OnTwitterAuth sends the post once the
	/// login succeeds.
	/// </summary>
	private void TwitterSendImage(string message, Sprite image) {
		if(GoldEventPopUp.IsTwitterAuthenticated == false) {
			SPTwitter.Instance.AuthenticateUser();
		} else {
			Texture2D tex = image.texture;
			tex.Apply();
			SPTwitter.Instance.Post(message, tex);
			Destroy(tex);
		}
	}


	protected void FacebookTextSend(string link, string linkName, string linkCaption, string linkDescription, string picture) {
	}

	private void OnFacebookInit() {

	}

}
