using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void ANewGuestGoesFromTheLogoToTheTutorial()
		{
			TestGame.NewDevice();
			TestGame.NewGuest("Sprout");

			TestGame.RunUntil(() => TestGame.Shown("Tutorial_Win"));
			Assert.Equal("3_tutorial", EngineHost.CurrentScene);
			Assert.NotEqual(string.Empty, Load.LoadString("UUID"));
			Assert.Equal(1000, msystem.LoadUserData()[1]);
		}

		[Fact]
		public void AReturningPlayerReachesTheGardenWithTheServersState()
		{
			GameServer.User user = TestGame.NewPlayer("Bud");
			user.Money = 4321;

			TestGame.ToGarden();

			Assert.Equal(4321, msystem.LoadUserData()[1]);
			Assert.Equal("4321", GameObject.Find("main_top/label_have_coin").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void AWrongPasswordShowsTheTitlesAlertAndStaysOnTheTitle()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();

			GameObject.Find("TitlePanel").GetComponent<title_gamestart>().LoadDataFacebook("nobody", "secret", 2);
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal("2_title", EngineHost.CurrentScene);
			Assert.Equal(string.Empty, Load.LoadString("UUID"));
		}
	}
}
