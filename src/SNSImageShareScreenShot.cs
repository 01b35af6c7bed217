/*
 * Share overlay variant that posts a screenshot with the fixed message field instead of a table
 * image. The Twitter button logs in first when needed. After a successful login, OnTwitterAuth
 * starts the screenshot coroutine directly.
 */
using UnityEngine;
using System.Collections;

public class SNSImageShareScreenShot : SNSImageShare {

	public screenShot sShotObj;
	public GameObject Active;

	public string message = string.Empty;

	public override void twitBtnClicked() {
		if (GoldEventPopUp.IsTwitterAuthenticated == false) {
			SPTwitter.Instance.AuthenticateUser();
		} else if (twitBtnLock == false) {
			twitBtnLock = true;
			StartCoroutine("screenShot");
		}
	}

	public override void FaceBtnCliked() {
		if (faceBtnLock == false) {
			faceBtnLock = true;
			
			shareFb();
			AudioController.Play ("e_button");
		}
	}
	
	private void shareFb() {
	}

	/// <summary>
	/// Active is shown 0.1 s before the shot is taken and hidden again 0.1 s after the post.
	/// </summary>
	IEnumerator screenShot() {

		Active.SetActive (true);

		yield return new WaitForSeconds(0.1f);
		Texture2D tex = sShotObj.takeScreenShotTexture2d();
		tex.Apply();
		
		SPTwitter.Instance.Post(message, tex);
		
		Destroy(tex);
		
		yield return new WaitForSeconds(0.1f);

		Active.SetActive (false);
	}

	protected override void OnTwitterAuth(TWResult res) {
		if(res.IsSucceeded) {
			GoldEventPopUp.IsTwitterAuthenticated = true;
			
			StartCoroutine("screenShot");
		}
	}
	
}
