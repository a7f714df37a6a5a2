using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameStart;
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
			GameServer.User inviter = TestGame.Server.World.NewUser(0, null);
			inviter.RecommendSerial = "ABCD1234";
			TestGame.ToGarden();
			PublicControl.m_SceneControl.obj_FriendInvitePanel = InvitePrefab();

			TestGame.OpenMenu().TouchedMenu(GameObject.Find("Menu_Panel(Clone)/Menu_Invite"));
			Friend_Invite invite = GameObject.Find("Friend_Invite(Clone)").GetComponent<Friend_Invite>();
			TestGame.RunUntil(() => invite.UI.MyPublicSerialInput.Text != "" && GameObject.Find("Loading(Clone)") == null);
			Assert.Equal(user.RecommendSerial, invite.UI.MyPublicSerialInput.Text);
			Assert.False(invite.UI.SnsPostCoverObject.activeSelf);
			Assert.Equal("+3", TestGame.Text("Friend_Invite(Clone)/RewardItemGrid/1/text_reward_value"));

			invite.UI.FriendPublicSerialInput.value = "abcd1234";
			TestGame.Tap("Friend_Invite(Clone) OnInputPublicSerialClicked");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(1019), TestGame.Text("Alert_Win(Clone)/Label_Content"));
			Assert.Equal(inviter.Uuid, user.RecommendedTarget);
			Assert.Equal(1, inviter.RecommendedCount);
			Assert.Single(inviter.Mails);
		}

		// ---- job 63: a friend's illustration card ----

		[Fact]
		public void AFriendsIllustrationOpensItsCardAndNoIllustrationOpensNone()
		{
			TestGame.NewPlayer("Viewer");
			TestGame.ToGarden();
			PublicManager.m_MainController.panel_friendAvataInfo = TestGame.Window<Friend_AvataInfo>("Friend_AvataInfo", "Object_SeedIcon", "Object_SeedGrade",
				"Object_MandIcon", "Lbl_GroupName", "Lbl_SeedName", "Lbl_MandName", "Lbl_Info1").gameObject;
			Friend_Slot slot = new GameObject("friend_row").AddComponent<Friend_Slot>();

			slot.friend_illust = "0";
			TestGame.Tap("friend_row ShowFriendIllustInfo");
			Assert.False(TestGame.Shown("Friend_AvataInfo"));

			slot.friend_illust = "1";
			TestGame.Tap("friend_row ShowFriendIllustInfo");
			TestGame.RunUntil(() => GameObject.Find("Loading(Clone)") == null);
			Dictionary<string, string> illust = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_illust_list_v2", "id", "1")[0];
			Assert.Equal(illust["info1"], TestGame.Text("Friend_AvataInfo(Clone)/Lbl_MandName"));
			Assert.Equal(msystem.LoadSeedDataTypeDictionary(illust["group"])["name"], TestGame.Text("Friend_AvataInfo(Clone)/Lbl_SeedName"));
		}

		// ---- job 65: offerwall ----

		[Fact]
		public void TheMenusFreeStarsOpensTheOfferwallChoiceAndTapjoysStoreOfferwall()
		{
			TestGame.NewPlayer("Offerer");
			TestGame.ToGarden();

			Menu_Panel menu = TestGame.OpenMenu();
			menu.TouchedMenu(menu.transform.Find("Menu_Adpopcorn").gameObject);
			EngineHost.Frame();
			Select_Offerwall choice = GameObject.Find("Select_Offerwall(Clone)").GetComponent<Select_Offerwall>();
			Assert.False(choice.Button_Adpopcorn.activeSelf);
			Assert.Equal(msystem.SettingLoad("tapjoy_view_android") != "0", choice.Button_Tapjoy.activeSelf);

			string log = Logged(() => TestGame.Tap("Select_Offerwall(Clone) OnClick_OpenTapjoy"));
			Assert.Contains("Tapjoy_ShowPlacement: Store_Offerwall", log);
		}

		// ---- job 66: emoticon buy and apply ----

		[Fact]
		public void AnEmoticonBoughtForStarsIsKeptAndWornInTheSecondSlot()
		{
			GameServer.User user = TestGame.NewPlayer("Smiley");
			TestGame.ToGarden();
			Friend_GetList list = TestGame.Window<Friend_GetList>("Friend_Win", "Object_Friend_Grid", "Object_Request_Badge",
				"Object_Request_Count", "Object_Friend_Count", "Object_Water_Count", "Object_Btn_RemoveToggle", "Btn_PresentTake", "Btn_PresentGive",
				"Object_MenuGrid", "Btn_MoonBanGoo");
			list.Object_Friend_Grid.AddComponent<UIGrid>();
			TestGame.FriendSlot(list.Object_Friend_Grid, "0_user");
			PublicControl.m_SceneControl.obj_FriendPanel = list.gameObject;
			PublicControl.m_SceneControl.Open_Friend_Panel();
			TestGame.RunUntil(() => TestGame.Text("Friend_Win(Clone)/Object_Friend_Count") != "" && GameObject.Find("Loading(Clone)") == null);
			PublicControl.m_SceneControl.obj_MoonBanGoo = MoonbangooPrefab();

			PublicControl.m_SceneControl.Open_ShopMoonBanGoo(1, null);
			EngineHost.Frame();
			GameObject shop = GameObject.Find("Moonbangoo(Clone)");
			shop.SendMessage("BuyEmotionItem", GameObject.Find("Moonbangoo(Clone)/grid_EmoticonItemList/4/buyButton"));
			TestGame.Tap("Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => msystem.LoadEquipInven("4") && GameObject.Find("Loading(Clone)") == null);
			Assert.Equal(5, user.Star);
			Assert.Equal(5, msystem.LoadUserData()[2]);
			Assert.Contains(4, user.Badges);
			Assert.Equal(string.Format(msystem.TextLoad(524), "Smile"), TestGame.Text("Moonbangoo(Clone)/lbl_Result_text"));

			shop.SendMessage("ApplyEmotionItem", shop.transform.Find("grid_EmoticonItemList/4/getCheck").gameObject);
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			Assert.Equal(msystem.TextLoad(531), TestGame.Text("Alert_Win(Clone)/Label_Content"));
			Assert.Equal(4, user.BadgeSlots[2]);
			Assert.Equal("4", Memory.Instance.user_Equip_slot_2_emoti);
		}

		// ---- job 76: more games and the notice site ----

		[Fact]
		public void TheTitlesMoreGamesAndNoticeButtonsOpenTheirSettingsAddresses()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();

			string log = Logged(() => TestGame.Tap("title_main MoreGames", "title_main OpenNotice"));

			Assert.Contains("Application.OpenURL: " + msystem.SettingLoad("MoreGamesURL_AOS"), log);
			Assert.Contains("Application.OpenURL: " + msystem.SettingLoad("notice_site_url"), log);
		}

		// ---- job 80: event explorations ----

		[Fact]
		public void AnEventExplorationOpensOnlyWhileTheServerListsItsEvent()
		{
			TestGame.NewPlayer("Eventer");
			GameServer.GameEvent areaEvent = new GameServer.GameEvent { event_key = 7702, event_type = 2, excute_id = 4, name = "Night walk", Start = DateTime.Now.AddHours(-1), End = DateTime.Now.AddHours(1) };
			Dictionary<string, string> row = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "id", "4")[0];
			TestGame.Server.World.Events.Add(areaEvent);
			try
			{
				TestGame.ToGarden();
				TestGame.RunUntil(() => PublicManager.m_EventManager.m_list_evtstate_Explore.Count == 1);
				Assert.True(msystem.CheckJoGun(row));
				Assert.Equal(7702, PublicManager.m_EventManager.GetEventKey_Explore(4));
			}
			finally
			{
				TestGame.Server.World.Events.Remove(areaEvent);
			}

			PublicManager.m_EventManager.GetEventListFromServer();
			TestGame.RunUntil(() => PublicManager.m_EventManager.m_list_evtstate_Explore.Count == 0);
			Assert.False(msystem.CheckJoGun(row));
		}

		// ---- helpers ----

		/// <summary>What the game logs to the console while act runs.</summary>
		private static string Logged(Action act)
		{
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

		/// <summary>The invite window: serial input and label, share cover, four share buttons, a reward row per db_friend_invite row.</summary>
		private static GameObject InvitePrefab()
		{
			GameObject prefab = Scenes.Prefab("Friend_Invite", typeof(PlayMakerFSM));
			Friend_Invite.UILinker ui = new Friend_Invite.UILinker();
			ui.FriendPublicSerialInput = Scenes.Child(prefab, "FriendPublicSerialInput").AddComponent<UIInput>();
			ui.MyPublicSerialInput = Scenes.Label(Scenes.Child(prefab, "MyPublicSerialInput"));
			ui.SnsPostCoverObject = Scenes.Child(prefab, "SnsPostCoverObject");
			ui.CopyButtonImage = Scenes.Child(prefab, "Copy").AddComponent<tk2dSlicedSprite>();
			ui.FacebookButtonImage = Scenes.Child(prefab, "Facebook").AddComponent<tk2dSlicedSprite>();
			ui.LineButtonImage = Scenes.Child(prefab, "Line").AddComponent<tk2dSlicedSprite>();
			ui.TwitterButtonImage = Scenes.Child(prefab, "Twitter").AddComponent<tk2dSlicedSprite>();
			ui.CopyButtonCollider = ui.CopyButtonImage.gameObject.AddComponent<BoxCollider2D>();
			ui.FacebookButtonCollider = ui.FacebookButtonImage.gameObject.AddComponent<BoxCollider2D>();
			ui.LineButtonCollider = ui.LineButtonImage.gameObject.AddComponent<BoxCollider2D>();
			ui.TwitterButtonCollider = ui.TwitterButtonImage.gameObject.AddComponent<BoxCollider2D>();
			ui.RewardItemGrid = Scenes.Child(prefab, "RewardItemGrid");
			for (int i = 0; i < 2; i++)
			{
				GameObject item = Scenes.Child(ui.RewardItemGrid, i.ToString());
				Scenes.Label(Scenes.Child(item, "text_reward_value"));
				Scenes.Label(Scenes.Child(item, "text_reward_day"));
				Scenes.Child(item, "sprite_check");
				Scenes.Child(item, "sprite_item", typeof(tk2dSprite));
			}
			prefab.AddComponent<Friend_Invite>().UI = ui;
			return prefab;
		}

		/// <summary>The Moonbangoo shop with its buy and change parts and one emoticon slot.</summary>
		private static GameObject MoonbangooPrefab()
		{
			Shop_Moonbangoo shop = TestGame.FullWindow<Shop_Moonbangoo>("Moonbangoo");
			shop.gameObject.AddComponent<Shop_Moonbangoo_buyemoticon>();
			shop.gameObject.AddComponent<Shop_Moonbangoo_changebadge>();
			GameObject slot = Scenes.Child(shop.grid_EmoticonItemList.gameObject, "slot");
			Shop_Moonbangoo_slotemoticon emoticon = slot.AddComponent<Shop_Moonbangoo_slotemoticon>();
			foreach (FieldInfo f in typeof(Shop_Moonbangoo_slotemoticon).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Scenes.Fields(emoticon, f.Name);
			}
			return shop.gameObject;
		}

	}
}
