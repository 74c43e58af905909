using App;
using App.UserData;
using Xunit;
using Zenlavan;
using Zenlavan.WebAPI.Response;

namespace Game.Tests
{
	// Services of the menus: tutorial progress. The shop's spending limit and the card sale's
	// selection are run through their screens in MenuTests.
	public class ServicesTests
	{
		[Fact]
		public void TutorialKeepsHighestStepAndMovesOnlyWhenServerAnswers()
		{
			World.Start();
			SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData = new GetUserData { tutorialStep = "STORY_CLEAR,ZAKO_CLEAR" };
			TutorialManager tutorial = SingletonGO<TutorialManager>.Instance;
			tutorial.Init();
			Assert.Equal(TutorialManager.TUTORIAL_STEP.STORY_CLEAR, tutorial.Step);
			Assert.True(tutorial.ClearCheck(TutorialManager.TUTORIAL_STEP.INGAME_SKIP));
			Assert.False(tutorial.CheckTIPSExtend());

			tutorial.SetGashaClear();
			Assert.True(tutorial.IsCallApi);
			Assert.False(tutorial.ClearCheck(TutorialManager.TUTORIAL_STEP.GASHA_CLEAR));
			World.Until(() => !tutorial.IsCallApi);
			Assert.True(tutorial.CheckTIPSExtend());
		}
	}
}
