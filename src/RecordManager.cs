using UnityEngine;

/// <summary>
/// The album over DataTable.AlbumUnLock [boy, column]: column 0 the date cuts, column 1 the
/// special-date illustrations, column 2 the endings. An unlocked entry replays without rewards;
/// a locked one does nothing.
/// </summary>
public class RecordManager : BCScene
{
	/// <summary>
	/// What each boy's entries show, by boy index 0 to 4.
	/// </summary>
	public class RecordData
	{
		/// <summary>
		/// The date cut of his first date choice (minicut bundle).
		/// </summary>
		public readonly string[] Dt_MinicutList = { "datecut_1", "datecut_2", "datecut_3", "datecut_4", "datecut_5" };
		/// <summary>
		/// The illustration of his special date (illust bundle); his ending has the next one.
		/// </summary>
		public readonly string[] SpDt_IllustList = { "illust_1", "illust_3", "illust_5", "illust_7", "illust_9" };
	}

	public const int AlbumColumnCount = 3;

	/// <summary>
	/// The lock cover of each entry, column by column: the entry of boy i in column c is at
	/// c * DataTable.BoyCount + i.
	/// </summary>
	public GameObject[] locks;

	void Start()
	{
		Singleton<MasterPopUpManager>.Instance.setTopUI(false, false, true, true);
		Singleton<MasterPopUpManager>.Instance.setTitleTxt(TransLanguageManager.Instance.getTranslateText(TranslateKey.Translate_Record));

		for (int col = 0; col < AlbumColumnCount; col++)
		{
			for (int i = 0; i < DataTable.BoyCount; i++)
			{
				locks[col * DataTable.BoyCount + i].SetActive(!Singleton<DataTable>.Instance.AlbumUnLock[i, col]);
			}
		}
	}

	public void AlbumClick(int col, int idx)
	{
		if (!Singleton<DataTable>.Instance.AlbumUnLock[idx, col])
		{
			return;
		}

		RecordData data = new RecordData();
		switch (col)
		{
			case 0:
				Singleton<MasterPopUpManager>.Instance.DateMinicutBtnPopUpOpen(data.Dt_MinicutList[idx]);
				break;
			case 1:
				Singleton<MasterPopUpManager>.Instance.IllustBtnPopUpOpen(data.SpDt_IllustList[idx]);
				break;
			case 2:
				// The ending's title names the boy in EndingSelect, so it is his while the story is
				// set up; the saved choice is put back for the ending flow.
				int endingSelect = Singleton<DataTable>.Instance.EndingSelect;
				Singleton<DataTable>.Instance.EndingSelect = idx;
				new EndingLogicManager().LoadEnding(idx, true);
				Singleton<DataTable>.Instance.EndingSelect = endingSelect;
				break;
		}

		AudioController.Play("e_button");
	}
}
