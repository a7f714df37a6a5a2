/*
 * Drives the game through TestGame taps and frame runs against the in-process server, then checks
 * that the client's saved data and the server's user record agree. A test builds a player, enters
 * the garden, taps windows and waits with RunUntil for a visible change before it asserts. The
 * outage tests stop the server inside a TestGame.OnOwnServer block given the data directory, and
 * check the alert text again after that block returns. OpenMailbox is the menu route to the
 * mailbox.
 */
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
		public void ABadgeBoughtWithStarsTakesItsPriceAndIsKept()
		{
			GameServer.User user = TestGame.NewPlayer("Rue");
			TestGame.ToGarden();
			// Index 2 of the client's user data is the value compared with user.Star below; it is
			// read before the purchase so the wait can see it change.
			int stars = msystem.LoadUserData()[2];

			SocialJobTests.OpenFriendList();
			TestGame.Tap("Friend_List(Clone) TouchMenuBtn Friend_List(Clone)/Object_MenuGrid/Button_5", "Moonbangoo(Clone) BuyBadgeItem", "Confirm_Money(Clone) Confirm");
			// The wait ends on any change, so a wrong price is caught by the asserts below rather
			// than by this wait.
			TestGame.RunUntil(() => msystem.LoadUserData()[2] != stars);

			int price = msystem.SettingLoad("social_item_badge_price_value").ToInt();
			// Example: 10 stars and a price of 3 must leave 7 in the client data.
			Assert.Equal(stars - price, msystem.LoadUserData()[2]);
			Assert.Equal(user.Star, msystem.LoadUserData()[2]);
			Assert.Single(user.Badges);
			// Each badge the server holds must also be in the client's equip inventory, keyed by
			// its number as a string.
			foreach (int badge in user.Badges) Assert.True(msystem.LoadEquipInven(badge.ToString()));
		}

		[Fact]
		public void AnUnreachableServerGivesTheMailboxsAndTheFriendListsConnectionAlert()
		{
			TestGame.OnOwnServer(TestGame.DataDir, () =>
			{
				TestGame.NewPlayer("Basil");
				TestGame.ToGarden();
				// The server is stopped only after the garden has reached its daily reward panel.
				TestGame.RunUntil(() => TestGame.Shown("DailyReward_Panel"));
				TestGame.Server.Stop();

				OpenMailbox();
				TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
				// The mailbox's failed request must raise the alert with text entry 38.
				Assert.Equal(msystem.TextLoad(38), TestGame.AlertText());

				// The friend list asks once, then closes without the loading overlay.
				TestGame.Tap("Alert_Win(Clone) CloseWin", "PublicControl/sceneControl SetAssetBundleFriendIllust");
				TestGame.RunUntil(() => TestGame.Shown("Alert_Win") && TestGame.Loaded());
			});

			// Read after the block returns: the alert still shows the same text, and no friend
			// list window is open.
			Assert.Equal(msystem.TextLoad(38), TestGame.AlertText());
			Assert.False(TestGame.Shown("Friend_List"));
		}

		[Fact]
		public void AnUnreachableServerEndsTheCombineUnlockWithTheConnectionAlert()
		{
			TestGame.OnOwnServer(TestGame.DataDir, () =>
			{
				TestGame.Player("Sorrel", u => u.ExploredCount[1] = 1);
				CollectionJobTests.OpenCombine();
				TestGame.Server.Stop();

				// The unlock is confirmed after the stop, so its request is the one that fails.
				TestGame.Tap("Combine_Panel(Clone) OpenCombineSystem", "Confirm_Money(Clone) Confirm");
				TestGame.RunUntil(() => TestGame.Shown("Alert_Win") && TestGame.Loaded());
			});

			Assert.Equal(msystem.TextLoad(38), TestGame.AlertText());
		}

		[Fact]
		public void TheFriendListReadsTheFriendCountFromTheServersXml()
		{
			GameServer.User user = TestGame.NewPlayer("Ivy");
			// The friend goes into the server's user table and the player's friend list before the
			// garden loads, so the first list request already counts it.
			GameServer.User friend = new GameServer.User { Uuid = "friend-of-ivy", UserKey = "K", Nick = "Fern", LastLogin = DateTime.Now };
			TestGame.Server.World.Users[friend.Uuid] = friend;
			user.Friends.Add(friend.Uuid);
			TestGame.ToGarden();

			TestGame.Tap("PublicControl/sceneControl SetAssetBundleFriendIllust");
			TestGame.RunUntil(() => TestGame.Text("Friend_List(Clone)/Object_Friend_Count") != "");

			// Expected text is the count, a slash and the server's MaxFriends: one friend with a
			// maximum of 50 reads 1 / 50.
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
