/*
 * Drives the garden's pots, flowers, sprinkler, skins, backgrounds, ladybug, video reward and
 * exploration countdown through touches, then checks both the server's User record and the device
 * copy read back through msystem. Each test makes a player with TestGame.NewPlayer, edits its
 * server-side cooldowns, flowers, coins, stars or mandrakes before TestGame.ToGarden, and waits
 * with RunUntil for the state to settle. Plant and Grow set pot and flower times on the server,
 * Fsm reaches an object's PlayMaker graph to read its events, and OpenSprinklerInfo enters the
 * garden and opens the sprinkler's info window. Host settings such as FixedTimeStep,
 * TestAnswersFinished and added server events are set back after use so later tests see the
 * defaults.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The garden's jobs (jobs.md §2.2), each through the first commit's own scripts as the garden joins them.</summary>
	public class GardenJobTests
	{
		[Fact]
		public void TheGardenShowsOwnedPotsGrowingFlowersTheSeedingSignAndTheServersDayOrNight()
		{
			GameServer.User user = TestGame.NewPlayer("Garden16");
			// Pot 1 holds seed 1001 whose time ended ten seconds ago, so its Harvest sign turns to
			// UI_Pot_Seeding.
			Plant(user, 1, 1001, -10);
			GameServer.Flower first = user.Flowers[1];
			// Started 20 minutes ago with 3600 seconds to grow, the flower has 40 minutes left,
			// shown as "40" beside the minutes sign UI_time_m.
			first.Start = DateTime.Now.AddMinutes(-20);
			first.Length = first.OriginLength = 3600;
			TestGame.ToGarden();
			TestGame.RunUntil(() => GameObject.Find("Pot1").transform.Find("Harvest").GetComponent<tk2dSprite>().CurrentSprite.name == "UI_Pot_Seeding");

			Assert.Equal(Vector3.one, GameObject.Find("Pot1").transform.localScale);
			// Pot 2 is not owned: its zero scale hides it while Pot2_buy shows its buy text.
			Assert.Equal(Vector3.zero, GameObject.Find("Pot2").transform.localScale);
			Assert.Equal(string.Format(msystem.TextLoad(48), 2), GameObject.Find("Pot2_buy/PotBuy_Text").GetComponent<RPGTextMesh>().Text);
			Assert.Equal("flower_0_1", TestGame.Sprite("Garden_Pot/Pot1/Flower1"));
			Assert.Equal("UI_time_m", TestGame.Sprite("Garden_Pot/Pot1/Flower1/_time_show"));
			Assert.Equal("40", GameObject.Find("Garden_Pot/Pot1/Flower1/_time_value").GetComponent<tk2dTextMesh>().text);
			// Server hours 6 to 17 give the day background Garden_BG_0; hour 18 or hour 5, for
			// example, gives Garden_BG_1.
			bool day = 6 <= Memory.Instance.SeverTimeHour && Memory.Instance.SeverTimeHour < 18;
			Assert.Equal(day ? "Garden_BG_0" : "Garden_BG_1", TestGame.Sprite("Garden_MainBg/obj_bg"));
		}

		[Fact]
		public void BuyingAPotForItsOpenPriceOpensItOnBothSides()
		{
			GameServer.User user = TestGame.NewPlayer("Garden17");
			TestGame.ToGarden();

			// Coins spent elsewhere: the server refuses, and the alert comes without the loading overlay.
			int money = user.Money;
			// The coins are kept aside and put back after the refusal so that the second try can
			// pay.
			user.Money = 0;
			TestGame.Tap("Pot2 TouchedPotBuy", "Garden_Pot_Open(Clone) OpenCoin", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win") && TestGame.Loaded());
			Assert.Equal(msystem.TextLoad(38), TestGame.AlertText());
			user.Money = money;

			// The retry closes the refusal alert first, then repeats the same three touches.
			TestGame.Tap("Alert_Win(Clone) CloseWin", "Pot2 TouchedPotBuy", "Garden_Pot_Open(Clone) OpenCoin", "Confirm_Win(Clone) Confirm");
			// The pot's cooldown record appearing on the device is the sign that the purchase
			// finished.
			TestGame.RunUntil(() => msystem.LoadCoolTime(Memory.Instance.pot_id[2]) != null);

			Assert.Equal(1001, user.CoolTimes[Memory.Instance.pot_id[2]].ItemId);
			// The purchase takes all the restored coins, leaving 0 both on the server and in the
			// device's user data.
			Assert.Equal(0, user.Money);
			Assert.Equal(0, msystem.LoadUserData()[1]);
			Assert.Equal(Vector3.one, GameObject.Find("Pot2").transform.localScale);
		}

		[Fact]
		public void TheMysterySeedPlantsARandomSeedOfItsSetInAnEmptyPot()
		{
			GameServer.User user = TestGame.NewPlayer("Garden18");
			// Pot 1's seed 1001 ended ten seconds ago, so the pot is empty and BuyItem of the
			// detail view plants at once.
			Plant(user, 1, 1001, -10);
			TestGame.ToGarden();

			TestGame.Tap("Pot1 TouchedPot", "Shop_PotList(Clone)/Object_Detail_view BuyItem");
			// The new planting runs a day, so an end more than an hour from now marks it as done.
			TestGame.RunUntil(() => DateTime.Parse(msystem.LoadCoolTime(5)[2]) > DateTime.Now.AddHours(1));

			Assert.Contains(user.CoolTimes[5].ItemId, new[] { 1001, 1002 });
			string[] pot = msystem.LoadCoolTime(5);
			// Field 3 holds the seed number, ItemId minus 1000 (1002 gives "2"), and field 4 is
			// "1" here, where the coin-unlocked seed 1 below stores "0".
			Assert.Equal(new[] { (user.CoolTimes[5].ItemId - 1000).ToString(), "1" }, new[] { pot[3], pot[4] });
			// The range 86300 to 86400 allows up to 100 seconds of test time after a day-long
			// planting.
			Assert.InRange((user.CoolTimes[5].End - DateTime.Now).TotalSeconds, 86300, 86400);
		}

		[Fact]
		public void ASeedTypeUnlockedForCoinsCanThenBePlanted()
		{
			GameServer.User user = TestGame.NewPlayer("Garden19");
			Plant(user, 1, 1001, -10);
			TestGame.ToGarden();

			// Slot 1 of the pot's shop list is "Sprout Seed", so BuyItem first asks to confirm its
			// coin unlock.
			TestGame.Tap("Pot1 TouchedPot", "Shop_PotList(Clone)/Object_Grid/slot1 TouchedItem");
			TestGame.RunUntil(() => TestGame.Text("Shop_PotList(Clone)/Object_Detail_view/name") == "Sprout Seed");
			TestGame.Tap("Shop_PotList(Clone)/Object_Detail_view BuyItem", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Confirm_Win2"));

			// The unlock records 1 in Illusts and in the seed shop data and costs 100 of the new
			// player's 1000 coins, on both sides.
			Assert.Contains(1, user.Illusts);
			Assert.Equal("1", msystem.LoadSeedShopData()[1]);
			Assert.Equal(900, user.Money);
			Assert.Equal(900, msystem.LoadUserData()[1]);

			// Confirm_Win2 then plants the unlocked seed: device field 3 "1", field 4 "0" and
			// server ItemId 1.
			TestGame.Tap("Confirm_Win2(Clone) Confirm");
			TestGame.RunUntil(() => msystem.LoadCoolTime(5)[4] == "0");
			Assert.Equal(1, user.CoolTimes[5].ItemId);
			Assert.Equal("1", msystem.LoadCoolTime(5)[3]);
		}

		[Fact]
		public void ARunningSeedEventPlantsItsSeedForFree()
		{
			GameServer.User user = TestGame.NewPlayer("Garden18e");
			Plant(user, 1, 1001, -10);
			// Event type 1 with excute_id 2 offers seed 2 for free over the two hours around now;
			// it is removed in finally so no other test sees it.
			GameServer.GameEvent seedEvent = new GameServer.GameEvent { event_key = 7701, event_type = 1, excute_id = 2, name = "Moon week", Start = DateTime.Now.AddHours(-1), End = DateTime.Now.AddHours(1) };
			TestGame.Server.World.Events.Add(seedEvent);
			try
			{
				TestGame.ToGarden();
				// The wait ensures the event manager has listed the seed event before the shop is
				// opened.
				TestGame.RunUntil(() => PublicManager.m_EventManager.m_list_evtstate_Seed.Count == 1);

				TestGame.Tap("Pot1 TouchedPot", "Shop_PotList(Clone)/Object_Grid/slot1 TouchedItem");
				TestGame.RunUntil(() => TestGame.Text("Shop_PotList(Clone)/Object_Detail_view/name") == "Moon Seed");
				TestGame.Tap("Shop_PotList(Clone)/Object_Detail_view BuyItem");
				TestGame.RunUntil(() => msystem.LoadCoolTime(5)[3] == "2");
			}
			finally
			{
				TestGame.Server.World.Events.Remove(seedEvent);
			}

			// Planted through the event, the pot holds ItemId 2002 and the coins stay at 1000.
			Assert.Equal(2002, user.CoolTimes[5].ItemId);
			Assert.Equal(1000, user.Money);
			Assert.Empty(PublicManager.m_EventManager.m_list_evtstate_Seed);
		}

		[Fact]
		public void PotInfoShowsTheSeedAndSellsTheMissingRareMandrakeForStars()
		{
			GameServer.User user = TestGame.NewPlayer("Garden21");
			Plant(user, 1, 1, 0);
			Grow(user, 3000);
			// Mandrakes 1 to 3 are held ten each, while the rare one, MandrakeKey(1, 1), is not
			// yet held.
			for (int id = 1; id <= 3; id++) user.Mandrakes[id] = 10;
			TestGame.ToGarden();

			TestGame.Tap("Pot1 TouchedPot");
			TestGame.RunUntil(() => TestGame.ShownWin("Garden_PotInfo"));
			Assert.Equal(string.Format(msystem.TextLoad(83), "Sprout Seed"), TestGame.Text("Garden_PotInfo(Clone)/Object_titleTxt"));

			// The rare is paid in stars through Confirm_Money, leaving 5 on the server and on the
			// device.
			TestGame.Tap("Garden_PotInfo(Clone) GetRareMandrake", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => msystem.GetMandCount(1, 1) == 1);

			Assert.Equal(1, user.Mandrakes[GameServer.User.MandrakeKey(1, 1)]);
			Assert.Equal(5, user.Star);
			Assert.Equal(5, msystem.LoadUserData()[2]);
		}

		[Fact]
		public void HarvestAllTakesEveryRipeFlowerOfThePotAndTheWornBadgeAddsToItsCoins()
		{
			GameServer.User user = TestGame.NewPlayer("Garden23");
			Plant(user, 1, 1, 0);
			// Every flower started an hour ago with no Grow call, so the asserts treat all of pot
			// 1's flowers as ripe.
			foreach (GameServer.Flower f in user.Flowers.Values) f.Start = DateTime.Now.AddHours(-1);
			user.Badges.Add(1);
			// Badge 1 is both owned and worn in slot 1, which the coin sum below counts.
			user.BadgeSlots[1] = 1;
			TestGame.ToGarden();

			TestGame.Tap("Pot1 TouchedPot");
			// Touching a pot with ripe flowers sends harvest_all on its graph.
			Assert.Contains("harvest_all", Fsm("Pot1").Events);
			// The wait ends when four of mandrake 1 are held and the device coins match the
			// server's.
			TestGame.RunUntil(() => user.Get(user.Mandrakes, 1) == 4 && msystem.LoadUserData()[1] == user.Money && TestGame.Loaded());

			// Mandrake 1 pays 10 coins, the worn Golden Leaf 20% more.
			Assert.Equal(1000 + 4 * 12, user.Money);
			Assert.Equal(user.Money.ToString(), GameObject.Find("main_top/label_have_coin").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void WateringCansCutAFlowersGrowingTimeForHalfAnHourEach()
		{
			GameServer.User user = TestGame.NewPlayer("Garden24");
			Plant(user, 1, 1, 0);
			Grow(user, 3000);
			TestGame.ToGarden();

			TestGame.Tap("Garden_Pot/Pot1/Flower1 TouchedFlower");
			// The info window counts two cans for a flower with 3000 seconds to grow, at half an
			// hour per can rounded up.
			TestGame.RunUntil(() => GameObject.Find("Flower_Info(Clone)").GetComponent<Garden_Flower_info>().WaterNeedCount == 2);
			TestGame.Tap("Flower_Info(Clone) UseWaterItem");
			// The wait ends when the device counts one of item 140; the flower's Length is then 0
			// and its device end has passed.
			TestGame.RunUntil(() => msystem.GetItemHaveCount(140) == 1);

			Assert.Equal(1, user.Inventory[140]);
			Assert.Equal(0, user.Flowers[1].Length);
			Assert.True(DateTime.Parse(msystem.LoadFlowerTime("1")[2]) <= DateTime.Now);
		}

		[Fact]
		public void TheReadySprinklerRainsOnEveryFlowerAndCoolsDown()
		{
			GameServer.User user = TestGame.NewPlayer("Garden25");
			Plant(user, 1, 1, 0);
			Grow(user, 3000);
			TestGame.ToGarden();
			// start_ani on the sprinkler's graph marks it ready to rain.
			TestGame.RunUntil(() => Fsm("Garden_Sprinkler").LastEvent == "start_ani");

			TestGame.Tap("Garden_Sprinkler RainBtnTouch");
			TestGame.RunUntil(() => Fsm("Garden_Sprinkler").LastEvent == "stop_ani");

			// Rain takes 600 seconds off every flower: 3000 becomes 2400.
			Assert.All(user.Flowers.Values, f => Assert.Equal(2400, f.Length));
			// The sprinkler's cooldown is one hour, checked on the server and on the device, less
			// the seconds of the test run.
			Assert.InRange((user.CoolTimes[1].End - DateTime.Now).TotalSeconds, 3500, 3600);
			Assert.InRange((DateTime.Parse(msystem.LoadCoolTime(1)[2]) - DateTime.Now).TotalSeconds, 3500, 3600);
			Assert.InRange((DateTime.Parse(msystem.LoadFlowerTime("2")[2]) - DateTime.Now).TotalSeconds, 2300, 2400);
		}

		[Fact]
		public void ASprinklerWithNoCooldownOnRecordStartsTheFirstSprinklersCooldown()
		{
			GameServer.User user = TestGame.NewPlayer("Garden25n");
			// Removing cooldown 1 leaves the sprinkler with no record on the server.
			user.CoolTimes.Remove(1);
			OpenSprinklerInfo();

			Assert.Equal("sprinkler_1", TestGame.Sprite("Garden_Sprinkler"));
			// Opening the info starts sprinkler 1's cooldown, so the sprite is sprinkler_1 and the
			// device record's field 3 reads "1".
			Assert.Equal("1", msystem.LoadCoolTime(1)[3]);
		}

		[Fact]
		public void ANewFindsRainBonusSpeedsUpEveryFlower()
		{
			GameServer.User user = TestGame.NewPlayer("Garden26");
			Plant(user, 1, 1, 0);
			Grow(user, 3000);
			// Flower 1 started an hour ago with 3000 seconds to grow, so it is ripe and its touch
			// finds a new mandrake.
			user.Flowers[1].Start = DateTime.Now.AddHours(-1);
			TestGame.ToGarden();

			TestGame.Tap("Garden_Pot/Pot1/Flower1 TouchedFlower");
			TestGame.RunUntil(() => TestGame.ShownWin("NewFind_Mandrake"));
			TestGame.Tap("NewFind_Mandrake(Clone) CloseWin");
			// Closing the new-find window applies the rain bonus: flower 2's 3000 seconds become
			// 2400, as with the sprinkler.
			TestGame.RunUntil(() => user.Flowers[2].Length == 2400 && TestGame.Loaded());

			Assert.InRange((DateTime.Parse(msystem.LoadFlowerTime("2")[2]) - DateTime.Now).TotalSeconds, 2300, 2400);
			Assert.False(PublicManager.m_MainController.Show_New_Info);
		}

		[Fact]
		public void TheCoolingSprinklerIsUpgradedForCoins()
		{
			GameServer.User user = TestGame.NewPlayer("Garden27");
			// An item 1 sprinkler cooling for another hour is the state whose info offers the
			// upgrade.
			user.CoolTimes[1] = new GameServer.CoolTime { ItemId = 1, Length = 3600, End = DateTime.Now.AddHours(1) };
			OpenSprinklerInfo();

			TestGame.Tap("Garden_ItemInfo(Clone) TouchedUpgradeBtn", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Sprite("Garden_Sprinkler") == "sprinkler_2");

			Assert.Equal(2, user.CoolTimes[1].ItemId);
			Assert.Equal("2", msystem.LoadCoolTime(1)[3]);
			// The upgrade costs 500 of the 1000 coins, on both sides.
			Assert.Equal(500, user.Money);
			Assert.Equal(500, msystem.LoadUserData()[1]);
		}

		[Fact]
		public void TheTopSprinklersCooldownIsCutForStars()
		{
			GameServer.User user = TestGame.NewPlayer("Garden27c");
			// An item 2 sprinkler cooling for another hour; its info offers the star cut used
			// here.
			user.CoolTimes[1] = new GameServer.CoolTime { ItemId = 2, Length = 3000, End = DateTime.Now.AddHours(1) };
			OpenSprinklerInfo();

			TestGame.Tap("Garden_ItemInfo(Clone) TouchedReduceCooltimeBtn", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => Fsm("Garden_Sprinkler").LastEvent == "start_ani");

			// The cut ends the cooldown at once, the graph restarts start_ani, and the stars fall
			// to 7.
			Assert.True(user.CoolTimes[1].End <= DateTime.Now);
			Assert.Equal(7, user.Star);
			Assert.Equal(7, msystem.LoadUserData()[2]);
		}

		[Fact]
		public void ASprinklerSkinIsBoughtForStarsAndThenPutOn()
		{
			GameServer.User user = TestGame.NewPlayer("Garden28");
			user.Star = 30;
			user.CoolTimes[1] = new GameServer.CoolTime { ItemId = 2, Length = 3000, End = DateTime.Now.AddHours(1) };
			OpenSprinklerInfo();
			// The skin's illustration id is read from the value column of db_item_skins for skin
			// 2, so the assert follows the table.
			int illust = int.Parse(OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_item_skins", "value", "2"));

			// Buying skin 2 takes 20 of the 30 stars set above.
			TestGame.Tap("Garden_ItemInfo(Clone) TouchedItem Garden_ItemInfo(Clone)/m_grid/2", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => msystem.LoadUserData()[2] == 10);
			Assert.Contains(illust, user.Illusts);
			Assert.Equal(10, user.Star);

			// Touching the now-owned skin again asks to put it on instead of buying it.
			TestGame.Tap("Garden_ItemInfo(Clone) TouchedItem Garden_ItemInfo(Clone)/m_grid/2", "Confirm_Win(Clone) Confirm");
			Assert.Equal("sprinkler_star", TestGame.Sprite("Garden_Sprinkler"));
		}

		[Fact]
		public void APotSkinEarnedByMandrakesIsPutOnThePot()
		{
			GameServer.User user = TestGame.NewPlayer("Garden29");
			Plant(user, 1, 1, 0);
			Grow(user, 3000);
			// With mandrakes 1 to 3 held, the pot skin at cell 4 of the list is earned and can be
			// put on.
			for (int id = 1; id <= 3; id++) user.Mandrakes[id] = 1;
			TestGame.ToGarden();

			TestGame.Tap("Pot1 TouchedPot");
			TestGame.RunUntil(() => TestGame.ShownWin("Garden_PotInfo"));
			TestGame.Tap("Garden_PotInfo(Clone) ChangePotImage", "Garden_Pot_List(Clone) TouchedItem Garden_Pot_List(Clone)/m_grid/4", "Confirm_Win(Clone) Confirm");

			Assert.Equal("pot_2", TestGame.Sprite("Pot1"));
			// The choice is kept on the device under KEY-PotImage-1 for pot 1.
			Assert.Equal("pot_2", msystem.LoadLocal_String("KEY-PotImage-1", null));
		}

		[Fact]
		public void AGardenBackgroundIsBoughtForStarsAndThenPutOn()
		{
			GameServer.User user = TestGame.NewPlayer("Garden30");
			TestGame.ToGarden();

			// Background cell 7 is paid in stars; once bought it adds 102 to Illusts.
			TestGame.Tap("GardenBG_EditBtn ChangeGardenBG", "GardenBG_List(Clone) TouchedItem GardenBG_List(Clone)/bg/m_grid/7", "Confirm_Money(Clone) Confirm");
			TestGame.RunUntil(() => msystem.LoadUserData()[2] == 5);
			Assert.Equal(5, user.Star);
			Assert.Contains(102, user.Illusts);

			// Touching the owned background again puts it on after Confirm_Win2, and the wait
			// covers its atlas load.
			TestGame.Tap("GardenBG_List(Clone) TouchedItem GardenBG_List(Clone)/bg/m_grid/7", "Confirm_Win2(Clone) Confirm");
			TestGame.RunUntil(TestGame.Loaded);

			Assert.Equal("1", Memory.Instance.garden_bg_id);
			Assert.Equal("atlas_garden_bg_1", Memory.Instance.Asset_garden_bg_col.name);
			// The choice is kept on the device: the next start shows it again.
			TestGame.ToGarden();
			TestGame.RunUntil(() => Memory.Instance.Asset_garden_bg_col != null && Memory.Instance.Asset_garden_bg_col.name == "atlas_garden_bg_1");
		}

		[Fact]
		public void ACaughtSmallLadybugPaysItsCoinsAndRestsForItsCooltime()
		{
			GameServer.User user = TestGame.NewPlayer("Garden31");
			TestGame.ToGarden();
			const string bug = "Garden_Item/Garden_Ladybug_S(Clone)";

			// The bug's graph waits its delay_time and asks it where to appear, until it comes out with its table chance (a clock of a second a frame).
			EngineHost.FixedTimeStep = 1;
			TestGame.RunUntil(() => Fsm(bug).Events.Count > 1 && Fsm(bug).LastEvent == "next");
			// Set back to 0 before the touch so the cooldown measured next is not moved on a
			// second per frame.
			EngineHost.FixedTimeStep = 0;
			TestGame.Tap(bug + " Touched");
			// The catch pays 10 coins: 1000 becomes 1010.
			TestGame.RunUntil(() => msystem.LoadUserData()[1] == 1010);

			Assert.Equal(1010, user.Money);
			// The bug rests about 30 minutes: 1800 seconds less the test's run.
			Assert.InRange((user.CoolTimes[10].End - DateTime.Now).TotalSeconds, 1700, 1800);
			Assert.InRange((DateTime.Parse(msystem.LoadCoolTime(10)[2]) - DateTime.Now).TotalSeconds, 1700, 1800);
			// After the catch the bug's graph ends on hide.
			Assert.Equal("hide", Fsm(bug).LastEvent);
		}

		[Fact]
		public void AWatchedDorongVideoPaysItsStarAndStartsTheCoolDown()
		{
			GameServer.User user = TestGame.NewPlayer("Garden32");
			user.AdsPlayTotal = 3; // videos of earlier days: the reward asks with the server's total
			TestGame.ToGarden();

			TestGame.Tap("Garden_Dorongi_v2 OnClick_Dorong");
			// The talk from the ads table writes line breaks as "/n", which the label shows as
			// Environment.NewLine.
			TestGame.RunUntil(() => TestGame.Text("Garden_DorongInfo(Clone)/lbl_DorongTalk") == msystem.GetUnityAdsDB("Doroing_v2_Text").Replace("/n", Environment.NewLine));
			// TestAnswersFinished makes the video report finished; finally clears it so no later
			// test gets a finished answer.
			UnityEngine.Advertisements.Advertisement.TestAnswersFinished = true;
			try
			{
				TestGame.Tap("Garden_DorongInfo(Clone) OnClick_Ads");
				TestGame.RunUntil(() => Memory.Instance.Ads_PlayCount_Total == 4 && TestGame.Loaded());
			}
			finally
			{
				UnityEngine.Advertisements.Advertisement.TestAnswersFinished = false;
			}

			Assert.Equal(11, user.Star);
			Assert.Equal(11, msystem.LoadUserData()[2]);
			// Today's count is 1 and the total 4 after the 3 earlier videos; the cooldown is ten
			// minutes, 590 to 600 seconds.
			Assert.Equal(new[] { 1, 4, 4 }, new[] { Memory.Instance.Ads_PlayCount_Today, Memory.Instance.Ads_PlayCount_Left, Memory.Instance.Ads_PlayCount_Total });
			Assert.InRange((Memory.Instance.Ads_CoolTime - DateTime.Now).TotalSeconds, 590, 600);
		}

		[Fact]
		public void TheGardenShowsARunningExplorationsCountdownOnlyWhileOneRuns()
		{
			GameServer.User user = TestGame.NewPlayer("Garden33");
			TestGame.ToGarden();
			// close_win marks the countdown window closed while no exploration runs.
			TestGame.RunUntil(() => Fsm("Garden_Tamhum_Time").LastEvent == "close_win");

			// A run ending in an hour is set on the server, and CheckGardenTamhum makes the garden
			// check it again.
			user.Running = new GameServer.Explore { ExploreId = 1, End = DateTime.Now.AddHours(1) };
			TestGame.Tap("PublicControl/sceneControl CheckGardenTamhum");
			TestGame.RunUntil(() => Fsm("Garden_Tamhum_Time").LastEvent == "show_win" && GameObject.Find("Garden_Tamhum_Time/label_time").GetComponent<tk2dTextMesh>().text != "");

			// An hour less the seconds the test took shows as 00:59 followed by the seconds.
			Assert.Matches("^00:59:[0-5][0-9]$", GameObject.Find("Garden_Tamhum_Time/label_time").GetComponent<tk2dTextMesh>().text);
		}

		// ---- helpers ----

		/// <summary>Pot n holds the seed itemId on the server, its time (the random seed's freshness) ending in secondsLeft.</summary>
		private static void Plant(GameServer.User user, int pot, int itemId, int secondsLeft)
		{
			// Pots are keyed by Memory.Instance.pot_id, so pot n's server cooldown sits at
			// pot_id[n]; every planting lasts a day, 86400 seconds.
			user.CoolTimes[Memory.Instance.pot_id[pot]] = new GameServer.CoolTime { ItemId = itemId, Length = 86400, End = DateTime.Now.AddSeconds(secondsLeft) };
		}

		/// <summary>Every flower planted now, ripe in seconds.</summary>
		private static void Grow(GameServer.User user, int seconds)
		{
			foreach (GameServer.Flower f in user.Flowers.Values)
			{
				// Start now with Length equal to OriginLength means no growing time has been cut
				// yet.
				f.Start = DateTime.Now;
				f.Length = f.OriginLength = seconds;
			}
		}

		private static HutongGames.PlayMaker.Fsm Fsm(string path)
		{
			// For an unfound path GameObject.Find gives null and the GetComponent call throws,
			// failing the test right there.
			return GameObject.Find(path).GetComponent<PlayMakerFSM>().Fsm;
		}

		/// <summary>The garden, then a touch on the cooling sprinkler: its info window with the skin list.</summary>
		private static void OpenSprinklerInfo()
		{
			TestGame.ToGarden();
			TestGame.Tap("Garden_Sprinkler RainBtnTouch");
			// The touch must open Garden_ItemInfo and not rain for the sprinkler states these
			// tests set up.
			Assert.True(TestGame.Shown("Garden_ItemInfo"));
		}
	}
}
