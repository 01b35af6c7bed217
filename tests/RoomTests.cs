/*
 * Checks MyRoom: episode covers and stories from GoSchool, the popups that follow an episode's
 * end, contests, daily attendance and the affection list. ToRoom makes a new named game and skips
 * the prologue into the room, Finish plays the shown story to its end, and Revisit leaves for Main
 * and comes back. Tests set DataTable fields between taps to jump straight to the episode or state
 * under test.
 */
using System;
using System.Linq;
using StandIn;
using Xunit;
using static Tests.Play;

namespace Tests
{
	public class RoomTests
	{

		/// <summary>A new game through the download, the names and the prologue's skip into MyRoom.</summary>
		static Play ToRoom(bool close = true)
		{
			var p = new Play().Do("tap IntroManager EnterGame", "tap MainManager StartBtnClicked", "tap OkPopUpManager.okBtn OnClick",
				"wait 8", "tap InsertNamePopUp okBtnClicked Kim Mina", "tap OkCancelPopUp Ok", "wait 2", "tap PrologueManager SkipBtnClick", "wait 3");
			// close false keeps the room's first popups open, which the attendance test needs to
			// see.
			return close ? Close(p) : p;
		}

		/// <summary>Reads the story to its end, taking the second option of a choice and closing cuts.</summary>
		static Play Finish(Play p)
		{
			// Capped at 20 steps so a story that never ends fails the caller's assertions instead
			// of hanging.
			for (int i = 0; i < 20 && Scene() == "Story"; i++)
			{
				// Minicuts are closed and reading goes on; any other layer stops the loop so the
				// caller can assert on it.
				if (Layers().Contains("MinicutPopUp")) p.Do("tap MinicutPopUp EndLayer");
				else if (Layers() != "layers: ") break;
				else if (World.FindAll(typeof(Choice)).Any()) p.Do("tap Choice OnChoice 1");
				else p.Do("tap DialogueManager nextDialogue");
			}
			// One more second lets the change back to MyRoom complete before the caller reads
			// Scene().
			return p.Do("wait 1");
		}

		/// <summary>Leaves MyRoom for Main and comes back, as a new visit.</summary>
		static Play Revisit(Play p)
		{
			// Going through Main and Start again counts as a new visit, which attendance depends
			// on.
			Close(p).Do("back", "wait 1", "tap MainManager StartBtnClicked", "wait 1");
			Assert.Equal("MyRoom", Scene());
			return p;
		}

		[Fact]
		public void GoSchoolPlaysTheEpisodeFromItsCoverAndAdvances()
		{
			var p = ToRoom();
			Data.Episode = 2;
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked");
			Assert.True(p.Saw("sprite cover: cover_episode"));
			Assert.True(p.Saw("label title: " + T("EPISODE_2")));
			p.Do("tap StoryCoverManager CoverTouch");
			Assert.True(p.Saw("scene load Story"));
			Finish(p);
			Assert.Equal("MyRoom", Scene());
			// Finishing episode 2 advances Episode to 3.
			Assert.Equal(3, Data.Episode);
			Assert.Contains("ReviewPopUp", Layers());
			// true includes inactive children, so every package popup in the scene is listed; the
			// names are sorted before comparing.
			var packages = BCSceneManager.Instance.CurrentScene().scene.GetComponentsInChildren<PackagePopUp>(true).Select(x => x.packageID + " " + x.IAP_sku_Android);
			Assert.Equal(new[] { "pkg_1 ilzzinch_package_9999", "pkg_2 ilzzinch_gold_package" }, packages.OrderBy(x => x));
		}

		[Fact]
		public void EpisodeEndsBringSpinOffAndDateInvitationsMidAdAndAfterTwentyTheEnding()
		{
			var p = ToRoom();
			Data.Episode = 10;
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked", "tap StoryCoverManager CoverTouch");
			Finish(p);
			// After episode 10 the spin-off invitation is shown, and closing it plays the mid ad.
			Assert.Contains("SpinOffPopUp", Layers());
			Assert.True(p.Saw("sprite character0: b_p16_2"));
			Close(p);
			Assert.True(p.Saw("ad mid"));
			Data.Episode = 11;
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked", "tap StoryCoverManager CoverTouch");
			Finish(p);
			// After episode 11 a date invitation comes instead, with no spin-off.
			Assert.Contains("DatePopUp", Layers());
			Assert.DoesNotContain("SpinOffPopUp", Layers());
			Close(p);
			Data.Episode = 20;
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked", "tap StoryCoverManager CoverTouch");
			Finish(p);
			// Finishing episode 20 moves to 21 and sets RoomState Ending, and the room's button
			// sprite changes with it.
			Assert.Equal(21, Data.Episode);
			Assert.Equal(MyRoomManager.RoomState.Ending, Data.RoomState);
			Assert.True(p.Saw("sprite UI2DSprite: btn_p3_2_1_txt2"));
		}

		[Fact]
		public void ContestBeforeEpisodeFiveIsLostAndTheRoomGoesBackToNormal()
		{
			var p = ToRoom();
			Data.Episode = 5;
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked");
			// Episode 5 brings the contest cover in place of an episode.
			Assert.True(p.Saw("sprite cover: cover_competition"));
			Assert.True(p.Saw("label title: " + T("COMPETITION_1")));
			Finish(p.Do("tap StoryCoverManager CoverTouch"));
			Assert.Equal("Competition", Scene());
			Assert.Equal(MyRoomManager.RoomState.Competition, Data.RoomState);
			Assert.Contains("RivalCheckPopUp", Layers());
			// Going on without raising charm loses: CompResult becomes 1 and Competition is
			// advanced to 1.
			p.Do("tap RivalCheckPopUp JustGoClicked", "wait 1");
			Assert.True(p.Saw("label titleLabel: " + T("COMPETITION_1_LOSE")));
			Assert.Equal(1, Data.CompResult);
			Assert.Equal(1, Data.Competition);
			Finish(p);
			Assert.Equal("MyRoom", Scene());
			Assert.Equal(MyRoomManager.RoomState.Normal, Data.RoomState);
			// Finishing the contest story resets RoomState to Normal and CompResult to 0.
			Assert.Equal(0, Data.CompResult);
		}

		[Fact]
		public void ContestIsDueOnlyWhileCompetitionIsBelowItsPositionAndCharmWinsIt()
		{
			var p = ToRoom();
			// With Competition already 2 the contest is not due, so episode 13 plays its normal
			// episode.
			Data.Episode = 13;
			Data.Competition = 2;
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked");
			Assert.True(p.Saw("label title: " + T("EPISODE_13")));
			Close(p.Do("back", "wait 1"));
			Data.Competition = 1;
			// The three purchases raise HeroineCharisma to exactly CharismaBar[1], which is enough
			// to win contest 2.
			foreach (var id in new[] { "101011", "101006", "101007" }) ShopManager.Instance.BuyComplete(id);
			Assert.Equal(CompetitionManager.CharismaBar[1], ShopManager.Instance.HeroineCharisma);
			p.Mark().Do("tap MyRoomManager GoSchoolBtnClicked");
			Assert.True(p.Saw("label title: " + T("COMPETITION_2")));
			Finish(p.Do("tap StoryCoverManager CoverTouch")).Do("tap RivalCheckPopUp JustGoClicked", "wait 1");
			Assert.True(p.Saw("label titleLabel: " + T("COMPETITION_2_WIN")));
			// A win leaves CompResult 2 and Competition 2.
			Assert.Equal(2, Data.CompResult);
			Assert.Equal(2, Data.Competition);
		}

		[Fact]
		public void FirstRoomVisitOfTheDayPaysAttendanceOnce()
		{
			var p = ToRoom(false);
			Assert.True(p.Saw("label tag: " + T("MY-ROOM_ATTENDANCE")));
			Assert.StartsWith("layers: RewardGoldPopUp", Layers());
			// The first room visit pays 120 gold through RewardGoldPopUp.
			Assert.Equal(120, Data.Gold);
			Data.VideoCount = 3;
			Data.IsPackageCheck.addItem("pkg_1");
			Revisit(p);
			// A second visit on the same day pays nothing and keeps VideoCount.
			Assert.Equal(120, Data.Gold);
			Assert.Equal(3, Data.VideoCount);
			// "day 1" moves the clock a day; pause and resume come before Start, and the next
			// visit pays again, resets VideoCount to 0 and clears the package check.
			Close(p).Do("back", "wait 1", "day 1", "pause", "resume", "tap MainManager StartBtnClicked", "wait 1");
			Assert.Equal(240, Data.Gold);
			Assert.Equal(0, Data.VideoCount);
			Assert.False(Data.IsPackageCheck.ContainsItem("pkg_1"));
			Assert.StartsWith("layers: RewardGoldPopUp", Layers());
		}

		[Fact]
		public void AttendanceComparesOnlyTheDayOfYear()
		{
			var p = ToRoom();
			DateTime now = TimeManager.Instance.Now;
			// LastTime gets today's day-of-year in the previous year: for day 70, January 1 plus
			// 69 days. A revisit then pays nothing, so gold stays at the first 120.
			Data.LastTime = new DateTime(now.Year - 1, 1, 1).AddDays(now.DayOfYear - 1);
			Revisit(p);
			Assert.Equal(120, Data.Gold);
		}

		[Fact]
		public void LikeCheckShowsEachBoysAffection()
		{
			var p = ToRoom();
			Data.LikePoint.addPoint(1, 14);
			Data.LikePoint.addPoint(4, 7);
			p.Do("tap MyRoomManager LikeCheckClick", "wait 2");
			Assert.Contains("RewardLikePopUp", Layers());
			// Rows are sorted by name; boy 1's 14 shows on icon_ch3 and boy 4's 7 on icon_ch6, so
			// boys 0 to 4 match icons ch2 to ch6.
			var rows = World.FindAll(typeof(LikePopItem)).Cast<LikePopItem>().Where(r => r.name.StartsWith("LikePopItem_")).OrderBy(r => r.name)
				.Select(r => r.icon.spriteName + " " + r.likeLabel.text);
			Assert.Equal(new[] { "icon_ch2 0", "icon_ch3 14", "icon_ch4 0", "icon_ch5 0", "icon_ch6 7" }, rows);
		}
	}
}
