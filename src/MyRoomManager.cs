/*
 * Runs the player's room hub, where buttons lead to story episodes, competitions, the ending,
 * dates, records and shop packages, all driven by progress values in the DataTable singleton. A
 * school-button press shows a story cover. Touching the cover adds handlers to
 * DialogueManager.OnEndDialogue and replaces the scene with the story. When that dialogue ends,
 * Episode advances and follow-up checks are queued on the static OnStart event, which the next
 * Start of this scene runs once after the daily reward and package popups. Hard-coded episode
 * lists decide when competitions, spin-off and date popups, review and package popups, and mid ads
 * appear.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyRoomManager : BCScene{

    /// <summary>
    /// Read from DataTable.RoomState. Normal is the state while episodes run, Competition is set
    /// once a competition story ends, and Ending is set once Episode passes 20.
    /// </summary>
    public enum RoomState
    {
        Normal,Competition,Ending
    }

    public enum EndingState
    {
        Before, Start, Select, Result

    }

    public GameObject[] myRoomBtns;
    public Transform ParticlePos;
    public Transform HeroinePos;
    public GameObject packageBtn, packageBtn2;
    /// <summary>
    /// Static, so the reference survives scene reloads. Start resets it to null, and
    /// packagePageOpen opens the share popup only while it is null, so that popup opens at most
    /// once per room start.
    /// </summary>
    public static BCLayer packagePopUp = null;

    private string commonResPath { get { return TransLanguageManager.resPath + "MyRoom/"; } }

    private bool isUseAd = false;
    /// <summary>
    /// Static, so packages open automatically only on the first room Start of an app run; later
    /// visits rely on packageCheck.
    /// </summary>
    private static bool isPackageView = false;

    /// <summary>
    /// Holds handlers queued while the player is away in a story. Start invokes them once and then
    /// clears the list.
    /// </summary>
    static event EventDelegate.Callback OnStart;
    MyRoomLogic logic = new MyRoomLogic();

    /// <summary>
    /// Normal shows every button, Competition hides all but the first, and Ending leaves visibility
    /// as it is. Each case swaps the sprite on the first child of button 0, which must carry a
    /// UI2DSprite.
    /// </summary>
    private void setMyRoomState(RoomState state)
    {
        switch (state)
        {
            case RoomState.Normal:
                for (int i = 0; i < myRoomBtns.Length; i++)
                {
                    myRoomBtns[i].SetActive(true);
                }
                myRoomBtns[0].transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(commonResPath + "btn_p3_2_1_txt1");
                break;
            case RoomState.Competition:
                for (int i = 1; i < myRoomBtns.Length; i++)
                {
                    myRoomBtns[i].SetActive(false);
                }
                myRoomBtns[0].transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(commonResPath + "btn_p3_2_1_txt1");
                break;
            case RoomState.Ending:
                myRoomBtns[0].transform.GetChild(0).GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>(commonResPath + "btn_p3_2_1_txt2");
                break;
        }
    }

    /// <summary>
    /// Dispatches on the saved room state. In Normal, a pending competition takes precedence over
    /// the episode; otherwise the episode cover is pushed. The button sound plays after every
    /// branch.
    /// </summary>
    public void GoSchoolBtnClicked() {
        switch (Singleton<DataTable>.Instance.RoomState)
        {
            case RoomState.Normal:
                if (CompetitionCheck())
                {
                    return;
                }

                // For example, Episode 7 gives episode_7, and the story scene reads its script
                // from the StoryXmlPath set here.
                string episode = "episode_"+Singleton<DataTable>.Instance.Episode;
                DataTable.StoryXmlPath = TransLanguageManager.dataPath + "StoryScene/xml/Episode/" + episode;
                StoryCoverManager.StoryCoverData coverData
                    = new StoryCoverManager.StoryCoverData(StoryCoverManager.CoverType.NmEpisode, episode, null);

                coverData.OnCoverTouch = delegate()
                {
                    // Both test Episode before it is advanced, and both add their handlers to
                    // OnEndDialogue ahead of the handler that advances it.
                    SpinOffPop();
                    DatePop();
                    DialogueManager.OnEndDialogue += delegate()
                    {
                        // Captured before the increment, so the analytics key names the episode
                        // just played, for example PLAY_EP7 after episode 7.
                        int playedEpisode = Singleton<DataTable>.Instance.Episode;

                        // These run at the next room Start and see the advanced Episode, so
                        // finishing episode 2 makes them test 3.
                        OnStart += reviewCheck;
                        OnStart += packageCheck;
                        OnStart += midAdCheck;
                        Singleton<DataTable>.Instance.Episode += 1;

                        // Episode 20 is the last one; finishing it raises the count to 21 and
                        // switches the room to Ending.
                        if (Singleton<DataTable>.Instance.Episode > 20)
                        { 
                            Singleton<DataTable>.Instance.RoomState = RoomState.Ending;
                        }

                        //분석 API/////////////////////////////////////////
                        AnalyzeTable analyzeTable = new AnalyzeTable();
                        AnalyzeTable.AnalyzeItem analyzeData = analyzeTable.getItem("PLAY_EP" + playedEpisode);
                        if (analyzeData != null)
                        {
                            BecomeOfferwallAds.Instance.SendFirstTimeExperience(analyzeData.ItemName);
                        }
                        /////////////////////////////////////////////////////
                    };

                    Dictionary<string, object> pushStory = new Dictionary<string, object>() 
                    { 
                        {"title",coverData.StoryTitle} 
                    };
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Story.ToString(), pushStory);
                };

               

                Dictionary<string, object> coverPopup = new Dictionary<string, object>() { 
                    {"CoverData",coverData} 
                };
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.StoryCover.ToString(), coverPopup);
                break;
            case RoomState.Competition:
                // CompResult 0 opens the competition scene, 1 plays the lose story and 2 plays the
                // win story; any other value does nothing.
                switch (Singleton<DataTable>.Instance.CompResult)
                {
                    case 0:
                        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.Competition.ToString(), null);
                        break;
                    case 1:
                        CompetitionManager.CompetitionLogic compLogicLose = new CompetitionManager.CompetitionLogic();
                        compLogicLose.loseStory();
                        break;
                    case 2:
                        CompetitionManager.CompetitionLogic compLogicWin = new CompetitionManager.CompetitionLogic();
                        compLogicWin.winStory();
                        break;
                }
                break;
            case RoomState.Ending:
                string alert = TransLanguageManager.Instance.getTranslateText("ENDING_ALERT");
                string yes = TransLanguageManager.Instance.getTranslateText("ENDING_OUTSIDE");
                string cancel = TransLanguageManager.Instance.getTranslateText("COMMON_BACK");
                // Confirming calls logic.StartEnding; the cancel choice gets no callback.
                Singleton<MasterPopUpManager>.Instance.EndingCheckPopUpOpen(
                    alert, string.Empty, yes, cancel, logic.StartEnding, null);
                break;
        }
        AudioController.Play("e_button");
    }

    public void GoDateBtnClicked() {
        // NowCoupleBoy is treated as one-based, with 0 meaning none. So 3 opens page 2, and 0 or a
        // negative value opens page 0.
        int page = 0;
        if (Singleton<DataTable>.Instance.NowCoupleBoy > 0)
        {
            page = Singleton<DataTable>.Instance.NowCoupleBoy - 1;
        }
        DateManager.page = page;

        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH,SceneList.Date.ToString(),null);
        AudioController.Play("e_button");
    }

    public void GoHisRoomBtnClicked() {
        Singleton<MasterPopUpManager>.Instance.HisRoomPopUpOpen();
        AudioController.Play("e_button");
    }

    public void GoRecordBtnClicked() {
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.Record.ToString(), null);
        AudioController.Play("e_button");
    }

    public void LikeCheckClick()
    {
        Singleton<MasterPopUpManager>.Instance.LikeCheckPopUpOpen();
        AudioController.Play("e_button");
    }

    public void LookChangeParticle()
    {
        // The prefab's local values are read first because assigning parent keeps the world
        // transform and changes the local values. They are reapplied after parenting under
        // ParticlePos.
        Transform prefab = Resources.Load<Transform>("Particle/star1");
        Vector3 pos = prefab.localPosition;
        Quaternion rotation = prefab.localRotation;
        Vector3 scale = prefab.localScale;
        Transform newParticle = Object.Instantiate<Transform>(prefab);
        newParticle.parent = ParticlePos;
        newParticle.localPosition = pos;
        newParticle.localRotation = rotation;
        newParticle.localScale = scale;

        AudioController.Play("e_lookchange");
    }

    void Awake()
    {
        AssetBundle ab = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.character);
        Transform HeroinePrefab = ab.LoadAsset<GameObject>("HeroineCharacter.prefab").transform;
        // Deactivating the loaded prefab makes the clone start inactive, so it is parented and
        // reset under HeroinePos before it becomes active.
        HeroinePrefab.gameObject.SetActive(false);
        Transform HeroineChar = Object.Instantiate<Transform>(HeroinePrefab);
        HeroineChar.parent = HeroinePos;
        HeroineChar.localScale = new Vector3(1, 1, 1);
        HeroineChar.localPosition = new Vector3(0, 0, 0);
        HeroineChar.gameObject.SetActive(true);
    }

	// Use this for initialization
	void Start () {
        // Payment setup runs once; later room starts see IsInit and skip it.
        if(!Singleton<PaymentWallManager>.Instance.IsInit){
            Singleton<PaymentWallManager>.Instance.Init();
        }

        packagePopUp = null;
        isUseAd = BecomeAdPlugin.Instance.isUseBecomeAd();

        Singleton<MasterPopUpManager>.Instance.setTopUI(true,true,true,false);

        baseManager.ActiveBanner(true);
        // Restores the button layout from the saved state each time the scene starts.
        setMyRoomState(Singleton<DataTable>.Instance.RoomState);

        // Runs before the package checks below, so those checks see IsPackageCheck as left by any
        // new-day reset.
        dailyRewardCheck();

        Singleton<TimeEventManager>.Instance.CheckEvent();

        if (!isPackageView)
        { 
            // A pkg_1 or pkg_2 entry in IsPackageCheck suppresses that automatic popup. Each open
            // method also stays shut once its item has been bought.
            if (!Singleton<DataTable>.Instance.IsPackageCheck.ContainsItem("pkg_1"))
            {
                packagePageOpen();
            }
            if (!Singleton<DataTable>.Instance.IsPackageCheck.ContainsItem("pkg_2"))
            {
                packagePageOpen2();
            }
            isPackageView = true;
        }
        packageBtnCheck();
        

        // Queued handlers run after the popups above and are cleared, so each queued check fires
        // only once.
        if (OnStart != null)
        {
            OnStart();
            OnStart = null;
        }
        AudioController.PlayMusic("bgm_myroom");
	}

    /// <summary>
    /// Clears anything queued before leaving the room. Handlers added later, while a story plays,
    /// are the ones the next Start runs.
    /// </summary>
    void OnDisable() {
        OnStart = null;
    }

    void dailyRewardCheck() { 
        // Needs a successful time fetch; without one, no reward is given on this start. Only
        // DayOfYear is compared, so any change in the day number counts as a new day.
        if (Singleton<TimeManager>.Instance.isSuccess) {
            System.DateTime now = Singleton<TimeManager>.Instance.Now;
            if (now.DayOfYear != Singleton<DataTable>.Instance.LastTime.DayOfYear)
            {
                // A new day clears the package marks and the video count, grants 120 gold and
                // shows a 120-gold popup. It also stamps LastTime so the reward is not repeated
                // that day.
                Singleton<DataTable>.Instance.IsPackageCheck.delete();
                Singleton<DataTable>.Instance.VideoCount = 0;
                GoldManager.gainGold(120, false);
                Singleton<DataTable>.Instance.LastTime = Singleton<TimeManager>.Instance.Now;
                Singleton<MasterPopUpManager>.Instance.RewardGoldPopUpOpen(TransLanguageManager.Instance.getTranslateText("MY-ROOM_ATTENDANCE"), TransLanguageManager.Instance.getTranslateText("COMMON_CELEBRATE"), 120, null, true);
            }
        }
    }

    /// <summary>
    /// Called when a competition story ends. It stores the Competition room state and the number
    /// passed in, then replaces the scene with the competition.
    /// </summary>
    void Competition(int number)
    {
        Singleton<DataTable>.Instance.RoomState = RoomState.Competition;
        Singleton<DataTable>.Instance.Competition = number;

        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Competition.ToString(), null);
    }

    /// <summary>
    /// Episodes 5, 13 and 17 carry competitions 1, 2 and 3. If the saved Competition is below that
    /// number, the competition cover is shown instead of the episode, and true tells the caller to
    /// stop. Example: Episode 13 gives idx 1, so with Competition 0 or 1 the cover for
    /// competition_2 opens.
    /// </summary>
    bool CompetitionCheck() {
        List<int> compEpisode = new List<int>();
        compEpisode.Add(5);
        compEpisode.Add(13);
        compEpisode.Add(17);

        if (compEpisode.Contains(Singleton<DataTable>.Instance.Episode)) {
            int idx = compEpisode.IndexOf(Singleton<DataTable>.Instance.Episode);

            if (Singleton<DataTable>.Instance.Competition < idx + 1)
            {
                string storyName = "competition_" + (idx + 1);
                DataTable.StoryXmlPath = TransLanguageManager.dataPath + "StoryScene/xml/Competition/" + storyName;
                StoryCoverManager.StoryCoverData coverData
                    = new StoryCoverManager.StoryCoverData(StoryCoverManager.CoverType.Competition, storyName, null);

                coverData.OnCoverTouch = delegate()
                {
                    DialogueManager.OnEndDialogue += delegate()
                    {
                        // Passes idx, the zero-based list position, rather than the story number
                        // idx + 1.
                        Competition(idx);
                    };
                    DialogueManager.ignorePopUpCheck = true;
                    Dictionary<string, object> pushStory = new Dictionary<string, object>() 
                    { 
                        {"title",coverData.StoryTitle} 
                    };
                    BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Story.ToString(), pushStory);
                };

                Dictionary<string, object> coverPopup = new Dictionary<string, object>() { 
                    {"CoverData",coverData} 
                };
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, SceneList.StoryCover.ToString(), coverPopup);

                return true;     
            }
        }
        return false;
    }

    /// <summary>
    /// Pairs each spin-off episode with the popup index at the same list position: 5→2, 7→0, 9→4,
    /// 10→1 and 14→3. The popup opens when that episode's dialogue ends, and the caller ignores the
    /// return value.
    /// </summary>
    bool SpinOffPop() {

        List<int> spinOffEpisode = new List<int>();
        spinOffEpisode.Add(5);
        spinOffEpisode.Add(7);
        spinOffEpisode.Add(9);
        spinOffEpisode.Add(10);
        spinOffEpisode.Add(14);

        List<int> spinCh = new List<int>();
        spinCh.Add(2);
        spinCh.Add(0);
        spinCh.Add(4);
        spinCh.Add(1);
        spinCh.Add(3);


        
        if (spinOffEpisode.Contains(Singleton<DataTable>.Instance.Episode))
        {
            //판넬1.스핀오프 타이틀팝업
            
            int idx = spinOffEpisode.IndexOf(Singleton<DataTable>.Instance.Episode);
            DialogueManager.OnEndDialogue += delegate()
            {
                Singleton<MasterPopUpManager>.Instance.SpinOffPopUpOpen(spinCh[idx], null, null);
            };
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// On episodes 3, 6, 11, 13 and 17, picks one of the five date items not yet bought at random
    /// and queues its popup for the end of the dialogue. It passes the item's position (0 to 4),
    /// not its ID. If all five are bought, nothing is queued.
    /// </summary>
    bool DatePop() {
        List<int> dateEpisode = new List<int>();
        dateEpisode.Add(3);
        dateEpisode.Add(6);
        dateEpisode.Add(11);
        dateEpisode.Add(13);
        dateEpisode.Add(17);

        if (dateEpisode.Contains(Singleton<DataTable>.Instance.Episode))
        {

            List<int> availableList = new List<int>();
            string[] itemId = new string[]
            {
                "302001",
                "303001",
                "304001",
                "305001",
                "306001"
            };

            for (int i = 0; i < itemId.Length; i++) {
                if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(itemId[i])) {
                    availableList.Add(i);
                }
            }

            int rNum = -1;

            if (availableList.Count > 0)
            {
                // The integer overload of Random.Range excludes its upper bound, so rNum is always
                // a valid index into availableList.
                rNum = Random.Range(0, availableList.Count);
                int idx = availableList[rNum];
                
                DialogueManager.OnEndDialogue += delegate()
                {
                    Singleton<MasterPopUpManager>.Instance.DatePopUpOpen(idx, null, null);
                };

                return true;
            }
            else { 
                return false;     
            }
        }
        return false;
    }

    /// <summary>
    /// Runs from OnStart, so Episode is already the next one. The review popup therefore follows
    /// episodes 2 and 8, unless IsReview is set.
    /// </summary>
    void reviewCheck()
    {
        List<int> reviewCheckEp = new List<int>();
        reviewCheckEp.Add(3);
        reviewCheckEp.Add(9);
        if (reviewCheckEp.Contains(Singleton<DataTable>.Instance.Episode) && !Singleton<DataTable>.Instance.IsReview)
        { 
            Singleton<MasterPopUpManager>.Instance.ReviewPopUpOpen();
        }
    }

    /// <summary>
    /// Has the same timing as reviewCheck: after episodes 2 and 8, it reopens each package popup
    /// whose pkg mark is missing.
    /// </summary>
    void packageCheck() {
        List<int> packageCheckEp = new List<int>();
        packageCheckEp.Add(3);
        packageCheckEp.Add(9);
        if (packageCheckEp.Contains(Singleton<DataTable>.Instance.Episode)) { 

            if (!Singleton<DataTable>.Instance.IsPackageCheck.ContainsItem("pkg_1")) {
                packagePageOpen();
            }
            if (!Singleton<DataTable>.Instance.IsPackageCheck.ContainsItem("pkg_2"))
            {
                packagePageOpen2();
            }
        }
    }

    /// <summary>
    /// Opens the package popup unless item 101016 is bought. The share popup for that item opens
    /// only while packagePopUp is null, and its layer is then stored, so later calls skip it until
    /// Start resets the field.
    /// </summary>
    public void packagePageOpen() {
        string id = "101016";
        if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(id))
        {
            Singleton<MasterPopUpManager>.Instance.PackagePopUpOpen();
            if (packagePopUp == null) {
                Singleton<MasterPopUpManager>.Instance.LookChangeSharePopUpOpen(id, 0, -1, null, null);
                packagePopUp = Singleton<MasterPopUpManager>.Instance.nowpop;
            }
        }
    }

    public void packagePageOpen2()
    {
        
        string id = "500001";
        if (!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(id))
        {
            Singleton<MasterPopUpManager>.Instance.PackagePopUpOpen2();
        }
    }

    /// <summary>
    /// Each package button stays visible until its item appears in ItemBuyList.
    /// </summary>
    public void packageBtnCheck() {
        string id1 = "101016";
        packageBtn.SetActive(!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(id1));
        string id2 = "500001";
        packageBtn2.SetActive(!Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(id2));
    }

    /// <summary>
    /// Runs from OnStart and requests a mid ad after episodes 3, 10 and 16, which read as Episode
    /// 4, 11 and 17 once advanced.
    /// </summary>
    void midAdCheck()
    {

        List<int> midAdCheckEp = new List<int>();
        midAdCheckEp.Add(4);
        midAdCheckEp.Add(11);
        midAdCheckEp.Add(17);
        if (midAdCheckEp.Contains(Singleton<DataTable>.Instance.Episode))
        {
            BC21ADLib.ReqADMid(BC21ADLib.AniType.none);
        }
    }

    public class MyRoomLogic
    {
        private static EventDelegate.Callback OnSelect;

        /// <summary>
        /// Builds the ending sequence from the completed like-point indices. Of the seven path
        /// slots, slot 0 holds the pre-choice story, slot 4 the normal-ending choice, and each
        /// completed index goes to the slot given by its position in endingNum. Slot 0 plays first,
        /// and the non-empty slots 1 to 6 become the story list.
        /// </summary>
        public void StartEnding()
        {
            Singleton<DataTable>.Instance.EndingState = EndingState.Start;
            EndingLogicManager endingLogicManager = new EndingLogicManager();
            // Maps each completed index to a slot: 5→0, 2→1, 0→2, 1→3, 6→4, 3→5 and 4→6. Every
            // completed index must be one of these seven, or IndexOf gives -1. Index 6 lands in
            // slot 4 and replaces the normal-ending path there.
            List<int> endingNum = new List<int>();
            endingNum.Add(5);
            endingNum.Add(2);
            endingNum.Add(0);
            endingNum.Add(1);
            endingNum.Add(6);
            endingNum.Add(3);
            endingNum.Add(4);

            string[] paths = new string[]
            {
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty
            };

            paths[0] = endingLogicManager.CommonEndingPath + "ending_choice_before";
            paths[4] = endingLogicManager.CommonEndingPath + "normalending_choice";

            int[] completeIdxs = Singleton<DataTable>.Instance.LikePoint.getCompltIdxs();
      
            for (int i = 0; i < completeIdxs.Length; i++)
            {
                int idx = endingNum.IndexOf(completeIdxs[i]);
                // Example: completed indices {2, 4} fill slots 1 and 6 with EndingIntroXml entries
                // 2 and 4. The list then plays slot 1, the normal choice and slot 6, in that
                // order.
                paths[idx] = endingLogicManager.CommonEndingPath + endingLogicManager.EndingIntroXml[completeIdxs[i]];
            }

            // Only slot 0 gets the data path prefix here; the other slots go into the storys array
            // without it.
            DataTable.StoryXmlPath = TransLanguageManager.dataPath + paths[0];
            
            List<string> endingStory = new List<string>();
            for (int i = 1; i < paths.Length; i++) { 
                if (paths[i] != string.Empty)
                {
                    endingStory.Add(paths[i]); 
                }
            }

            // Once the ending stories finish, the top UI and title are set for choosing,
            // EndingState becomes Select, and the Ending scene replaces the current one.
            DialogueManager.OnEndDialogue += delegate()
            {
                Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, true, true);
                Singleton<MasterPopUpManager>.Instance.setTitleTxt(TransLanguageManager.Instance.getTranslateText("SELECT_ENDING"));
                Singleton<DataTable>.Instance.EndingState = EndingState.Select;
                BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, SceneList.Ending.ToString(), null);
            };

            Dictionary<string, object> story = new Dictionary<string, object>()
            {
                { "storys", endingStory.ToArray() },
                { "title", TransLanguageManager.Instance.getTranslateText("ENDING_TITLE") }
            };
            DialogueManager.ignorePopUpCheck = true;
            BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.Main.ToString(), SceneList.Story.ToString(), story);
        }
    }
}
