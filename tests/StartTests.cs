using UnityEngine;
using Xunit;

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
			Assert.Equal(0f, AudioListener.volume);
			Assert.False(DataTable.Instance.IsSoundOn);
			play.Do("tap MainManager soundBtnClick");
			Assert.Equal(1f, AudioListener.volume);
			Assert.True(DataTable.Instance.IsSoundOn);
		}
	}
}
