/*
 * Drives the game through scripted Play steps (taps, waits, back, quit, offline) and checks the
 * text Play records through Saw, the scene stack through Scenes, live objects and saved data.
 * Downloaded and InPrologueStory chain steps so a test can start past the first download or inside
 * the prologue story. Tests that cross a restart give two Play instances the same new temp folder,
 * quitting the first before making the second, and delete the folder in finally.
 */
using System;
using System.IO;
using System.Linq;
using StandIn.Servers;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	public class SystemTests
	{

		/// <summary>A first Start on Main, its download confirmed and run to the end.</summary>
		static Play Downloaded(Play p)
		{
			return p.Do("tap IntroManager EnterGame", "tap MainManager StartBtnClicked", "tap OkPopUpManager.okBtn OnClick", "wait 5");
		}

		/// <summary>The new game's names given and confirmed: the prologue's first story plays.</summary>
		static Play InPrologueStory(Play p)
		{
			// The entered text "Kim Minji" becomes LastName "Kim" and UserName "Minji", as the
			// restart test checks.
			return Downloaded(p).Do("tap InsertNamePopUp okBtnClicked Kim Minji", "tap OkCancelPopUp Ok", "wait 6");
		}

		[Fact]
		public void PermissionScreenAsksTheAdPluginAndGivesWayToIntro()
		{
			var p = new Play().Mark().Do("push Permission");
			Assert.Equal("scenes: Permission", Scenes());
			p.Do("tap permissionManager ScreenTouch");
			Assert.True(p.Saw("ad permission"));
			Assert.Equal("scenes: Intro", Scenes());
		}

		[Fact]
		public void FirstStartDownloadsTheBundlesWithProgressThenTheGameGoesOn()
		{
			var p = new Play().Do("tap IntroManager EnterGame", "tap MainManager StartBtnClicked");
			Assert.True(p.Saw("label messageLabel: " + T("RESOURCE_ALERT_1")));
			Downloaded(p);
			Assert.True(p.Saw("scene load Resource"));
			// Bundles must come over https; any plain http request to the bundle host fails the
			// test.
			Assert.True(p.Saw("request https://bundles.example/") && !p.Saw("request http://bundles"));
			Assert.True(p.Saw("sprite bg: 1") && p.Saw("sprite bg: 2"));
			// Assert.Contains with Saw as its filter passes when at least one of the six download
			// messages was shown, not all of them.
			Assert.Contains(Enumerable.Range(1, 6).Select(i => "label message: " + T("RESOURCE_DOWN-MENT_" + i)), p.Saw);
			Assert.True(p.Saw("label progressLabel: 50% (3/9)"));
			Assert.True(p.Saw("label message: " + T("RESOURCE_COMPLETE")));
			// Every value of the BundleName enum must have a loaded bundle once the download
			// completes.
			foreach (BundleManager.BundleName name in Enum.GetValues(typeof(BundleManager.BundleName)))
				Assert.NotNull(BundleManager.BundleLogic.getAssetBundle(name));
			Assert.NotNull(Host.HostGame.Newest("InsertNamePopUp"));
		}

		[Fact]
		public void BundleTheServerCannotGiveAlertsAndItsOkQuits()
		{
			var p = new Play();
			// The two names added to Missing make the server fail those bundles for this run.
			BundleServer.Missing.UnionWith(new[] { "record", "illust" });
			Downloaded(p);
			// Although two bundles fail, the failure alert must appear on exactly one line of the
			// text.
			Assert.Single(p.Text.Split('\n'), l => l.Contains("label messageLabel: " + T("RESOURCE_ALERT_2")));
			Assert.False(p.Saw("label message: " + T("RESOURCE_COMPLETE")));
			Assert.Null(BundleManager.BundleLogic.getAssetBundle(BundleManager.BundleName.record));
			p.Do("tap OkPopUpManager.okBtn OnClick");
			Assert.True(Application.isQuitting);
		}

		[Fact]
		public void CachedBundlesAreNotDownloadedAgain()
		{
			// A unique folder keeps this run's cached bundles apart from other tests.
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "system-cache-" + Guid.NewGuid().ToString("N"))).FullName;
			try
			{
				Downloaded(new Play(folder)).Do("quit");
				// The second Play reads the folder the first one filled, so opening Record must
				// need no download and no alert.
				var p = new Play(folder).Mark().Do("tap IntroManager EnterGame", "tap MainManager RecordBtnClicked");
				Assert.False(p.Saw("bundles.example"));
				Assert.False(p.Saw(T("RESOURCE_ALERT_1")));
				Assert.True(p.Saw("scene load Record"));
			}
			finally { Directory.Delete(folder, true); }
		}

		[Fact]
		public void TextsAndImagesFollowTheLanguage()
		{
			var p = new Play().Do("tap IntroManager EnterGame");
			var title = (TransImageNGUI)Host.HostGame.Newest("TransImageNGUI");
			Assert.True(p.Saw("label recordLabel: 回忆相册") && p.Saw("label couponText: 兑换码"));
			// The title sprite is the image entry indexed by the current language's enum value.
			Assert.Same(title.image[(int)TransLanguageManager.LanguageType.CHN], title.GetComponent<UI2DSprite>().sprite2D);
			TransLanguageManager.Instance.GlobalLanguage = TransLanguageManager.LanguageType.KOR;
			Assert.True(p.Saw("label recordLabel: 추억 앨범") && p.Saw("label couponText: 쿠폰"));
			Assert.Same(title.image[(int)TransLanguageManager.LanguageType.KOR], title.GetComponent<UI2DSprite>().sprite2D);
			Assert.Equal("쿠폰", T("COUPON_INPUT"));
			// An unknown key gives an empty string.
			Assert.Equal(string.Empty, T("NO_SUCH_KEY"));
			// The language is restored to Chinese, the language the other tests' expected texts
			// are written in.
			TransLanguageManager.Instance.GlobalLanguage = TransLanguageManager.LanguageType.CHN;
		}

		[Fact]
		public void SavedGameComesBackAfterARestartAndIsKeptEnciphered()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "system-save-" + Guid.NewGuid().ToString("N"))).FullName;
			try
			{
				// Back with OK leaves the story, the sound button is tapped once on Main, and quit
				// ends the run.
				InPrologueStory(new Play(folder)).Do("back", "tap OkCancelPopUp Ok", "wait 1", "tap MainManager soundBtnClick", "quit");
				var p = new Play(folder).Mark();
				Assert.Equal("Kim", DataTable.Instance.LastName);
				Assert.Equal("Minji", DataTable.Instance.UserName);
				// One tap on the sound button before the quit leaves the sound off after the
				// restart.
				Assert.False(DataTable.Instance.IsSoundOn);
				p.Do("tap IntroManager EnterGame", "tap MainManager StartBtnClicked", "wait 1");
				Assert.True(p.Saw("scene load Prologue"));
				// The prefs file must not hold the name or the key name in plain text.
				string prefs = File.ReadAllText(Path.Combine(folder, "playerprefs.txt"));
				Assert.DoesNotContain("Minji", prefs);
				Assert.DoesNotContain("LastName", prefs);
			}
			finally { Directory.Delete(folder, true); }
		}

		[Fact]
		public void BackLeavesTheStoryAfterAskingThenAsksForTheExitAdAtTheRoot()
		{
			var p = InPrologueStory(new Play()).Mark().Do("back");
			Assert.True(p.Saw("label message: " + T("STORY_BACK_ALERT")));
			Assert.Equal("scenes: Main > Story", Scenes());
			p.Do("tap OkCancelPopUp Ok", "wait 1");
			Assert.Equal("scenes: Main", Scenes());
			p.Do("back");
			Assert.True(p.Saw("ad end"));
		}

		[Fact]
		public void BackKeyOrder()
		{
			// a showing popup takes the back key before its scene: it closes, or stays when it forbids back
			var p = InPrologueStory(new Play()).Do("back", "back");
			Assert.Equal("scenes: Main > Story", Scenes());
			// The first back opens the leave alert and the second closes it, so no layer is left
			// on the story scene.
			Assert.Equal(0, BCSceneManager.Instance.CurrentScene().scene.GetComponent<BCScene>().GetLayerCount());
			// The coupon popup forbids back, so it stays open and the app does not quit.
			p = new Play().Do("offline", "tap IntroManager EnterGame", "tap MainManager couponBtnClick", "back");
			Assert.NotNull(Host.HostGame.Newest("CouponPopUp"));
			Assert.False(Application.isQuitting);
			// at the root with the ad plug-in not up, the app quits
			p.Do("tap CouponPopUp EndLayer", "back");
			Assert.True(Application.isQuitting);
		}

		[Fact]
		public void SavedFlagGridsAndListsRoundTripThroughARestart()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "system-lists-" + Guid.NewGuid().ToString("N"))).FullName;
			try
			{
				var p = new Play(folder);
				var data = DataTable.Instance;
				data.AlbumUnLock[0, 2] = true;
				data.AlbumUnLock[4, 1] = true;
				data.AlbumUnLock[1, 1] = true;
				// Cell [1,1] is set and then cleared, so only [0,2] and [4,1] should survive the
				// restart.
				data.AlbumUnLock[1, 1] = false;
				// "a" is added twice and "b" is later removed, so "a" and "c" should remain.
				foreach (var item in new[] { "a", "b", "a" }) data.ItemBuyList.addItem(item);
				data.ItemBuyList.RemoveItem("b");
				data.ItemBuyList.addItem("c");
				p.Do("quit");
				new Play(folder);
				data = DataTable.Instance;
				for (int i = 0; i < DataTable.BoyCount; i++)
					for (int j = 0; j < 3; j++)
						Assert.Equal((i == 0 && j == 2) || (i == 4 && j == 1), data.AlbumUnLock[i, j]);
				Assert.True(data.ItemBuyList.ContainsItem("a") && data.ItemBuyList.ContainsItem("c"));
				Assert.False(data.ItemBuyList.ContainsItem("b"));
				// Unlocked cells are saved as "row_column" pairs joined by '*', in row order:
				// [0,2] and [4,1] give "0_2*4_1".
				Assert.Equal("0_2*4_1", SaveDataType.MD5Prefs.mGetString("AlbumUnLock"));
				// The duplicate "a" is stored only once, giving "a*c".
				Assert.Equal("a*c", SaveDataType.MD5Prefs.mGetString("ItemBuyList"));
				// The list lives under MD5Prefs, so plain PlayerPrefs has no key of that name.
				Assert.False(PlayerPrefs.HasKey("ItemBuyList"));
			}
			finally { Directory.Delete(folder, true); }
		}
	}
}
