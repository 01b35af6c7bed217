/*
 * Checks gold and rewards: in-app charge and restore, coupons, special events, illustration
 * sharing, offerwall and video ads, payment URL signing, the video cap and gold events. Fresh
 * clears the non-public static delegate fields of four classes and a sign-in flag before each new
 * Play, so handlers joined by an earlier test's objects cannot fire here. ToMyRoom builds a named
 * game in the room on top of it. HostLayers turns the host's layer line into plain names.
 * BillingServer stands for the store's server side, recording purchases a restore then finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn.Servers;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	public class ShopTests
	{
		/// <summary>A new game from Main to MyRoom, with the room's first popups closed.</summary>
		/// <summary>
		/// A new app start: the game's static events and flags begin empty, as a new process would have
		/// them (the objects of an earlier Play are dropped without leaving the events they joined).
		/// </summary>
		static Play Fresh()
		{
			var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
			foreach (var t in new[] { typeof(GoldManager), typeof(BecomeVideoAds), typeof(BecomeOfferwallAds), typeof(PaymentWallManager) })
				foreach (var f in t.GetFields(flags).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
			GoldEventPopUp.IsTwitterAuthenticated = false;
			return new Play();
		}

		static Play ToMyRoom(bool closePopups = true)
		{
			var p = Fresh().Do("tap IntroManager EnterGame", "tap MainManager StartBtnClicked", "tap OkPopUpManager.okBtn OnClick",
				"wait 8", "tap InsertNamePopUp okBtnClicked Kim Mina", "tap OkCancelPopUp Ok", "wait 2",
				"tap PrologueManager SkipBtnClick", "wait 3");
			// closePopups false leaves the room's first popups open for a test that needs one of
			// them.
			return closePopups ? Close(p) : p;
		}

		/// <summary>Back on each open popup, leaving the scene.</summary>

		[Fact]
		public void ChargeAsksTermsOpensUnpaidPageAndPaysRecordedPurchase()
		{
			var p = ToMyRoom();
			int gold = Data.Gold;
			p.Do("tap GoldBar chargeBtnClick", "tap GoldChargePopUp InAppGold1");
			// The first charge tap asks for the terms in an OkCancelPopUp above the charge popup.
			Assert.Equal("layers: GoldChargePopUp, OkCancelPopUp", Layers());
			Assert.StartsWith("TermsPolicyPopUp", Host.HostGame.Newest("OkCancelPopUp").name);
			p.Do("tap OkCancelPopUp Ok").Mark().Do("tap GoldChargePopUp InAppGold1", "wait 12");
			Assert.True(p.Saw("billing open https://api.paymentwall.com/api/subscription/?"));
			// With the terms accepted, the tap opens the billing page, which closes unpaid and
			// leaves gold unchanged.
			Assert.True(p.Saw("billing closed unpaid"));
			Assert.Equal(gold, Data.Gold);

			// A purchase recorded for this user on the server is what the restore button then
			// finds and pays.
			BillingServer.RecordPaidPurchase(CouponID.Instance.UserID, "ilzzinch_package_9999");
			p.Mark().Do("tap GoldChargePopUp OnClickRestoreButton", "wait 3");
			Assert.True(p.Saw("billing consumed ref1"));
			Assert.True(p.Saw("mentLabel: +10000 " + T("GOLD")));
			Assert.True(Data.Gold > gold && Data.ItemBuyList.ContainsItem("302001") && Data.ItemBuyList.ContainsItem("101016"));
			p.Mark().Do("tap GoldChargePopUp OnClickRestoreButton", "wait 3");
			// The restore consumed the purchase, so a second restore pays nothing.
			Assert.False(p.Saw("+10000"));
		}

		[Fact]
		public void CouponPaysEachKindWithItsPopupAndWarnsOnFailure()
		{
			var p = Fresh().Do("tap IntroManager EnterGame");
			// kinds[k] is paired with popups[k], the popup its reward is shown in.
			var kinds = new[] { "RESV-GIFT-0000", "EVNT-GOLD-0060", "INST-GIFT-0002", "FANC-PACK-0003", "GOLD-PACK-0004" };
			var popups = new[] { "RewardCouponPopUp", "RewardGoldPopUp", "RewardCouponPopUp", "NoticePopUp", "NoticePopUp" };
			for (int k = 0; k < kinds.Length; k++)
			{
				p.Do("tap MainManager couponBtnClick").Mark().Do("tap CouponPopUp okBtnClicked " + kinds[k], "wait 1");
				Assert.True(p.Saw("request http://coupon.example/use"));
				// Each coupon sends a request and opens its popup at the front of the layers.
				Assert.Equal(popups[k], HostLayers().First());
				p.Do("tap " + popups[k] + " EndLayer", "wait 3");
			}
			Assert.True(new[] { "101002", "101003", "302001", "101016", "500001" }.All(Data.ItemBuyList.ContainsItem));
			Assert.Equal(600 + 60 + 10000 - int.Parse(ShopManager.Instance.getShopItemData["101016"].price) + 14000, Data.Gold);

			// Using the same gold coupon again shows the CUBU text.
			p.Do("tap MainManager couponBtnClick").Mark().Do("tap CouponPopUp okBtnClicked EVNT-GOLD-0060", "wait 1");
			Assert.True(p.Saw(T("CUBU")));
			p.Do("tap OkPopUpManager.okBtn OnClick", "wait 2", "offline", "tap MainManager couponBtnClick").Mark()
				.Do("tap CouponPopUp okBtnClicked EVNT-GOLD-0060");
			// Offline, the coupon popup warns at once and sends no request.
			Assert.True(p.Saw(T("NETWORK_ERROR_2")));
			Assert.Equal("layers: CouponPopUp, OkPopUpManager", Layers());
			Assert.False(p.Saw("request http://coupon.example"));

			// a user id asked for while the network drops for a moment still answers its caller
			bool answered = false;
			CouponID.Instance.DeleteBecomeUserID();
			// The id is requested while still offline; going online after 0.1 seconds must still
			// reach the callback.
			CouponID.Instance.getUserID(() => answered = true);
			p.Do("wait 0.1", "online", "wait 2");
			Assert.True(answered);
		}

		[Fact]
		public void SpecialEventButtonsOpenTheirPopupsAndTheTimeEventHoldsItsTick()
		{
			var p = Fresh().Do("tap IntroManager EnterGame", "tap MainManager EventBtnClicked");
			var charge = (GoldChargePopUp)Host.HostGame.Newest("GoldChargePopUp");
			// The first event button opens the charge popup with toggle 1 on.
			Assert.True(charge.toggles[1].value);
			// Pause and resume stand for leaving the app for the link and returning, after which
			// the event is marked.
			p.Do("back", "wait 1", "tap MainManager Event2BtnClicked", "tap SpecialEventPopUp twitBtnClicked", "pause", "resume");
			Assert.True(p.Saw("url https://social.example/sample-account/status/0001"));
			Assert.True(Data.SpecialEventMark[1]);
			Assert.True(((SpecialEventPopUp)Host.HostGame.Newest("SpecialEventPopUp")).marks[1].activeSelf);
			p.Do("back", "wait 1", "tap MainManager Event2BtnClicked");
			var pop = (SpecialEventPopUp)Host.HostGame.Newest("SpecialEventPopUp");
			// A reopened popup shows only mark 1.
			Assert.True(pop.marks[1].activeSelf && !pop.marks[0].activeSelf);

			p = ToMyRoom(false);
			while (HostLayers()[0] != "SpecialEventPopUp_1") p.Do("back", "wait 1");
			// Ticking the checkbox hides the event popup for the rest of the day.
			p.Do("tap SpecialEventPopUp_1 setCheckbox true");
			Close(p).Do("tap MyRoomManager GoRecordBtnClicked", "back", "wait 2");
			Assert.DoesNotContain("SpecialEventPopUp_1", HostLayers());
			// After a new day the popup shows again on returning to the room.
			Close(p).Do("day 1", "pause", "resume", "tap MyRoomManager GoRecordBtnClicked", "back", "wait 2");
			Assert.Contains("SpecialEventPopUp_1", HostLayers());
		}

		[Fact]
		public void IllustrationSharePostsAfterSignInAndPaysOncePerShareId()
		{
			var p = Fresh().Do("tap IntroManager EnterGame");
			Data.AlbumUnLock[0, 1] = true;
			// AlbumUnLock[0, 1] is the entry AlbumClick 1 0 opens.
			p.Do("tap MainManager RecordBtnClicked", "tap OkPopUpManager.okBtn OnClick", "wait 8", "tap RecordManager AlbumClick 1 0", "wait 1");
			int gold = Data.Gold;
			p.Mark().Do("tap SNSImageShare.twitBtn OnClick", "wait 2");
			Assert.True(p.Saw("twitter sign-in") && p.Saw("twitter post with image "));
			// The first share signs in, posts, pays 20 gold and records its share id.
			Assert.Equal(gold + 20, Data.Gold);
			Assert.Equal("layers: IllustBtnPopUp, RewardGoldPopUp", Layers());
			Assert.True(Data.SharedIDList.ContainsItem("share_illust_1twitter"));
			p.Do("back", "wait 1", "tap RewardGoldPopUp EndLayer", "wait 1", "tap RecordManager AlbumClick 1 0", "wait 1");
			// With the id recorded, the share button is hidden on reopening, and even a direct tap
			// posts nothing.
			Assert.False(((SNSImageShare)Host.HostGame.Newest("SNSImageShare")).twitBtn.activeSelf);
			p.Mark().Do("tap SNSImageShare.twitBtn OnClick", "wait 2");
			Assert.False(p.Saw("twitter post"));
			Assert.Equal(gold + 20, Data.Gold);
		}

		[Fact]
		public void OfferwallPaysGoldAndAdsReachThePlugin()
		{
			var p = Fresh().Mark().Do("tap IntroManager EnterGame");
			Assert.True(p.Saw("ad banner main"));
			p.Do("offerwall 300");
			// A new game here starts with 0 gold, so the offerwall's 300 is the whole balance.
			Assert.Equal(300, Data.Gold);
			Assert.True(p.Saw("mentLabel: +300 " + T("GOLD")));
			p.Do("tap NoticePopUp screenTouch", "wait 1", "tap MainManager EventBtnClicked").Mark().Do("back", "wait 1");
			Assert.True(p.Saw("ad icon"));
			p.Mark().Do("gui Show VideoAds", "wait 16");
			Assert.True(p.Saw("ad video reward_video completed"));
			// A completed video pays 60, bringing 300 to 360.
			Assert.Equal(360, Data.Gold);
			p.Mark().Do("tap NoticePopUp screenTouch", "wait 1", "back");
			Assert.True(p.Saw("ad end"));
		}

		[Fact]
		public void CouponCodeIsRegroupedIntoThreeGroupsOfFour()
		{
			var pop = new GameObject().AddComponent<CouponPopUp>();
			// Dashes are dropped and twelve characters regrouped in fours; "AB-CD" is shorter and
			// comes back as given.
			Assert.Equal("ABCD-EFGH-IJKL", pop.CodeCheck("AB-CDEFGH-IJKL"));
			Assert.Equal("ABCD-EFGH-IJKL", pop.CodeCheck("ABCDEFGHIJKL"));
			Assert.Equal("AB-CD", pop.CodeCheck("AB-CD"));
		}

		[Fact]
		public void PaymentUrlIsSignedWithTheSortedParameters()
		{
			Fresh();
			string url = PaymentWallManager.Instance.GetUrl("ilzzinch_gold_6000", "6000 gold", "CNY", "18");
			// Values are unescaped so the signature is checked on the raw parameter values.
			var fields = url.Substring(url.IndexOf('?') + 1).Split('&').Select(f => f.Split('='))
				.ToDictionary(f => f[0], f => Uri.UnescapeDataString(f[1]));
			string sign = fields["sign"];
			fields.Remove("sign");
			// Remaining parameters, sorted by ordinal key, are joined as key=value with no
			// separator and the constant is appended.
			string baseString = string.Concat(fields.OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value)) + "YOUR_PAYMENTWALL_SECRET_KEY";
			var md5 = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(baseString));
			// The sign field must equal the lowercase hex MD5 of that string.
			Assert.Equal(Convert.ToHexString(md5).ToLowerInvariant(), sign);
			Assert.Equal("18", fields["amount"]);
			Assert.Equal("2", fields["sign_version"]);
		}

		[Fact]
		public void VideoCountStopsAtFiveAndDisablesTheButton()
		{
			var p = ToMyRoom().Do("tap GoldBar chargeBtnClick");
			int gold = Data.Gold;
			var pop = (GoldChargePopUp)Host.HostGame.Newest("GoldChargePopUp");
			int cancels = 0;
			// Counts cancels during the first video, which must be none.
			BecomeVideoAds.VideoAdsCancel += () => cancels++;
			p.Do("tap GoldChargePopUp VideoCharge", "wait 1");
			Assert.Equal(0, cancels);
			p.Do("wait 15");
			// With the first video these make five, each paying 60: 5 × 60 = 300.
			for (int i = 1; i < 5; i++) p.Do("tap GoldChargePopUp VideoCharge", "wait 16");
			Assert.Equal(5, Data.VideoCount);
			Assert.Equal(gold + 300, Data.Gold);
			Assert.Equal("[5/5]", pop.vCountLabel.text);
			Assert.False(pop.videoBtn.enabled);
			p.Do("tap GoldChargePopUp VideoCharge", "wait 16");
			Assert.Equal(gold + 300, Data.Gold);
			// Past the cap, neither the disabled button nor a direct video adds to the count.
			p.Do("gui Show VideoAds", "wait 16");
			Assert.Equal(5, Data.VideoCount);
		}

		[Fact]
		public void EachGoldEventPaysOnce()
		{
			var p = ToMyRoom().Do("tap GoldBar chargeBtnClick");
			int gold = Data.Gold;
			p.Do("tap GoldChargePopUp.Btns[2] OnClick", "pause", "resume", "tap GoldChargePopUp.Btns[1] OnClick", "wait 2",
				"tap GoldChargePopUp.Btns[2] OnClick", "tap GoldChargePopUp.Btns[1] OnClick", "wait 2");
			// Repeating buttons 2 and 1 pays nothing more, so the total stays 120.
			Assert.Equal(gold + 120, Data.Gold);
			Close(p).Do("tap GoldBar chargeBtnClick", "tap GoldChargePopUp.Btns[2] OnClick", "tap GoldChargePopUp.Btns[1] OnClick",
				"wait 2", "tap GoldChargePopUp.Btns[4] OnClick", "pause", "resume");
			// Reopening the popup does not pay 2 and 1 again; button 4 adds 60.
			Assert.Equal(gold + 180, Data.Gold);
			Assert.True(Data.IsCompleteEvent[1] && Data.IsCompleteEvent[2] && Data.IsCompleteEvent[4]);
		}

		static List<string> HostLayers()
		{
			// Substring(7) drops "layers:"; "(waiting)" marks are removed and empty names dropped,
			// so a bare line gives an empty list.
			return Layers().Substring(7).Split(',')
				.Select(s => s.Replace("(waiting)", "").Trim()).Where(s => s.Length > 0).ToList();
		}
	}
}
