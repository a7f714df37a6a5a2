using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		private static void NewGuest(string nick)
		{
			TestGame.BootToTitle();
			TestGame.Tap("TitlePanel GameStart", "NickName(Clone)/inputnickPanel Insert " + nick, "NickName(Clone) Check_NickName");
			TestGame.RunUntil(() => GameObject.Find("NickName(Clone)").GetComponent<titl_nickname>().Icon_CheckNick.CurrentSprite.name == "UI_check_nick_1");
			TestGame.Tap("NickName(Clone) Start_Guest", "Confirm_Win(Clone) Confirm");
		}

		[Fact]
		public void ANewGuestGoesFromTheLogoToTheTutorial()
		{
			TestGame.NewDevice();
			NewGuest("Sprout");

			TestGame.RunUntil(() => TestGame.Shown("Tutorial_Win"));
			Assert.Equal("3_tutorial", EngineHost.CurrentScene);
			Assert.NotEqual(string.Empty, Load.LoadString("UUID"));
			Assert.Equal(1000, msystem.LoadUserData()[1]);
		}

		[Fact]
		public void AReturningPlayerReachesTheGardenWithTheServersState()
		{
			TestGame.NewDevice();
			NewGuest("Bud");
			TestGame.RunUntil(() => EngineHost.CurrentScene == "3_tutorial");
			GameServer.User user = TestGame.Server.World.Users[Load.LoadString("UUID")];
			user.Money = 4321;

			EngineHost.Reset();
			PlayMakerFSM.ClearEventHandlers();
			GameStart.Scenes.Register(TestGame.Server.Url);
			TestGame.BootToTitle();
			TestGame.Tap("TitlePanel GameStart");
			TestGame.RunUntil(() => EngineHost.CurrentScene == "4_main" && GameObject.Find("main_top") != null);
			EngineHost.Frame();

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
