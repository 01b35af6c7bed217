/*
 * Runs the main menu scene. Start shows the ad banner, resets the daily event flag on a new date,
 * and sets the music and sound button. The start and record buttons load asset bundles and hand
 * control to StartGame or GoRecord once loading completes. StartGame routes by save state to the
 * name popup, prologue, my room or ending flow. A language change rebuilds the bundle logic.
 */
using UnityEngine;

public class MainManager : BCScene {
	BundleManager.BundleLogic bundleLogic;
	public UISprite soundBtn;

	public GameObject[] DeActives;

	public UIGrid leftBtns;

	public GameObject event2obj;

	void Awake() {
		bundleLogic = new BundleManager.BundleLogic ();
	}

	void OnEnable() {
		TransLanguageManager.Instance.OnGlobalLanguageChange += OnLanguageChange;
	}

	void OnDisable() {
		TransLanguageManager.Instance.OnGlobalLanguageChange -= OnLanguageChange;
	}

	private void OnLanguageChange(TransLanguageManager.LanguageType language) {
		// A fresh BundleLogic is made whenever the global language changes; this subscription
		// lasts from OnEnable to OnDisable.
		bundleLogic = new BundleManager.BundleLogic ();
	}

	private static void ClosedAdFrontDel()
	{
		// Picks the main-menu or in-game banner by the current scene's name, passing the same two
		// ad flags either way.
		bool isScene = BCSceneManager.Instance.CurrentScene().name == SceneList.Main.ToString();

		if (isScene)
		{
			BecomeAdPlugin.Instance.showBannerMain(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
		}
		else
		{
			BecomeAdPlugin.Instance.showBannerInGame(BC21ADLib.IsClosedADFront, BC21ADLib.IsActiveADMid);
		}
	}

	void Start () {
		// Banners are shown only after the ad plugin reports a successful init.
		if(BecomeAdPlugin.Instance.isInitSuccess){
			ClosedAdFrontDel ();
		}

		dailyEventCheck ();

		leftBtns.gameObject.SetActive (true);

		baseManager.ActiveBanner (true);
		AudioController.PlayMusic ("bgm_main");

		setSoundBtn (DataTable.Instance.IsSoundOn);

		MasterPopUpManager.Instance.setTopUI (false, false, false, false);
	}

	void dailyEventCheck() {
		// Only with a successful server time; the daily flag resets when the date differs.
		if (TimeManager.Instance.isSuccess) {
			var now = TimeManager.Instance.Now;
			// Only calendar dates are compared. For example, a last check at 23:50 one day and now
			// at 00:10 the next differ, so the flag resets and the stored time moves to now.
			if (now.Date != DataTable.Instance.EventLastTime.Date) {
				DataTable.Instance.IsEventCheck = false;
				DataTable.Instance.EventLastTime = TimeManager.Instance.Now;
			}
		}
	}

	public void StartGame() {
		// A new game with either name empty opens the name popup. With both names set, the
		// Prologue is inserted after Main at once. Both paths set the prologue state to State_1.
		if (DataTable.Instance.IsNewGame == true) {
			if (DataTable.Instance.LastName == string.Empty || DataTable.Instance.UserName == string.Empty) {
				// 초기 프롤로그 보여줘야함, 이름 설정팝업 띄우기, 스토리재생시작
				PrologueManager.pState = PrologueManager.State.State_1;
				MasterPopUpManager.Instance.InsertNamePopUpOpen();
			} else {
				// 초기 프롤로그 보여줘야함, 바로 스토리재생시작
				PrologueManager.pState = PrologueManager.State.State_1;
				BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.Prologue.ToString());
			}
		} else {
			// A saved game is routed by EndingState. A value outside the four cases goes nowhere,
			// but the ad icon is still hidden.
			switch (DataTable.Instance.EndingState) {
				case MyRoomManager.EndingState.Before:
					// 마이룸으로
					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.MyRoom.ToString());
					break;
				case MyRoomManager.EndingState.Start:
					MyRoomManager.MyRoomLogic myRoomLogic = new MyRoomManager.MyRoomLogic();
					myRoomLogic.StartEnding();
					break;
				case MyRoomManager.EndingState.Select:
					// EndingScene으로, 결말선택 씬으로
					BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.Ending.ToString());
					break;
				case MyRoomManager.EndingState.Result:
					// 선택한 결말 출력
					EndingLogicManager handler = new EndingLogicManager();
					handler.LoadEnding(DataTable.Instance.EndingSelect);
					break;
			}
		}

		BC21ADLib.HideADIcon();
	}

	public void GoRecord() {
		BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.Record.ToString());
		BC21ADLib.HideADIcon();
	}

	public void StartBtnClicked() {
		// The handler is attached before loading begins, and loading begins only when CacheCheck
		// returns true.
		BundleManager.BundleLogic.OnCompleteLoad += StartGame;
		if (bundleLogic.CacheCheck ()) StartCoroutine (bundleLogic.LoadBundles ());
		AudioController.Play("e_button");
	}

	public void RecordBtnClicked() {
		BundleManager.BundleLogic.OnCompleteLoad += GoRecord;
		if (bundleLogic.CacheCheck ()) StartCoroutine (bundleLogic.LoadBundles ());
		AudioController.Play("e_button");
	}

	public void soundBtnClick() {
		DataTable.Instance.IsSoundOn = !DataTable.Instance.IsSoundOn;
		setSoundBtn (DataTable.Instance.IsSoundOn);
		AudioController.Play("e_button");
	}

	void setSoundBtn(bool value) {
		// Mutes or restores all audio through the global listener volume.
		AudioListener.volume = (value == false) ? 0f : 1f;
		string img = (value == false) ? "btn_main_sound_off" : "btn_main_sound_on";

		// normalSprite is set as well as spriteName so the button keeps the new image when it
		// returns to its normal state.
		soundBtn.GetComponent<UIButton>().normalSprite = img;
		soundBtn.spriteName = img;
	}

	public void couponBtnClick() {
		MasterPopUpManager.Instance.CouponPopUpOpen(false);
		AudioController.Play("e_button");
	}

	public void EventBtnClicked() {
		GoldChargePopUp.page = 1;
		MasterPopUpManager.Instance.ChargePopOpen ();
		AudioController.Play("e_button");
		BC21ADLib.HideADIcon();
	}

	public void Event2BtnClicked() {
		BC21ADLib.HideADIcon();
		MasterPopUpManager.Instance.SpecialEventPopUpOpen();
		AudioController.Play("e_loveup");
	}

	void eventTimeCheck() {
		if (Application.internetReachability == NetworkReachability.NotReachable || !SA.Common.Pattern.Singleton<BecomeAdPlugin>.Instance.isUseBecomeAd())
		{
			event2obj.SetActive(false);
		}
		else
		{
			event2obj.SetActive(true);
		}
	}
}
