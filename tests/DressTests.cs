/*
 * Drives the game through Play scripts of taps, waits and backs, and checks the outcome in Data,
 * in the trace lines p.Saw finds, and in the open layers and scene. Each test starts from ToRoom,
 * which sets up a saved game past the prologue with a chosen amount of gold, redeems the coupons
 * on Main, and reaches MyRoom. Close, Finish and BuyCouple are the repeated steps: clear popups,
 * read a story to its end, and buy a couple set. Gold asserted in each test is the ToRoom gold
 * plus the day's 120, minus what was bought.
 */
using System.Linq;
using StandIn;
using Xunit;
using static Tests.Play;
using TYPE = ShopManager.ITEMTYPE;

namespace Tests
{
	public class DressTests
	{
		static string Worn(int ch, TYPE t) { return Data.CharEquipData[ch, t]; }

		/// <summary>A saved game past the prologue with this gold (the day's 120 comes on top), after the
		/// coupons given on Main, through the download into MyRoom with its first popups closed.</summary>
		static Play ToRoom(int gold, params string[] coupons) { return ToRoom(null, gold, coupons); }

		static Play ToRoom(string save, int gold, params string[] coupons)
		{
			// The player's fields are set only after EnterGame, so that they replace whatever that
			// step loaded.
			var p = new Play(save).Do("tap IntroManager EnterGame");
			Data.IsNewGame = false;
			Data.LastName = "Kim";
			Data.UserName = "Mina";
			Data.Gold = gold;
			// Each coupon is entered through Main's coupon popup, and its reward popups are closed
			// before the next coupon.
			foreach (var c in coupons) Close(p.Do("tap MainManager couponBtnClick", "tap CouponPopUp okBtnClicked " + c, "wait 1"));
			// The wait of 8 covers the bundle download that runs between the OK popup and MyRoom.
			return Close(p.Do("tap MainManager StartBtnClicked", "tap OkPopUpManager.okBtn OnClick", "wait 8"));
		}

		static Play Close(Play p)
		{
			// When Layers() returns the bare "layers: ", no popup is open. A RewardCouponPopUp is
			// closed with its own EndLayer tap and every other popup with back. The loop stops
			// after 8 rounds so that a popup that never closes cannot hang the test.
			for (int i = 0; i < 8 && Layers() != "layers: "; i++)
				p.Do(Layers().Contains("RewardCouponPopUp") ? "tap RewardCouponPopUp EndLayer" : "back", "wait 1");
			return p;
		}

		/// <summary>Reads the story to its end.</summary>
		static Play Finish(Play p)
		{
			// Taps stop as soon as a popup opens or the scene leaves Story, and after at most 12
			// lines.
			for (int i = 0; i < 12 && Scene() == "Story" && Layers() == "layers: "; i++) p.Do("tap DialogueManager nextDialogue");
			return p.Do("wait 1");
		}

		/// <summary>A couple set from MyRoom's couple shop.</summary>
		static Play BuyCouple(Play p, int page)
		{
			return p.Do("tap CoupleShop setCoupleShopPage " + page, "tap CoupleShop.CoupleSet.Button BuyBtnClick", "tap OkCancelPopUp Ok", "wait 1");
		}

		[Fact]
		public void ShopBuyTakesGoldWearsTheSetSharesTheLookAndAsksToRecharge()
		{
			var p = ToRoom(180, "RESV-GIFT-0000");
			// 180 plus the day's 120 is 300, so the coupon's reward accounts for the other 600 of
			// the 900 shown.
			Assert.True(p.Saw("label percent: 4") && p.Saw("label GoldLabel: 900"));

			BuyCouple(p, 0);
			// 900 - 600: the page 0 set costs 300.
			Assert.Equal(600, Data.Gold);
			Assert.True(p.Saw("label GoldLabel: 600"));
			Assert.True(Data.ItemBuyList.ContainsItem("302001"));
			Assert.Equal("302001", Worn(0, TYPE.couple));
			Assert.Equal("302001", Worn(1, TYPE.couple));
			Assert.Contains("OkPopUpManager", Layers());
			Assert.True(p.Saw("label message: " + T("ILLUST_OPEN")));

			Close(p);
			// 100 gold is not enough for page 1, so the buy offers a recharge, and gold and the
			// item list stay unchanged.
			Data.Gold = 100;
			BuyCouple(p.Mark(), 1);
			Assert.True(p.Saw("label message: " + T("RECHARGE_GOLD")));
			p.Do("tap OkCancelPopUp Ok", "wait 1");
			Assert.Contains("GoldChargePopUp", Layers());
			Assert.Equal(100, Data.Gold);
			Assert.False(Data.ItemBuyList.ContainsItem("303001"));
		}

		[Fact]
		public void DateTabsBuyTheOutfitRewardTheFirstNormalDateAndOpenTheSpecialDate()
		{
			var p = ToRoom(200).Do("tap MyRoomManager GoDateBtnClicked", "wait 1", "tap DateManager.toggles[1] OnClick");
			Assert.True(p.Saw("label places0: " + T("NORMAL-DATE_PLACE_2")));
			p.Do("tap DateManager SpDateClick");
			Assert.True(p.Saw("label mentLabel: " + T("SPECIAL-DATE_ALERT_1")));

			Close(p.Do("wait 2", "tap DateManager BuyBtnClick", "tap OkCancelPopUp Ok", "wait 1"));
			// 200 + 120 = 320, and the outfit costs 300, which leaves 20. The boy chosen on
			// toggles[1] becomes couple boy 2.
			Assert.Equal(20, Data.Gold);
			Assert.Equal(2, Data.NowCoupleBoy);
			Assert.Equal("303001", Worn(0, TYPE.couple));
			Assert.True(p.Saw("label mentLabel: " + T("SPECIAL-DATE_OPEN")));

			Close(Finish(p.Do("tap DateManager NmDateClick", "tap StoryCoverManager CoverTouch")));
			// The first normal date gives 5 like points, and a second normal date adds nothing.
			// The special date adds 10, which gives 15.
			Assert.Equal(5, Data.LikePoint[1]);
			Finish(p.Do("tap DateManager NmDateClick", "tap StoryCoverManager CoverTouch"));
			Assert.Equal(5, Data.LikePoint[1]);

			Finish(p.Mark().Do("tap DateManager SpDateClick", "tap StoryCoverManager CoverTouch"));
			Assert.Equal(15, Data.LikePoint[1]);
			Assert.True(Data.AlbumUnLock[1, 1]);
			Assert.Contains("IllustBtnPopUp", Layers());
		}

		[Fact]
		public void HisRoomShowsHisItemsLineAndMusicAndABoughtItemOpensHisStory()
		{
			var p = ToRoom(200).Do("tap MyRoomManager GoHisRoomBtnClicked", "wait 1");
			// The episode is set before entering his room, so the room reads it when it opens.
			Data.Episode = 8;
			p.Do("tap HisRoomPopUp EnterBtnClick 0", "wait 1");
			Assert.True(p.Saw("label roomTitle: " + string.Format(T("BOY-ROOM"), T(TranslateKey.BoyFriendlyNamesKey[0]))));
			Assert.True(p.Saw("label ItemNameLabel: " + ShopManager.Instance.getShopItemData["202001"].name));
			Assert.True(p.Saw("label mentLabel: " + T("BOY-ROOM_MENT_1_1")) || p.Saw("label mentLabel: " + T("BOY-ROOM_MENT_1_2")));
			Assert.True(p.Saw("music bgm_jhhroom"));
			Assert.True(p.Saw("label mentLabel: " + T("BOY-ROOM_ALERT_2")));

			Close(p).Do("tap HisRoomManager.Items[0].Button BuyBtnClick", "tap OkCancelPopUp Ok", "wait 1");
			// 320 - 220: his item costs 100.
			Assert.Equal(220, Data.Gold);
			Assert.Equal("202001", Worn(1, TYPE.acc));
			Assert.True(Data.SpinOffUnLock[0, 0]);
			Assert.True(p.Saw("label mentLabel: " + string.Format(T("BOY-ROOM_ALERT_1"), 1)));

			Close(p).Mark().Do("tap HisRoomManager hisMindBtnClick 0", "tap StoryCoverManager CoverTouch");
			Assert.Equal("Story", Scene());
			Assert.EndsWith("SpinOff/hisroom_jihyunho_1", DataTable.StoryXmlPath);
		}

		[Fact]
		public void HeroineSetAndOtherItemsAreNeverWornTogether()
		{
			var p = ToRoom(0, "FANC-PACK-0003");
			Assert.Equal("101016", Worn(0, TYPE.set));
			p.Do("tap CoupleShop setCoupleShopPage 2", "tap CoupleShop.CoupleSet.Button EquipBtnClick");
			// A value of "0" means nothing is worn in that slot. Equipping the couple outfit takes
			// off the heroine set, and equipping the set takes off the couple outfit.
			Assert.Equal("0", Worn(0, TYPE.set));
			Assert.Equal("304001", Worn(0, TYPE.couple));
			p.Do("tap SpecialShop setSpecialShopPage 0", "tap SpecialShop.SpecialSet.Button EquipBtnClick");
			Assert.Equal("101016", Worn(0, TYPE.set));
			Assert.Equal("0", Worn(0, TYPE.couple));
		}

		[Fact]
		public void CharmCountsEachOwnedItemOnceAcrossARestart()
		{
			// The save folder is kept across a quit and a fresh Play, so the restart loads the
			// same game. The folder is deleted at the end.
			var save = System.IO.Directory.CreateTempSubdirectory("dress").FullName;
			var p = ToRoom(save, 0, "FANC-PACK-0003", "INST-GIFT-0002");
			var meta = ShopManager.Instance.getShopItemData;
			// Each owned item's charisma counts once, both before and after the restart.
			int charm = meta["101016"].charisma + meta["101003"].charisma;
			Assert.Equal(charm, ShopManager.Instance.HeroineCharisma);

			p.Do("quit");
			new Play(save).Do("tap IntroManager EnterGame");
			Assert.Equal(charm, ShopManager.Instance.HeroineCharisma);
			System.IO.Directory.Delete(save, true);
		}

		[Fact]
		public void CoupleOutfitIsWornWithOneBoyAtATime()
		{
			var p = ToRoom(0, "FANC-PACK-0003").Do("tap MyRoomManager GoDateBtnClicked", "wait 1", "tap DateManager EquipBtnClick");
			// The first boy is selected when the date screen opens. Choosing toggles[3] moves the
			// outfit to boy 4 and takes it off boy 1, while the heroine wears the matching couple
			// item.
			Assert.Equal(1, Data.NowCoupleBoy);
			Assert.Equal("302001", Worn(1, TYPE.couple));
			p.Do("tap DateManager.toggles[3] OnClick", "tap DateManager EquipBtnClick");
			Assert.Equal(4, Data.NowCoupleBoy);
			Assert.Equal("0", Worn(1, TYPE.couple));
			Assert.Equal("305001", Worn(4, TYPE.couple));
			Assert.Equal("305001", Worn(0, TYPE.couple));
			// Unequipping clears the couple boy and the couple slots of both him and the heroine.
			p.Do("tap DateManager UuEquipBtnClick");
			Assert.Equal(0, Data.NowCoupleBoy);
			Assert.Equal("0", Worn(4, TYPE.couple));
			Assert.Equal("0", Worn(0, TYPE.couple));
		}

		[Fact]
		public void SideStoriesUnlockByHisItemAndByStoryProgress()
		{
			var p = ToRoom(80);
			// At episode 6, buying his item opens the first side story in room 2. In room 3 the
			// same purchase is owned but leaves the story locked, and the lock shows the
			// story-progress message instead.
			Data.Episode = 6;
			Close(p.Do("tap MyRoomManager GoHisRoomBtnClicked", "wait 1", "tap HisRoomPopUp EnterBtnClick 2", "wait 1"));
			p.Do("tap HisRoomManager storyLockClick locks[0]");
			Assert.True(p.Saw("label mentLabel: " + T("BOY-ROOM_LOCK_1")));
			Close(p.Do("wait 2", "tap HisRoomManager.Items[0].Button BuyBtnClick", "tap OkCancelPopUp Ok", "wait 1"));
			Assert.True(Data.SpinOffUnLock[2, 0]);
			Assert.False(((HisRoomManager)Host.HostGame.Newest("HisRoomManager")).locks[0].activeSelf);
			p.Mark().Do("tap HisRoomManager storyLockClick locks[1]");
			Assert.True(p.Saw("label mentLabel: " + T("BOY-ROOM_LOCK_2")));

			Close(p.Do("wait 2", "back", "wait 1"));
			Close(p.Do("tap MyRoomManager GoHisRoomBtnClicked", "wait 1", "tap HisRoomPopUp EnterBtnClick 3", "wait 1"));
			Close(p.Do("tap HisRoomManager.Items[0].Button BuyBtnClick", "tap OkCancelPopUp Ok", "wait 1"));
			Assert.True(Data.ItemBuyList.ContainsItem("205001"));
			Assert.False(Data.SpinOffUnLock[3, 0]);
			p.Mark().Do("tap HisRoomManager storyLockClick locks[0]");
			Assert.True(p.Saw("label mentLabel: " + T("BOY-ROOM_LOCK_2")));
		}
	}
}
