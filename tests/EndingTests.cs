/*
 * Drives the game's ending through Play and checks what it changes in the shared static DataTable.
 * Saved writes a finished-round save at the title and starts from it. Like sets a boy's affection
 * to his ending threshold. Read taps dialogue until a layer opens or Story is left, and ToRecord
 * opens the Record scene from Main. The tests cover the GoSchool alert into the ending, the ending
 * resumed after a quit on the same save folder, the proposal's rewards and reset, album replays
 * that leave the round alone, buttons gated by affection, and the order of ending intros.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;
using static Tests.Play;

namespace Tests
{
	public class EndingTests
	{

		/// <summary>A game past episode 20 (names given, the boys' affection as given), written into the save
		/// at the title; then Start downloads the bundles and goes on as the save says.</summary>
		static Play Saved(Action<DataTable> set, string folder = null)
		{
			// The fields are written after EnterGame has reached the title and before
			// StartBtnClicked reads them, so Start goes on from this save rather than a new game.
			var p = new Play(folder).Do("tap IntroManager EnterGame");
			Data.IsNewGame = false;
			Data.LastName = "Kim";
			Data.UserName = "Mina";
			Data.Episode = 21;
			// Episode 21 with RoomState Ending is what finishing episode 20 leaves behind, as
			// RoomTests asserts.
			Data.RoomState = MyRoomManager.RoomState.Ending;
			set(Data);
			return p.Do("tap MainManager StartBtnClicked", "tap OkPopUpManager.okBtn OnClick", "wait 8");
		}

		/// <summary>
		/// Each listed boy is raised by exactly his EndingConditionP entry; from zero that lands on
		/// the threshold itself, which the button test shows is enough to show his ending.
		/// </summary>
		static void Like(DataTable d, params int[] boys) { foreach (int b in boys) d.LikePoint.addPoint(b, DataTable.EndingConditionP[b]); }

		static Play Read(Play p)
		{
			// The loop ends once the scene leaves Story or any layer opens (the layer line is no
			// longer bare). It is capped at 30 taps, so a story that never ends fails the
			// following assertion instead of hanging.
			for (int i = 0; i < 30 && Scene() == "Story" && Layers() == "layers: "; i++) p.Do("tap DialogueManager nextDialogue");
			return p;
		}

		static Play ToRecord()
		{
			// Record from Main also asks for the download, so it needs the Ok tap and eight
			// seconds of waiting, as Start does.
			return new Play().Do("tap IntroManager EnterGame", "tap MainManager RecordBtnClicked", "tap OkPopUpManager.okBtn OnClick", "wait 8");
		}

		[Fact]
		public void EndingFromGoSchoolThroughARestartToANewRound()
		{
			// A folder unique to this run holds the save, so it outlives the quit and the second
			// Play below; it is deleted in finally even when an assertion fails.
			string save = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ending-test-" + Guid.NewGuid().ToString("N"))).FullName;
			try
			{
				// The room's opening popups are closed first, and only boy 1 is raised to his
				// threshold.
				var p = Close(Saved(d => Like(d, 1), save));
				p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked");
				Assert.True(p.Saw("label message: " + T("ENDING_ALERT")));
				Read(p.Do("tap OkCancelPopUp.okBtn OnClick"));
				Assert.Equal("Ending", Scene());
				// Reading the intro moves EndingState to Select, the state the restart below must
				// resume.
				Assert.Equal(MyRoomManager.EndingState.Select, Data.EndingState);

				p.Do("quit");
				// The second Play boots from the same folder, so only the saved Select state can
				// send StartBtnClicked straight to Ending; no download Ok is tapped here.
				p = new Play(save).Do("tap IntroManager EnterGame", "tap MainManager StartBtnClicked");
				Assert.Equal("Ending", Scene());
				p.Do("tap EndingManager.endingBtns[1] OnClick");
				Assert.True(p.Saw("sprite centerImage: btn_p11_2"));
				Read(p.Do("tap EndingSelectPopUp.okBtn OnClick"));
				Assert.Equal(1, Data.EndingSelect);
				// The proposal is shown at once while the illustration and the spin-off wait their
				// turn in the layer queue.
				Assert.Equal("layers: ProposePopUp, IllustBtnPopUp (waiting), SpinOffPopUp (waiting)", Layers());
				p.Do("tap ProposePopUp.okBtn OnClick", "tap IllustBtnPopUp EndLayer");
				// After the proposal and the illustration the round is reset while the flags that
				// outlive a round are kept: an empty fullName is why the next Start asks for
				// names.
				Assert.True(Data.IsNewGame && Data.IsHasEnding && Data.IsPropose[1] && Data.AlbumUnLock[1, 2]);
				Assert.Equal(string.Empty, Data.fullName);
				Assert.Equal(1, Data.Episode);
				Assert.Equal(0, Data.LikePoint[1]);
				Assert.Equal(MyRoomManager.EndingState.Before, Data.EndingState);
				// The reward is the item at [1, 1] of boy 1's room item table.
				Assert.True(Data.ItemBuyList.ContainsItem(new HisRoomManager.HisRoomLogic(1).boyItemIDs[1, 1]));
				Assert.Equal("layers: SpinOffPopUp", Layers());
				// Once the spin-off popup is closed, Start opens InsertNamePopUp, the beginning of
				// a new round.
				p.Do("tap SpinOffPopUp EndLayer", "wait 1", "tap MainManager StartBtnClicked");
				Assert.Equal("layers: InsertNamePopUp", Layers());
			}
			finally { Directory.Delete(save, true); }
		}

		[Fact]
		public void RecordReplaysUnlockedEntriesFromMainAndMyRoom()
		{
			// In this test AlbumClick a b opens the entry set as AlbumUnLock[b, a]: 0 3 is [3, 0],
			// 1 4 is [4, 1] and 2 1 is [1, 2].
			var p = ToRecord();
			Assert.Equal("Record", Scene());
			Data.AlbumUnLock[3, 0] = true;
			Data.AlbumUnLock[4, 1] = true;
			Data.AlbumUnLock[1, 2] = true;
			p.Do("tap RecordManager AlbumClick 0 0", "tap RecordManager AlbumClick 2 0");
			// [0, 0] and [0, 2] were never unlocked, so those two taps open nothing.
			Assert.Equal("layers: ", Layers());
			p.Mark().Do("tap RecordManager AlbumClick 0 3");
			Assert.True(p.Saw("sprite image: datecut_4"));
			Assert.Equal("layers: DateMinicutBtnPopUp", Layers());

			// With names set and IsNewGame false, Start goes to MyRoom instead of the name popup.
			Data.IsNewGame = false;
			Data.LastName = "Kim";
			Data.UserName = "Mina";
			// The inner Close empties Record's layers before back returns to Main; the outer one
			// closes the room's opening popups before GoRecord.
			Close(Close(p).Do("back", "tap MainManager StartBtnClicked", "wait 2")).Do("tap MyRoomManager GoRecordBtnClicked");
			// From MyRoom, Record is pushed above the room, unlike the first visit, which came
			// from Main.
			Assert.Equal("scenes: Main > MyRoom > Record", Host.HostGame.Show().Split('\n')[0]);
			p.Do("tap RecordManager AlbumClick 1 4");
			Assert.Equal("layers: IllustBtnPopUp", Layers());
			p.Mark().Do("back", "tap RecordManager AlbumClick 2 1");
			Assert.Equal("Story", Scene());
			// The ending entry replays as a Story whose title is the happy-end text filled with
			// boy 1's friendly name.
			Assert.True(p.Saw("label titleLabel: " + string.Format(T("ENDING_HAPPY-END"), T(TranslateKey.BoyFriendlyNamesKey[1]))));
		}

		[Fact]
		public void EndingButtonsShowByAffectionThreshold()
		{
			// Boy 0 sits exactly on his threshold, boy 1 one point below and boy 2 fifteen above.
			var p = Saved(d =>
			{
				d.EndingState = MyRoomManager.EndingState.Select;
				d.LikePoint.addPoint(0, DataTable.EndingConditionP[0]);
				d.LikePoint.addPoint(1, DataTable.EndingConditionP[1] - 1);
				d.LikePoint.addPoint(2, DataTable.EndingConditionP[2] + 15);
			});
			Assert.Equal("Ending", Scene());
			var btns = ((EndingManager)Host.HostGame.Newest("EndingManager")).endingBtns;
			// Buttons 0 and 2 follow their boys' affection, button 1 stays hidden one point short,
			// and button 5 is shown although no affection was given for it.
			Assert.Equal(new[] { true, false, true, false, false, true }, btns.Select(b => b.gameObject.activeSelf));
			p.Do("tap EndingManager.endingBtns[1] OnClick");
			// A tap on the hidden button opens no layer.
			Assert.Equal("layers: ", Layers());
			p.Mark().Do("tap EndingManager.endingBtns[2] OnClick");
			Assert.True(p.Saw("label message: " + T("ENDING_SELECT_ALERT_3")));
			Assert.True(p.Saw("sprite centerImage: btn_p11_3"));
		}

		[Fact]
		public void EndingIntrosPlayInTheirOrderOnResume()
		{
			// Start state with boys 0, 2 and 3 on their thresholds means the intros play again on
			// resume.
			var p = Saved(d => { d.EndingState = MyRoomManager.EndingState.Start; Like(d, 0, 2, 3); });
			Read(p);
			Assert.Equal("Ending", Scene());
			// Each file's first line is looked up in the trace; -1 means it was never shown, and a
			// sorted list equal to itself means the files played in this order.
			var order = new[] { "global/data/CHN/StoryScene/xml/Ending/ending_choice_before", "StoryScene/xml/Ending/ending_choice_seojuho",
				"StoryScene/xml/Ending/ending_choice_jihyunho", "StoryScene/xml/Ending/normalending_choice", "StoryScene/xml/Ending/ending_choice_choiseunghyun" }
				.Select(s => Trace.Lines.IndexOf("label mentBoxLabel: " + XmlParser.Read<DialogueManager.DialogueInfo>(s)[0].Ment1)).ToList();
			Assert.DoesNotContain(-1, order);
			Assert.Equal(order.OrderBy(i => i), order);
			// The remaining intro file must not be shown at all.
			Assert.False(p.Saw("label mentBoxLabel: " + XmlParser.Read<DialogueManager.DialogueInfo>("StoryScene/xml/Ending/ending_choice_kangahun")[0].Ment1));
		}

		[Fact]
		public void AlbumEndingGivesNoRewardAndKeepsTheRound()
		{
			var p = ToRecord();
			Data.IsNewGame = false;
			Data.LastName = "Kim";
			Data.Episode = 8;
			// These values stand for a round in progress, so the assertions below can see that an
			// album replay leaves them unchanged.
			Data.LikePoint.addPoint(1, 12);
			Data.AlbumUnLock[1, 2] = true;
			string present = new HisRoomManager.HisRoomLogic(1).boyItemIDs[1, 1];
			Read(p.Mark().Do("tap RecordManager AlbumClick 2 1"));
			Assert.Equal("layers: IllustBtnPopUp", Layers());
			p.Do("tap IllustBtnPopUp EndLayer", "wait 1");
			Assert.Equal("Record", Scene());
			// A replay from the album ends with the illustration only: no proposal, no spin-off,
			// no reset and no present.
			Assert.False(p.Saw("ProposePopUp") || p.Saw("SpinOffPopUp"));
			Assert.False(Data.IsNewGame || Data.IsHasEnding || Data.IsPropose[1]);
			Assert.Equal("Kim", Data.LastName);
			Assert.Equal(8, Data.Episode);
			Assert.Equal(12, Data.LikePoint[1]);
			Assert.False(Data.ItemBuyList.ContainsItem(present));
		}
	}
}
