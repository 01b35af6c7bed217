using UnityEngine;
using System.Collections.Generic;
using SaveDataType;

/// <summary>
/// The saved game. Every value is written through MD5Prefs as it changes and all of them are read
/// back in Awake, so a new run resumes where the last one stopped.
/// </summary>
public class DataTable : Singleton<DataTable>
{
    #region 공용 정보
    /// <summary>
    /// The story the next Story scene plays, a Resources path such as
    /// "global/data/CHN/StoryScene/xml/Episode/episode_1".
    /// </summary>
    public static string StoryXmlPath = string.Empty;

    /// <summary>
    /// Character prefabs in the character bundle, indexed by a story row's Ch_Id - 1: 1 is the
    /// heroine, 2 to 6 the five boys, then the other people of the story. An empty name is someone
    /// who speaks without a portrait.
    /// </summary>
    public static readonly string[] chPrefabName =
    {
        "HeroineCharacter",
        "Boy1Character",
        "Boy2Character",
        "Boy3Character",
        "Boy4Character",
        "Boy5Character",
        "NPC1Character",
        "NPC2Character",
        "NPC3Character",
        "NPCScarCharacter",
        string.Empty
    };

    /// <summary>
    /// Icon sprite of each character, indexed as chPrefabName (Ch_Id - 1), for the phone chat and
    /// the affection popup.
    /// </summary>
    public static readonly string[] CH_Icon =
    {
        "icon_ch1",
        "icon_ch2",
        "icon_ch3",
        "icon_ch4",
        "icon_ch5",
        "icon_ch6",
        "icon_ch7",
        "icon_ch8",
        "icon_ch9",
        "icon_ch10",
        "icon_ch11"
    };

    /// <summary>
    /// Affection each boy needs for his ending, by boy index 0 to 4: the best answer to each of
    /// his story choices reaches it, and dates make up for weaker ones. The normal ending has no
    /// threshold.
    /// </summary>
    public static readonly int[] EndingConditionP = { 30, 30, 30, 30, 30 };

    /// <summary>
    /// The boy (0 to 4) whose room the HisRoom scene shows.
    /// </summary>
    public static int hisRoomBoyIdx = 0;

    public const int BoyCount = 5;
    /// <summary>
    /// The heroine (0) and the five boys (1 to 5), as ShopManager.mainCharacters.
    /// </summary>
    public const int EquipCharacterCount = 6;
    #endregion

    #region 저장 키
    private const string GoldKey = "Gold";
    private const string EpisodeKey = "Episode";
    private const string RoomStateKey = "RoomState";
    private const string EndingStateKey = "EndingState";
    private const string EndingSelectKey = "EndingSelect";
    private const string CompetitionKey = "Competition";
    private const string CompResultKey = "CompResult";
    private const string NowCoupleBoyKey = "NowCoupleBoy";
    private const string VideoCountKey = "VideoCount";
    private const string IsNewGameKey = "IsNewGame";
    private const string IsPrologueKey = "IsPrologue";
    private const string IsSoundOnKey = "IsSoundOn";
    private const string IsReviewKey = "IsReview";
    private const string IsHasEndingKey = "IsHasEnding";
    private const string IsEventCheckKey = "IsEventCheck";
    private const string LastNameKey = "LastName";
    private const string UserNameKey = "UserName";
    private const string LastTimeKey = "LastTime";
    private const string EventLastTimeKey = "EventLastTime";
    #endregion

    #region 저장 데이터
    private int gold = 0;
    public int Gold
    {
        get { return gold; }
        set { gold = value; MD5Prefs.mSetInt(GoldKey, value); }
    }

    /// <summary>
    /// The next episode to play, from 1; it reaches 21 once episode 20 is over.
    /// </summary>
    private int episode = 1;
    public int Episode
    {
        get { return episode; }
        set { episode = value; MD5Prefs.mSetInt(EpisodeKey, value); }
    }

    private MyRoomManager.RoomState roomState = MyRoomManager.RoomState.Normal;
    public MyRoomManager.RoomState RoomState
    {
        get { return roomState; }
        set { roomState = value; MD5Prefs.mSetInt(RoomStateKey, (int)value); }
    }

    private MyRoomManager.EndingState endingState = MyRoomManager.EndingState.Before;
    public MyRoomManager.EndingState EndingState
    {
        get { return endingState; }
        set { endingState = value; MD5Prefs.mSetInt(EndingStateKey, (int)value); }
    }

    /// <summary>
    /// The ending picked on the ending selection, 0 to 4 a boy, 5 the normal ending.
    /// </summary>
    private int endingSelect = 0;
    public int EndingSelect
    {
        get { return endingSelect; }
        set { endingSelect = value; MD5Prefs.mSetInt(EndingSelectKey, value); }
    }

    private int competition = 0;
    public int Competition
    {
        get { return competition; }
        set { competition = value; MD5Prefs.mSetInt(CompetitionKey, value); }
    }

    /// <summary>
    /// 0 the contest is not played yet, 1 lost, 2 won.
    /// </summary>
    private int compResult = 0;
    public int CompResult
    {
        get { return compResult; }
        set { compResult = value; MD5Prefs.mSetInt(CompResultKey, value); }
    }

    /// <summary>
    /// The boy (1 to 5) wearing the couple outfit with the heroine, 0 for none.
    /// </summary>
    private int nowCoupleBoy = 0;
    public int NowCoupleBoy
    {
        get { return nowCoupleBoy; }
        set { nowCoupleBoy = value; MD5Prefs.mSetInt(NowCoupleBoyKey, value); }
    }

    /// <summary>
    /// Rewarded videos watched today.
    /// </summary>
    private int videoCount = 0;
    public int VideoCount
    {
        get { return videoCount; }
        set { videoCount = value; MD5Prefs.mSetInt(VideoCountKey, value); }
    }

    /// <summary>
    /// True until the prologue is over, and again after an ending resets the round.
    /// </summary>
    private bool isNewGame = true;
    public bool IsNewGame
    {
        get { return isNewGame; }
        set { isNewGame = value; MD5Prefs.mSetInt(IsNewGameKey, value ? 1 : 0); }
    }

    private bool isPrologue = false;
    public bool IsPrologue
    {
        get { return isPrologue; }
        set { isPrologue = value; MD5Prefs.mSetInt(IsPrologueKey, value ? 1 : 0); }
    }

    private bool isSoundOn = true;
    public bool IsSoundOn
    {
        get { return isSoundOn; }
        set { isSoundOn = value; MD5Prefs.mSetInt(IsSoundOnKey, value ? 1 : 0); }
    }

    private bool isReview = false;
    public bool IsReview
    {
        get { return isReview; }
        set { isReview = value; MD5Prefs.mSetInt(IsReviewKey, value ? 1 : 0); }
    }

    /// <summary>
    /// Set once any ending has been reached; a new round keeps it.
    /// </summary>
    private bool isHasEnding = false;
    public bool IsHasEnding
    {
        get { return isHasEnding; }
        set { isHasEnding = value; MD5Prefs.mSetInt(IsHasEndingKey, value ? 1 : 0); }
    }

    /// <summary>
    /// The "not again today" tick of the time event popup.
    /// </summary>
    private bool isEventCheck = false;
    public bool IsEventCheck
    {
        get { return isEventCheck; }
        set { isEventCheck = value; MD5Prefs.mSetInt(IsEventCheckKey, value ? 1 : 0); }
    }

    private string lastName = string.Empty;
    public string LastName
    {
        get { return lastName; }
        set { lastName = value; MD5Prefs.mSetString(LastNameKey, value); }
    }

    private string userName = string.Empty;
    public string UserName
    {
        get { return userName; }
        set { userName = value; MD5Prefs.mSetString(UserNameKey, value); }
    }

    /// <summary>
    /// Family name followed by the given name, as the story names the heroine.
    /// </summary>
    public string fullName
    {
        get { return lastName + userName; }
    }

    /// <summary>
    /// Server time of the last daily attendance; MinValue before the first.
    /// </summary>
    private System.DateTime lastTime = System.DateTime.MinValue;
    public System.DateTime LastTime
    {
        get { return lastTime; }
        set { lastTime = value; MD5Prefs.mSetString(LastTimeKey, value.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }

    /// <summary>
    /// Server time the daily event tick was last cleared; MinValue before the first.
    /// </summary>
    private System.DateTime eventLastTime = System.DateTime.MinValue;
    public System.DateTime EventLastTime
    {
        get { return eventLastTime; }
        set { eventLastTime = value; MD5Prefs.mSetString(EventLastTimeKey, value.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }

    /// <summary>
    /// Item ids owned (shop items, date and answer items, packages).
    /// </summary>
    public stringSingleList ItemBuyList = new stringSingleList("ItemBuyList");
    /// <summary>
    /// Story paths read to their end.
    /// </summary>
    public stringSingleList ReadXmlList = new stringSingleList("ReadXmlList");
    /// <summary>
    /// Package ids ticked "not again today"; cleared each day.
    /// </summary>
    public stringSingleList IsPackageCheck = new stringSingleList("IsPackageCheck");
    /// <summary>
    /// Share id followed by the network name, for each share rewarded.
    /// </summary>
    public stringSingleList SharedIDList = new stringSingleList("SharedIDList");

    /// <summary>
    /// [boy, kind]: 0 the date minicut, 1 the special date illustration, 2 the ending.
    /// </summary>
    public boolMatrix AlbumUnLock = new boolMatrix("AlbumUnLock", BoyCount, 3);
    /// <summary>
    /// [kind, boy]: the one-time affection of 0 the normal date, 1 the special date, 2 the paid
    /// date choice.
    /// </summary>
    public boolMatrix IsDateLikeCheck = new boolMatrix("IsDateLikeCheck", 3, BoyCount);
    /// <summary>
    /// [boy, side story 0 or 1] unlocked in his room.
    /// </summary>
    public boolMatrix SpinOffUnLock = new boolMatrix("SpinOffUnLock", BoyCount, 2);

    /// <summary>
    /// The propose present of each boy's ending, shown in the heroine's room.
    /// </summary>
    public boolList IsPropose = new boolList("IsPropose", BoyCount);
    /// <summary>
    /// The three special event links opened.
    /// </summary>
    public boolList SpecialEventMark = new boolList("SpecialEventMark", 3);
    /// <summary>
    /// The gold events done, by GoldEventPopUp's event number.
    /// </summary>
    public boolList IsCompleteEvent = new boolList("IsCompleteEvent", GoldEventPopUp.EventCount);

    public likePoint LikePoint = new likePoint("LikePoint", BoyCount);
    public restoreList RestoreList = new restoreList("RestoreList");
    public equipData CharEquipData = new equipData("CharEquipData", EquipCharacterCount);
    #endregion

    void Awake()
    {
        if (MD5Prefs.mHasKey(GoldKey)) gold = MD5Prefs.mGetInt(GoldKey);
        if (MD5Prefs.mHasKey(EpisodeKey)) episode = MD5Prefs.mGetInt(EpisodeKey);
        if (MD5Prefs.mHasKey(RoomStateKey)) roomState = (MyRoomManager.RoomState)MD5Prefs.mGetInt(RoomStateKey);
        if (MD5Prefs.mHasKey(EndingStateKey)) endingState = (MyRoomManager.EndingState)MD5Prefs.mGetInt(EndingStateKey);
        if (MD5Prefs.mHasKey(EndingSelectKey)) endingSelect = MD5Prefs.mGetInt(EndingSelectKey);
        if (MD5Prefs.mHasKey(CompetitionKey)) competition = MD5Prefs.mGetInt(CompetitionKey);
        if (MD5Prefs.mHasKey(CompResultKey)) compResult = MD5Prefs.mGetInt(CompResultKey);
        if (MD5Prefs.mHasKey(NowCoupleBoyKey)) nowCoupleBoy = MD5Prefs.mGetInt(NowCoupleBoyKey);
        if (MD5Prefs.mHasKey(VideoCountKey)) videoCount = MD5Prefs.mGetInt(VideoCountKey);
        if (MD5Prefs.mHasKey(IsNewGameKey)) isNewGame = MD5Prefs.mGetInt(IsNewGameKey) != 0;
        if (MD5Prefs.mHasKey(IsPrologueKey)) isPrologue = MD5Prefs.mGetInt(IsPrologueKey) != 0;
        if (MD5Prefs.mHasKey(IsSoundOnKey)) isSoundOn = MD5Prefs.mGetInt(IsSoundOnKey) != 0;
        if (MD5Prefs.mHasKey(IsReviewKey)) isReview = MD5Prefs.mGetInt(IsReviewKey) != 0;
        if (MD5Prefs.mHasKey(IsHasEndingKey)) isHasEnding = MD5Prefs.mGetInt(IsHasEndingKey) != 0;
        if (MD5Prefs.mHasKey(IsEventCheckKey)) isEventCheck = MD5Prefs.mGetInt(IsEventCheckKey) != 0;
        if (MD5Prefs.mHasKey(LastNameKey)) lastName = MD5Prefs.mGetString(LastNameKey);
        if (MD5Prefs.mHasKey(UserNameKey)) userName = MD5Prefs.mGetString(UserNameKey);
        if (MD5Prefs.mHasKey(LastTimeKey)) lastTime = new System.DateTime(long.Parse(MD5Prefs.mGetString(LastTimeKey), System.Globalization.CultureInfo.InvariantCulture));
        if (MD5Prefs.mHasKey(EventLastTimeKey)) eventLastTime = new System.DateTime(long.Parse(MD5Prefs.mGetString(EventLastTimeKey), System.Globalization.CultureInfo.InvariantCulture));

        ItemBuyList.load();
        ReadXmlList.load();
        IsPackageCheck.load();
        SharedIDList.load();

        AlbumUnLock.load();
        IsDateLikeCheck.load();
        SpinOffUnLock.load();

        IsPropose.load();
        SpecialEventMark.load();
        IsCompleteEvent.load();

        LikePoint.load();
        RestoreList.load();
        CharEquipData.load();
    }

    /// <summary>
    /// A saved row of flags, kept as a one-row boolMatrix.
    /// </summary>
    public class boolList
    {
        private boolMatrix _data;

        public boolList(string key, int count)
        {
            _data = new boolMatrix(key, 1, count);
        }

        public bool this[int idx]
        {
            get { return _data[0, idx]; }
            set { _data[0, idx] = value; }
        }

        public void load()
        {
            _data.load();
        }
    }

    /// <summary>
    /// Affection of each boy, by boy index (a story's Ch_Id - 2).
    /// </summary>
    public class likePoint
    {
        private string _key;
        private int[] _data;

        public likePoint(string key, int count)
        {
            _key = key;
            _data = new int[count];
        }

        public int this[int idx]
        {
            get { return _data[idx]; }
        }

        public void addPoint(int idx, int point)
        {
            _data[idx] += point;
            MD5Prefs.mSetInt(_key + idx, _data[idx]);
        }

        /// <summary>
        /// The boys whose affection reaches their ending threshold, in index order.
        /// </summary>
        public int[] getCompltIdxs()
        {
            List<int> idxs = new List<int>();

            for (int i = 0; i < _data.Length; i++)
            {
                if (_data[i] >= EndingConditionP[i])
                {
                    idxs.Add(i);
                }
            }

            return idxs.ToArray();
        }

        public void load()
        {
            for (int i = 0; i < _data.Length; i++)
            {
                _data[i] = MD5Prefs.mHasKey(_key + i) ? MD5Prefs.mGetInt(_key + i) : 0;
            }
        }

        public void delete()
        {
            for (int i = 0; i < _data.Length; i++)
            {
                _data[i] = 0;
                MD5Prefs.mDeleteKey(_key + i);
            }
        }
    }

    /// <summary>
    /// The choice to resume at, at most one per story, saved under one key as
    /// "story|choice|row|bgm|background" entries joined by '*'.
    /// </summary>
    public class restoreList
    {
        private const char Separator = '|';
        private const char EntrySeparator = '*';

        private string _key;
        private List<DialogueManager.RestoreChoice> _data = new List<DialogueManager.RestoreChoice>();

        public restoreList(string key)
        {
            _key = key;
        }

        public bool ContainsStoryXml(string storyXml)
        {
            return getRestoreChoice(storyXml) != null;
        }

        public DialogueManager.RestoreChoice getRestoreChoice(string storyXml)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                if (_data[i].StoryXml == storyXml)
                {
                    return _data[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the choice saved for the same story.
        /// </summary>
        public void add(DialogueManager.RestoreChoice r)
        {
            _data.Remove(getRestoreChoice(r.StoryXml));
            _data.Add(r);
            save();
        }

        public void remove(DialogueManager.RestoreChoice r)
        {
            if (_data.Remove(getRestoreChoice(r.StoryXml)))
            {
                save();
            }
        }

        private void save()
        {
            string[] entries = new string[_data.Count];

            for (int i = 0; i < _data.Count; i++)
            {
                DialogueManager.RestoreChoice r = _data[i];
                entries[i] = string.Join(Separator.ToString(), new string[] { r.StoryXml, r.ChoiceNum.ToString(), r.DialogueIdx.ToString(), r.Bgm, r.BgImg });
            }

            MD5Prefs.mSetString(_key, string.Join(EntrySeparator.ToString(), entries));
        }

        public void load()
        {
            _data.Clear();

            if (MD5Prefs.mHasKey(_key))
            {
                string list = MD5Prefs.mGetString(_key);

                if (list != string.Empty)
                {
                    foreach (string entry in list.Split(EntrySeparator))
                    {
                        string[] f = entry.Split(Separator);
                        _data.Add(new DialogueManager.RestoreChoice(f[0], int.Parse(f[1]), int.Parse(f[2]), f[3], f[4]));
                    }
                }
            }
        }

        public void delete()
        {
            _data.Clear();
            MD5Prefs.mDeleteKey(_key);
        }
    }

    /// <summary>
    /// The item id worn in each slot of each character (0 the heroine, 1 to 5 the boys); "0" is
    /// an empty slot.
    /// </summary>
    public class equipData
    {
        private string _key;
        private string[,] _data;

        public equipData(string key, int characterCount)
        {
            _key = key;
            _data = new string[characterCount, System.Enum.GetValues(typeof(ShopManager.ITEMTYPE)).Length];
            clear();
        }

        private string cellKey(int chIdx, ShopManager.ITEMTYPE type)
        {
            return _key + "_" + chIdx + "_" + (int)type;
        }

        public string this[int chIdx, ShopManager.ITEMTYPE type]
        {
            get { return _data[chIdx, (int)type]; }
            set
            {
                _data[chIdx, (int)type] = value;
                MD5Prefs.mSetString(cellKey(chIdx, type), value);
            }
        }

        public bool containsItem(int chIdx, string id)
        {
            for (int i = 0; i < _data.GetLength(1); i++)
            {
                if (_data[chIdx, i] == id)
                {
                    return true;
                }
            }
            return false;
        }

        private void clear()
        {
            for (int c = 0; c < _data.GetLength(0); c++)
            {
                for (int t = 0; t < _data.GetLength(1); t++)
                {
                    _data[c, t] = "0";
                }
            }
        }

        public void load()
        {
            clear();
            for (int c = 0; c < _data.GetLength(0); c++)
            {
                for (int t = 0; t < _data.GetLength(1); t++)
                {
                    string k = cellKey(c, (ShopManager.ITEMTYPE)t);
                    if (MD5Prefs.mHasKey(k))
                    {
                        _data[c, t] = MD5Prefs.mGetString(k);
                    }
                }
            }
        }
    }
}
