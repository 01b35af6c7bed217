// The host's one small table of what the unwritten scene and prefab files would hold (see DESIGN.md).
using StandIn;

namespace Host
{
	public static class ShapeTable
	{
		public static void Fill()
		{
			// scenes whose root component the scene name does not give
			Shapes.Components["Story"] = "StoryManager";
			Shapes.Components["Resource"] = "BundleManager";
			Shapes.Components["Permission"] = "permissionManager";
			Shapes.Components["StoryCover"] = "StoryCoverManager";

			// region lead
			// the first scene: the language manager sits with baseManager; the fade is a sprite
			Shapes.With["baseManager"] = new[] { "TransLanguageManager" };
			Shapes.With["baseManager.Fade"] = new[] { "UISprite" };
			Shapes.With["MainManager.soundBtn"] = new[] { "UIButton" };
			// the story panel and the popups with an opening clip are animated
			Shapes.With["StoryObject.DialoguePanel"] = new[] { "Animator" };
			Shapes.With["MinicutPopUp"] = new[] { "Animator" };
			Shapes.With["IllustBtnPopUp"] = new[] { "Animator" };
			// the room's buttons, the first with its label; his room's two items and their locks
			Shapes.Lengths["MyRoomManager.myRoomBtns"] = 5;
			Shapes.Children["MyRoomManager.myRoomBtns"] = new[] { "UI2DSprite" };
			Shapes.Lengths["HisRoomManager.Items"] = 2;
			Shapes.Lengths["HisRoomManager.locks"] = 2;
			// end region lead

			// region H3 (popups and scenes)
			// popups whose prefab name is not their class: the terms text is the prefab's own, and the
			// inserted-image cut is a MinicutPopUp reading the insertimg bundle
			Shapes.Components["PopUp/TermsPolicyPopUp"] = "OkCancelPopUp";
			Shapes.Components["PopUp/InsertImagePopUp"] = "MinicutPopUp";
			Shapes.Values["PopUp/InsertImagePopUp:MinicutPopUp.bundleType"] = "insertimg";
			// each popup root has its Animator (the "Close" and "Notice" clips end the popup)
			foreach (var pop in new[] { "OkPopUpManager", "ProposePopUp", "OkCancelPopUp", "EndingSelectPopUp",
				"RewardGoldPopUp", "RewardCouponPopUp", "RewardLikePopUp", "GoldChargePopUp", "PackagePopUp",
				"SpinOffPopUp", "DatePopUp", "ReviewPopUp", "HisRoomPopUp", "SpecialEventPopUp",
				"SpecialEventPopUp_1", "CouponPopUp", "NoticePopUp" })
				Shapes.With[pop] = new[] { "Animator" };
			// layer groups (BCLayer.groupId): the room's daily popups and the rewards come one after another in
			// group 2, the alerts, questions and notices in group 3, the rest in group 0; so the reward, alert or
			// notice that a shown popup opens shows over it at once
			foreach (var pop in new[] { "RewardGoldPopUp", "RewardCouponPopUp", "SpecialEventPopUp_1", "PackagePopUp", "ReviewPopUp" })
				Shapes.Values[pop + ".groupId"] = 2;
			foreach (var pop in new[] { "OkPopUpManager", "OkCancelPopUp", "NoticePopUp" })
				Shapes.Values[pop + ".groupId"] = 3;
			// the look-change share popup: the screenshot share panel on an OK popup's layer (in group 3), its shot
			// taken by its own camera sized by a box collider
			Shapes.With["SNSImageShareScreenShot"] = new[] { "OkPopUpManager", "Animator" };
			Shapes.With["SNSImageShareScreenShot.sShotObj"] = new[] { "BoxCollider", "Camera" };
			Shapes.Wiring["SNSImageShareScreenShot"] = c => c.GetComponent<OkPopUpManager>().groupId = 3;
			// one standing boy in the spin-off and date invitations; a label per boy in the his-room list;
			// a mark per special event link (SpecialEventMark)
			Shapes.Lengths["SpinOffPopUp.character"] = 1;
			Shapes.Lengths["HisRoomPopUp.itemName"] = 5;
			Shapes.Lengths["SpecialEventPopUp.marks"] = 3;
			// the charge popup's two pages (tabs with their tween) and its event slots by event number
			Shapes.Lengths["GoldChargePopUp.toggles"] = 2;
			Shapes.With["GoldChargePopUp.toggles"] = new[] { "TweenPosition" };
			Shapes.Lengths["GoldEventPopUp.Btns"] = 6;
			Shapes.Lengths["GoldEventPopUp.Golds"] = 6;
			Shapes.Lengths["GoldEventPopUp.Completes"] = 6;
			Shapes.With["GoldEventPopUp.TLImage"] = new[] { "UI2DSprite" };
			// end region H3

			// region story
			// the phone chat's scroll view is a clipped panel
			Shapes.With["Phone.ScrollView"] = new[] { "UIPanel" };
			// the alarm is touched on its collider and its notice blinks; the story's characters stand in
			// three slots and come in and move by their Animator
			Shapes.With["PhoneAlarm"] = new[] { "BoxCollider" };
			Shapes.With["PhoneAlarm.Notice"] = new[] { "Animator" };
			Shapes.With["StoryCharacter"] = new[] { "Animator" };
			Shapes.Lengths["StoryCharacter.Positions"] = 3;
			// the story opens with the phone, the choice box, the illustration and the pow effect hidden
			Shapes.Wiring["StoryManager"] = c =>
			{
				var o = ((StoryManager)c).dialogue.obj;
				foreach (var g in new[] { o.phone.gameObject, o.choice.gameObject, o.illust.gameObject, o.Pow }) g.SetActive(false);
			};
			// end region story

			// region shop
			// the video-ad sample sits with the video ads in the first scene; the charge popup's event
			// buttons (by event number) and an illustration's Twitter share button run their methods;
			// the charge popup's Twitter share posts its image of each language
			Shapes.With["BecomeVideoAds"] = new[] { "VideoAdsSample" };
			Shapes.Wiring["GoldChargePopUp"] = c =>
			{
				var pop = (GoldChargePopUp)c;
				var events = new[] { "ShareFaceBook", "ShareTiwtter", "FollowTiwtter", "AddYellowIDKakao", "SubscribeFaceBook", "SubscribeKakaoStory" };
				for (int i = 0; i < events.Length; i++) pop.Btns[i].onClick.Add(new EventDelegate(pop, events[i]));
				pop.videoBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(pop, "VideoCharge"));
				for (int i = 0; i < pop.TLImage.image.Length; i++)
					pop.TLImage.image[i] = UnityEngine.Resources.Load<UnityEngine.Sprite>("global/res/" + (TransLanguageManager.LanguageType)i + "/GoldCharge/img_twitter_share");
			};
			Shapes.With["GoldChargePopUp.videoBtn"] = new[] { "UIButton" };
			Shapes.With["SNSImageShare.twitBtn"] = new[] { "UIButton" };
			// a touch on the picture closes the illustration, the date cut and the cut (once their opening clip
			// has ended); the tick boxes of the time event and the packages save their value
			Shapes.Wiring["IllustBtnPopUp"] = Shapes.Wiring["DateMinicutBtnPopUp"] = c =>
			{
				var pop = (IllustBtnPopUp)c;
				pop.sns.twitBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(pop.sns, "twitBtnClicked"));
				pop.TouchObj.onClick.Add(new EventDelegate(pop, "EndLayer"));
			};
			Shapes.Wiring["MinicutPopUp"] = c => { var pop = (MinicutPopUp)c; pop.TouchObj.onClick.Add(new EventDelegate(pop, "EndLayer")); };
			Shapes.With["DateMinicutBtnPopUp"] = new[] { "Animator" };
			foreach (var pop in new[] { "SpecialEventPopUp_1", "PackagePopUp" })
				Shapes.Wiring[pop] = c =>
				{
					var box = (UIToggle)c.GetType().GetField("checkBox").GetValue(c);
					var d = new EventDelegate((UnityEngine.MonoBehaviour)c, "setCheckbox");
					d.parameters[0] = new EventDelegate.Parameter(box, "value");
					box.onChange.Add(d);
				};
			// end region shop

			// region system
			// the title's language-following pieces: the Record button's label, the coupon button's text and the
			// title image (one per language, LanguageType order)
			UnityEngine.GameObject TitlePiece(UnityEngine.Component parent, string name, System.Type type)
			{
				var go = new UnityEngine.GameObject(name);
				go.transform.parent = parent.transform; // under the scene being built, so it wakes with it
				go.AddComponent(type);
				return go;
			}
			Shapes.Wiring["MainManager"] = c =>
			{
				TitlePiece(c, "recordLabel", typeof(UILabel)).AddComponent<TransLanguageNGUI>().TextKey = "MY-ROOM_GO_RECORD";
				TitlePiece(c, "couponText", typeof(UnityEngine.UI.Text)).AddComponent<TransLanguage>().TextKey = "COUPON_INPUT";
				var title = TitlePiece(c, "title", typeof(UI2DSprite)).AddComponent<TransImageNGUI>();
				for (int i = 0; i < title.image.Length; i++)
					title.image[i] = UnityEngine.Resources.Load<UnityEngine.Sprite>("global/res/" + (TransLanguageManager.LanguageType)i + "/Main/title");
			};
			// end region system

			// region ending
			// the ending selection's buttons: the five boys' endings, then the normal ending
			Shapes.Lengths["EndingManager.endingBtns"] = 6;
			// the ending confirm popup's code wires only its OK button; the prefab wires Cancel
			Shapes.Wiring["EndingSelectPopUp"] = c => { var pop = (EndingSelectPopUp)c; pop.cancelBtn.onClick.Add(new EventDelegate(pop, "Cancel")); };
			// end region ending

			// region dress
			// MyRoom holds the couple and special shop panels (each closes the other; layer group 1, so the
			// buy popups show over them); the shop item shows its 2D icon from Resources "Shop/"
			Shapes.With["CoupleShop"] = new[] { "Animator" };
			Shapes.With["SpecialShop"] = new[] { "Animator" };
			Shapes.Values["CoupleShop.groupId"] = 1;
			Shapes.Values["SpecialShop.groupId"] = 1;
			Shapes.Values["MyRoom:EquipItemManager.ItemSprite"] = null;
			Shapes.Wiring["MyRoomManager"] = c =>
			{
				var couple = (CoupleShop)Builder.Child(c, typeof(CoupleShop), "MyRoom");
				var special = (SpecialShop)Builder.Child(c, typeof(SpecialShop), "MyRoom");
				couple.otherShops = new[] { special.gameObject };
				special.otherShops = new[] { couple.gameObject };
			};
			// the date scene: a tab (toggle of one group, with its tween) per boy, each wired to
			// onToggleChange(value, index); the two place labels
			Shapes.Lengths["DateManager.toggles"] = 5;
			Shapes.With["DateManager.toggles"] = new[] { "TweenPosition" };
			Shapes.Lengths["DateManager.places"] = 2;
			Shapes.Wiring["DateManager"] = c =>
			{
				var date = (DateManager)c;
				for (int i = 0; i < date.toggles.Length; i++)
				{
					var d = new EventDelegate(date, "onToggleChange");
					d.parameters[0] = new EventDelegate.Parameter(date.toggles[i], "value");
					d.parameters[1] = new EventDelegate.Parameter(i);
					date.toggles[i].group = 1;
					date.toggles[i].onChange.Add(d);
				}
			};
			// end region dress

			// region H6 (data, bundles)
			// character bundle: each character prefab's parts array has one slot per value of its PART enum;
			// chIdx is its ShopManager.mainCharacters / CharEquipData index; the heroine and the five boys are
			// dressed from the saved equipment (DateManager turns this off on its own copies).
			Shapes.Lengths["HeroineCharacter.prefab:HeroineCharacter.parts"] = 8;
			Shapes.Lengths["HeroineCharacter.prefab:HeroineCharacter.Presents"] = 5;
			Shapes.Lengths["Boy1Character.prefab:Boy1Character.parts"] = 6;
			Shapes.Lengths["Boy2Character.prefab:Boy2Character.parts"] = 5;
			Shapes.Lengths["Boy3Character.prefab:Boy3Character.parts"] = 4;
			Shapes.Lengths["Boy4Character.prefab:Boy4Character.parts"] = 5;
			Shapes.Lengths["Boy5Character.prefab:Boy5Character.parts"] = 5;
			Shapes.Lengths["NPC1Character.prefab:NPCCharacter.parts"] = 2;
			Shapes.Lengths["NPC2Character.prefab:NPCCharacter.parts"] = 2;
			Shapes.Lengths["NPC3Character.prefab:NPCCharacter.parts"] = 2;
			Shapes.Lengths["NPCScarCharacter.prefab:NPCCharacterScar.parts"] = 3;
			Shapes.Values["HeroineCharacter.prefab:HeroineCharacter.chIdx"] = 0;
			Shapes.Values["Boy1Character.prefab:Boy1Character.chIdx"] = 1;
			Shapes.Values["Boy2Character.prefab:Boy2Character.chIdx"] = 2;
			Shapes.Values["Boy3Character.prefab:Boy3Character.chIdx"] = 3;
			Shapes.Values["Boy4Character.prefab:Boy4Character.chIdx"] = 4;
			Shapes.Values["Boy5Character.prefab:Boy5Character.chIdx"] = 5;
			Shapes.Values["HeroineCharacter.prefab:HeroineCharacter.isEquipableCharacter"] = true;
			Shapes.Values["Boy1Character.prefab:Boy1Character.isEquipableCharacter"] = true;
			Shapes.Values["Boy2Character.prefab:Boy2Character.isEquipableCharacter"] = true;
			Shapes.Values["Boy3Character.prefab:Boy3Character.isEquipableCharacter"] = true;
			Shapes.Values["Boy4Character.prefab:Boy4Character.isEquipableCharacter"] = true;
			Shapes.Values["Boy5Character.prefab:Boy5Character.isEquipableCharacter"] = true;
			Shapes.Values["NPC1Character.prefab:NPCCharacter.faceName"] = "npc1_face_";
			Shapes.Values["NPC2Character.prefab:NPCCharacter.faceName"] = "npc2_face_";
			Shapes.Values["NPC3Character.prefab:NPCCharacter.faceName"] = "npc3_face_";
			Shapes.Values["NPCScarCharacter.prefab:NPCCharacterScar.faceName"] = "npc4_face_";
			Shapes.Values["NPCScarCharacter.prefab:NPCCharacterScar.scarName"] = "npc4_face_10";
			// the sprite each part of a character prefab starts with (by PART index; the code compares
			// parts[set].sprite2D.name before it loads a set, e.g. Boy5's hair step in Init)
			Shapes.Values["HeroineCharacter.prefab:HeroineCharacter.parts[0].sprite2D"] = "g1_body_1";
			Shapes.Values["HeroineCharacter.prefab:HeroineCharacter.parts[1].sprite2D"] = "g1_top_1b";
			Shapes.Values["HeroineCharacter.prefab:HeroineCharacter.parts[2].sprite2D"] = "g1_bottom_1";
			Shapes.Values["HeroineCharacter.prefab:HeroineCharacter.parts[3].sprite2D"] = "g1_top_1";
			Shapes.Values["HeroineCharacter.prefab:HeroineCharacter.parts[4].sprite2D"] = "g1_hair_1";
			Shapes.Values["HeroineCharacter.prefab:HeroineCharacter.parts[7].sprite2D"] = "g1_face_1_1";
			Shapes.Values["Boy1Character.prefab:Boy1Character.parts[0].sprite2D"] = "b1_body_1";
			Shapes.Values["Boy1Character.prefab:Boy1Character.parts[1].sprite2D"] = "b1_face_1";
			Shapes.Values["Boy1Character.prefab:Boy1Character.parts[2].sprite2D"] = "b1_hair_1";
			Shapes.Values["Boy1Character.prefab:Boy1Character.parts[3].sprite2D"] = "b1_set_1";
			Shapes.Values["Boy2Character.prefab:Boy2Character.parts[0].sprite2D"] = "b2_body_1";
			Shapes.Values["Boy2Character.prefab:Boy2Character.parts[1].sprite2D"] = "b2_face_1";
			Shapes.Values["Boy2Character.prefab:Boy2Character.parts[2].sprite2D"] = "b2_hair_1";
			Shapes.Values["Boy2Character.prefab:Boy2Character.parts[3].sprite2D"] = "b2_set_1";
			Shapes.Values["Boy3Character.prefab:Boy3Character.parts[0].sprite2D"] = "b3_body_1";
			Shapes.Values["Boy3Character.prefab:Boy3Character.parts[1].sprite2D"] = "b3_face_1";
			Shapes.Values["Boy3Character.prefab:Boy3Character.parts[2].sprite2D"] = "b3_set_1";
			Shapes.Values["Boy4Character.prefab:Boy4Character.parts[0].sprite2D"] = "b4_body_1";
			Shapes.Values["Boy4Character.prefab:Boy4Character.parts[1].sprite2D"] = "b4_face_1";
			Shapes.Values["Boy4Character.prefab:Boy4Character.parts[2].sprite2D"] = "b4_set_1";
			Shapes.Values["Boy5Character.prefab:Boy5Character.parts[0].sprite2D"] = "b5_body_1";
			Shapes.Values["Boy5Character.prefab:Boy5Character.parts[1].sprite2D"] = "b5_set_1";
			Shapes.Values["Boy5Character.prefab:Boy5Character.parts[2].sprite2D"] = "b5_face_1";
			Shapes.Values["Boy5Character.prefab:Boy5Character.parts[3].sprite2D"] = "b5_hair_1";
			Shapes.Values["Boy5Character.prefab:Boy5Character.parts[4].sprite2D"] = "b5_face_7";
			Shapes.Values["NPC1Character.prefab:NPCCharacter.parts[0].sprite2D"] = "npc1_body_1";
			Shapes.Values["NPC1Character.prefab:NPCCharacter.parts[1].sprite2D"] = "npc1_face_1";
			Shapes.Values["NPC2Character.prefab:NPCCharacter.parts[0].sprite2D"] = "npc2_body_1";
			Shapes.Values["NPC2Character.prefab:NPCCharacter.parts[1].sprite2D"] = "npc2_face_1";
			Shapes.Values["NPC3Character.prefab:NPCCharacter.parts[0].sprite2D"] = "npc3_body_1";
			Shapes.Values["NPC3Character.prefab:NPCCharacter.parts[1].sprite2D"] = "npc3_face_1";
			Shapes.Values["NPCScarCharacter.prefab:NPCCharacterScar.parts[0].sprite2D"] = "npc4_body_1";
			Shapes.Values["NPCScarCharacter.prefab:NPCCharacterScar.parts[1].sprite2D"] = "npc4_face_1";
			// end region H6

			// region H7 (scenes and widgets)
			// the story's choice box: three option buttons, their labels and their like marks
			Shapes.Lengths["Choice.choiceBtns"] = 3;
			Shapes.Lengths["Choice.choiceLabels"] = 3;
			Shapes.Lengths["Choice.likeIcons"] = 3;
			// the album's lock covers: 3 columns (date cut, special-date illustration, ending) of 5 boys
			Shapes.Lengths["RecordManager.locks"] = 15;
			// the rival popup that the Competition scene opens closes through its Close animation
			Shapes.With["RivalCheckPopUp"] = new[] { "Animator" };
			// end region H7
		}
	}
}
