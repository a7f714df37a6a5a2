using System;
using Syderex.CodeExtensions;
using GameStart;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The jobs' request families against the server stand-in, and the error paths their callers handle.</summary>
	public class NetworkTests
	{
		[Fact]
		public void StartUpsAccountCheckAndServerTimeSetTheReturningPlayersAccount()
		{
			GameServer.User user = TestGame.NewPlayer("Moss");
			user.AccountType = 2;
			user.AccountId = "moss_gardener";

			TestGame.Restart();
			TestGame.BootToTitle();

			Assert.Equal(2, Memory.Instance.Account);
			Assert.Equal("moss_gardener", Memory.Instance.userid);
			Assert.Equal(DateTime.Now.Hour, Memory.Instance.SeverTimeHour);
		}

		[Fact]
		public void AnAccountTheServerNoLongerKnowsGetsTheContactOrResetChoice()
		{
			GameServer.User user = TestGame.NewPlayer("Gone");
			TestGame.Server.World.Users.Remove(user.Uuid);

			TestGame.Restart();
			EngineHost.LoadScene("0_logo");
			TestGame.RunUntil(() => TestGame.Shown("Confirm_Win2"));

			Assert.Equal("1_update", EngineHost.CurrentScene);
			Assert.Contains(msystem.TextLoad(268), TestGame.Text("Confirm_Win2(Clone)/Label_Content"));
		}

		[Fact]
		public void AHarvestAddsTheMandrakesCoinsOnBothSides()
		{
			GameServer.User user = TestGame.NewPlayer("Sage");
			// The tutorial plants pot 1 (cool-time pot_id[1]); this player skipped it. All flowers ripe.
			user.CoolTimes[Memory.Instance.pot_id[1]] = new GameServer.CoolTime { ItemId = 1001, Length = 86400, End = DateTime.Now.AddDays(1) };
			foreach (GameServer.Flower f in user.Flowers.Values) f.Start = DateTime.Now.AddHours(-1);
			TestGame.ToGarden();
			int before = msystem.LoadUserData()[1];

			TestGame.Tap("Garden_Pot/Pot1/Flower1 TouchedFlower");
			TestGame.RunUntil(() => msystem.LoadUserData()[1] != before);

			int coin = msystem.GetMandrakeData("0", "1")["coin"].ToInt();
			Assert.Equal(before + coin, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.Equal(1, msystem.GetMandCount(0, 1));
		}

		[Fact]
		public void ABadgeBoughtWithStarsTakesItsPriceAndIsKept()
		{
			GameServer.User user = TestGame.NewPlayer("Rue");
			TestGame.ToGarden();
			int stars = msystem.LoadUserData()[2];

			SocialJobTests.OpenFriendList();
			TestGame.Tap("Friend_List(Clone) TouchMenuBtn Friend_List(Clone)/Object_MenuGrid/Button_5", "Moonbangoo(Clone) BuyBadgeItem", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => msystem.LoadUserData()[2] != stars);

			int price = msystem.SettingLoad("social_item_badge_price_value").ToInt();
			Assert.Equal(stars - price, msystem.LoadUserData()[2]);
			Assert.Equal(user.Star, msystem.LoadUserData()[2]);
			Assert.Single(user.Badges);
			foreach (int badge in user.Badges) Assert.True(msystem.LoadEquipInven(badge.ToString()));
		}

		[Fact]
		public void TheMailboxShowsTheServersMailCounts()
		{
			GameServer.User user = TestGame.NewPlayer("Clover");
			user.Mails.Add(new GameServer.Mail { Idx = user.NextMailIdx++, ItemType = 1, ItemId = 1, ItemCount = 100, Sent = DateTime.Now, Title = "Gift", Message = "Coins" });
			user.Mails.Add(new GameServer.Mail { Idx = user.NextMailIdx++, Sent = DateTime.Now, Title = "News", Message = "Hello" });
			TestGame.ToGarden();

			RPGTextMesh header = OpenMailbox();
			TestGame.RunUntil(() => header.Text != "");

			Assert.Equal(string.Format(msystem.TextLoad(101), 2, 1), header.Text);
		}

		[Fact]
		public void AnUnreachableServerGivesTheMailboxsConnectionAlert()
		{
			GameServer.Server shared = TestGame.Server;
			TestGame.Server = GameServer.Server.Start(0, TestGame.DataDir);
			try
			{
				TestGame.NewPlayer("Basil");
				TestGame.ToGarden();
				TestGame.RunUntil(() => TestGame.Shown("DailyReward_Panel"));
				TestGame.Server.Stop();

				OpenMailbox();
				TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			}
			finally
			{
				TestGame.Server = shared;
			}

			Assert.Equal(msystem.TextLoad(38), TestGame.Text("Alert_Win(Clone)/Label_Content"));
		}

		[Fact]
		public void TheFriendListReadsTheFriendCountFromTheServersXml()
		{
			GameServer.User user = TestGame.NewPlayer("Ivy");
			GameServer.User friend = new GameServer.User { Uuid = "friend-of-ivy", UserKey = "K", Nick = "Fern", LastLogin = DateTime.Now };
			TestGame.Server.World.Users[friend.Uuid] = friend;
			user.Friends.Add(friend.Uuid);
			TestGame.ToGarden();

			TestGame.Tap("PublicControl/sceneControl SetAssetBundleFriendIllust");
			TestGame.RunUntil(() => TestGame.Text("Friend_List(Clone)/Object_Friend_Count") != "");

			Assert.Equal("1 / " + TestGame.Server.World.MaxFriends, TestGame.Text("Friend_List(Clone)/Object_Friend_Count"));
		}

		// ---- helpers ----

		/// <summary>The mailbox opened from the main menu.</summary>
		private static RPGTextMesh OpenMailbox()
		{
			TestGame.OpenMenu();
			TestGame.Tap("Menu_Panel(Clone) TouchedMenu Menu_Panel(Clone)/Menu_mail");
			return GameObject.Find("Mail_Win(Clone)/label_new_mail").GetComponent<RPGTextMesh>();
		}
	}
}
