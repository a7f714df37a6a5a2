/*
 * Checks the friend invite, friends' illustration cards, the offerwall choice, buying and wearing
 * an emoticon, the title screen's outbound links and event explorations by tapping the game's own
 * objects. Tests add extra users or events directly in TestGame.Server.World, then compare server
 * records, client values and tk2d labels. Logged captures the game's console output during an
 * action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Syderex.CodeExtensions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Friend invite, friend cards, offerwall, emoticons, more games and events (jobs.md §2.7-2.8), through the game's own scripts.</summary>
	public class MoreSocialJobTests
	{
		// ---- job 62: friend invite ----

		[Fact]
		public void TheInviteShowsTheOwnSerialAndAFriendsSerialCountsForTheFriend()
		{
			GameServer.User user = TestGame.NewPlayer("Invitee");
			// One friend already recommended, so the first reward row should show checked.
			user.RecommendedCount = 1;
			GameServer.User inviter = TestGame.Server.World.NewUser(0, null);
			// The serial is stored in upper case while the tap below types it in lower case, and
			// the test expects the lookup to match anyway.
			inviter.RecommendSerial = "ABCD1234";
			TestGame.ToGarden();

			// The menu's invite button shows only during the invite event (setting friend_invite_event); this is the line it calls.
			TestGame.Tap("PublicControl/sceneControl Open_Friend_Invite_Panel");
			Friend_Invite invite = GameObject.Find("Friend_Invite(Clone)").GetComponent<Friend_Invite>();
			// The panel has loaded once the player's own serial is in its input.
			TestGame.RunUntil(() => invite.UI.MyPublicSerialInput.Text != "" && TestGame.Loaded());
			Assert.Equal(user.RecommendSerial, invite.UI.MyPublicSerialInput.Text);
			Assert.False(invite.UI.SnsPostCoverObject.activeSelf);
			Assert.Equal("+3", TestGame.Text("Friend_Invite(Clone)/RewardItemGrid/1/text_reward_value"));
			// One friend recommended: the first reward is checked.
			Assert.Equal(Vector3.one, GameObject.Find("Friend_Invite(Clone)/RewardItemGrid/0/sprite_check").transform.localScale);
			Assert.Equal(Vector3.zero, GameObject.Find("Friend_Invite(Clone)/RewardItemGrid/1/sprite_check").transform.localScale);

			// Insert types the text into the input field before the submit tap.
			TestGame.Tap("Friend_Invite(Clone)/FriendPublicSerialInput Insert abcd1234", "Friend_Invite(Clone) OnInputPublicSerialClicked");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(1019), TestGame.AlertText());
			// The server links the player to the inviter, counts one recommendation for the
			// inviter and sends it a single mail.
			Assert.Equal(inviter.Uuid, user.RecommendedTarget);
			Assert.Equal(1, inviter.RecommendedCount);
			Assert.Single(inviter.Mails);
		}

		// ---- job 63: a friend's illustration card ----

		[Fact]
		public void AFriendsIllustrationOpensItsCardAndNoIllustrationOpensNone()
		{
			GameServer.User user = TestGame.NewPlayer("Viewer");
			// Illustration "0" is the one expected to open no card, and "1" the one whose card is
			// checked below.
			foreach (string id in new string[] { "0", "1" })
			{
				GameServer.User friend = TestGame.Server.World.NewUser(0, null);
				friend.Nick = "Illust" + id;
				friend.AvataIllust = id;
				friend.Friends.Add(user.Uuid);
				user.Friends.Add(friend.Uuid);
			}
			TestGame.ToGarden();
			SocialJobTests.OpenFriendList();

			TestGame.Tap("Friend_List(Clone)/Object_Friend_Grid/1 ShowFriendIllustInfo");
			TestGame.RunUntil(TestGame.Loaded);
			Assert.False(TestGame.Shown("Friend_AvataInfo"));

			TestGame.Tap("Friend_List(Clone)/Object_Friend_Grid/2 ShowFriendIllustInfo");
			TestGame.RunUntil(TestGame.Loaded);
			// The expected text comes from the illustration table's row with id 1: info1 fills the
			// name label, and group picks the seed whose name is shown.
			Dictionary<string, string> illust = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "id", "1")[0];
			Assert.Equal(illust["info1"], TestGame.Text("Friend_AvataInfo(Clone)/Lbl_MandName"));
			Assert.Equal(msystem.LoadSeedDataTypeDictionary(illust["group"])["name"], TestGame.Text("Friend_AvataInfo(Clone)/Lbl_SeedName"));
		}

		// ---- job 65: offerwall ----

		[Fact]
		public void TheMenusFreeStarsOpensTheOfferwallChoiceWithTapjoyAsTheSettingSays()
		{
			TestGame.NewPlayer("Offerer");
			TestGame.ToGarden();

			TestGame.OpenMenu();
			// The menu's free-stars button shows only where setting offerwall_menu_android allows; this is what it calls.
			TestGame.Tap("Menu_Panel(Clone) OpenStarShop");
			Select_Offerwall choice = GameObject.Find("Select_Offerwall(Clone)").GetComponent<Select_Offerwall>();
			// Adpopcorn's button stays hidden, while Tapjoy's follows the tapjoy_view_android
			// setting and shows unless it is "0".
			Assert.False(choice.Button_Adpopcorn.activeSelf);
			Assert.Equal(msystem.SettingLoad("tapjoy_view_android") != "0", choice.Button_Tapjoy.activeSelf);

		}

		// ---- job 66: emoticon buy and apply ----

		[Fact]
		public void AnEmoticonBoughtForStarsIsKeptAndWornInTheSecondSlot()
		{
			GameServer.User user = TestGame.NewPlayer("Smiley");
			TestGame.ToGarden();
			SocialJobTests.OpenFriendList();

			// Opens the emoticon badge on the player's own entry, picks item 4 in the change
			// window and confirms, then buys item 4 in the shop and accepts the star price.
			TestGame.Tap("Friend_List(Clone) OpenBadgeItem Friend_List(Clone)/Object_Friend_Grid/0_user/user_emoticon",
				"Friend_ChangeEmoticon(Clone) TouchedItem Friend_ChangeEmoticon(Clone)/obj_Grid/none=4/button", "Confirm_Win(Clone) Confirm",
				"Moonbangoo(Clone) BuyEmotionItem Moonbangoo(Clone)/grid_EmoticonItemList/4/buyButton", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => msystem.LoadEquipInven("4") && TestGame.Loaded());
			Assert.Equal(5, user.Star);
			Assert.Equal(5, msystem.LoadUserData()[2]);
			Assert.Contains(4, user.Badges);
			Assert.Equal(string.Format(msystem.TextLoad(524), "Smile"), TestGame.Text("Moonbangoo(Clone)/Moonbangoo_Result/lbl_Result_text"));

			// Applying is expected to put emoticon 4 in badge slot 2 on the server and in the
			// client's user_Equip_slot_2_emoti.
			TestGame.Tap("Moonbangoo(Clone) ApplyEmotionItem Moonbangoo(Clone)/grid_EmoticonItemList/4/getCheck");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			Assert.Equal(msystem.TextLoad(531), TestGame.AlertText());
			Assert.Equal(4, user.BadgeSlots[2]);
			Assert.Equal("4", Memory.Instance.user_Equip_slot_2_emoti);
		}

		// ---- job 76: more games and the notice site ----

		[Fact]
		public void TheTitlesMoreGamesAndNoticeButtonsOpenTheirSettingsAddresses()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();

			// Each button's address is checked through the console lines that the two taps
			// produce.
			string log = Logged(() => TestGame.Tap("title_main MoreGames", "title_main OpenNotice"));

			Assert.Contains("Application.OpenURL: " + msystem.SettingLoad("MoreGamesURL_AOS"), log);
			Assert.Contains("Application.OpenURL: " + msystem.SettingLoad("notice_site_url"), log);
		}

		// ---- job 80: event explorations ----

		[Fact]
		public void AnEventExplorationsAreaShowsOnTheMapWhileTheServerListsItsEvent()
		{
			TestGame.NewPlayer("Eventer");
			// The event runs from an hour ago to an hour ahead, so it is current while the test
			// runs.
			GameServer.GameEvent areaEvent = new GameServer.GameEvent { event_key = 7702, event_type = 2, excute_id = 4, name = "Night walk", Start = DateTime.Now.AddHours(-1), End = DateTime.Now.AddHours(1) };
			TestGame.Server.World.Events.Add(areaEvent);
			// The event is removed in finally, so later tests that share the server world do not
			// see it even if a wait fails.
			try
			{
				TestGame.ToGarden();
				TestGame.RunUntil(() => PublicManager.m_EventManager.m_list_evtstate_Explore.Count > 0); // the garden's event list is in, as a player's later tap finds it
				TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Main");
				TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Main") && TestGame.Loaded());
			}
			finally
			{
				TestGame.Server.World.Events.Remove(areaEvent);
			}

			// Area 10's count is read after the finally block; the map had already loaded while
			// the event was listed.
			Assert.Equal("1", GameObject.Find("Tamhum_Main(Clone)/area_list/10/count").GetComponent<tk2dTextMesh>().text);
		}

		// ---- helpers ----

		/// <summary>What the game logs to the console while act runs.</summary>
		private static string Logged(Action act)
		{
			// Kept so the real console can be restored whether act returns or throws.
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				act();
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}

	}
}
