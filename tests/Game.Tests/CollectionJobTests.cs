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

			TestGame.Tap("Combine_Panel(Clone) OpenCombineSystem", "Confirm_Money(Clone) Confirm");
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
			GameServer.User user = Player("ColGacha", Unlocked);
			OpenCombine();

			TestGame.Tap("Combine_Panel(Clone) GetMaterialItem Combine_Panel(Clone)/Panel_Main/Gacha_1", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("NewFind_Mandrake") && GameObject.Find("Loading(Clone)") == null);

			int got = 0;
			foreach (KeyValuePair<int, int> m in user.Materials)
			{
				Assert.Equal(m.Value, Memory.Instance.MaterialData.Get(m.Key));
				got += m.Value;
			}
			Assert.Equal(1, got);
			Assert.True(user.CoolTimes[4].End > DateTime.Now.AddMinutes(50));
			Assert.True(DateTime.Parse(msystem.LoadCoolTime(4)[2]) > DateTime.Now.AddMinutes(50));
			Assert.Equal(msystem.TextLoad(356), TestGame.Text("NewFind_Mandrake(Clone)/Object_info_name"));
		}

		[Fact]
		public void TheMaterialInventoryListsHeldMaterialsAndSellingThemPaysCoins()
		{
			GameServer.User user = Player("ColSell", u => { Unlocked(u); u.Materials[2] = 5; });
			int money = msystem.LoadUserData()[1];
			OpenCombine();
			TestGame.Tap("Combine_Panel(Clone) OpenMaterialInven");
			Assert.Equal("Moon Dust", TestGame.Text("Combine_Inven(Clone)/Object_Grid/slot0/title"));
			Assert.Equal("5", GameObject.Find("Combine_Inven(Clone)/Object_Grid/slot0/count").GetComponent<tk2dTextMesh>().text);
			Assert.Null(GameObject.Find("Combine_Inven(Clone)/Object_Grid/slot1")); // hidden: materials 1 and 3 are not held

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
			GameServer.User user = Player("ColMix", u => { Unlocked(u); u.Materials[1] = 4; });
			int money = msystem.LoadUserData()[1];
			OpenCombine();

			TestGame.Tap("Combine_Panel(Clone) OpenMaterialInven", "Combine_Inven(Clone)/Object_Grid/slot0 CombineMaterial", "Material_Combine(Clone) ConfirmCombineItem");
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
			GameServer.User user = Player("ColComp", u => { Unlocked(u); u.Materials[1] = 2; u.Materials[2] = 1; u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1; });
			int money = msystem.LoadUserData()[1];
			OpenCombine();

			TestGame.Tap("Combine_Panel(Clone)/grid_List/slot0 TouchedItem");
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
		public void StartingAnExplorationWithAFriendTakesItsPriceAndRunsOnTheServerWithTheHelper()
		{
			GameServer.User friend = TestGame.Server.World.NewUser(0, null);
			GameServer.User user = Player("ColTrip", u =>
			{
				friend.Friends.Add(u.Uuid);
				u.Friends.Add(friend.Uuid);
			});
			int money = msystem.LoadUserData()[1];
			OpenTamhumMain();

			TestGame.Tap("Tamhum_Main(Clone) TouchedArea Tamhum_Main(Clone)/area_list/1");
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_List"));
			Assert.Equal("Walk to the Pond", TestGame.Text("Tamhum_List(Clone)/grid_List/slot0/Label_title"));
			TestGame.Tap("Tamhum_List(Clone)/grid_List/slot0 TamhumStart");
			TestGame.RunUntil(() => TestGame.ShownWin("Select_Friend"));
			TestGame.Tap("Select_Friend(Clone)/obj_Grid/slot1/check OnClick", "Select_Friend(Clone) ConfirmSelect", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => user.Running != null && msystem.LoadUserData()[1] != money);

			Assert.Equal(1, user.Running.ExploreId);
			Assert.Equal(new string[] { friend.Uuid }, user.Running.Helpers);
			Assert.Equal(money - 50, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
		}

		[Fact]
		public void AFinishedExplorationPaysItsRewardAndCountsAsDone()
		{
			GameServer.User user = Player("ColBack", u => u.Running = new GameServer.Explore { ExploreId = 1, End = DateTime.Now.AddMinutes(-1), RewardType = 1, RewardId = 1, RewardCount = 100 });
			int money = msystem.LoadUserData()[1];
			TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Main");
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Gogo"));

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
			TestGame.RunUntil(() => Memory.Instance.ResetTreasureMandrake); // the day's first login: new treasure slots
			int money = msystem.LoadUserData()[1];

			TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Goguma");
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Goguma"));
			Assert.Equal(6, user.TreasureSlots.Count);
			Assert.False(Memory.Instance.ResetTreasureMandrake);
			TestGame.Tap("Tamhum_Goguma(Clone) TouchStartSelect Tamhum_Goguma(Clone)/MandrakeGrid/0/button_use/hit", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => user.TreasureDone.Count == 1 && msystem.LoadUserData()[1] != money);

			Assert.True(msystem.LoadUserData()[1] > money);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Goguma_Result"));
			Assert.NotEqual("0", GameObject.Find("Tamhum_Goguma_Result(Clone)/GetCoinCount").GetComponent<tk2dTextMesh>().text); // the walk's steps were taken
		}

		// ---- 2.3 collection ----

		[Fact]
		public void ACollectionRewardIsGrantedOnceItsMandrakeIsHeldAndShownAsAFind()
		{
			GameServer.User user = Player("ColQuest", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			int money = msystem.LoadUserData()[1];
			OpenRewards();

			TestGame.Tap("CollectionReward_Panel(Clone)/Object_Grid/row0/reward GetReward");
			TestGame.RunUntil(() => user.CollectQuestsDone.Contains(1) && TestGame.Shown("NewFind_Mandrake"));

			Assert.Equal(money + 100, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.Contains(1, user.CollectQuestsDone);
			Assert.True(Memory.Instance.LoadCollectionReward[0]);
			Assert.Equal("100", TestGame.Text("NewFind_Mandrake(Clone)/Object_info_title"));
			Assert.Equal(msystem.TextLoad(87), TestGame.Text("NewFind_Mandrake(Clone)/Object_info_name"));
		}

		[Fact]
		public void AMandrakeInfoCardNamesTheMandrakeAndItsSeed()
		{
			Player("ColCard", null);
			OpenRewards();

			TestGame.Tap("CollectionReward_Panel(Clone)/Object_Grid/row0/1 ShowDetail");
			TestGame.RunUntil(() => TestGame.ShownWin("Mandrake_Info"));

			Assert.Equal("Garden Folk" + Environment.NewLine + "Sleepy Radi", TestGame.Text("Mandrake_Info(Clone)/Lbl_MandName"));
			Assert.Equal(msystem.LoadSeedDataTypeDictionary("1")["name"], TestGame.Text("Mandrake_Info(Clone)/Lbl_SeedName"));
			Assert.Equal(string.Format(msystem.TextLoad(470), 0, "1"), TestGame.Text("Mandrake_Info(Clone)/Lbl_Info1"));
		}

		// ---- helpers ----

		/// <summary>The combine system unlocked earlier, its free gacha ready.</summary>
		private static void Unlocked(GameServer.User u)
		{
			u.CoolTimes[4] = new GameServer.CoolTime { End = DateTime.Now.AddMinutes(-1) };
		}

		private static void OpenTamhumMain()
		{
			TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Main");
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Main") && GameObject.Find("Loading(Clone)") == null);
		}

		private static void OpenRewards()
		{
			TestGame.Tap("PublicControl/sceneControl Open_CollectionReward_Panel 0");
			TestGame.RunUntil(() => TestGame.ShownWin("CollectionReward_Panel") && GameObject.Find("Loading(Clone)") == null);
		}

		/// <summary>A guest made through the title, its server state set up, then back in the garden.</summary>
		private static GameServer.User Player(string nick, Action<GameServer.User> setup)
		{
			GameServer.User user = TestGame.NewPlayer(nick);
			if (setup != null) setup(user);
			TestGame.ToGarden();
			return user;
		}

		private static combine_main OpenCombine()
		{
			TestGame.Tap("PublicControl/sceneControl Open_Combine_Main");
			TestGame.RunUntil(() => GameObject.Find("Combine_Panel(Clone)") != null);
			combine_main panel = GameObject.Find("Combine_Panel(Clone)").GetComponent<combine_main>();
			TestGame.RunUntil(() => panel.Panel_Main.activeSelf != panel.Panel_Unlock.activeSelf);
			return panel;
		}
	}
}
