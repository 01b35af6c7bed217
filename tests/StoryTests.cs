/*
 * Checks the story engine: the prologue from naming to MyRoom, shown rows and the affection they
 * add, the back alert and resuming at a choice, paid date choices, Direct words, choice
 * highlights, skipping, the restore entry and a late prologue skip. Layers and Close here count
 * and close BCScene layers, so Play's string Layers is named in full where needed. PlayOut plays
 * the shown story through, choosing option 0. Rows pushes Story and swaps in the given rows, built
 * by Say and Ask.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Tests.Play;
using Row = DialogueManager.DialogueInfo;

namespace Tests
{
	public class StoryTests
	{
		/// <summary>
		/// Builds paths in the form ReadXmlList and RestoreList store them.
		/// </summary>
		static string Xml(string story) { return TransLanguageManager.dataPath + "StoryScene/xml/" + story; }
		static DialogueManager Dm { get { return (DialogueManager)Host.HostGame.Newest("DialogueManager"); } }

		/// <summary>A new game named Kim Chul, downloaded, up to the prologue's first stage.</summary>
		static Play ToPrologue()
		{
			return new Play().Do("tap IntroManager EnterGame", "tap MainManager StartBtnClicked", "tap OkPopUpManager.okBtn OnClick",
				"wait 8", "tap InsertNamePopUp okBtnClicked Kim Chul", "tap OkCancelPopUp Ok");
		}

		/// <summary>The prologue skipped, the room's first popups closed.</summary>
		static Play ToRoom()
		{
			var p = ToPrologue().Do("tap PrologueManager SkipBtnClick", "wait 3");
			Close(p);
			Assert.Equal("MyRoom", Scene());
			Assert.True(Data.IsPrologue && !Data.IsNewGame);
			return p;
		}

		/// <summary>
		/// Counts the current scene's layers instead of reading Play's layer line.
		/// </summary>
		static int Layers() { return BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().GetLayerCount(); }

		/// <summary>Closes the popups shown, the newest first.</summary>
		static void Close(Play p)
		{
			// At most nine back presses, so a layer that ignores back cannot hang the test.
			for (int i = 0; i < 9 && Layers() > 0; i++) p.Do("back");
		}

		/// <summary>Plays the story shown to its end as a player: a popup is touched, a choice gets option 0.</summary>
		static void PlayOut(Play p)
		{
			// Capped at 40 steps; a layer is closed first so taps reach the dialogue.
			for (int i = 0; i < 40 && Scene() == "Story"; i++)
			{
				if (Layers() > 0) p.Do("back");
				else if (Dm.obj.choice.gameObject.activeSelf) p.Do("tap Choice OnChoice 0");
				else p.Do("tap DialogueManager nextDialogue");
			}
		}

		/// <summary>The Story scene playing the given rows, as if they were the file at that path.</summary>
		static DialogueManager Rows(Play p, string path, params Row[] rows)
		{
			// The path is set before the push so the Story scene uses it as its file.
			DataTable.StoryXmlPath = path;
			BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_PUSH, "Story");
			p.Do("wait 1");
			var dm = Dm;
			// The private Dialogue list is replaced after one second, once the DialogueManager
			// exists; resetDIdx and nextDialogue then show the first given row.
			typeof(DialogueManager).GetField("Dialogue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dm, rows.ToList());
			dm.resetDIdx();
			dm.nextDialogue();
			return dm;
		}

		static Row Say(string ment, string direct = "0") { return new Row { Ment1 = ment, Direct1 = direct }; }
		/// <summary>
		/// Ask(2, 5, 5) with a following row of Ch_Id 3 lights only option 1 with icon_ch3: the
		/// first of the highest values.
		/// </summary>
		static Row Ask(int a, int b, int c) { return new Row { Direct1 = "choice", Ment1 = "a", Ment2 = "b", Ment3 = "c", Ment_Detail_1 = a + "", Ment_Detail_2 = b + "", Ment_Detail_3 = c + "" }; }

		[Fact]
		public void NewGameNamesThenPlaysFivePrologueStagesToMyRoom()
		{
			var p = new Play().Do("tap IntroManager EnterGame", "tap MainManager RecordBtnClicked", "tap OkPopUpManager.okBtn OnClick",
				"wait 8", "back", "tap MainManager StartBtnClicked", "tap InsertNamePopUp okBtnClicked \"\" Chul");
			Assert.True(p.Saw("label messageLabel: " + T("NAME_ALERT_1")));
			Assert.Equal("layers: InsertNamePopUp, OkPopUpManager", Play.Layers());
			p.Do("tap OkPopUpManager.okBtn OnClick", "tap InsertNamePopUp okBtnClicked Kim Chul");
			Assert.True(p.Saw("'Kim Chul'" + T("NAME_ALERT_2")));
			Assert.Equal("layers: InsertNamePopUp, OkCancelPopUp", Play.Layers());
			p.Do("tap OkCancelPopUp Ok");
			Assert.Equal("Prologue", Scene());
			// The two names are joined with no space.
			Assert.Equal("KimChul", Data.fullName);
			for (int stage = 1; stage <= 5; stage++)
			{
				p.Do("wait 5");
				Assert.Equal("Story", Scene());
				PlayOut(p);
				Assert.True(Data.ReadXmlList.ContainsItem(Xml("Prologue/prologue_" + stage)));
			}
			Assert.True(p.Saw("label mentLabel: 你好，KimChul。"));
			Assert.Equal("MyRoom", Scene());
			Assert.True(Data.IsPrologue && !Data.IsNewGame);
			// Playing each prologue stage with option 0 leaves boy 2 at 10.
			Assert.Equal(10, Data.LikePoint[2]);
		}

		[Fact]
		public void StoryShowsRowsAddsAffectionAsksOnBackAndResumesAtTheChoice()
		{
			var p = ToRoom().Do("tap MyRoomManager GoSchoolBtnClicked", "tap StoryCoverManager CoverTouch",
				"tap DialogueManager nextDialogue", "tap DialogueManager nextDialogue");
			Assert.True(p.Saw("label mentBoxLabel: KimChul，这次考试准备好了吗？"));
			Assert.True(p.Saw("sound e_bell"));
			p.Do("tap DialogueManager nextDialogue", "tap Choice OnChoice 1");
			// Option 1 adds 10 to boy 1.
			Assert.Equal(10, Data.LikePoint[1]);
			Assert.True(p.Saw("label mentBoxLabel: 还差一点……"));
			p.Mark().Do("back");
			Assert.True(p.Saw("label message: " + T("STORY_BACK_ALERT")));
			Close(p.Do("tap OkCancelPopUp Ok", "wait 1"));
			Assert.Equal("MyRoom", Scene());
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked", "tap StoryCoverManager CoverTouch", "tap DialogueManager nextDialogue");
			// Resuming shows the answer given at the choice before going on, since that choice was
			// saved.
			Assert.True(p.Saw("label mentBoxLabel: 还差一点……"));
			Assert.True(p.Saw("label mentBoxLabel: 那我来帮你复习。"));
			p.Do("tap DialogueManager nextDialogue");
			Assert.True(p.Saw("sprite image: minicut_2"));
			PlayOut(p);
			// Playing out the resumed story does not add the choice's 10 again; its restore entry
			// is removed and the file counted as read.
			Assert.Equal(10, Data.LikePoint[1]);
			Assert.False(Data.RestoreList.ContainsStoryXml(Xml("Episode/episode_1")));
			Assert.True(Data.ReadXmlList.ContainsItem(Xml("Episode/episode_1")));

			// a touch on the phone alarm opens the phone before the next row, so no one is drawn behind it
			var dm = Rows(p, Xml("Episode/episode_1"), new Row { Direct1 = "ph_alarm", Dir_Detail_1 = "receive" }, new Row { Ment1 = "hi", Ch_Id = 3 });
			p.Do("tap PhoneAlarm AlarmClicked");
			Assert.Equal("hi", dm.obj.mentBoxLabel.text);
			Assert.True(dm.obj.phone.gameObject.activeSelf);
			Assert.All(dm.obj.Character.Positions, t => Assert.Equal(0, t.childCount));
		}

		[Fact]
		public void PaidDateChoiceAsksRechargeWithTooLittleGoldAndBuysWithEnough()
		{
			var p = ToRoom().Do("tap MyRoomManager GoSchoolBtnClicked", "tap StoryCoverManager CoverTouch");
			PlayOut(p);
			Close(p.Do("wait 2"));
			p.Do("tap MyRoomManager GoSchoolBtnClicked", "tap StoryCoverManager CoverTouch",
				"tap DialogueManager nextDialogue");
			// The date choice shows its cost of 50.
			Assert.True(p.Saw("label costLabel: 50"));
			int gold = Data.Gold;
			Data.Gold = 10;
			p.Mark().Do("tap Choice OnChoice 0", "tap OkCancelPopUp Ok");
			Assert.True(p.Saw("label message: " + T("RECHARGE_GOLD")));
			// Ten gold is below the cost, so Ok asks to recharge and opens the charge popup, and
			// nothing is bought.
			p.Do("tap OkCancelPopUp Ok", "wait 1");
			Assert.NotNull(Host.HostGame.Newest("GoldChargePopUp"));
			p.Do("back", "wait 1");
			Assert.False(Data.ItemBuyList.ContainsItem("402002"));
			Data.Gold = gold;
			p.Do("tap Choice OnChoice 0", "tap OkCancelPopUp Ok");
			// With enough gold the choice pays 50, buys item 402002 and adds 10 to boy 0.
			Assert.Equal(gold - 50, Data.Gold);
			Assert.True(Data.ItemBuyList.ContainsItem("402002"));
			Assert.Equal(10, Data.LikePoint[0]);
			PlayOut(p);
			Assert.True(Data.ReadXmlList.ContainsItem(Xml("Date/date_invite_jihyunho")));
			Assert.True(Data.AlbumUnLock[0, 0]);
		}

		[Fact]
		public void DirectWordNotInEnumCountsAsNone()
		{
			var p = ToRoom();
			// "Choice" differs from "choice" by case, so like "bogus" it counts as no direction
			// and shows no options.
			var dm = Rows(p, Xml("Episode/episode_1"), Say("one", "Choice"), Say("two", "bogus"), Say("three"));
			Assert.Equal("one", dm.obj.mentBoxLabel.text);
			Assert.False(dm.obj.choice.gameObject.activeSelf);
			p.Do("tap DialogueManager nextDialogue");
			Assert.Equal("two", dm.obj.mentBoxLabel.text);
			p.Do("tap DialogueManager nextDialogue");
			Assert.Equal("three", dm.obj.mentBoxLabel.text);
		}

		[Fact]
		public void ThreeWayChoiceHighlightsTheFirstMostLikedOption()
		{
			var p = ToRoom();
			var dm = Rows(p, Xml("Episode/episode_1"), Ask(2, 5, 5), new Row { Ch_Id = 3, Ment1 = "x" });
			var icons = dm.obj.choice.likeIcons;
			Assert.Equal(new[] { false, true, false }, icons.Select(i => i.gameObject.activeSelf).ToArray());
			Assert.Equal("icon_ch3", icons[1].spriteName);
		}

		[Fact]
		public void SkipStopsBeforeTheNextChoice()
		{
			var p = ToRoom();
			var dm = Rows(p, Xml("Episode/episode_1"), Say("zero"), new Row { BGImg = "bg_5", Ment1 = "one" },
				new Row { Direct1 = "ch_appear", Ch_Position = 1, Ment1 = "two" }, Ask(1, 0, 0), new Row { Ch_Id = 2 }, Say("end"));
			// Skip applies backgrounds but not character animations, and stops on the choice row.
			p.Mark().Do("tap DialogueManager SkipBtnClick");
			Assert.True(p.Saw("sprite bg1: bg_5"));
			Assert.False(p.Saw("CharacterAppear"));
			Assert.Equal("two", dm.obj.mentBoxLabel.text);
			Assert.True(dm.obj.choice.gameObject.activeSelf);
			p.Do("tap DialogueManager nextDialogue");
			// A shown choice holds the dialogue; a tap does not move past it.
			Assert.Equal("two", dm.obj.mentBoxLabel.text);
		}

		[Fact]
		public void RestoreEntryIsOnePerStoryHoldingTheLatestChoice()
		{
			var p = ToRoom();
			string path = Xml("Episode/episode_1");
			Rows(p, path, Ask(1, 0, 0), new Row { Ch_Id = 2, Ment1 = "x" }, Ask(0, 1, 0), new Row { Ch_Id = 2, Ment1 = "y" }, Say("end"));
			p.Do("tap Choice OnChoice 0", "tap DialogueManager nextDialogue", "tap DialogueManager nextDialogue", "tap Choice OnChoice 2");
			var saved = SaveDataType.MD5Prefs.mGetString("RestoreList");
			// After two choices in one story there is one entry, starting with the path and the
			// values from the latest choice.
			Assert.DoesNotContain("*", saved);
			Assert.Equal(path + "|2|2", string.Join("|", saved.Split('|').Take(3)));
		}

		[Fact]
		public void SkipOnAReadStoryWithNoChoiceLeftShowsTheLastRowAndEndsOnTheNextTap()
		{
			var p = ToRoom();
			Data.ReadXmlList.addItem(Xml("Episode/episode_1"));
			var dm = Rows(p, Xml("Episode/episode_1"), Say("zero"), Say("one"), Say("end"));
			p.Do("tap DialogueManager SkipBtnClick");
			// A read story with no choice left skips to its last row and stays in Story until the
			// next tap ends it.
			Assert.Equal("end", dm.obj.mentBoxLabel.text);
			Assert.Equal("Story", Scene());
			p.Do("tap DialogueManager nextDialogue", "wait 1");
			Assert.Equal("MyRoom", Scene());
		}

		[Theory]
		[InlineData("wait 3.3")]
		[InlineData("wait 3.9")]
		public void SkipLateInAStageLeavesNoPrologueAfterTheNextStory(string late)
		{
			// Both delays place the skip late in a prologue stage; the episode played after must
			// not bring the prologue back.
			var p = ToPrologue().Do(late, "tap PrologueManager SkipBtnClick", "wait 3");
			Close(p);
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked", "tap StoryCoverManager CoverTouch");
			PlayOut(p);
			Assert.False(p.Saw("scene load Prologue"));
			Assert.Equal("MyRoom", Scene());
		}
	}
}
