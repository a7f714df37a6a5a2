using System;
using System.Collections.Generic;
using System.Reflection;
using GameStart;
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
			Player("DispBook", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			CollectionBook_Mandrake book = TestGame.FullWindow<CollectionBook_Mandrake>("CollectionBook_Mand");
			Scenes.Child(Scenes.Child(book.CategoriMenu, "Button_1"), "select");
			for (int r = 0; r < 2; r++)
			{
				GameObject row = Scenes.Child(book.grid_List.gameObject, "row" + r, typeof(UIGrid));
				for (int j = 1; j <= 6; j++) Scenes.Child(row, j.ToString(), typeof(tk2dSprite), typeof(CollectionBook_Icon));
			}
			PublicControl.m_SceneControl.obj_CollectionBoolMand = book.gameObject;

			PublicControl.m_SceneControl.Open_CollectionBook_Mand("1");
			TestGame.RunUntil(() => GameObject.Find("Loading(Clone)") == null);

			string row0 = "CollectionBook_Mand(Clone)/grid_List/row0/";
			Assert.Equal("icon_mandrake_n1", TestGame.Sprite(row0 + "1"));
			Assert.True(GameObject.Find(row0 + "1").GetComponent<CollectionBook_Icon>().touched);
			Assert.Equal("mandrake_n_empty", TestGame.Sprite(row0 + "2"));
			Assert.Null(GameObject.Find(row0 + "4")); // an unheld rare is hidden
			Assert.Null(GameObject.Find("CollectionBook_Mand(Clone)/grid_List/row1")); // category 1 has one row
			Assert.Equal("1/" + msystem.GetAllMandrakeTotalCount(), GameObject.Find("CollectionBook_Mand(Clone)/Object_Count_Label").GetComponent<tk2dTextMesh>().text);
		}

		[Fact]
		public void TheMandrakeDetailShowsItsDataAndLoadsItsAnimation()
		{
			Player("DispDetail", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 3);
			mandrakeDetail detail = TestGame.OpenMandrakeDetail();
			TestGame.RunUntil(() => TestGame.Text("DetailMandrake(Clone)/label_name") == "Radi");
			Assert.Equal("Sleepy", TestGame.Text("DetailMandrake(Clone)/label_title"));
			Assert.Equal("Radi likes warm soil.", TestGame.Text("DetailMandrake(Clone)/label_info1"));
			Assert.Equal("mandrake_n1", GameObject.Find("DetailMandrake(Clone)/mandrake_panel").GetComponent<tk2dSprite>().CurrentSprite.name);

			TestGame.Tap("DetailMandrake(Clone) PlayAnimation");
			TestGame.RunUntil(() => GameObject.Find("Loading(Clone)") == null);
			PlayMakerFSM anim = GameObject.Find("DetailMandrake(Clone)/obj_play_animation").GetComponent<PlayMakerFSM>();
			Assert.Equal("clip_n1_1", anim.Fsm.Variables.GetFsmString("ani_stand").Value);
			Assert.NotNull(anim.GetComponent<tk2dSpriteAnimator>().Library);
		}

		[Fact]
		public void TheIllustrationBookOpensAnExploredIllustrationAndTheViewerDownloadsIt()
		{
			Player("DispIllust", u => u.ExploredCount[1] = 1);
			CollectionBook_Illust book = TestGame.FullWindow<CollectionBook_Illust>("CollectionBook_Illust");
			GameObject row = Scenes.Child(book.grid_List.gameObject, "row0");
			for (int j = 0; j < 6; j++) Scenes.Child(row, j.ToString(), typeof(tk2dSprite), typeof(CollectionBook_Icon));
			PublicControl.m_SceneControl.obj_CollectionBoolIllust = book.gameObject;
			PublicControl.m_SceneControl.obj_DetailIllustPanel = TestGame.FullWindow<illustscene>("DetailIllust").gameObject;

			PublicControl.m_SceneControl.Open_CollectionBook_Illust();
			TestGame.RunUntil(() => GameObject.Find("Loading(Clone)") == null);
			Assert.Equal("illust_1", TestGame.Sprite("CollectionBook_Illust(Clone)/grid_List/row0/0"));
			Assert.Null(GameObject.Find("CollectionBook_Illust(Clone)/grid_List/row0/1")); // illustration 2 is shown only once explored

			TestGame.Tap("CollectionBook_Illust(Clone)/grid_List/row0/0 ShowDetail");
			TestGame.RunUntil(() => Load.LoadString("DOWNLOADILLUSTVER1") == "1");
			Assert.Equal("Morning in the garden", TestGame.Text("DetailIllust(Clone)/info_text1"));
			Assert.NotNull(GameObject.Find("DetailIllust(Clone)").GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmTexture("Texture").Value);
		}

		[Fact]
		public void TheStoryBookListsUnlockedStoriesAndTheViewerPlaysTheirLinesToTheEnd()
		{
			Player("DispStory", u => u.ExploredCount[1] = 1);
			CollectionBook_Story book = TestGame.FullWindow<CollectionBook_Story>("CollectionBook_Story");
			Scenes.Child(Scenes.Child(book.CategoriMenu, "1"), "select");
			for (int r = 0; r < 3; r++)
			{
				GameObject row = Scenes.Child(book.grid_List.gameObject, "row" + r);
				Scenes.Label(Scenes.Child(row, "title"));
				GameObject grid = Scenes.Child(row, "grid", typeof(UIGrid));
				for (int j = 1; j <= 8; j++) Scenes.Child(Scenes.Child(grid, j.ToString(), typeof(tk2dSprite), typeof(CollectionBook_Icon)), "cnt", typeof(tk2dTextMesh));
			}
			PublicControl.m_SceneControl.obj_CollectionBoolStory = book.gameObject;
			Story_Panel story = TestGame.FullWindow<Story_Panel>("Story_Panel");
			foreach (tk2dBaseSprite s in new[] { story.Object_Story_Mandrake_1, story.Object_Story_Mandrake_2, story.Object_Story_Mandrake_3 }) s.gameObject.AddComponent<PlayMakerFSM>();
			story.Object_Story_Panel.AddComponent<PlayMakerFSM>();
			story.Object_Finish_Panel.AddComponent<PlayMakerFSM>();
			PublicControl.m_SceneControl.obj_StoryPanel = story.gameObject;
			PlayMakerFSM.AddEventHandler("Story_Panel(Clone)", "start_story", fsm => fsm.SendMessage("ShowStoryDetail")); // the viewer's graph

			PublicControl.m_SceneControl.Open_CollectionBook_Story("1");
			EngineHost.Frame();
			Assert.Equal("Garden Tales", TestGame.Text("CollectionBook_Story(Clone)/grid_List/row0/title"));
			Assert.Null(GameObject.Find("CollectionBook_Story(Clone)/grid_List/row2")); // "Moon Tales" waits for its exploration

			TestGame.Tap("CollectionBook_Story(Clone)/grid_List/row1/grid/1 ShowDetail", "Story_Panel(Clone) StartStory_AleadyDownAsset");
			TestGame.RunUntil(() => TestGame.Text("Story_Panel(Clone)/Object_Story_Name") == "Radi");
			Assert.Equal("Good morning, DispStory!" + Environment.NewLine + "Welcome to the garden.", TestGame.Text("Story_Panel(Clone)/Object_Story_Talk"));
			TestGame.Tap("Story_Panel(Clone) StoryNext");
			Assert.Equal("Let us plant a seed together.", TestGame.Text("Story_Panel(Clone)/Object_Story_Talk"));
			TestGame.Tap("Story_Panel(Clone) StorySkip");
			Assert.NotNull(GameObject.Find("Story_Panel(Clone)/Object_Finish_Panel")); // shown again at the end
		}

		[Fact]
		public void ASubStoryShowsItsTitleThenOneLinePerTapThenItsEnd()
		{
			Player("DispSub", null);
			Story_SubStory sub = TestGame.FullWindow<Story_SubStory>("SubStory");
			Story_SubStoryContent line = Scenes.Fields(Scenes.Prefab("SubStoryLine").AddComponent<Story_SubStoryContent>(), "TypeTalk", "TypeMsg", "MandIcon", "Emoticon", "TalkBox", "MandName", "MandTalk", "MsgText");
			sub.set_Content = line.gameObject;
			sub.set_ContentEnd = Scenes.Prefab("SubStoryEnd");
			PublicControl.m_SceneControl.obj_SubStory = sub.gameObject;

			PublicControl.m_SceneControl.Open_SubStory("1", null);
			Assert.Equal("A Gift for Radi", TestGame.Text("SubStory(Clone)/lbl_Title"));
			TestGame.RunUntil(() => GameObject.Find("SubStory(Clone)/btn_Start") != null);
			TestGame.Tap("SubStory(Clone) OnClickStartStory");
			TestGame.RunUntil(() => GameObject.Find("SubStory(Clone)/GridContent/SubStoryLine(Clone)") != null);
			Assert.Equal("Thank you for looking after me!", TestGame.Text("SubStory(Clone)/GridContent/SubStoryLine(Clone)/MandTalk"));

			TestGame.Tap("SubStory(Clone) OnClick_NextLine", "SubStory(Clone) OnClick_NextLine");
			Assert.Equal(3, GameObject.Find("SubStory(Clone)/GridContent").transform.childCount);
			Assert.NotNull(GameObject.Find("SubStory(Clone)/GridContent/SubStoryEnd(Clone)"));
			Assert.NotNull(GameObject.Find("SubStory(Clone)/btn_ContentEnd"));
		}

		[Fact]
		public void TheHouseShowsOneHousePerHeldSeedAndWalksTheHeldMandrakes()
		{
			Player("DispHouse", u => u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1);
			PublicControl.m_SceneControl.obj_HouseMain = HousePrefab();

			PublicControl.m_SceneControl.Open_House_Main();
			TestGame.RunUntil(() => GameObject.Find("House_Main(Clone)/obj_chara/chara0").GetComponent<House_Chara>().mandrake_id != null, 10);

			Assert.Equal("Garden Folk", TestGame.Text("House_Main(Clone)/obj_build/house0/label_group"));
			Assert.StartsWith("Radi" + Environment.NewLine, TestGame.Text("House_Main(Clone)/obj_build/house0/label_chr_name"));
			Assert.Null(GameObject.Find("House_Main(Clone)/obj_build/house1")); // one seed held, one house
			Assert.Equal("1", GameObject.Find("House_Main(Clone)/obj_chara/chara0").GetComponent<House_Chara>().mandrake_id);
			Assert.Null(GameObject.Find("House_Main(Clone)/obj_chara/chara1")); // one held mandrake, one walker
		}

		[Fact]
		public void EditingTheHouseListMovesAHouseButKeepsTheSavedLayoutUnderFiveHouses()
		{
			Player("DispEdit", u => { u.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1; u.Mandrakes[GameServer.User.MandrakeKey(0, 4)] = 1; });
			Save.SaveStringArray("HOUSELIST", new[] { "1", "2" });
			House_EditPanel edit = TestGame.FullWindow<House_EditPanel>("House_Edit");
			edit.SeedListGrid = edit.grid_List.gameObject;
			for (int i = 0; i < 3; i++) EditSlot(edit.grid_List.gameObject, "seed" + i);
			for (int i = 0; i < 3; i++) Scenes.Child(EditSlot(edit.GridSetHouse.gameObject, "house" + i), "ngui", typeof(UIToggle));
			PublicControl.m_SceneControl.obj_House_EditPanel = edit.gameObject;

			PublicControl.m_SceneControl.Open_HouseEditPanel();
			EngineHost.Frame();
			Assert.Equal("Moon Seed", TestGame.Text("House_Edit(Clone)/grid_List/2/seed_name"));
			Assert.NotNull(GameObject.Find("House_Edit(Clone)/grid_List/2/disable")); // already in the house list
			Assert.Null(GameObject.Find("House_Edit(Clone)/grid_List/seed2")); // two seeds held
			Assert.Equal("Sprout Seed", TestGame.Text("House_Edit(Clone)/GridSetHouse/0/seed_name"));
			Assert.Null(GameObject.Find("House_Edit(Clone)/GridSetHouse/house2"));

			GameObject.Find("House_Edit(Clone)").SendMessage("HouseListTouch", GameObject.Find("House_Edit(Clone)/GridSetHouse/0/ngui"));
			TestGame.Tap("House_Edit(Clone) HouseMoveDown");
			Assert.Equal("Moon Seed", TestGame.Text("House_Edit(Clone)/GridSetHouse/0/seed_name"));
			Assert.Equal("Sprout Seed", TestGame.Text("House_Edit(Clone)/GridSetHouse/1/seed_name"));
			TestGame.Tap("House_Edit(Clone) HouseConfigConfirm");

			Assert.True(TestGame.Shown("Alert_Win"));
			Assert.Equal(new[] { "1", "2" }, Load.LoadStringArray("HOUSELIST"));
		}

		[Fact]
		public void TheMixHouseFurnishesTheBlocksOfHeldMixMandrakes()
		{
			Player("DispMix", u => u.Mandrakes[GameServer.User.MandrakeKey(2, 1)] = 1);
			House_Panel_Mix mix = TestGame.FullWindow<House_Panel_Mix>("House_Panel_Mix");
			mix.obj_drag_area.gameObject.AddComponent<BoxCollider2D>();
			for (int i = 0; i < 3; i++)
			{
				GameObject block = Scenes.Child(mix.obj_blocks, "block" + i, typeof(House_Mix_Block));
				Scenes.Child(block, "Focus");
				GameObject sprite = Scenes.Child(block, "mix_block", typeof(tk2dSprite));
				for (int j = 0; j < 3; j++) Scenes.Child(sprite, j.ToString(), typeof(tk2dSprite));
			}
			for (int i = 0; i < 2; i++) Scenes.Child(mix.obj_chara, "chara" + i, typeof(tk2dAnimatedSprite), typeof(UIWidget), typeof(tk2dSpriteAnimator), typeof(PlayMakerFSM), typeof(House_Chara));
			PublicControl.m_SceneControl.obj_HousePanelMix = mix.gameObject;

			PublicControl.m_SceneControl.Open_House_Mix();
			TestGame.RunUntil(() => GameObject.Find("Loading(Clone)") == null && GameObject.Find("House_Panel_Mix(Clone)/obj_chara/house_chara_clip_mix_1") != null);

			Assert.Equal("object_mix_1", TestGame.Sprite("House_Panel_Mix(Clone)/obj_blocks/block0/mix_block/0"));
			Assert.Null(GameObject.Find("House_Panel_Mix(Clone)/obj_blocks/block1/mix_block/0")); // mix 2 is not held
			Assert.Null(GameObject.Find("House_Panel_Mix(Clone)/obj_blocks/block2")); // two blocks in the table
			Assert.Null(GameObject.Find("House_Panel_Mix(Clone)/obj_chara/chara1"));
			Assert.Equal("1/2", GameObject.Find("House_Panel_Mix(Clone)/obj_gradeText").GetComponent<tk2dTextMesh>().text);
		}

		// ---- job 78: screenshot of an illustration ----

		[Fact]
		public void AnIllustrationScreenshotThatTheGalleryRefusesSaysSo()
		{
			GameServer.User user = TestGame.NewPlayer("Shooter");
			user.ExploredCount[1] = 1;
			TestGame.ToGarden();
			PublicControl.m_SceneControl.obj_DetailIllustPanel = TestGame.FullWindow<illustscene>("DetailIllust").gameObject;
			PlayMakerFSM.AddEventHandler("DetailIllust(Clone)", "screenshot", fsm => fsm.SendMessage("ScreenSave"));

			PublicControl.m_SceneControl.Open_DetailIllustPanel("1");
			TestGame.RunUntil(() => Load.LoadString("DOWNLOADILLUSTVER1") == "1");
			TestGame.Tap("DetailIllust(Clone) OnClick_TakeScreenshot");

			Assert.Equal(msystem.TextLoad(557), TestGame.Text("DetailIllust(Clone)/ResultText"));
		}

		// ---- job 79: Twitter post, cooldown-gated ----

		[Fact]
		public void ATwitterPostInsideTheCooldownIsRefusedWithTheMinutesLeft()
		{
			GameServer.User user = TestGame.NewPlayer("Tweeter");
			user.Mandrakes[GameServer.User.MandrakeKey(0, 1)] = 1;
			TestGame.ToGarden();
			TestGame.RunUntil(() => ServerClock.GetInstance().IsSynced);
			Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost = new SimpleAES().Encrypt(ServerClock.GetInstance().Now.AddMinutes(-10).ToBinary().ToString());
			try
			{
				mandrakeDetail detail = TestGame.OpenMandrakeDetail();
				TestGame.RunUntil(() => TestGame.Text("DetailMandrake(Clone)/label_name") == "Radi");

				TestGame.Tap("DetailMandrake(Clone) OnTouchPostTwitter");
				TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			}
			finally
			{
				Memory.Instance.EncryptedLastTimeOfRewardingTwitterPost = null;
			}

			int left = msystem.SettingLoad("minimum_twitter_post_mins").ToInt() - 10;
			Assert.Equal(left >= 60 ? string.Format(msystem.TextLoad(458), left / 60) : string.Format(msystem.TextLoad(459), left), TestGame.Text("Alert_Win(Clone)/Label_Content"));
			Assert.False(TestGame.Shown("Sns_ScreenShot"));
		}

		// ---- helpers ----

		/// <summary>The house screen: two house slots and the edit button, the sub menu, two walkers.</summary>
		private static GameObject HousePrefab()
		{
			House_Panel house = TestGame.FullWindow<House_Panel>("House_Main");
			house.obj_drag_area.gameObject.AddComponent<BoxCollider2D>();
			house.obj_Menu.AddComponent<UIGrid>();
			for (int i = 1; i <= 4; i++) Scenes.Child(house.obj_Menu, "Menu_Icon_" + i);
			for (int i = 0; i < 2; i++)
			{
				GameObject home = Scenes.Child(house.obj_build.gameObject, "house" + i, typeof(tk2dSprite));
				Scenes.Fields(home.AddComponent<House_House>(), "label_group", "label_chr_name");
				Scenes.Child(home, "Focus");
			}
			Scenes.Child(house.obj_build.gameObject, "EditMenu", typeof(House_HouseEditButton));
			for (int i = 0; i < 2; i++) Scenes.Child(house.obj_chara, "chara" + i, typeof(tk2dAnimatedSprite), typeof(UIWidget), typeof(tk2dSpriteAnimator), typeof(PlayMakerFSM), typeof(House_Chara));
			return house.gameObject;
		}

		/// <summary>A seed slot of the house editor: icon, name, group, select and disable marks.</summary>
		private static GameObject EditSlot(GameObject parent, string name)
		{
			GameObject slot = Scenes.Child(parent, name);
			Scenes.Child(slot, "seed_icon", typeof(tk2dSprite));
			Scenes.Label(Scenes.Child(slot, "seed_name"));
			Scenes.Label(Scenes.Child(slot, "seed_group"));
			Scenes.Child(slot, "select");
			Scenes.Child(slot, "disable");
			return slot;
		}

		/// <summary>A guest made through the title, its server state set up, then back in the garden.</summary>
		private static GameServer.User Player(string nick, Action<GameServer.User> setup)
		{
			GameServer.User user = TestGame.NewPlayer(nick);
			if (setup != null) setup(user);
			TestGame.ToGarden();
			return user;
		}

	}
}
