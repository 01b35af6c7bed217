/*
 * Checks startup and the framework under the game: the title, sound toggling, the scene stack
 * actions and the layer queue. Act runs one action and one second of the world so transitions
 * finish before Scenes() is read.
 */
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartEntersTheTitleAndTogglesSound()
		{
			var play = new Play();
			Assert.True(play.Saw("scene load Intro"));
			play.Do("tap IntroManager EnterGame");
			Assert.True(play.Saw("scene load Main"));
			Assert.True(play.Saw("music bgm_main"));
			play.Do("tap MainManager soundBtnClick");
			// Each sound tap flips both the listener volume and the saved IsSoundOn.
			Assert.Equal(0f, AudioListener.volume);
			Assert.False(DataTable.Instance.IsSoundOn);
			play.Do("tap MainManager soundBtnClick");
			Assert.Equal(1f, AudioListener.volume);
			Assert.True(DataTable.Instance.IsSoundOn);
		}
	}
}

namespace Tests
{
	public class FrameworkTests
	{

		static void Act(BCSceneManager.ACTION a, string down, string scene)
		{
			BCSceneManager.Instance.Action(a, down, scene);
			StandIn.World.Run(1f);
		}

		[Fact]
		public void SceneStackActions()
		{
			new Play();
			Act(BCSceneManager.ACTION.ACTION_PUSH, "", "Permission");
			Assert.Equal("scenes: Intro > Permission", Scenes());
			// A pushed scene hides the one below, so Intro's object cannot be found.
			Assert.Null(GameObject.Find("Intro"));
			Act(BCSceneManager.ACTION.ACTION_REPLACE, "", "Main");
			Assert.Equal("scenes: Intro > Main", Scenes());
			// With Intro > Main, inserting Permission by Intro leaves Intro > Permission.
			Act(BCSceneManager.ACTION.ACTION_INSERT, "Intro", "Permission");
			Assert.Equal("scenes: Intro > Permission", Scenes());
			Act(BCSceneManager.ACTION.ACTION_POP, "", "");
			Assert.Equal("scenes: Intro", Scenes());
			// Popping back makes Intro's object findable again.
			Assert.NotNull(GameObject.Find("Intro"));
			Act(BCSceneManager.ACTION.ACTION_PUSH, "", "Main");
			Act(BCSceneManager.ACTION.ACTION_PUSH, "", "Permission");
			// POPFORNAME pops every scene above Intro.
			Act(BCSceneManager.ACTION.ACTION_POPFORNAME, "", "Intro");
			Assert.Equal("scenes: Intro", Scenes());
			Assert.Equal("Intro", BCSceneManager.Instance.CurrentScene().name);
		}

		[Fact]
		public void LayerOfAGroupWaitsAndShowsWhenItsTurnComesWhileOtherGroupsShowAtOnce()
		{
			new Play().Do("tap IntroManager EnterGame");
			MasterPopUpManager.Instance.ChargePopOpen();
			var first = MasterPopUpManager.Instance.nowpop;
			MasterPopUpManager.Instance.HisRoomPopUpOpen();
			MasterPopUpManager.Instance.NoticePopUpOpen("notice");
			// HisRoomPopUp waits behind the charge popup, while NoticePopUp is shown at once.
			Assert.Equal("layers: GoldChargePopUp, HisRoomPopUp (waiting), NoticePopUp", Layers());
			first.EndLayer();
			StandIn.World.Run(1f);
			// When the first layer ends, the waiting one moves to the front and nothing waits.
			Assert.StartsWith("layers: HisRoomPopUp,", Layers());
			Assert.DoesNotContain("waiting", Layers());
		}
	}
}
