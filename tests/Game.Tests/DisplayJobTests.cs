/*
 * Drives the collection books, their detail viewers, the story and sub-story players, the house
 * screens, the illustration screenshot and the Twitter post through the running game by touches,
 * then checks the objects, labels, sprites and saved values that result. Each test makes a player
 * through TestGame.Player with only the holdings it needs, opens a screen with the helpers at the
 * end, and waits with RunUntil for windows and loads before asserting. OpenBook and
 * OpenMandrakeDetail build on OpenHouse, so every book test starts from the house tab of the
 * bottom menu. Book cells are named by row, then item, as row0/1 for mandrake 1 of category 0.
 */
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 34-37, 40, 48-50, 78, 79: collection books and viewers, stories, the house screens, the illustration screenshot and the Twitter post.</summary>
	public class DisplayJobTests
	{
		[Fact]
		public void TheMandrakeBookShowsHeldMandrakesAndBlanksAndHidesUnheldRares()
		{
			// Holding mandrake 1 of category 0 makes it the only filled entry of the book; the
			// rest of row 0 stays blank or hidden.
			TestGame.Player("DispBook", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			OpenBook("Menu_Icon_1", "CollectionBook_Mand");

			string row0 = "CollectionBook_Mand(Clone)/grid_List/row0/";
			Assert.Equal("icon_mandrake_n1", TestGame.Sprite(row0 + "1"));
			Assert.True(GameObject.Find(row0 + "1").GetComponent<CollectionBook_Icon>().touched);
			Assert.Equal("mandrake_n_empty", TestGame.Sprite(row0 + "2"));
			Assert.Null(GameObject.Find(row0 + "4")); // an unheld rare is hidden
			Assert.Null(GameObject.Find("CollectionBook_Mand(Clone)/grid_List/row1")); // category 1 has one row
			// The counter is the held count, a slash, then msystem.GetAllMandrakeTotalCount();
			// with one mandrake held it reads "1/" followed by that total.
			Assert.Equal("1/" + msystem.GetAllMandrakeTotalCount(), GameObject.Find("CollectionBook_Mand(Clone)/Object_Count_Label").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void TheMandrakeDetailShowsItsDataAndLoadsItsAnimation()
		{
			TestGame.Player("DispDetail", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 3);
			OpenMandrakeDetail();
			Assert.Equal("Sleepy", TestGame.Text("DetailMandrake(Clone)/label_title"));
			Assert.Equal("Radi likes warm soil.", TestGame.Text("DetailMandrake(Clone)/label_info1"));
			Assert.Equal("mandrake_n1", GameObject.Find("DetailMandrake(Clone)/mandrake_panel").GetComponent<tk2dSprite>().CurrentSprite.name);

			// The PlayAnimation touch loads the animation asset, and the wait on TestGame.Loaded
			// keeps the asserts from reading the graph before ani_stand and the animator's Library
			// are set.
			TestGame.Tap("DetailMandrake(Clone) PlayAnimation");
			TestGame.RunUntil(TestGame.Loaded);
			PlayMakerFSM anim = GameObject.Find("DetailMandrake(Clone)/obj_play_animation").GetComponent<PlayMakerFSM>();
			Assert.Equal("clip_n1_1", anim.Fsm.Variables.GetFsmString("ani_stand").Value);
			Assert.NotNull(anim.GetComponent<tk2dSpriteAnimator>().Library);
		}

		[Fact]
		public void TheIllustrationBookOpensAnExploredIllustrationAndTheViewerDownloadsIt()
		{
			// ExploredCount[1] = 1 unlocks illustration 1 only, so the grid holds the single cell
			// row0/0.
			TestGame.Player("DispIllust", u => u.ExploredCount[1] = 1);
			OpenBook("Menu_Icon_2", "CollectionBook_Illust");
			Assert.Equal("illust_1", TestGame.Sprite("CollectionBook_Illust(Clone)/grid_List/row0/0"));
			Assert.Null(GameObject.Find("CollectionBook_Illust(Clone)/grid_List/row0/1")); // illustration 2 is shown only once explored

			TestGame.Tap("CollectionBook_Illust(Clone)/grid_List/row0/0 ShowDetail");
			// The viewer stores "1" under DOWNLOADILLUSTVER1 once its download is done, so that
			// key is the signal that the texture can be checked.
			TestGame.RunUntil(() => Load.LoadString("DOWNLOADILLUSTVER1") == "1");
			Assert.Equal("Morning in the garden", TestGame.Text("DetailIllust(Clone)/info_text1"));
			Assert.NotNull(GameObject.Find("DetailIllust(Clone)").GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value);
		}

		[Fact]
		public void TheStoryBookListsUnlockedStoriesAndTheViewerPlaysTheirLinesToTheEnd()
		{
			// The same single exploration unlocks "Garden Tales" and the stories of row 1, but not
			// "Moon Tales".
			TestGame.Player("DispStory", u => u.ExploredCount[1] = 1);
			OpenBook("Menu_Icon_3", "CollectionBook_Story");
			Assert.Equal("Garden Tales", TestGame.Text("CollectionBook_Story(Clone)/grid_List/row0/title"));
			Assert.Null(GameObject.Find("CollectionBook_Story(Clone)/grid_List/row2")); // "Moon Tales" waits for its exploration

			// The two touches run in order: ShowDetail opens the story panel, then
			// StartStory_AleadyDownAsset starts the story.
			TestGame.Tap("CollectionBook_Story(Clone)/grid_List/row1/grid/1 ShowDetail", "Story_Panel(Clone) StartStory_AleadyDownAsset");
			// Waiting on the speaker label ensures the first line is written before its text is
			// compared.
			TestGame.RunUntil(() => TestGame.Text("Story_Panel(Clone)/Object_Story_Name") == "Radi");
			// The first talk holds two lines joined by Environment.NewLine, with the player's name
			// DispStory put into the greeting.
			Assert.Equal("Good morning, DispStory!" + Environment.NewLine + "Welcome to the garden.", TestGame.Text("Story_Panel(Clone)/Object_Story_Talk"));
			TestGame.Tap("Story_Panel(Clone) StoryNext");
			Assert.Equal("Let us plant a seed together.", TestGame.Text("Story_Panel(Clone)/Object_Story_Talk"));
			// StorySkip passes over the remaining lines straight to the finish panel.
			TestGame.Tap("Story_Panel(Clone) StorySkip");
			Assert.NotNull(GameObject.Find("Story_Panel(Clone)/Object_Finish_Panel")); // shown again at the end
		}

		[Fact]
		public void ASubStoryShowsItsTitleThenOneLinePerTapThenItsEnd()
		{
			// Reward 1 marked done in CollectQuestsDone makes its sub-story playable from the
			// reward panel.
			TestGame.Player("DispSub", u => { u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1; u.CollectQuestsDone.Add(1); }); // reward 1, with its sub-story, claimed
			TestGame.Tap("PublicControl/sceneControl Open_CollectionReward_Panel 0");
			TestGame.RunUntil(() => TestGame.ShownWin("CollectionReward_Panel") && TestGame.Loaded());

			// Category 3 of the reward panel lists reward 1 in row0; its touch opens the SubStory
			// window, which shows the title before the start button appears.
			TestGame.Tap("CollectionReward_Panel(Clone) ViewCate CollectionReward_Panel(Clone)/cate_grid/3", "CollectionReward_Panel(Clone)/Object_Grid/row0 OnClick_PlaySubStory");
			Assert.Equal("A Gift for Radi", TestGame.Text("SubStory(Clone)/lbl_Title"));
			TestGame.RunUntil(() => GameObject.Find("SubStory(Clone)/btn_Start") != null);
			TestGame.Tap("SubStory(Clone) OnClickStartStory");
			TestGame.RunUntil(() => GameObject.Find("SubStory(Clone)/GridContent/SubStoryLine(Clone)") != null);
			Assert.Equal("Thank you for looking after me!", TestGame.Text("SubStory(Clone)/GridContent/SubStoryLine(Clone)/MandTalk"));

			// After the first line, two NextLine touches add one more line and then the end block,
			// which gives GridContent its three children.
			TestGame.Tap("SubStory(Clone) OnClick_NextLine", "SubStory(Clone) OnClick_NextLine");
			Assert.Equal(3, GameObject.Find("SubStory(Clone)/GridContent").transform.childCount);
			Assert.NotNull(GameObject.Find("SubStory(Clone)/GridContent/SubStoryEnd(Clone)"));
			Assert.NotNull(GameObject.Find("SubStory(Clone)/btn_ContentEnd"));
		}

		[Fact]
		public void TheHouseShowsOneHousePerHeldSeedAndWalksTheHeldMandrakes()
		{
			// Mandrake 1 grows from seed 1, so one house and one walker are expected.
			TestGame.Player("DispHouse", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			OpenHouse();

			Assert.Equal("Garden Folk", TestGame.Text("House_Main(Clone)/obj_build/house0/label_group"));
			Assert.StartsWith("Radi" + Environment.NewLine, TestGame.Text("House_Main(Clone)/obj_build/house0/label_chr_name"));
			Assert.Null(GameObject.Find("House_Main(Clone)/obj_build/house1")); // one seed held, one house
			// The walker's mandrake_id is the mandrake's id as text: "1" for mandrake 1.
			Assert.Equal("1", GameObject.Find("House_Main(Clone)/obj_chara/chara0").GetComponent<House_Chara>().mandrake_id);
			Assert.Null(GameObject.Find("House_Main(Clone)/obj_chara/chara1")); // one held mandrake, one walker
		}

		[Fact]
		public void TouchingAHouseOrAMixHouseBlockOpensItsInfo()
		{
			// The category 0 mandrake gives the town its house0; the category 2 one,
			// MandrakeKey(2, 1), furnishes a block of the mix house.
			TestGame.Player("DispInfo", u => { u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1; u.Mandrakes[GameServer.User.MandrakeKey(2, 1)] = 1; });
			OpenHouse();

			TestGame.Tap("House_Main(Clone)/obj_build/house0 TouchedHouse");
			TestGame.RunUntil(() => TestGame.ShownWin("House_Info") && TestGame.Loaded());
			Assert.Equal("Grows the garden folk.", TestGame.Text("House_Info(Clone)/Object_titleTxt"));

			// Closing the info first lets the menu touch reach House_Main, whose Menu_Icon_4 then
			// opens the mix panel.
			TestGame.Tap("House_Info(Clone) CloseWin", "House_Main(Clone) TouchedMenu House_Main(Clone)/obj_Menu/Menu_Icon_4");
			TestGame.RunUntil(() => TestGame.ShownWin("House_Panel_Mix") && TestGame.Loaded());
			TestGame.Tap("House_Panel_Mix(Clone)/obj_blocks/block0 TouchedBlock");
			TestGame.RunUntil(() => TestGame.ShownWin("House_Info_Mix"));
			Assert.Equal("Cosy Room", TestGame.Text("House_Info_Mix(Clone)/Object_titleTxt"));
			Assert.Equal("Collected 1/1", TestGame.Text("House_Info_Mix(Clone)/Object_CountTxt"));
		}

		[Fact]
		public void EditingTheHouseListMovesAHouseButKeepsTheSavedLayoutUnderFiveHouses()
		{
			// Mandrakes 1 and 4 give seeds 1 and 2, as in the first loop of TwentySeedKinds.
			TestGame.Player("DispEdit", u => { u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1; u.Mandrakes[GameServer.User.MandrakeKey(0, 4)] = 1; });
			OpenHouse();
			TestGame.Tap("House_Main(Clone)/obj_build/EditMenu TouchedHouseEdit"); // the edit button asks for 20 seeds
			Assert.True(TestGame.Shown("Alert_Win"));
			// With the alert closed, Open_HouseEditPanel opens the editor directly, past the edit
			// button's 20-seed check.
			TestGame.Tap("Alert_Win(Clone) CloseWin", "PublicControl/sceneControl Open_HouseEditPanel");
			Assert.Null(GameObject.Find("House_Edit(Clone)/grid_List/seed2")); // two seeds held
			// Seed 1 goes into the house list before seed 2, so "Sprout Seed" is entry 0 and seed
			// 2's cell in the seed list is marked disable.
			TestGame.Tap("House_Edit(Clone) SeedListTouch House_Edit(Clone)/grid_List/1/ngui", "House_Edit(Clone) HouseIn",
				"House_Edit(Clone) SeedListTouch House_Edit(Clone)/grid_List/2/ngui", "House_Edit(Clone) HouseIn");
			Assert.Equal("Moon Seed", TestGame.Text("House_Edit(Clone)/grid_List/2/seed_name"));
			Assert.NotNull(GameObject.Find("House_Edit(Clone)/grid_List/2/disable")); // already in the house list
			Assert.Equal("Sprout Seed", TestGame.Text("House_Edit(Clone)/GridSetHouse/0/seed_name"));
			Assert.Null(GameObject.Find("House_Edit(Clone)/GridSetHouse/house2"));

			// HouseMoveDown on entry 0 swaps it with entry 1: "Moon Seed" becomes entry 0 and
			// "Sprout Seed" entry 1.
			TestGame.Tap("House_Edit(Clone) HouseListTouch House_Edit(Clone)/GridSetHouse/0/ngui", "House_Edit(Clone) HouseMoveDown");
			Assert.Equal("Moon Seed", TestGame.Text("House_Edit(Clone)/GridSetHouse/0/seed_name"));
			Assert.Equal("Sprout Seed", TestGame.Text("House_Edit(Clone)/GridSetHouse/1/seed_name"));
			// Two houses are under five, so the confirm raises an alert and HOUSELIST is never
			// written, leaving LoadStringArray to answer null.
			TestGame.Tap("House_Edit(Clone) HouseConfigConfirm");

			Assert.True(TestGame.Shown("Alert_Win"));
			Assert.Null(Load.LoadStringArray("HOUSELIST")); // nothing saved
		}

		[Fact]
		public void AHolderOfTwentySeedKindsSavesFiveHousesThroughTheEditButton()
		{
			// TwentySeedKinds meets the 20-seed check, so the edit button opens the editor itself.
			TestGame.Player("DispFive", TwentySeedKinds);
			OpenHouse();
			TestGame.Tap("House_Main(Clone)/obj_build/EditMenu TouchedHouseEdit");
			Assert.Equal("Seeds: 20", TestGame.Text("House_Edit(Clone)/Label_Subtitle_Seed"));

			// The seeds go in as 3, 1, 8, 13, 20; moving entry 0 (seed 3) down swaps it with seed
			// 1, so the saved list reads 1, 3, 8, 13, 20.
			foreach (string seed in new string[] { "3", "1", "8", "13", "20" })
			{
				TestGame.Tap("House_Edit(Clone) SeedListTouch House_Edit(Clone)/grid_List/" + seed + "/ngui", "House_Edit(Clone) HouseIn");
			}
			TestGame.Tap("House_Edit(Clone) HouseListTouch House_Edit(Clone)/GridSetHouse/0/ngui", "House_Edit(Clone) HouseMoveDown", "House_Edit(Clone) HouseConfigConfirm");
			TestGame.RunUntil(() => TestGame.ShownWin("House_Main") && TestGame.Loaded());

			// After the save House_Main reopens and the alert carries text 422 of the game's text
			// table.
			Assert.Equal(msystem.TextLoad(422), TestGame.AlertText());
			Assert.Equal(new[] { "1", "3", "8", "13", "20" }, Load.LoadStringArray("HOUSELIST"));
			// house0 is seed 1's house, "Garden Folk" as in the one-seed test, and house1 is seed
			// 3's.
			Assert.Equal("Garden Folk", TestGame.Text("House_Main(Clone)/obj_build/house0/label_group"));
			Assert.Equal("Sunny Folk", TestGame.Text("House_Main(Clone)/obj_build/house1/label_group"));
			Assert.Null(GameObject.Find("House_Main(Clone)/obj_build/house5")); // five houses laid out
		}

		[Fact]
		public void TouchingASeedWhenTwentyHousesAreSetHidesTheHouseEntrysButtons()
		{
			TestGame.Player("DispFull", TwentySeedKinds);
			OpenHouse();
			TestGame.Tap("House_Main(Clone)/obj_build/EditMenu TouchedHouseEdit");
			// Seeds 1 to 20 put all twenty seeds into the house list, entries 0 to 19.
			for (int seed = 1; seed <= 20; seed++)
			{
				TestGame.Tap("House_Edit(Clone) SeedListTouch House_Edit(Clone)/grid_List/" + seed + "/ngui", "House_Edit(Clone) HouseIn");
			}

			// The touched seed clears the entry's selection: nothing is left for them to remove or move.
			TestGame.Tap("House_Edit(Clone) HouseListTouch House_Edit(Clone)/GridSetHouse/3/ngui", "House_Edit(Clone) SeedListTouch House_Edit(Clone)/grid_List/5/ngui");
			Assert.Null(GameObject.Find("House_Edit(Clone)/Button_House_Out"));
			Assert.Null(GameObject.Find("House_Edit(Clone)/Button_House_Up"));
			// With the list full, HouseIn is hidden as well, so none of the three entry buttons
			// remains.
			Assert.Null(GameObject.Find("House_Edit(Clone)/Button_House_In")); // the house is full
		}

		[Fact]
		public void TheMixHouseFurnishesTheBlocksOfHeldMixMandrakes()
		{
			// Only mix mandrake 1 is held, so of the table's two blocks only block0 gets
			// object_mix_1, and the grade reads 1/2.
			TestGame.Player("DispMix", u => u.Mandrakes[GameServer.User.MandrakeKey(2, 1)] = 1);
			OpenHouse();

			TestGame.Tap("House_Main(Clone) TouchedMenu House_Main(Clone)/obj_Menu/Menu_Icon_4");
			TestGame.RunUntil(() => TestGame.ShownWin("House_Panel_Mix") && TestGame.Loaded());

			Assert.Equal("object_mix_1", TestGame.Sprite("House_Panel_Mix(Clone)/obj_blocks/block0/mix_block/0"));
			Assert.Null(GameObject.Find("House_Panel_Mix(Clone)/obj_blocks/block1/mix_block/0")); // mix 2 is not held
			Assert.Null(GameObject.Find("House_Panel_Mix(Clone)/obj_blocks/block2")); // two blocks in the table
			// The held mix mandrake walks as house_chara_clip_mix_1 and not under a charaN name,
			// so chara1 is absent.
			Assert.NotNull(GameObject.Find("House_Panel_Mix(Clone)/obj_chara/house_chara_clip_mix_1"));
			Assert.Null(GameObject.Find("House_Panel_Mix(Clone)/obj_chara/chara1"));
			Assert.Equal("1/2", GameObject.Find("House_Panel_Mix(Clone)/obj_gradeText").GetComponent<tk2dTextMesh>().text);
		}

		// ---- job 78: screenshot of an illustration ----

		[Fact]
		public void AnIllustrationScreenshotIsSavedInTheDeviceFolder()
		{
			// The opening matches the illustration viewer test: illustration 1 explored and its
			// download awaited before the screenshot is taken.
			TestGame.Player("Shooter", u => u.ExploredCount[1] = 1);
			OpenBook("Menu_Icon_2", "CollectionBook_Illust");

			TestGame.Tap("CollectionBook_Illust(Clone)/grid_List/row0/0 ShowDetail");
			TestGame.RunUntil(() => Load.LoadString("DOWNLOADILLUSTVER1") == "1");
			TestGame.Tap("DetailIllust(Clone) OnClick_TakeScreenshot");

			// ResultText shows text 556 of the game's text table once the capture is written.
			Assert.Equal(msystem.TextLoad(556), TestGame.Text("DetailIllust(Clone)/ResultText"));
			// Assert.Single needs exactly one png in the Gallery folder under
			// EngineHost.PersistentDataPath, so the screenshot must be the folder's only image.
			Assert.Single(System.IO.Directory.GetFiles(System.IO.Path.Combine(EngineHost.PersistentDataPath, "Gallery"), "*.png"));
		}

		// ---- job 79: Twitter post, cooldown-gated ----

		[Fact]
		public void ATwitterPostInsideTheCooldownIsRefusedWithTheMinutesLeft()
		{
			TestGame.Player("Tweeter", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			// The wait on IsSynced ends before the detail opens, so both posts run with the server
			// clock already synced.
			TestGame.RunUntil(() => ServerClock.GetInstance().IsSynced);
			OpenMandrakeDetail();

			// TestPosts is set only for the two touches and cleared in finally, so a failed assert
			// inside leaves the flag off for the next test.
			TwitterImageCommitter.TestPosts = true;
			try
			{
				// The first post is accepted with no alert and starts the cooldown; the second,
				// straight after, falls inside it.
				TestGame.Tap("DetailMandrake(Clone) OnTouchPostTwitter");
				Assert.False(TestGame.Shown("Alert_Win"));
				TestGame.Tap("DetailMandrake(Clone) OnTouchPostTwitter");
			}
			finally
			{
				TwitterImageCommitter.TestPosts = false;
			}

			// Posted moments before, the refusal reports the full 60 minutes still left.
			Assert.Equal("You can post again in 60 minutes.", TestGame.AlertText());
		}

		// ---- helpers ----

		/// <summary>A mandrake of each of the twenty seed kinds: seeds 1 and 2 by mandrakes 1 and 4, seeds 3-20 grow one each.</summary>
		private static void TwentySeedKinds(GameServer.User u)
		{
			// seed * 3 - 2 maps seeds 1 and 2 to mandrakes 1 and 4; mandrakes 7 to 24 are 18 more,
			// one for each of seeds 3 to 20, for twenty seed kinds in all.
			foreach (int seed in new int[] { 1, 2 }) u.Mandrakes[GameServer.User.MandrakeKey(0, seed * 3 - 2)] = 1;
			for (int mandrake = 7; mandrake <= 24; mandrake++) u.Mandrakes[GameServer.User.MandrakeKey(0, mandrake)] = 1;
		}

		/// <summary>The house tab of the bottom menu, its town built.</summary>
		private static void OpenHouse()
		{
			TestGame.Tap("main_bottom SendEvent menu4");
			// Waiting for both the window and the loads ensures the town's houses exist before any
			// path under House_Main(Clone) is looked up.
			TestGame.RunUntil(() => TestGame.ShownWin("House_Main") && TestGame.Loaded());
		}

		/// <summary>A book from the house's sub menu.</summary>
		private static void OpenBook(string icon, string book)
		{
			OpenHouse();
			// Each book has its own icon under obj_Menu: Menu_Icon_1 for mandrakes, Menu_Icon_2
			// for illustrations, Menu_Icon_3 for stories.
			TestGame.Tap("House_Main(Clone) TouchedMenu House_Main(Clone)/obj_Menu/" + icon);
			TestGame.RunUntil(() => TestGame.ShownWin(book) && TestGame.Loaded());
		}

		/// <summary>Mandrake 1's detail, from its icon in the mandrake book.</summary>
		private static void OpenMandrakeDetail()
		{
			OpenBook("Menu_Icon_1", "CollectionBook_Mand");
			TestGame.Tap("CollectionBook_Mand(Clone)/grid_List/row0/1 ShowDetail");
			// The name label reads Radi only once the detail holds mandrake 1's data, which is the
			// point the callers wait for.
			TestGame.RunUntil(() => TestGame.Text("DetailMandrake(Clone)/label_name") == "Radi");
		}

	}
}
