using System;
using System.Collections.Generic;
using GameStart;
using Syderex.CodeExtensions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 34-54: collection books, combining and materials, house, exploration and the treasure hunt.</summary>
	public class CollectionJobTests
	{
		// ---- 2.4 combining and materials ----

		[Fact]
		public void UnlockingTheCombineSystemPaysItsPriceAndOpensTheMainPanel()
		{
			GameServer.User user = Player("ColOpen", u => u.ExploredCount[1] = 1);
			int money = msystem.LoadUserData()[1];
			combine_main panel = OpenCombine();
			Assert.False(panel.Panel_Main.activeSelf);
			Assert.True(panel.GetComponent<combine_open>().Btn_OpenBtn.activeSelf);

			panel.SendMessage("OpenCombineSystem");
			TestGame.Tap("Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => msystem.LoadCoolTime(4) != null && GameObject.Find("Loading(Clone)") == null);
			EngineHost.Frame();

			int price = msystem.SettingLoad("combine_open_price_value").ToInt();
			Assert.Equal(money - price, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.True(user.CoolTimes.ContainsKey(4));
			Assert.True(GameObject.Find("Combine_Panel(Clone)").GetComponent<combine_main>().Panel_Main.activeSelf);
		}

		[Fact]
		public void TheFreeMaterialGachaGivesAMaterialAndStartsItsCoolTime()
		{
			GameServer.User user = Player("ColGacha", u => u.CoolTimes[4] = new GameServer.CoolTime { End = DateTime.Now.AddMinutes(-1) });
			combine_main panel = OpenCombine();

			panel.SendMessage("GetMaterialItem", new GameObject("Gacha_1"));
			TestGame.Tap("Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => GameObject.Find("Fx_GachaWait(Clone)") != null);
			TestGame.Tap("Fx_GachaWait(Clone) EndPlayEffect");

			int got = 0;
			foreach (KeyValuePair<int, int> m in user.Materials)
			{
				Assert.Equal(m.Value, Memory.Instance.MaterialData.Get(m.Key));
				got += m.Value;
			}
			Assert.Equal(1, got);
			Assert.True(user.CoolTimes[4].End > DateTime.Now.AddMinutes(50));
			Assert.True(DateTime.Parse(msystem.LoadCoolTime(4)[2]) > DateTime.Now.AddMinutes(50));
			Assert.Equal(msystem.TextLoad(356), TestGame.Text("NewFind(Clone)/Object_info_name"));
		}

		[Fact]
		public void TheMaterialInventoryListsHeldMaterialsAndSellingThemPaysCoins()
		{
			GameServer.User user = Player("ColSell", u => u.Materials[2] = 5);
			int money = msystem.LoadUserData()[1];
			PublicControl.m_SceneControl.obj_Combine_Inven = InvenPrefab();
			PublicControl.m_SceneControl.Open_Combine_Inven();
			Assert.Equal("Moon Dust", TestGame.Text("Combine_Inven(Clone)/Object_Grid/slot0/title"));
			Assert.Equal("5", GameObject.Find("Combine_Inven(Clone)/Object_Grid/slot0/count").GetComponent<tk2dTextMesh>().text);
			Assert.Null(GameObject.Find("Combine_Inven(Clone)/Object_Grid/slot1")); // hidden: material 1 is not held

			PublicControl.m_SceneControl.obj_Meterial_Sell = TestGame.Window<combine_mate_sell>("Material_Sell", "Sprite_Icon", "Text_Name", "Text_Price", "Text_Have_Count").gameObject;
			TestGame.Tap("Combine_Inven(Clone)/Object_Grid/slot0 SellingMaterial", "Material_Sell(Clone) ITEM_SELL_ADD", "Material_Sell(Clone) ITEM_SELL_ADD", "Material_Sell(Clone) ConfirmSellItem");
			TestGame.RunUntil(() => Memory.Instance.MaterialData.Get(2) == 3);

			Assert.Equal(money + 2 * 20, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.Equal(3, user.Materials[2]);
			Assert.Equal("3", GameObject.Find("Combine_Inven(Clone)/Object_Grid/slot0/count").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void CombiningMaterialsUsesThemAndGivesOneOfTheRecipesResults()
		{
			GameServer.User user = Player("ColMix", u => u.Materials[1] = 4);
			int money = msystem.LoadUserData()[1];
			PublicControl.m_SceneControl.obj_Combine_Inven = InvenPrefab();
			PublicControl.m_SceneControl.Open_Combine_Inven();
			combine_mate_combine combine = TestGame.Window<combine_mate_combine>("Material_Combine", "Sprite_Icon", "Sprite_Price_Type", "Text_Info", "Text_Info2",
				"Text_Name", "Text_Price", "Text_Have_Count", "Grid_Result");
			for (int i = 0; i < 3; i++) Slot(combine.Grid_Result.gameObject, "r" + i, "icon", "count");
			PublicControl.m_SceneControl.obj_Meterial_Combine = combine.gameObject;

			TestGame.Tap("Combine_Inven(Clone)/Object_Grid/slot0 CombineMaterial", "Material_Combine(Clone) ConfirmCombineItem");
			TestGame.RunUntil(() => Memory.Instance.MaterialData.Get(1) == 1);

			// mate_r1 gives moon dust or star petal; the main result is moon dust.
			Assert.Equal(1, Memory.Instance.MaterialData.Get(2) + Memory.Instance.MaterialData.Get(3));
			Assert.Equal(1, user.Materials[1]);
			Assert.Equal(user.Get(user.Materials, 2), Memory.Instance.MaterialData.Get(2));
			Assert.Equal(money - 50, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
		}

		[Fact]
		public void ACompositeMandrakeTakesTheRecipesMaterialsAndPrice()
		{
			GameServer.User user = Player("ColComp", u => { u.Materials[1] = 2; u.Materials[2] = 1; u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1; });
			int money = msystem.LoadUserData()[1];
			PublicControl.m_SceneControl.obj_Combine_Panel = CombinePrefab();
			combine_info info = TestGame.Window<combine_info>("Combine_Info", "Button_Combine", "Price_Icon", "Price_Value", "Result_Mand_title", "Result_Mand_name",
				"Condition_Mand_icon", "Result_text");
			for (int i = 0; i < 3; i++) info.Slot_Mate[i] = Slot(info.gameObject, "mate" + i, "need_cnt", "need_item_name:text");
			PublicControl.m_SceneControl.obj_Combine_Info = info.gameObject;

			PublicControl.m_SceneControl.Open_Combine_Info("1");
			TestGame.RunUntil(() => TestGame.Text("Combine_Info(Clone)/Result_Mand_name") != "");
			Assert.True(GameObject.Find("Combine_Info(Clone)/Button_Combine").activeSelf);
			TestGame.Tap("Combine_Info(Clone) CombineMandrake");
			TestGame.RunUntil(() => msystem.GetMandCount(2, 1) == 1);

			Assert.Equal(1, user.Get(user.Mandrakes, GameServer.User.MandrakeKey(2, 1)));
			Assert.Equal(0, Memory.Instance.MaterialData.Get(1) + Memory.Instance.MaterialData.Get(2));
			Assert.Equal(0, user.Get(user.Materials, 1) + user.Get(user.Materials, 2));
			Assert.Equal(money - 200, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
		}


		// ---- 2.6 exploration ----

		[Fact]
		public void TheExplorationMapMarksAreasWithAnOpenExplorationAndHidesAnIdleEventArea()
		{
			Player("ColMap", null);
			OpenTamhumMain();

			Assert.Equal("Sunny Meadow", TestGame.Text("Tamhum_Main(Clone)/area_list/1/Area_Name/Name"));
			Assert.Equal("1", GameObject.Find("Tamhum_Main(Clone)/area_list/1/count").GetComponent<tk2dTextMesh>().text);
			Assert.Equal("UI_Point_Red", GameObject.Find("Tamhum_Main(Clone)/area_list/1").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Null(GameObject.Find("Tamhum_Main(Clone)/area_list/10"));
		}

		[Fact]
		public void StartingAnExplorationAloneTakesItsPriceAndRunsOnTheServer()
		{
			GameServer.User user = Player("ColTrip", null);
			int money = msystem.LoadUserData()[1];
			OpenTamhumMain();
			PublicControl.m_SceneControl.obj_Tamhum_List = TamhumListPrefab();
			PublicManager.m_MainController.panel_selectfriend = TestGame.Window<System_SelectFriend>("Select_Friend", "Friend_Count_Max").gameObject;

			GameObject.Find("Tamhum_Main(Clone)").SendMessage("TouchedArea", GameObject.Find("Tamhum_Main(Clone)/area_list/1"));
			TestGame.RunUntil(() => GameObject.Find("Tamhum_List(Clone)/grid_List/slot0") != null && TestGame.Text("Tamhum_List(Clone)/grid_List/slot0/Label_title") != "");
			Assert.Equal("Walk to the Pond", TestGame.Text("Tamhum_List(Clone)/grid_List/slot0/Label_title"));
			TestGame.Tap("Tamhum_List(Clone)/grid_List/slot0 TamhumStart", "Select_Friend(Clone) ConfirmSelect", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => user.Running != null && msystem.LoadUserData()[1] != money);

			Assert.Equal(1, user.Running.ExploreId);
			Assert.Equal(money - 50, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
		}

		[Fact]
		public void AFinishedExplorationPaysItsRewardAndCountsAsDone()
		{
			GameServer.User user = Player("ColBack", u => u.Running = new GameServer.Explore { ExploreId = 1, End = DateTime.Now.AddMinutes(-1), RewardType = 1, RewardId = 1, RewardCount = 100 });
			int money = msystem.LoadUserData()[1];
			PublicControl.m_SceneControl.obj_Tamhum_Gogo = TamhumGogoPrefab();
			OpenTamhumMain();
			TestGame.RunUntil(() => TestGame.Shown("Tamhum_Gogo"));

			TestGame.Tap("Tamhum_Gogo(Clone) TamhumCompleteTouched");
			TestGame.RunUntil(() => msystem.LoadTamhumData(1) == 1);

			Assert.Null(user.Running);
			Assert.Equal(1, user.ExploredCount[1]);
			Assert.Equal(money + 100, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
		}

		[Fact]
		public void ATreasureHuntWalkPaysItsCoinsAndMarksTheSlotFound()
		{
			GameServer.User user = Player("ColDig", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1); // the avatar's mandrake: slot 0 can be played
			int money = msystem.LoadUserData()[1];
			Memory.Instance.ResetTreasureMandrake = true;
			Tamhum_goguma_main hunt = TestGame.Window<Tamhum_goguma_main>("Tamhum_Goguma", "MandrakeGrid");
			hunt.EventBanner = Scenes.Child(hunt.gameObject, "EventBanner").AddComponent<PlayMakerFSM>();
			for (int i = 0; i < 6; i++)
			{
				GameObject slot = Slot(hunt.MandrakeGrid, "slot" + i, "button_reuse", "Label_aleady_use", "Label_no_have", "icon_mandrake");
				Scenes.Child(Scenes.Child(slot, "button_use"), "hit");
				Scenes.Label(Scenes.Child(Scenes.Child(slot, "slot_name"), "label_mandname"));
				Scenes.Label(Scenes.Child(Scenes.Child(slot, "slot_count"), "label_count"));
			}
			PublicControl.m_SceneControl.obj_Tamhum_Goguma = hunt.gameObject;
			PublicControl.m_SceneControl.obj_Tamhum_Goguma_result = Scenes.Prefab("Tamhum_Goguma_Result", typeof(PlayMakerFSM), typeof(Tamhum_goguma_result));

			PublicControl.m_SceneControl.Open_Tamhum_Goguma();
			TestGame.RunUntil(() => GameObject.Find("Tamhum_Goguma(Clone)/MandrakeGrid/0/slot_name/label_mandname") != null && TestGame.Text("Tamhum_Goguma(Clone)/MandrakeGrid/0/slot_name/label_mandname") != "");
			Assert.Equal(6, user.TreasureSlots.Count);
			Assert.False(Memory.Instance.ResetTreasureMandrake);
			GameObject.Find("Tamhum_Goguma(Clone)").SendMessage("TouchStartSelect", GameObject.Find("Tamhum_Goguma(Clone)/MandrakeGrid/0/button_use/hit"));
			TestGame.Tap("Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => user.TreasureDone.Count == 1 && msystem.LoadUserData()[1] != money);

			Assert.True(msystem.LoadUserData()[1] > money);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
		}

		// ---- 2.3 collection ----

		[Fact]
		public void ACollectionRewardIsGrantedOnceItsMandrakeIsHeldAndShownAsAFind()
		{
			GameServer.User user = Player("ColQuest", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			int money = msystem.LoadUserData()[1];
			bool done = false;
			CollectionReward_Reward reward = new GameObject("Reward").AddComponent<CollectionReward_Reward>();
			reward.collectionRewardId = "1";
			reward.collectionTake = true;
			reward.m_DelResult = () => done = true;

			reward.SendMessage("GetReward");
			TestGame.RunUntil(() => done);

			Assert.Equal(money + 100, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.Contains(1, user.CollectQuestsDone);
			Assert.True(Memory.Instance.LoadCollectionReward[0]);
			Assert.Equal("100", TestGame.Text("NewFind(Clone)/Object_info_title"));
			Assert.Equal(msystem.TextLoad(87), TestGame.Text("NewFind(Clone)/Object_info_name"));
		}

		[Fact]
		public void AMandrakeInfoCardNamesTheMandrakeAndItsSeed()
		{
			Player("ColCard", null);
			PublicManager.m_MainController.panel_mandrakeInfo = TestGame.Window<Friend_AvataInfo>("Mandrake_Info", "Object_SeedIcon", "Object_SeedGrade", "Object_MandIcon",
				"Lbl_GroupName", "Lbl_SeedName", "Lbl_MandName", "Lbl_Info1").gameObject;

			PublicManager.m_MainController.MandrakeInfo("0", "1", "Found in the garden");
			TestGame.RunUntil(() => GameObject.Find("Loading(Clone)") == null);

			Assert.Equal("Garden Folk" + Environment.NewLine + "Sleepy Radi", TestGame.Text("Mandrake_Info(Clone)/Lbl_MandName"));
			Assert.Equal(msystem.LoadSeedDataTypeDictionary("1")["name"], TestGame.Text("Mandrake_Info(Clone)/Lbl_SeedName"));
			Assert.Equal("Found in the garden", TestGame.Text("Mandrake_Info(Clone)/Lbl_Info1"));
		}

		// ---- helpers ----

		private static void OpenTamhumMain()
		{
			Tamhum_Main main = TestGame.Window<Tamhum_Main>("Tamhum_Main", "area_list");
			Scenes.Fields(main.gameObject.AddComponent<Tamhum_goguma>(), "obj_new_label");
			for (int i = 0; i < 3; i++)
			{
				GameObject area = Slot(main.area_list, "area" + i, "count");
				Scenes.Label(Scenes.Child(Scenes.Child(area, "Area_Name"), "Name"));
			}
			PublicControl.m_SceneControl.obj_Tamhum_Main = main.gameObject;
			PublicControl.m_SceneControl.Open_Tamhum_Main();
			TestGame.RunUntil(() => GameObject.Find("Loading(Clone)") == null);
		}

		private static GameObject TamhumListPrefab()
		{
			Tamhum_List list = TestGame.Window<Tamhum_List>("Tamhum_List", "List_Grid", "Label_AreaTitle", "Label_AreaCount", "grid_List", "wrap_List");
			for (int i = 0; i < 3; i++)
			{
				GameObject slot = Slot(list.grid_List.gameObject, "slot" + i, "Label_title:text", "Label_reward:text", "Label_text:text", "Sprite_Mandrake", "Sprite_BG");
				slot.AddComponent<Tamhum_Slot>();
				Scenes.Label(Scenes.Child(Scenes.Child(slot, "Button_Start"), "Label"));
				Slot(slot, "Condition_Frame", "Icon_time", "Label_time:count", "Label_friend:count", "Icon_price", "Label_price:count");
			}
			return list.gameObject;
		}

		private static GameObject TamhumGogoPrefab()
		{
			Tamhum_Gogo gogo = TestGame.Window<Tamhum_Gogo>("Tamhum_Gogo", "Main_Sprite_BG", "FriendInfo_AvataIcon", "FriendInfo_MandCount", "FriendInfo_IllustCount",
				"FriendInfo_UserName", "FriendInfo_UserComment", "FriendInfo_RequestButton", "FriendInfo_InfoIcon", "Main_Label_RestTime", "Main_Label_TitleText",
				"Main_Label_RewardText", "Main_Label_DisableCanceling", "Main_Button_Cancel", "Main_Button_Instance", "Main_Button_Complete");
			gogo.Main_Sprite_BG.gameObject.AddComponent<PlayMakerFSM>();
			for (int i = 0; i < 5; i++)
			{
				gogo.CharaList[i] = Scenes.Child(gogo.gameObject, "Chara" + i, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(PlayMakerFSM));
				gogo.CharaFocus[i] = Scenes.Child(gogo.gameObject, "Focus" + i);
			}
			return gogo.gameObject;
		}

		/// <summary>A guest made through the title, its server state set up, then back in the garden with the new-find window ready.</summary>
		private static GameServer.User Player(string nick, Action<GameServer.User> setup)
		{
			GameServer.User user = TestGame.NewPlayer(nick);
			if (setup != null) setup(user);
			TestGame.ToGarden();
			NewFind_Mandrake find = TestGame.Window<NewFind_Mandrake>("NewFind", "Object_type_title", "Object_background2", "Object_mandrake", "Object_info_no:text",
				"Object_info_title:text", "Object_info_name:text", "TwitterCommitCheck", "TwitterCommitButton", "TwitterCommitButtonText");
			find.Object_mandrake.AddComponent<tk2dSprite>();
			PublicControl.m_SceneControl.obj_NewFindMandPanel = find.gameObject;
			return user;
		}

		private static combine_main OpenCombine()
		{
			PublicControl.m_SceneControl.obj_Combine_Panel = CombinePrefab();
			fx_gacha_wait fx = TestGame.Window<fx_gacha_wait>("Fx_GachaWait", "handle");
			PublicControl.m_EffectControl.Fx_GachaWait = fx.gameObject;
			PublicControl.m_SceneControl.Open_Combine_Main();
			combine_main panel = GameObject.Find("Combine_Panel(Clone)").GetComponent<combine_main>();
			TestGame.RunUntil(() => panel.Panel_Main.activeSelf != panel.Panel_Unlock.activeSelf);
			return panel;
		}

		private static GameObject CombinePrefab()
		{
			GameObject prefab = Scenes.Prefab("Combine_Panel", typeof(PlayMakerFSM));
			Scenes.Fields(prefab.AddComponent<combine_main>(), "Panel_Main", "Panel_Unlock", "Label_gacha1_time", "Gacha1_Price_Icon", "Gacha1_Price_Text",
				"Gacha2_Price_Icon", "Gacha2_Price_Text", "Ticket_B_Icon", "Ticket_B_Count", "Ticket_S_Icon", "Ticket_S_Count", "Ticket_B_Icon_Sprite", "Ticket_S_Icon_Sprite");
			Scenes.Fields(prefab.AddComponent<combine_open>(), "Btn_OpenBtn", "Open_Price_Type", "Open_Price_Value");
			combine_list list = Scenes.Fields(prefab.AddComponent<combine_list>(), "List_Count", "DragPanel", "grid_List", "CategoriMenu",
				"CateButton_Mix", "CateButton_Event", "CateButton_Special");
			for (int i = 0; i < 2; i++) Slot(list.grid_List.gameObject, "slot" + i, "0_icon", "state").AddComponent<combine_list_slot>();
			return prefab;
		}

		private static GameObject InvenPrefab()
		{
			combine_inven inven = TestGame.Window<combine_inven>("Combine_Inven", "Object_Grid");
			for (int i = 0; i < 2; i++) Slot(inven.Object_Grid.gameObject, "slot" + i, "icon", "count", "title:text", "dis:text").AddComponent<combine_inven_slot>();
			return inven.gameObject;
		}

		/// <summary>A list slot: children that are sprites (names without "count"), counts (tk2dTextMesh) or labels (":text").</summary>
		private static GameObject Slot(GameObject parent, string name, params string[] children)
		{
			GameObject slot = Scenes.Child(parent, name, typeof(tk2dSprite));
			foreach (string child in children)
			{
				if (child.EndsWith(":text")) Scenes.Label(Scenes.Child(slot, child.Substring(0, child.Length - 5)));
				else Scenes.Child(slot, child.Replace(":count", ""), child.Contains("cnt") || child.Contains("count") ? typeof(tk2dTextMesh) : typeof(tk2dSprite));
			}
			return slot;
		}

	}
}
