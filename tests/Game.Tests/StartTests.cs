/*
 * Plays the game from launch through the title, tutorial and garden by tapping named objects one
 * frame apart through TestGame, then checks scenes, objects, saved data and the server's user
 * record. Each test begins on a new device, so no saved data or engine state carries over between
 * tests. Restart keeps saved data and the server, so a second launch on the same device can be
 * checked. The last test runs against its own server over a copied data folder and rewrites its
 * version file between launches.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void ANewGuestTapsThroughTheTutorialToTheGardenWithItsPots()
		{
			GameServer.User user = TestGame.NewPlayer("Seedling");
			TestGame.RunUntil(() => TestGame.Shown("Tutorial_Win"));
			// Nine tutorial pages, each advanced by the window's next button and then a tap on the
			// focused element.
			for (int step = 1; step <= 9; step++) TestGame.Tap("Tutorial_Win(Clone) DetailNext", "Tutorial_Focus(Clone) TouchedFocus");
			TestGame.Tap("Tutorial_Focus(Clone) TouchedFocus", "Story_Panel(Clone) StartStory_AleadyDownAsset");
			// Text returns null while the label is missing, so this waits until the label exists
			// and shows some text.
			TestGame.RunUntil(() => TestGame.Text("Story_Panel(Clone)/Object_Story_Name") != "");
			TestGame.Tap("Story_Panel(Clone) StoryNext", "Story_Panel(Clone) StoryNext", "Story_Panel(Clone) StoryNext", "Story_Panel(Clone) CloseWin");
			// Steps 11 to 15 repeat the same pair of taps; after step 13 an alert comes up and
			// must be closed before the next step.
			for (int step = 11; step <= 15; step++)
			{
				TestGame.Tap("Tutorial_Win(Clone) DetailNext", "Tutorial_Focus(Clone) TouchedFocus");
				if (step == 13) TestGame.Tap("Alert_Win(Clone) CloseWin");
			}
			TestGame.Tap("Tutorial_Win(Clone) DetailNext");
			TestGame.RunUntil(() => EngineHost.CurrentScene == "4_main" && GameObject.Find("main_top") != null);

			// Checks the server's record right after the tutorial, then checks the garden's three
			// pot objects at unit scale on a second launch.
			foreach (int pot in new int[] { 5, 6, 7 }) Assert.Equal(1001, user.CoolTimes[pot].ItemId);
			TestGame.ToGarden();
			for (int n = 1; n <= 3; n++) Assert.Equal(Vector3.one, GameObject.Find("Garden_Pot/Pot" + n).transform.localScale);
		}

		[Fact]
		public void AReturningPlayerReachesTheGardenWithTheServersState()
		{
			GameServer.User user = TestGame.NewPlayer("Bud");
			// Set on the server before the next launch, so the client must load it: the saved user
			// data (index 1) and the coin label both show it.
			user.Money = 4321;

			TestGame.ToGarden();

			Assert.Equal(4321, msystem.LoadUserData()[1]);
			Assert.Equal("4321", GameObject.Find("main_top/label_have_coin").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void ThePrivacyAgreementIsAskedOnTheTitleUntilItIsAgreed()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();
			TestGame.RunUntil(() => TestGame.Shown("Privacy"));
			TestGame.Tap("Privacy(Clone) SendEvent agree");
			Assert.False(TestGame.Shown("Privacy"));

			// Saved data is kept, so reaching the nickname window without the agreement shows that
			// it was stored by the first launch.
			TestGame.Restart();
			EngineHost.LoadScene("0_logo");
			TestGame.RunUntil(() => GameObject.Find("TitlePanel") != null);
			TestGame.Tap("TitlePanel GameStart");
			TestGame.RunUntil(() => TestGame.Shown("NickName"));
			Assert.False(TestGame.Shown("Privacy"));
		}

		[Fact]
		public void AWrongPasswordShowsTheTitlesAlertAndStaysOnTheTitle()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();

			TestGame.Tap("title_main Open_Account_Panel", "Account_Main(Clone) Login_Syderex", "Confirm_Win(Clone) Confirm",
				"Account_ResetPass(Clone)/Step_1_Login/input_userid Insert nobody", "Account_ResetPass(Clone)/Step_1_Login/input_userpw Insert secret",
				"Account_ResetPass(Clone) LoginSyderex");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal("2_title", EngineHost.CurrentScene);
			// A failed login leaves no UUID saved.
			Assert.Equal(string.Empty, Load.LoadString("UUID"));
		}

		[Fact]
		public void AnOlderClientGetsTheUpdateAlertAndAServerUnderMaintenanceItsNotice()
		{
			// The resource server's files, its version newer than the client's 100.
			string data = Directory.CreateTempSubdirectory("game-data").FullName;
			// Bundles are linked rather than copied; the www files are copied so that rewriting
			// Version.cfg never touches the shared data folder.
			Directory.CreateSymbolicLink(Path.Combine(data, "bundles"), Path.Combine(TestGame.DataDir, "bundles"));
			string www = Path.Combine(TestGame.DataDir, "www");
			foreach (string file in Directory.GetFiles(www, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(data, "www", Path.GetRelativePath(www, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			string version = Path.Combine(data, "www", "assetbundle", "Android", "v1", "Version.cfg");
			File.WriteAllText(version, "<version value=\"101\" />");
			TestGame.OnOwnServer(data, () =>
			{
				TestGame.NewDevice();
				TestGame.Boot();
				TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
				Assert.Equal("A new version is available." + Environment.NewLine + "Please update the game.", TestGame.AlertText());
				Assert.Equal("1_update", EngineHost.CurrentScene);

				// Version 0 is not newer than the client's, so the second launch shows no update
				// alert and stops on the server notice while still in 1_update.
				File.WriteAllText(version, "<version value=\"0\" />");
				TestGame.Restart();
				EngineHost.LoadScene("0_logo");
				TestGame.RunUntil(() => TestGame.Shown("Server_State"));
				Assert.Equal("1_update", EngineHost.CurrentScene);
				Assert.False(TestGame.Shown("Alert_Win"));
			});
		}
	}
}
