using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The contest scene. It opens the rival popup for the contest in DataTable.Competition; "just go"
/// holds the contest and plays its win or lose story. The style check goes back to MyRoom instead,
/// where the room stays in its Competition state until the contest is held.
/// </summary>
public class CompetitionManager : BCScene
{
	/// <summary>
	/// The heroine's charm each contest needs to win, by contest 0 to 2 (before episodes 5, 13 and
	/// 17). Charm reaches 450 with every item owned.
	/// </summary>
	public static readonly int[] CharismaBar = { 60, 150, 250 };

	private const string rivalPopUpPath = "PopUp/RivalCheckPopUp";

	CompetitionLogic logic = new CompetitionLogic();

	void Start()
	{
		Singleton<MasterPopUpManager>.Instance.setTopUI(true, true, true, false);

		Transform popup = Instantiate(Resources.Load<GameObject>(rivalPopUpPath)).transform;
		popup.parent = this.transform;
		popup.localScale = new Vector3(1f, 1f, 1f);
		popup.localPosition = new Vector3(0f, 0f, 0f);

		RivalCheckPopUp rivalCheck = popup.GetComponent<RivalCheckPopUp>();
		rivalCheck.setRivalCheckPopUp(Singleton<DataTable>.Instance.Competition, logic.HoldContest);
		AddWaitLayer(rivalCheck);
	}

	public class CompetitionLogic
	{
		/// <summary>
		/// Decides the contest in DataTable.Competition by charm, stores the result (CompResult 1
		/// lose, 2 win), moves Competition past it so MyRoomManager's check no longer finds it due,
		/// then plays the result story. Leaving that story keeps the result, and MyRoom replays it.
		/// </summary>
		public void HoldContest()
		{
			int comp = Singleton<DataTable>.Instance.Competition;
			bool isWin = Singleton<ShopManager>.Instance.HeroineCharisma >= CharismaBar[comp];

			Singleton<DataTable>.Instance.CompResult = isWin ? 2 : 1;
			Singleton<DataTable>.Instance.Competition = comp + 1;

			if (isWin)
			{
				winStory();
			}
			else
			{
				loseStory();
			}
		}

		/// <summary>
		/// Competition has been moved past the contest, so it is the contest's 1-based number:
		/// the first contest plays competition_1_win.
		/// </summary>
		public void winStory()
		{
			playStory("competition_" + Singleton<DataTable>.Instance.Competition + "_win");
		}

		public void loseStory()
		{
			playStory("competition_" + Singleton<DataTable>.Instance.Competition + "_lose");
		}

		/// <summary>
		/// The story goes on top of MyRoom, from MyRoom itself or from the contest scene, so its end
		/// returns to a room back in its Normal state.
		/// </summary>
		void playStory(string storyName)
		{
			DataTable.StoryXmlPath = TransLanguageManager.dataPath + "StoryScene/xml/Competition/" + storyName;
			StoryCoverManager.StoryCoverData storyData
				= new StoryCoverManager.StoryCoverData(StoryCoverManager.CoverType.Competition, storyName, null);

			DialogueManager.OnEndDialogue += delegate()
			{
				Singleton<DataTable>.Instance.RoomState = MyRoomManager.RoomState.Normal;
				Singleton<DataTable>.Instance.CompResult = 0;
			};

			Dictionary<string, object> pushStory = new Dictionary<string, object>()
			{
				{"title", storyData.StoryTitle}
			};
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.MyRoom.ToString(), SceneList.Story.ToString(), pushStory);
		}
	}
}
