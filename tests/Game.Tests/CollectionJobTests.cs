/*
 * Drives the game's combine, exploration, treasure hunt and collection screens from start to
 * finish. Each test seeds a server-side user through TestGame.Player, taps scene objects through
 * TestGame.Tap and waits with TestGame.RunUntil until the client has caught up. It then checks
 * that the server record, the client copies in msystem and Memory, and the tk2d labels on screen
 * all agree. Client coins are read from msystem.LoadUserData()[1] before the action, so the change
 * can be checked against the server's Money. The private helpers open the panels and build shared
 * seed state: an unlocked combine cool time, or a running pond exploration.
 */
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
			// The player has one exploration of area 1 counted and no cool time 4, and the asserts
			// below expect the panel to come up locked, with only the open button active.
			GameServer.User user = TestGame.Player("ColOpen", u => u.ExploredCount[1] = 1);
			// Read before the unlock so that the price can be subtracted from it afterwards.
			int money = msystem.LoadUserData()[1];
			combine_main panel = OpenCombine();
			Assert.False(panel.Panel_Main.activeSelf);
			Assert.True(panel.GetComponent<combine_open>().Btn_OpenBtn.activeSelf);

			// Each Tap string names a scene object and a method on it; a third part, where
			// present, names another object. The second tap here accepts the money prompt that the
			// unlock raises.
			TestGame.Tap("Combine_Panel(Clone) OpenCombineSystem", "Confirm_Money(Clone) Confirm");
			// Waiting for cool time 4 to appear on the client shows that the server's unlock reply
			// has been applied; the extra Frame lets the panel switch views before it is checked.
			TestGame.RunUntil(() => msystem.LoadCoolTime(4) != null && TestGame.Loaded());
			EngineHost.Frame();

			int price = msystem.SettingLoad("combine_open_price_value").ToInt();
			Assert.Equal(money - price, msystem.LoadUserData()[1]);
			// The server's Money must match the client's copy, not just the local subtraction.
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.True(user.CoolTimes.ContainsKey(4));
			Assert.True(GameObject.Find("Combine_Panel(Clone)").GetComponent<combine_main>().Panel_Main.activeSelf);
		}

		[Fact]
		public void TheFreeMaterialGachaGivesAMaterialAndStartsItsCoolTime()
		{
			// Unlocked gives cool time 4 an end a minute in the past, so the draw is available at
			// once.
			GameServer.User user = TestGame.Player("ColGacha", Unlocked);
			OpenCombine();

			// Gacha_1 is the draw whose cool time is checked below, and the confirm accepts its
			// prompt.
			TestGame.Tap("Combine_Panel(Clone) GetMaterialItem Combine_Panel(Clone)/Panel_Main/Gacha_1", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("NewFind_Mandrake") && TestGame.Loaded());

			// Each material the server granted must match the client's MaterialData count, and all
			// of them together must add up to exactly one.
			int got = 0;
			foreach (KeyValuePair<int, int> m in user.Materials)
			{
				Assert.Equal(m.Value, Memory.Instance.MaterialData.Get(m.Key));
				got += m.Value;
			}
			Assert.Equal(1, got);
			Assert.Equal(msystem.TextLoad(356), TestGame.Text("NewFind_Mandrake(Clone)/Object_info_name"));

			// The setting is read as minutes: the server holds that long, and the reopened panel counts it down.
			TimeSpan held = user.CoolTimes[4].End - DateTime.Now;
			// The minute of slack covers the time taken by the draw and the waits; with a setting
			// of 60, anything from 59 to 60 minutes left passes.
			Assert.InRange(held.TotalMinutes, msystem.SettingLoad("combine_gacha_cooltime").ToInt() - 1, msystem.SettingLoad("combine_gacha_cooltime").ToInt());
			TestGame.RunUntil(() => !string.IsNullOrEmpty(TestGame.Text("Combine_Panel(Clone)/Label_gacha1_time")));
			// Example: with 0 h 59 min 30 s left, the format gets 0, 59 and 30.
			string countdown = string.Format(msystem.TextLoad(359), (int)held.TotalHours, held.Minutes, held.Seconds);
			Assert.StartsWith(countdown.Substring(0, countdown.LastIndexOf(' ')), TestGame.Text("Combine_Panel(Clone)/Label_gacha1_time")); // hours and minutes; the seconds run on
		}

		[Fact]
		public void ThePaidAndTheTicketMaterialDrawsTakeTheirStarsAndTicket()
		{
			// The player starts with one of item 141, which the ticket draw below must use up.
			GameServer.User user = TestGame.Player("ColDraw", u => { Unlocked(u); u.Inventory[141] = 1; });
			OpenCombine();

			TestGame.Tap("Combine_Panel(Clone) GetMaterialItem Combine_Panel(Clone)/Panel_Main/Gacha_2", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("NewFind_Mandrake") && TestGame.Loaded());
			// The paid draw is expected to take every star the new player starts with, on the
			// server and in the top bar.
			Assert.Equal(0, user.Star);
			Assert.Equal("0", GameObject.Find("main_top/label_have_star").GetComponent<tk2dTextMesh>().text);
			// Only a positive total is needed here, while the ticket draw below must add exactly
			// one.
			int drawn = Materials(user);
			Assert.True(drawn > 0);

			// The find window is closed first so the combine panel's Ticket_B button can be
			// reached; this draw is confirmed through Confirm_Win rather than a money prompt.
			TestGame.Tap("NewFind_Mandrake(Clone) CloseWin", "Combine_Panel(Clone) GetMaterialItemTicket Combine_Panel(Clone)/Panel_Main/Ticket_B", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("NewFind_Mandrake") && TestGame.Loaded());
			Assert.Equal(0, user.Inventory[141]);
			Assert.Equal(drawn + 1, Materials(user));
		}

		[Fact]
		public void TheMaterialInventoryListsHeldMaterialsAndSellingThemPaysCoins()
		{
			// Only material 2 is held (five of it), so the grid should fill just its first slot.
			GameServer.User user = TestGame.Player("ColSell", u => { Unlocked(u); u.Materials[2] = 5; });
			int money = msystem.LoadUserData()[1];
			OpenCombine();
			TestGame.Tap("Combine_Panel(Clone) OpenMaterialInven");
			Assert.Equal("Moon Dust", TestGame.Text("Combine_Inven(Clone)/Object_Grid/slot0/title"));
			Assert.Equal("5", GameObject.Find("Combine_Inven(Clone)/Object_Grid/slot0/count").GetComponent<tk2dTextMesh>().text);
			Assert.Null(GameObject.Find("Combine_Inven(Clone)/Object_Grid/slot1")); // hidden: materials 1 and 3 are not held

			// The two ITEM_SELL_ADD taps set the sale to two units: 5 held leaves 3, and the
			// asserts expect 2 × 20 coins.
			TestGame.Tap("Combine_Inven(Clone)/Object_Grid/slot0 SellingMaterial", "Material_Sell(Clone) ITEM_SELL_ADD", "Material_Sell(Clone) ITEM_SELL_ADD", "Material_Sell(Clone) ConfirmSellItem");
			// The test waits on the client's count so the reply is applied before the label and
			// the coins are read.
			TestGame.RunUntil(() => Memory.Instance.MaterialData.Get(2) == 3);

			Assert.Equal(money + 2 * 20, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.Equal(3, user.Materials[2]);
			Assert.Equal("3", GameObject.Find("Combine_Inven(Clone)/Object_Grid/slot0/count").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void CombiningMaterialsUsesThemAndGivesOneOfTheRecipesResults()
		{
			GameServer.User user = TestGame.Player("ColMix", u => { Unlocked(u); u.Materials[1] = 4; });
			int money = msystem.LoadUserData()[1];
			OpenCombine();

			// The asserts below expect three of material 1 to be spent (4 down to 1) along with 50
			// coins.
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
			// The materials are given in exactly the amounts the slot 0 recipe takes, so the
			// asserts can expect both counts to fall to zero; the result expected is mandrake (2,
			// 1).
			GameServer.User user = TestGame.Player("ColComp", u => { Unlocked(u); u.Materials[1] = 2; u.Materials[2] = 1; u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1; });
			int money = msystem.LoadUserData()[1];
			OpenCombine();

			TestGame.Tap("Combine_Panel(Clone)/grid_List/slot0 TouchedItem");
			// The info window fills its result name once it has loaded, so the button check waits
			// for that.
			TestGame.RunUntil(() => TestGame.Text("Combine_Info(Clone)/Result_Mand_name") != "");
			Assert.True(GameObject.Find("Combine_Info(Clone)/Button_Combine").activeSelf);
			TestGame.Tap("Combine_Info(Clone) CombineMandrake");
			// The wait is on the client's count; the server record is compared afterwards.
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
			// A null setup keeps the new player's default state.
			TestGame.Player("ColMap", null);
			OpenTamhumMain();

			Assert.Equal("Sunny Meadow", TestGame.Text("Tamhum_Main(Clone)/area_list/1/Area_Name/Name"));
			Assert.Equal("1", GameObject.Find("Tamhum_Main(Clone)/area_list/1/count").GetComponent<tk2dTextMesh>().text);
			// The red point sprite marks area 1 as having an open exploration, and area 10, the
			// event area, has no object while no event runs.
			Assert.Equal("UI_Point_Red", GameObject.Find("Tamhum_Main(Clone)/area_list/1").GetComponent<tk2dSprite>().CurrentSprite.name);
			Assert.Null(GameObject.Find("Tamhum_Main(Clone)/area_list/10"));
		}

		[Fact]
		public void StartingAnExplorationWithAFriendTakesItsPriceAndRunsOnTheServerWithTheHelper()
		{
			// The friend is created first so that its Uuid can be linked both ways inside the
			// player's setup.
			GameServer.User friend = TestGame.Server.World.NewUser(0, null);
			GameServer.User user = TestGame.Player("ColTrip", u =>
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
			// Ticking slot1's check, confirming the selection and then confirming the price starts
			// the trip with that friend.
			TestGame.Tap("Select_Friend(Clone)/obj_Grid/slot1/check OnClick", "Select_Friend(Clone) ConfirmSelect", "Confirm_Win(Clone) Confirm");
			// The test waits for both the server's Running and the client's coin change, so
			// neither assert below reads a value before it has moved.
			TestGame.RunUntil(() => user.Running != null && msystem.LoadUserData()[1] != money);

			Assert.Equal(1, user.Running.ExploreId);
			Assert.Equal(new string[] { friend.Uuid }, user.Running.Helpers);
			Assert.Equal(money - 50, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
		}

		[Fact]
		public void AFinishedExplorationPaysItsRewardAndOpensTheNextOneOfItsArea()
		{
			// Running(-1) ends a minute in the past, so the trip is ready to complete as soon as
			// its window opens.
			GameServer.User user = TestGame.Player("ColBack", u => { u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1; u.Running = Running(-1); });
			int money = user.Money;
			OpenRunning();

			TestGame.Tap("Tamhum_Gogo(Clone) TamhumCompleteTouched");
			TestGame.RunUntil(() => TestGame.Shown("Confirm_Win") && TestGame.Loaded());

			Assert.Null(user.Running);
			Assert.Equal(1, user.ExploredCount[1]);
			// Running's reward (type 1, id 1, count 100) is expected to land as 100 coins.
			Assert.Equal(money + 100, user.Money);
			Assert.Equal(user.Money.ToString(), GameObject.Find("main_top/label_have_coin").GetComponent<tk2dTextMesh>().text);
			// The walk to the pond is done and the hill's mandrake is held: the hill's exploration takes the pond's place.
			TestGame.Tap("Confirm_Win(Clone) Confirm", "Tamhum_Main(Clone) TouchedArea Tamhum_Main(Clone)/area_list/1");
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_List"));
			Assert.Equal("Climb the Hill", TestGame.Text("Tamhum_List(Clone)/grid_List/slot0/Label_title"));
		}

		[Fact]
		public void AnExplorationCancelledOnTheWayEndsWithoutItsReward()
		{
			// Running(60) leaves an hour to go, so this is a stop halfway through.
			GameServer.User user = TestGame.Player("ColStop", u => u.Running = Running(60));
			int money = user.Money;
			OpenRunning();

			TestGame.Tap("Tamhum_Gogo(Clone) TamhumCancel", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal("The exploration has been cancelled.", TestGame.AlertText());
			Assert.Null(user.Running);
			// No reward and no refund: the server's money is unchanged.
			Assert.Equal(money, user.Money);
			Assert.False(TestGame.Shown("Tamhum_Gogo"));
		}

		[Fact]
		public void AnExplorationFinishedNowCostsStarsForEachHalfHourLeft()
		{
			GameServer.User user = TestGame.Player("ColNow", u => u.Running = Running(60));
			OpenRunning();

			TestGame.Tap("Tamhum_Gogo(Clone) TamhumNowComplete", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Confirm_Win") && TestGame.Loaded());

			// An hour left is two half hours at five stars each, taken from a starting ten, which
			// leaves zero.
			Assert.Equal(10 - 2 * 5, user.Star);
			Assert.Equal(user.Star.ToString(), GameObject.Find("main_top/label_have_star").GetComponent<tk2dTextMesh>().text);
			Assert.Null(user.Running);
			Assert.Equal(1, user.ExploredCount[1]);
		}

		[Fact]
		public void ATreasureHuntWalkPaysItsCoinsAndMarksTheSlotFound()
		{
			GameServer.User user = TestGame.Player("ColDig", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1); // the avatar's mandrake: slot 0 can be played
			TestGame.RunUntil(() => Memory.Instance.ResetTreasureMandrake); // the day's first login: new treasure slots
			int money = msystem.LoadUserData()[1];

			TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Goguma");
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Goguma"));
			// After the window opens, the reset flag reads false, so a later open within the day
			// does not roll again.
			Assert.Equal(6, user.TreasureSlots.Count);
			Assert.False(Memory.Instance.ResetTreasureMandrake);
			// Slot 0's use button starts the walk, and the confirm accepts it.
			TestGame.Tap("Tamhum_Goguma(Clone) TouchStartSelect Tamhum_Goguma(Clone)/MandrakeGrid/0/button_use/hit", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => user.TreasureDone.Count == 1 && msystem.LoadUserData()[1] != money);

			// The coin gain is not fixed, so only its direction and the server match are checked.
			Assert.True(msystem.LoadUserData()[1] > money);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Goguma_Result"));
			Assert.NotEqual("0", GameObject.Find("Tamhum_Goguma_Result(Clone)/GetCoinCount").GetComponent<tk2dTextMesh>().text); // the walk's steps were taken
		}

		[Fact]
		public void ALaterStartOfTheDayShowsTheServersTreasureSlotsAndPlaysThem()
		{
			GameServer.User user = TestGame.Player("ColDig2", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Goguma");
			// The first open rolls the day's six slots on the server.
			TestGame.RunUntil(() => user.TreasureSlots.Count == 6 && TestGame.Loaded());
			user.LastLoginRewardDay = DateTime.Today; // the day's login reward taken: no new slots on the next start
			int[] second = user.TreasureSlots[2];
			Dictionary<string, string> mandrake = msystem.GetMandrakeData((second[0] - 3).ToString(), second[1].ToString());

			// Going back to the garden and reopening checks that the second start shows the stored
			// slots: Assert.Equal below compares the slot's array contents with the earlier copy.
			TestGame.ToGarden();
			int money = msystem.LoadUserData()[1];
			TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Goguma");
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Goguma"));
			Assert.Equal(mandrake["character_title"] + " " + mandrake["character_name"], TestGame.Text("Tamhum_Goguma(Clone)/MandrakeGrid/1/slot_name/label_mandname"));
			TestGame.Tap("Tamhum_Goguma(Clone) TouchStartSelect Tamhum_Goguma(Clone)/MandrakeGrid/0/button_use/hit", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => user.TreasureDone.Count == 1 && msystem.LoadUserData()[1] != money);

			Assert.Equal(second, user.TreasureSlots[2]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
		}

		// ---- 2.3 collection ----

		[Fact]
		public void ACollectionRewardIsGrantedOnceItsMandrakeIsHeldAndShownAsAFind()
		{
			GameServer.User user = TestGame.Player("ColQuest", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			int money = msystem.LoadUserData()[1];
			// Holding mandrake (0, 1) is what the test needs for row0's reward to be granted and
			// for quest 1 to be marked done.
			TestGame.OpenRewards();

			TestGame.Tap("CollectionReward_Panel(Clone)/Object_Grid/row0/reward GetReward");
			TestGame.RunUntil(() => user.CollectQuestsDone.Contains(1) && TestGame.Shown("NewFind_Mandrake"));

			Assert.Equal(money + 100, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.True(Memory.Instance.LoadCollectionReward[0]);
			// For this coin reward, the find window shows the amount as its title.
			Assert.Equal("100", TestGame.Text("NewFind_Mandrake(Clone)/Object_info_title"));
			Assert.Equal(msystem.TextLoad(87), TestGame.Text("NewFind_Mandrake(Clone)/Object_info_name"));
		}

		[Fact]
		public void AMandrakeInfoCardNamesTheMandrakeAndItsSeed()
		{
			TestGame.Player("ColCard", null);
			TestGame.OpenRewards();

			// Tapping cell 1 of row0 opens the info card for that entry.
			TestGame.Tap("CollectionReward_Panel(Clone)/Object_Grid/row0/1 ShowDetail");
			TestGame.RunUntil(() => TestGame.ShownWin("Mandrake_Info"));

			// The name label puts the title and the name on two lines, separated by
			// Environment.NewLine.
			Assert.Equal("Garden Folk" + Environment.NewLine + "Sleepy Radi", TestGame.Text("Mandrake_Info(Clone)/Lbl_MandName"));
			Assert.Equal(msystem.LoadSeedDataTypeDictionary("1")["name"], TestGame.Text("Mandrake_Info(Clone)/Lbl_SeedName"));
			Assert.Equal(string.Format(msystem.TextLoad(470), 0, "1"), TestGame.Text("Mandrake_Info(Clone)/Lbl_Info1"));
		}

		// ---- helpers ----

		/// <summary>The combine system unlocked earlier, its free gacha ready.</summary>
		private static void Unlocked(GameServer.User u)
		{
			// Any End in the past leaves cool time 4 present but already expired.
			u.CoolTimes[4] = new GameServer.CoolTime { End = DateTime.Now.AddMinutes(-1) };
		}

		/// <summary>An exploration of the pond (100 coins) that ends in minutes.</summary>
		private static GameServer.Explore Running(int minutes)
		{
			// A negative minutes value gives a trip that has already ended.
			return new GameServer.Explore { ExploreId = 1, End = DateTime.Now.AddMinutes(minutes), RewardType = 1, RewardId = 1, RewardCount = 100 };
		}

		/// <summary>The exploration map with the running exploration's window on it.</summary>
		private static void OpenRunning()
		{
			TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Main");
			// The wait is for the running trip's window on top of the map, not just the map
			// itself.
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Gogo") && TestGame.Loaded());
		}

		private static int Materials(GameServer.User user)
		{
			int count = 0;
			// Adds every held count, whatever the material.
			foreach (int n in user.Materials.Values) count += n;
			return count;
		}

		private static void OpenTamhumMain()
		{
			TestGame.Tap("PublicControl/sceneControl Open_Tamhum_Main");
			TestGame.RunUntil(() => TestGame.ShownWin("Tamhum_Main") && TestGame.Loaded());
		}

		internal static combine_main OpenCombine()
		{
			TestGame.Tap("PublicControl/sceneControl Open_Combine_Main");
			// The panel is first found by name, then its component is kept so the next wait can
			// poll it.
			TestGame.RunUntil(() => GameObject.Find("Combine_Panel(Clone)") != null);
			combine_main panel = GameObject.Find("Combine_Panel(Clone)").GetComponent<combine_main>();
			// Exactly one of the two views must be active before the panel is returned, so callers
			// see it settled as either locked or unlocked.
			TestGame.RunUntil(() => panel.Panel_Main.activeSelf != panel.Panel_Unlock.activeSelf);
			return panel;
		}
	}
}
