/*
 * Plays a story from XML rows, one row per nextDialogue call. Each call advances dIdx and applies
 * the row's background, music and sound. It then runs up to two direction effects through DirectFx
 * and fills the name box, text box and character unless a direction shows its own content. Choice
 * rows set dialogueLock, so nextDialogue does nothing until UserChoice or ChoiceDate clears it.
 * The choice is stored in DataTable's RestoreList so that Awake and Start can resume at that row.
 * When rows run out, EndDialogue plays the next queued XML or closes the panel and fires the
 * static onEndDialogue callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml.Serialization;
using TranslationSpace;
using GameDataEditor;

public class DialogueManager : MonoBehaviour {
	[System.Serializable]
	public class DialogueInfo {
		public string BGM = "0";
		public string BGImg = "0";
		
		public string Direct1 = "0";
		public string Direct2 = "0";
		public string Dir_Detail_1 = "0";
		public string Dir_Detail_2 = "0";
		public string SoundFx = "0";
		
		public string Name = "0";
		public string Ment1 = "0";
		public string Ment2 = "0";
		public string Ment3 = "0";
		public string Ment_Detail_1 = "0";
		public string Ment_Detail_2 = "0";
		public string Ment_Detail_3 = "0";
		
		public int Ch_Id = 0;
		public int Ch_Position = 0;
		public int Face1 = 0;
		public int Face2 = 0;
		public int Face3 = 0;
	}
	/// <summary>
	/// Direction 값에 따라 다르게 처리할 것
	/// </summary>
	public enum DIRECT {
		/// <summary>
		/// none이거나 string.empty일 때 넘어감 
		/// </summary>
		none = 0,
		/// <summary>
		/// Ment 대신 선택지 나옴, Ment_Detail 값에 따라 호감도 조정
		/// </summary>
		choice = 1,
		/// <summary>
		/// DIALOGUE: 전의 choice처럼 Mend1~3 값 변경
		/// </summary>
		answer = 2,
		/// <summary>
		/// Two-option choice. DirectFx uses its Dir_Detail as the key into ShopManager.costChoiceID
		/// for the price. ChoiceDate also reads Dir_Detail_1 as a character id.
		/// </summary>
		date_choice = 3,
		/// <summary>
		/// 미니컷 하나 끝나면 다음 문장 
		/// Dir_Detail 값에 따라 미니컷 이미지 변경
		/// </summary>
		minicut = 4,
		/// <summary>
		/// 미니컷 하나 끝나면 다음 문장
		/// Dir_Detail 값에 따라 데이트컷 이미지 변경
		/// </summary>
		dateCut = 5,
		/// <summary>
		/// illust on / Dir_Detail 값에 따라 illust 변경
		/// </summary>
		illustOn = 6,
		/// <summary>
		/// illust off
		/// </summary>
		illustOff = 7,
		/// <summary>
		/// Has no case in DirectFx, so a row with it behaves like none.
		/// </summary>
		illustBtn = 8,
		/// <summary>
		/// 다이얼로그에서 Dir_Detail 값에 따라 이미지 나옴 이미지 아무곳이나 터치하면 다음 문장
		/// </summary>
		InsertImage = 9,
		/// <summary>
		/// 클래스 도어 문열림 애니메이션
		/// </summary>
		ClassDoorOpen = 10,
		/// <summary>
		/// Dir_Detail 값(open/close)에 따라 엘레베이터 애니메이션
		/// </summary>
		elevator = 11,
		/// <summary>
		/// phone alarm
		/// </summary>
		ph_alarm = 12,
		/// <summary>
		/// phone 문자
		/// </summary>
		ph_talk = 13,
		/// <summary>
		/// phone end
		/// </summary>
		ph_end = 14,
		/// <summary>
		/// ch_appear
		/// </summary>
		ch_appear = 15,
		/// <summary>
		/// ch_move
		/// </summary>
		ch_move = 16,
		/// <summary>
		/// Dir_Detail 값에 따라 fadein fadeout
		/// </summary>
		fade = 17,
		/// <summary>
		/// 사진찍기
		/// </summary>
		photo = 18,
		/// <summary>
		/// Has no case in DirectFx, so it has no effect.
		/// </summary>
		quiet = 19,
		/// <summary>
		/// 준이가 떨어지며 <Padaaam..
		/// </summary>
		pow = 20,
		doubleBG = 21,
		doubleBGEnd = 22,
		Scar = 23,
		Shake = 24,
	}

	/// <summary>
	/// Backed by the static onEndDialogue, so subscribers outlive this instance; onEndDialogue is
	/// cleared when the story ends and again in OnDisable.
	/// </summary>
	public static event EventDelegate.Callback OnEndDialogue
	{
		add{
			onEndDialogue += value;
		}
		remove{
			onEndDialogue -= value;
		}
	}

	/// <summary>
	/// Scene objects (panels, labels, phone, character, background) that every direction and text
	/// update writes to.
	/// </summary>
	public StoryObject obj;
	public StoryManager StoryScene;
	List<DialogueInfo> Dialogue = new List<DialogueInfo>();
	/// <summary>
	/// -1 means before the first row; nextDialogue increments before reading, so its first call
	/// shows row 0.
	/// </summary>
	int dIdx = -1;
	string nowStoryXmlPath = string.Empty;

	/// <summary>
	/// Last non-"0" music and background, kept so that skipping and restoring can reapply them.
	/// </summary>
	string nowBgm = string.Empty;
	string nowBgImg = string.Empty;
	/// <summary>
	/// Snapshot saved when a choice is made; DialogueIdx is the index of the choice row itself.
	/// </summary>
	public class RestoreChoice {
		public string StoryXml = string.Empty;
		public int ChoiceNum = -1;
		public int DialogueIdx = -1;
		public string Bgm = string.Empty;
		public string BgImg = string.Empty;
		public RestoreChoice() { StoryXml = string.Empty; ChoiceNum = -1; DialogueIdx = -1; Bgm = string.Empty; BgImg = string.Empty; }
		public RestoreChoice(string _StoryXml, int _ChoiceNum, int _DialogueIdx, string _Bgm, string _BgImg) { StoryXml = _StoryXml; ChoiceNum = _ChoiceNum; DialogueIdx = _DialogueIdx; Bgm = _Bgm; BgImg = _BgImg; }
	}
	/// <summary>
	/// Non-null when this story has a saved choice, set by Awake or by setRestoreStory.
	/// </summary>
	RestoreChoice restoreInfo;

	/// <summary>
	/// XML paths played in order after the current story ends; ChoiceDate adds the chosen date
	/// story here.
	/// </summary>
	Queue<string> nextStory = new Queue<string>();
	
	EventDelegate.Callback OnEndStep; // Direct 한 스탭 진행 후 꼭 실행해야 하는 경우

	/// <summary>
	/// While the phone is open or StoryScene has layers, setDialogueBox deletes characters instead
	/// of loading one.
	/// </summary>
	bool isCharacterLoadException{ get { return obj.phone.gameObject.activeSelf || StoryScene.GetLayerCount() > 0; } }

	/// <summary>
	/// Ignored while dialogueLock is set, so taps cannot pass a choice that is still on screen.
	/// </summary>
	public void nextDialogue() {
		if (!dialogueLock) {
			if (obj.Pow.activeSelf)
				obj.Pow.SetActive(false);
			// The index moves first, so a call made on the last row reaches Count and ends the
			// story.
			dIdx++;
			if (IsEndDialogue) {
				EndDialogue ();
				return;
			}
			
			// note: 모든 코드에서 BGM, BgImg는 아예 없을 수 있기 때문에 nowBgm, nowBgImg와 다를 경우가 아니면 바뀌지 않도록 주의
			if (Dialogue[dIdx].BGImg != "0") {
				nowBgImg = Dialogue[dIdx].BGImg;
				BgChange (Dialogue [dIdx].BGImg);
			}
			if (Dialogue[dIdx].BGM != "0") {
				nowBgm = Dialogue[dIdx].BGM;
                // Music is restarted only when the row names a different id, so a repeated BGM
                // keeps playing without a restart.
                if (AudioController.GetCurrentMusic() != null) {
			          if(AudioController.GetCurrentMusic().audioID != Dialogue[dIdx].BGM)
			  		    AudioController.PlayMusic(nowBgm);
				} else
					AudioController.PlayMusic(nowBgm);
			}

			if (Dialogue [dIdx].SoundFx != "0")
				AudioController.Play (Dialogue [dIdx].SoundFx);
			
			DIRECT Direction1 = DIRECT.none, Direction2 = DIRECT.none;
			// Enum.IsDefined with a string checks names only, so "0" needs its own test;
			// Enum.Parse reads the numeric string "0" as none. Unknown names keep none instead of
			// throwing.
			if (Enum.IsDefined(typeof(DIRECT), Dialogue[dIdx].Direct1) || Dialogue[dIdx].Direct1 == "0")
				Direction1 = (DIRECT)Enum.Parse (typeof(DIRECT), Dialogue[dIdx].Direct1);
			
			if (Enum.IsDefined(typeof(DIRECT), Dialogue[dIdx].Direct2) || Dialogue[dIdx].Direct2 == "0")
				Direction2 = (DIRECT)Enum.Parse (typeof(DIRECT), Dialogue[dIdx].Direct2);
			
			// Direct1 runs before Direct2, and each gets its own detail value.
			DirectFx (Direction1, Dialogue[dIdx].Dir_Detail_1);
			DirectFx (Direction2, Dialogue[dIdx].Dir_Detail_2);
			
			// note: query에 해당하는 direct 이후 내용은 보여지면 안됨
			bool lastDirect = Direction1 != DIRECT.ph_talk && Direction1 != DIRECT.choice && Direction1 != DIRECT.date_choice && Direction1 != DIRECT.answer
				&& Direction2 != DIRECT.ph_talk && Direction2 != DIRECT.choice && Direction2 != DIRECT.date_choice && Direction2 != DIRECT.answer;
			
			if (lastDirect) // direct가 작동하지 않아야만 모든 문장이 작동하도록	note: 새로운 direct 정의 시 이 조건도 and 연산 해야함
				setDialogueBox (Dialogue [dIdx].Name, Dialogue [dIdx].Ment1, Dialogue [dIdx].Face1, Dialogue [dIdx].Ch_Id, Dialogue [dIdx].Ch_Position);
			
			// Runs after setDialogueBox, so an effect queued by Scar acts on the character loaded
			// in this same step; it is cleared so it runs once.
			if (OnEndStep != null) {
				OnEndStep ();
				OnEndStep = null;
			}
		}
	}
	
	void DirectFx(DIRECT fx, string dirDetail) {
		switch(fx) {
		case DIRECT.none	: break;
		case DIRECT.choice:
			dialogueLock = true;
			// Finds the option with the highest like value, and a tie keeps the earlier one; for
			// example 5, 10, 10 gives index 1.
			int mostLikeIdx = 0;
			int[] likePoints = new int[3] {int.Parse(Dialogue[dIdx].Ment_Detail_1), int.Parse(Dialogue[dIdx].Ment_Detail_2), int.Parse(Dialogue[dIdx].Ment_Detail_3)};
			for(int idx = 0; idx < likePoints.Length; idx++)
				if(likePoints[idx] > likePoints[mostLikeIdx])
					mostLikeIdx = idx;
			// The character id is read from the row after the choice, so a choice row needs a
			// following row.
			int nameIdx = Dialogue[dIdx+1].Ch_Id;
			obj.choice.setChoice3(Dialogue[dIdx].Ment1, Dialogue[dIdx].Ment2, Dialogue[dIdx].Ment3, mostLikeIdx, nameIdx);
			obj.choice.del = ChoiceNormal;
			obj.choice.gameObject.SetActive (true);
			break;
		// Shows the line that matches the choice saved in restoreInfo, which an earlier choice in
		// this story or Awake must have set.
		case DIRECT.answer: AnswerNormal(restoreInfo.ChoiceNum); break;
		case DIRECT.date_choice:
			dialogueLock = true;
			Dictionary<int, string> costChoiceID = Singleton<ShopManager>.Instance.costChoiceID;
			int temp = int.Parse (dirDetail);//idx
			// An item already bought costs 0, so OnChoiceDate skips the purchase popup; dateItemID
			// is only set when a purchase is still needed.
			if(Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(costChoiceID [temp])){
				dateCost = 0;
			}else{
				dateCost = int.Parse(Singleton<ShopManager>.Instance.getShopItemData[costChoiceID[temp]].price);
				dateItemID = costChoiceID[temp];
			}
				
			obj.choice.setChoice2(Dialogue[dIdx].Ment1, Dialogue[dIdx].Ment2, dateCost);
			obj.choice.del = OnChoiceDate;
			obj.choice.gameObject.SetActive(true);
			break;
		case DIRECT.minicut		:
			// The popup's close callback advances the story, so this row waits for the minicut to
			// finish.
			Singleton<MasterPopUpManager>.Instance.MinicutPopUpOpen(dirDetail, ()=> nextDialogue());
			break;
		case DIRECT.dateCut:
			baseManager.ActiveBanner(false);
			Singleton<MasterPopUpManager>.Instance.DateMinicutPopUpOpen(dirDetail, ()=>{ nextDialogue(); baseManager.ActiveBanner(true); });
			break;
		case DIRECT.illustOn	:
			baseManager.ActiveBanner(false);
			// Restores the back button, dialogue panel and banner when the illustration is
			// touched; the lines below hide them until then.
			obj.illust.setIllustPopUp(dirDetail, ()=> { Singleton<MasterPopUpManager>.Instance.backBtn.SetActive(true); obj.DialoguePanel.SetActive(true); baseManager.ActiveBanner(true); } );
			Singleton<MasterPopUpManager>.Instance.backBtn.SetActive(false);
			obj.DialoguePanel.SetActive(false);
			obj.illust.gameObject.SetActive(true);
			break;
		case DIRECT.illustOff	: obj.illust.gameObject.SetActive(false); break;
		case DIRECT.InsertImage:
			Singleton<MasterPopUpManager>.Instance.InsertImagePopUpOpen(dirDetail, ()=> nextDialogue());
			break;
		case DIRECT.ClassDoorOpen:
			obj.Character.gameObject.SetActive(false);
			obj.DialoguePanel.GetComponent<Animator>().PlayInFixedTime("ClassDoorOpen");
			// The character is hidden while the door animation starts and shown again after 0.1
			// seconds.
			delayExecute(()=> obj.Character.gameObject.SetActive(true), 0.1f);
			break;
		case DIRECT.elevator:
			if(dirDetail == "open") {
				obj.Character.gameObject.SetActive(false);
				obj.DialoguePanel.GetComponent<Animator>().PlayInFixedTime("ElevatorOpen");
				delayExecute(()=> obj.Character.gameObject.SetActive(true), 0.1f);
			}
			else if(dirDetail == "close")
				obj.DialoguePanel.GetComponent<Animator>().PlayInFixedTime("ElevatorClose");
			break;
		case DIRECT.ph_alarm:
			// Only "receive" and "send" show an alert; any other detail does nothing.
			if(dirDetail == "receive")
				obj.ph_Alarm.AlarmOn(TransLanguageManager.Instance.getTranslateText("STORY_SNS-ALERT"));
			else if(dirDetail == "send")
				obj.ph_Alarm.AlarmOn(TransLanguageManager.Instance.getTranslateText("STORY_SNS-SEND"));
			break;
		case DIRECT.ph_talk:
			// "me" adds the player's own bubble; any other value adds a named bubble whose icon
			// comes from Ch_Id. Both replace the fullName and userName tokens.
			if(dirDetail == "me")
				obj.phone.addMessage(Dialogue[dIdx].Ment1.Replace("fullName", Singleton<DataTable>.Instance.fullName).Replace("userName", Singleton<DataTable>.Instance.UserName));
			else
				obj.phone.addMessage(Dialogue[dIdx].Name.Replace("fullName", Singleton<DataTable>.Instance.fullName).Replace("userName", Singleton<DataTable>.Instance.UserName),
				                     Dialogue[dIdx].Ment1.Replace("fullName", Singleton<DataTable>.Instance.fullName).Replace("userName", Singleton<DataTable>.Instance.UserName),
				                     Dialogue[dIdx].Ch_Id);
			// Clears the name and text box, since the message appears on the phone instead.
			setDialogueBox(string.Empty, string.Empty);
			break;
		case DIRECT.ph_end		: obj.phone.gameObject.SetActive(false); break;
		case DIRECT.ch_appear	:
			obj.Character.CharacterAppearAni(Dialogue[dIdx].Ch_Position);
			break;
		case DIRECT.ch_move		:
			obj.Character.CharacterMoveAni(Dialogue[dIdx].Ch_Position);
			break;
		case DIRECT.fade 		:
			if(dirDetail == "in")
				baseManager.FadeIn();
			else if(dirDetail == "out")
				baseManager.FadeOut();
			else if(dirDetail == "outin")
				FindObjectOfType<baseManager>().FadeInOut();
			break;
		case DIRECT.photo		: obj.DialoguePanel.GetComponent<Animator>().PlayInFixedTime("Photo"); break;
		case DIRECT.pow			: obj.Pow.SetActive(true); break;
		// Loads the second background sprite from the bg bundle before the DoubleBg animation
		// plays.
		case DIRECT.doubleBG	: obj.bg2.sprite2D = bundleBg.LoadAsset<Sprite>(dirDetail + ".png"); obj.bg.PlayInFixedTime("DoubleBg"); break;
		case DIRECT.doubleBGEnd	: obj.bg.PlayInFixedTime("DoubleBgEnd"); break;
		case DIRECT.Scar:
			// Deferred through OnEndStep; "band" passes 1 and any other detail passes 0.
			OnEndStep = ()=> { 
				if(dirDetail == "band")
					obj.Character.ScarOnCharacter(1);
				else
					obj.Character.ScarOnCharacter(0);
			};
			break;
		case DIRECT.Shake		: obj.camera.shake = 0.3f; obj.camera.enabled = true; break;
		}
	}

	/// <summary>
	/// An empty name hides the name tag instead of showing a blank one.
	/// </summary>
	void setDialogueBox(string name, string ment) {
		if (name == string.Empty) {
			obj.nameTag.SetActive(false);
		} else {
			obj.nameTagLabel.text = name;
			obj.nameTag.SetActive(true);
		}
		obj.mentBoxLabel.text = ment;
	}

	/// <summary>
	/// "0" becomes an empty string. A name equal to "fullName" is replaced whole, while the text
	/// replaces the fullName and userName tokens anywhere in it.
	/// </summary>
	void setDialogueBox(string _name, string _ment, int _face, int _chIdx, int _pos){
		string name;
		if( _name != "0" ){
			name = _name;
			if(name == "fullName")
				name = Singleton<DataTable>.Instance.fullName;
		}else
			name = string.Empty;

		string ment;
		if( _ment != "0" )
			ment = _ment.Replace("fullName", Singleton<DataTable>.Instance.fullName).Replace("userName", Singleton<DataTable>.Instance.UserName);
		else
			ment = string.Empty;
		
		setDialogueBox (name, ment);
		
		// Ch_Id is 1-based (Ch_Id 3 reads chPrefabName[2]). Id 0, an empty prefab name, or the
		// phone or a layer being open removes all characters.
		if (_chIdx != 0 && !isCharacterLoadException && DataTable.chPrefabName[(_chIdx-1)] != string.Empty) {
			obj.Character.loadCharacter (_chIdx, _pos);
			obj.Character.setCharacterFace (_face);
		} else
			obj.Character.deleteAllCharacter();
	}

    public bool IsEndDialogue { get { return dIdx >= Dialogue.Count; } }

    AssetBundle bundleBg;
	/// <summary>
	/// Loads "&lt;imgName&gt;.png" from the bg bundle into bg1, then plays the BgChange animation.
	/// </summary>
	void BgChange(string imgName) {
		obj.bg1.sprite2D = bundleBg.LoadAsset<Sprite>(imgName + ".png");
		obj.DialoguePanel.GetComponent<Animator> ().PlayInFixedTime ("BgChange");
	}
		
	/// <summary>
	/// Loads the story in Awake so rows exist before Start. A saved choice for this XML path makes
	/// Start resume there instead of at row 0.
	/// </summary>
	void Awake(){
        bundleBg = BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.bg);
		nowStoryXmlPath = DataTable.StoryXmlPath;
		loadStory (nowStoryXmlPath);
		if (Singleton<DataTable>.Instance.RestoreList.ContainsStoryXml (nowStoryXmlPath))
			restoreInfo = Singleton<DataTable>.Instance.RestoreList.getRestoreChoice(nowStoryXmlPath);
	}

	void Start () {
		if (restoreInfo != null)
			restoreStory (restoreInfo);
		else
			nextDialogue();
	}
	
	/// <summary>
	/// Static state would outlive this scene, so callbacks and ignorePopUpCheck are reset here
	/// together with the fade duration.
	/// </summary>
	void OnDisable(){
		baseManager.fadeDuration = 0.5f;
		if (onEndDialogue != null)
			onEndDialogue = null;
		ignorePopUpCheck = false;
	}
    public void resetDIdx() { dIdx = -1; }
    public void ClearOnEndDialogue() { if (onEndDialogue != null) onEndDialogue = null; }
	bool dialogueLock = false;
    /// <summary>
    /// The skip button is shown only for an XML already in ReadXmlList.
    /// </summary>
    public void loadStory(string xmlPath)
    {
        nowStoryXmlPath = xmlPath;
        obj.SkipBtn.SetActive(Singleton<DataTable>.Instance.ReadXmlList.ContainsItem(xmlPath));
        Dialogue = XmlParser.Read<DialogueInfo>(xmlPath);
    }
    public void EnqueueStorys(string[] xmlPaths)
    {
        for (int i = 0; i < xmlPaths.Length; i++)
            nextStory.Enqueue(xmlPaths[i]);
    }
	/// <summary>
	/// Marks the story as read. A queued story starts at row 0; otherwise the saved choice is
	/// dropped and the end callbacks run once, followed by popUpCheck unless ignorePopUpCheck is
	/// set.
	/// </summary>
	public void EndDialogue(){
		Singleton<DataTable>.Instance.ReadXmlList.addItem (nowStoryXmlPath);
		if (nextStory.Count > 0) {
			loadStory(nextStory.Dequeue());
			resetDIdx();
			nextDialogue();
		} else {
			obj.DialoguePanel.SetActive(false);
			obj.Character.deleteAllCharacter();
			if (restoreInfo != null) {
				Singleton<DataTable>.Instance.RestoreList.remove (restoreInfo);
				restoreInfo = null;
			}
			if(onEndDialogue != null) {
				onEndDialogue();
				onEndDialogue = null;
			}
			if(!ignorePopUpCheck)
				StoryScene.popUpCheck();
		}
	}

    /// <summary>
    /// Scans forward from the next row and tracks the last background and music it passes, stopping
    /// at the first choice or date_choice row.
    /// </summary>
    public void SkipBtnClick() {
        AudioController.Play("e_button");
        obj.phone.gameObject.SetActive(false);
        string tempBgImg = nowBgImg, tempBgm = nowBgm;
        dIdx++;
        for(; !IsEndDialogue; dIdx++) {
            if(Dialogue[dIdx].BGImg != "0")
                tempBgImg = Dialogue[dIdx].BGImg;
            if (Dialogue[dIdx].BGM != "0")
                tempBgm = Dialogue[dIdx].BGM;

            DIRECT Direction1 = DIRECT.none, Direction2 = DIRECT.none;
            if (Enum.IsDefined(typeof(DIRECT), Dialogue[dIdx].Direct1) || Dialogue[dIdx].Direct1 == "0")
                Direction1 = (DIRECT)Enum.Parse(typeof(DIRECT), Dialogue[dIdx].Direct1);

            if (Enum.IsDefined(typeof(DIRECT), Dialogue[dIdx].Direct2) || Dialogue[dIdx].Direct2 == "0")
                Direction2 = (DIRECT)Enum.Parse(typeof(DIRECT), Dialogue[dIdx].Direct2);

            switch(Direction1) {
                case DIRECT.choice:
                case DIRECT.date_choice:
                    break;
                default:
                    // Rows without a choice in either direction are skipped; the break leaves the
                    // switch and reaches the replay below.
                    if (Direction2 != DIRECT.choice && Direction2 != DIRECT.date_choice) continue; else break;
            }

            nowBgImg = tempBgImg; BgChange(nowBgImg);
            nowBgm = tempBgm; AudioController.PlayMusic(nowBgm);
            // Steps back two rows and clears the directions of the row before the choice, except
            // doubleBG, then calls nextDialogue twice. For a choice at row 10, dIdx becomes 8, row
            // 9 is shown without its effects, and row 10 then opens the choice.
            dIdx -= 2;
            if (Dialogue[dIdx + 1].Direct1 != DIRECT.doubleBG.ToString())
                Dialogue[dIdx + 1].Direct1 = "0";
            if (Dialogue[dIdx + 1].Direct2 != DIRECT.doubleBG.ToString())
                Dialogue[dIdx + 1].Direct2 = "0";

            nextDialogue();
            nextDialogue();
            return;
        }
        // With no choice found, dIdx equals Count. For example, Count 20 gives dIdx 18, so row 19
        // is shown without directions and the next tap ends the story.
        nowBgImg = tempBgImg; BgChange(nowBgImg);
        nowBgm = tempBgm; AudioController.PlayMusic(nowBgm);
        dIdx -= 2;
        Dialogue[dIdx + 1].Direct1 = Dialogue[dIdx + 1].Direct2 = "0";
        nextDialogue();
    }

    bool isProcess = false;
	/// <summary>
	/// For choice rows it closes the panel and shows the chosen line and face from the same row;
	/// for date_choice it hands off to ChoiceDate. Both paths unlock input.
	/// </summary>
	public void UserChoice(int idx){
		
		List<String> Directions = new List<String>();
		Directions.Add (Dialogue [dIdx].Direct1);
		Directions.Add (Dialogue [dIdx].Direct2);
		if (Directions.Contains (DIRECT.choice.ToString ())) {
			string[] ment = new string[3];
			ment [0] = Dialogue [dIdx].Ment1;
			ment [1] = Dialogue [dIdx].Ment2;
			ment [2] = Dialogue [dIdx].Ment3;
			int[] face = new int[3];
			face [0] = Dialogue [dIdx].Face1;
			face [1] = Dialogue [dIdx].Face2;
			face [2] = Dialogue [dIdx].Face3;

			obj.choice.CloseChoice ();
			
			setDialogueBox (Dialogue [dIdx].Name, ment [idx], face [idx], Dialogue [dIdx].Ch_Id, Dialogue [dIdx].Ch_Position);
		}else if (Directions.Contains (DIRECT.date_choice.ToString ())) {
			ChoiceDate (idx);
		}
		
		dialogueLock = false;
	}
	
	public void ChoiceNormal(int idx){
		string[] ment_d = new string[3];
		ment_d [0] = Dialogue [dIdx].Ment_Detail_1;
		ment_d [1] = Dialogue [dIdx].Ment_Detail_2;
		ment_d [2] = Dialogue [dIdx].Ment_Detail_3;
		
		// The like point index is the next row's Ch_Id minus 2; for example, Ch_Id 3 adds to index
		// 1. The choice is saved before UserChoice shows it.
		int boyIdx = Dialogue [dIdx+1].Ch_Id - 2;
		Singleton<DataTable>.Instance.LikePoint.addPoint (boyIdx, int.Parse (ment_d [idx]));
		setRestoreStory(idx);
		UserChoice (idx);
	}
	
	/// <summary>
	/// Shows the line and face at the given index from the current row.
	/// </summary>
	public void AnswerNormal(int idx){
		string[] ment =new string[3];
		ment [0] = Dialogue [dIdx].Ment1;
		ment [1] = Dialogue [dIdx].Ment2;
		ment [2] = Dialogue [dIdx].Ment3;
		int[] face = new int[3];
		face [0] = Dialogue [dIdx].Face1;
		face [1] = Dialogue [dIdx].Face2;
		face [2] = Dialogue [dIdx].Face3;
		
		setDialogueBox (Dialogue [dIdx].Name, ment [idx], face [idx], Dialogue [dIdx].Ch_Id, Dialogue [dIdx].Ch_Position);
	}
	
	private int dateCost = 0;
	private string dateItemID = string.Empty;
	/// <summary>
	/// Only the first option can cost gold. The confirm popup's OK calls loseGold, whose success
	/// callback records the purchase and then continues through ChoiceDate.
	/// </summary>
	public void OnChoiceDate (int idx)
	{
		if (idx == 0 && dateCost > 0) {
			string ment = TransLanguageManager.Instance.getTranslateText ("SELECTION_BUY");
			string okLabel = TransLanguageManager.Instance.getTranslateText ("COMMON_BUY");
			string cancelLabel = TransLanguageManager.Instance.getTranslateText ("COMMON_CANCEL_2");
			Singleton<MasterPopUpManager>.Instance.OkCancelPopOpen (ment, string.Empty, okLabel, cancelLabel, delegate {
				GoldManager.loseGold (dateCost, delegate {
					Singleton<DataTable>.Instance.ItemBuyList.addItem (dateItemID);
					ChoiceDate (idx);
					BecomeOfferwallAds.Instance.SendRetention (Singleton<ShopManager>.Instance.getShopItemData [dateItemID].name);
                    AnalyzeTable table = new AnalyzeTable();
                    var infoTemp = table.getItem("ITEM_"+ dateItemID);
                    if(infoTemp != null) {
                        BecomeOfferwallAds.Instance.SendRetention(infoTemp.ItemName);
                    }
                });
			});
		} else
			ChoiceDate (idx);
	}
	/// <summary>
	/// Saves the choice, then queues the chosen date XML, which plays after the current story ends.
	/// nextDialogue first continues with the next row of this story.
	/// </summary>
	void ChoiceDate (int idx)
	{
		setRestoreStory(idx);
		string[] ment = new string[2];
		ment [0] = Dialogue [dIdx].Ment1;
		ment [1] = Dialogue [dIdx].Ment2;
		string[] xml = new string[2];
		xml [0] = Dialogue [dIdx].Ment_Detail_1;
		xml [1] = Dialogue [dIdx].Ment_Detail_2;
		int[] ch_idx;
		if (idx == 0) {
			int targetIdx = int.Parse (Dialogue [dIdx].Dir_Detail_1) - 2;
			// The 10-point bonus is given once per character, guarded by IsDateLikeCheck[2,
			// targetIdx].
			if (Singleton<DataTable>.Instance.IsDateLikeCheck [2, targetIdx] == false) {
				ch_idx = new int[1] { (targetIdx + 2) };
				int[] value = new int[1] {10};
				Singleton<DataTable>.Instance.LikePoint.addPoint (targetIdx, value [0]);
				Singleton<DataTable>.Instance.IsDateLikeCheck [2, targetIdx] = true;
				Singleton<MasterPopUpManager>.Instance.RewardLikePopUpOpen (ch_idx, value);
			}
			RecordManager.RecordData rData = new RecordManager.RecordData ();
			// Runs when the whole story chain ends: it unlocks the album entry and shows that
			// character's date minicut button.
			onEndDialogue += delegate {
				Singleton<DataTable>.Instance.AlbumUnLock [targetIdx, 0] = true;
				Singleton<MasterPopUpManager>.Instance.DateMinicutBtnPopUpOpen (rData.Dt_MinicutList [targetIdx]);
			};
		}
		obj.choice.CloseChoice ();
			
		string fullXmlPath = TransLanguageManager.dataPath + "StoryScene/xml/Date/" + xml [idx];
		nextStory.Enqueue(fullXmlPath);
		dialogueLock = false;
		nextDialogue ();
	}
			
	/// <summary>
	/// Jumps straight to the saved choice row with its music and background, and replays the choice
	/// through UserChoice, so ChoiceNormal's like points are not added again.
	/// </summary>
	void restoreStory(RestoreChoice restore){
		nowBgm = restore.Bgm;
		nowBgImg = restore.BgImg;
		dIdx = restore.DialogueIdx;
		AudioController.PlayMusic (nowBgm);
		BgChange (nowBgImg);
		UserChoice (restore.ChoiceNum);
	}
	
	/// <summary>
	/// Replaces this manager's earlier entry, so the RestoreList holds one choice from it at a
	/// time.
	/// </summary>
	void setRestoreStory(int choice){
		if(restoreInfo != null)
			Singleton<DataTable>.Instance.RestoreList.remove (restoreInfo);
		Singleton<DataTable>.Instance.RestoreList.add (
			restoreInfo = new RestoreChoice (nowStoryXmlPath, choice, dIdx, nowBgm, nowBgImg));
	}

    static EventDelegate.Callback onEndDialogue;
	/// <summary>
	/// Runs as a coroutine on this component, so the delayed call stops if its GameObject is
	/// deactivated first.
	/// </summary>
	private void delayExecute(EventDelegate.Callback del, float time){
		StartCoroutine(delayRoutine(del, time));
	}
	private IEnumerator delayRoutine(EventDelegate.Callback del, float time){
		yield return new WaitForSeconds(time);
		del();
	}
    public static bool ignorePopUpCheck = false;
}
