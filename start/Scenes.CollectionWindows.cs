// The start: the collection, combining, house, story and exploration windows, built once as their prefabs would hold them, and the steps of their missing graphs.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameStart
{
	public static partial class Scenes
	{
		/// <summary>The graph steps these windows wait on.</summary>
		static void CollectionSteps()
		{
			// Showing a window prints its texts and buttons (tap lines: "<window>(Clone)[/child] <button>").
			string[,] windows = {
				{ "CollectionBook_Mand", "ViewCate CollectionBook_Mand(Clone)/CategoriMenu/Button_<0-3>, CloseWin; grid_List/row<n>/<1-6> ShowDetail" },
				{ "CollectionBook_Illust", "CloseWin; grid_List/row<n>/<0-5> ShowDetail" },
				{ "CollectionBook_Story", "ViewCate CollectionBook_Story(Clone)/CategoriMenu/<0-1>, CloseWin; grid_List/row<n>/grid/<1-8> ShowDetail" },
				{ "CollectionReward_Panel", "ViewCate CollectionReward_Panel(Clone)/cate_grid/<0-3>, CloseWin; Object_Grid/row<n>/reward GetReward, Object_Grid/row<n> OnClick_PlaySubStory, Object_Grid/row<n>/<1-3> ShowDetail" },
				{ "DetailMandrake", "PlayAnimation, CloseAniClip, TouchedChara, VoicePlay, VoiceHarvest, OnTouchPostTwitter, CloseWin" },
				{ "DetailMandrakeMix", "PlayAnimation, CloseAniClip, TouchedChara, VoicePlay, OnTouchPostTwitter, CloseWin" },
				{ "DetailIllust", "showInterface, VoicePlay, Illust_ReDownload, OnClick_TakeScreenshot, OnClick_SharaSNS, CloseWin" },
				{ "Combine_Panel", "OpenCombineSystem, GetMaterialItem Combine_Panel(Clone)/Panel_Main/Gacha_<1-2>, GetMaterialItemTicket Combine_Panel(Clone)/Panel_Main/Ticket_<B|S>, OpenMaterialInven, OnClick_Categori_<mix|event|special>; grid_List/slot<n> TouchedItem" },
				{ "Combine_Inven", "CloseWin; Object_Grid/slot<n> CombineMaterial, Object_Grid/slot<n> SellingMaterial" },
				{ "Material_Combine", "ConfirmCombineItem, CloseWin" },
				{ "Material_Sell", "ITEM_SELL_ADD, ITEM_SELL_REMOVE, ConfirmSellItem, CloseWin" },
				{ "Combine_Info", "CombineMandrake, CloseWin" },
				{ "House_Main", "TouchedMenu House_Main(Clone)/obj_Menu/Menu_Icon_<1-4>; obj_build/house<n> TouchedHouse, obj_build/EditMenu TouchedHouseEdit, obj_chara/chara<n> TouchedChara" },
				{ "House_Panel_Mix", "TouchedMenu House_Panel_Mix(Clone)/Menu_Icon_<1-3>, CloseWin; obj_blocks/block<n> TouchedBlock" },
				{ "House_Info", "CloseWin; Object_Mand_Grid/<n> (Object_Illust_Grid/<n>, Object_Story_Grid/<n>) ShowDetail" },
				{ "House_Info_Mix", "CloseWin; Object_Mand_Grid/<n> ShowDetail" },
				{ "Tamhum_Main", "TouchedArea Tamhum_Main(Clone)/area_list/<area id>; close: PublicControl/sceneControl CloseAllWin" },
				{ "Tamhum_List", "CloseWin; grid_List/slot<n> TamhumStart" },
				{ "Tamhum_Gogo", "TamhumCancel, TamhumNowComplete, TamhumCompleteTouched, TouchedChara Tamhum_Gogo(Clone)/<1-5> (a helper: then ShowFriendAvataInfo, CloseFriend)" },
				{ "Tamhum_Goguma", "TouchStartSelect Tamhum_Goguma(Clone)/MandrakeGrid/<n>/button_use/hit, TouchReStartSelect Tamhum_Goguma(Clone)/MandrakeGrid/<n>/button_reuse/hit, CloseWin" },
				{ "Tamhum_Goguma_Result", "ShowResult, CloseWin" },
				{ "Select_Friend", "ConfirmSelect, CloseWin; obj_Grid/slot<n> ShowFriendAvataInfo, obj_Grid/slot<n>/check OnClick (ticks the friend to take along, or unticks)" } };
			// Each row pairs a window name with its tap hint. In the hint, <a-b> marks a range of
			// child names or indexes, and text after the semicolon names buttons on child paths
			// inside the window.
			Windows(windows);
			// A mandrake's detail plays its animation clip (show_clip) until CloseAniClip.
			foreach (string detail in new string[] { "DetailMandrake(Clone)", "DetailMandrakeMix(Clone)" })
				PlayMakerFSM.AddEventHandler(detail, "show_clip", fsm => Debug.Log("[" + detail + "] animation "
					+ fsm.GetComponent<mandrakeDetail>().obj_play_animation.Fsm.Variables.GetFsmString("ani_stand").Value + " plays  [buttons: TouchedChara, CloseAniClip]"));

			// The bottom menu's tabs: "main_bottom SendEvent menu1" (the garden), "main_bottom SendEvent menu4" (the house).
			foreach (string tab in new string[] { "menu1", "menu4" })
			{
				// The foreach variable is fresh on each pass, so each handler passes its own tab
				// name, "menu1" or "menu4", to ShowMainMenu.
				PlayMakerFSM.AddEventHandler("main_bottom", tab, fsm => fsm.GetComponent<Menu_Bottom>().ShowMainMenu(tab));
			}
			// The screenshot event becomes a ScreenSave message to the same object. saveok then
			// prints illustscene's result text.
			PlayMakerFSM.AddEventHandler("DetailIllust(Clone)", "screenshot", fsm => fsm.SendMessage("ScreenSave"));
			PlayMakerFSM.AddEventHandler("DetailIllust(Clone)", "saveok", fsm => Debug.Log("[DetailIllust(Clone)] " + fsm.GetComponent<illustscene>().ResultText.Text));
			// The gacha effect plays, hands its result to the combine panel and goes.
			PlayMakerFSM.AddEventHandler("Fx_GachaWait(Clone)", "show_win", fsm =>
			{
				// Both messages run synchronously on the still-live object. The destroy comes
				// last, so the sound and the result hand-off happen before it.
				fsm.SendMessage("PlayEffectSound");
				fsm.SendMessage("EndPlayEffect");
				Object.Destroy(fsm.gameObject);
			});
			// The treasure hunt's walker: each step ends on its tile, then the next step starts.
			PlayMakerFSM.AddEventHandler("player_chara", "start", fsm => fsm.transform.parent.SendMessage("NextMoveDirect"));
			PlayMakerFSM.AddEventHandler("player_chara", "play_end", fsm => Show(fsm.transform.parent.GetComponent<PlayMakerFSM>(), "ShowResult, CloseWin"));
			foreach (string way in new string[] { "up", "down", "left", "right" })
			{
				// Each direction event sends ChageTile before NextMoveDirect, so the tile changes
				// before the next move is asked for. way is only the event name.
				PlayMakerFSM.AddEventHandler("player_chara", way, fsm =>
				{
					fsm.transform.parent.SendMessage("ChageTile");
					fsm.transform.parent.SendMessage("NextMoveDirect");
				});
			}
			CloseOn("House_Edit(Clone)");
			// The treasure hunt's box and coin effects go as they start to move.
			foreach (string fx in new string[] { "Fx_Box(Clone)", "Fx_Coin(Clone)" })
			{
				// fx is fresh per pass, so the handlers are registered for two names that both run
				// the same destroy.
				PlayMakerFSM.AddEventHandler(fx, "start_move", fsm => Object.Destroy(fsm.gameObject));
			}
		}

		/// <summary>The window prefabs on the garden's sceneControl.</summary>
		static void CollectionWindows(sceneControl scene, GameObject publicControl)
		{
			// ---- collection books, viewers and rewards ----
			CollectionBook_Mandrake mand = Window<CollectionBook_Mandrake>("CollectionBook_Mand");
			// Four category buttons, Button_0 to Button_3, each with a "select" child, matching
			// the Button_<0-3> hint.
			for (int i = 0; i <= 3; i++) Child(Child(mand.CategoriMenu, "Button_" + i), "select");
			// Nine rows of six icons named 1 to 6 give the mandrake book 54 icon slots.
			for (int r = 0; r < 9; r++)
			{
				GameObject row = Child(mand.grid_List.gameObject, "row" + r, typeof(UIGrid));
				for (int j = 1; j <= 6; j++) Child(row, j.ToString(), typeof(tk2dSprite), typeof(CollectionBook_Icon));
			}
			scene.obj_CollectionBoolMand = mand.gameObject;

			CollectionBook_Illust illust = Window<CollectionBook_Illust>("CollectionBook_Illust");
			// Four rows of six illustration icons, named 0 to 5 rather than from 1, as the <0-5>
			// hint says: 24 slots.
			for (int r = 0; r < 4; r++)
			{
				GameObject illustRow = Child(illust.grid_List.gameObject, "row" + r);
				for (int j = 0; j < 6; j++) Child(illustRow, j.ToString(), typeof(tk2dSprite), typeof(CollectionBook_Icon));
			}
			scene.obj_CollectionBoolIllust = illust.gameObject;

			CollectionBook_Story story = Window<CollectionBook_Story>("CollectionBook_Story");
			for (int i = 0; i <= 1; i++) Child(Child(story.CategoriMenu, i.ToString()), "select");
			// Eight story rows, each with a title and an 8-icon grid. Each icon has a "cnt" text:
			// 64 story slots.
			for (int r = 0; r < 8; r++)
			{
				GameObject row = Child(story.grid_List.gameObject, "row" + r);
				Label(Child(row, "title"));
				GameObject grid = Child(row, "grid", typeof(UIGrid));
				for (int j = 1; j <= 8; j++) Child(Child(grid, j.ToString(), typeof(tk2dSprite), typeof(CollectionBook_Icon)), "cnt", typeof(tk2dTextMesh));
			}
			scene.obj_CollectionBoolStory = story.gameObject;

			CollectionReward_Panel reward = Window<CollectionReward_Panel>("CollectionReward_Panel");
			// Four category toggles, each with a label.
			for (int i = 0; i <= 3; i++) Label(Child(Child(reward.cate_grid.gameObject, "tab" + i, typeof(UIToggle)), "Label"));
			// Four reward rows. Each has a sub-story play button wired to
			// CollectionReward_SubStory, a title, a prize with count, type and icon, three check
			// slots 1 to 3, and a complete marker.
			for (int r = 0; r < 4; r++)
			{
				GameObject row = Child(reward.Object_Grid.gameObject, "row" + r, typeof(tk2dSlicedSprite));
				row.AddComponent<CollectionReward_SubStory>().Sprite_PlayButton = Child(row, "btn_SubStory").AddComponent<tk2dSprite>();
				Label(Child(row, "title"));
				GameObject prize = Child(row, "reward", typeof(CollectionReward_Reward));
				Child(prize, "count", typeof(tk2dTextMesh));
				Label(Child(prize, "type"));
				Child(prize, "icon", typeof(tk2dSprite));
				for (int j = 1; j <= 3; j++)
				{
					// Each check slot holds a gauge with a count and a clipped bar, plus a "cv"
					// child.
					GameObject check = Child(row, j.ToString(), typeof(tk2dSprite), typeof(CollectionReward_Slot));
					GameObject gauge = Child(check, "gauge");
					Child(gauge, "cnt", typeof(tk2dTextMesh));
					Child(gauge, "bar", typeof(tk2dClippedSprite));
					Child(check, "cv");
				}
				Child(row, "complete");
			}
			scene.obj_CollectionReward = reward.gameObject;

			// Both mandrake detail windows come from the same builder and differ only in name.
			scene.obj_DetailMandrakePanel = DetailMandrake("DetailMandrake");
			scene.obj_DetailMandrakeMixPanel = DetailMandrake("DetailMandrakeMix");
			scene.obj_DetailIllustPanel = Window<illustscene>("DetailIllust").gameObject;

			scene.obj_StoryPanel = StoryPanelPrefab();

			// The sub-story, its lines and its end print themselves as they show.
			Story_SubStory sub = Fields(Prefab("SubStory", typeof(ShowOnStart)).AddComponent<Story_SubStory>(), "obj_Title", "lbl_Title", "btn_Start", "btn_ContentPlay",
				"btn_ContentEnd", "Content_Panel", "GridContent");
			// The line and end prefabs are held by the sub-story through set_Content and
			// set_ContentEnd. Their tap hints address SubStory(Clone), not the line or end object.
			sub.set_Content = Fields(Prefab("SubStoryLine", typeof(ShowOnStart)).AddComponent<Story_SubStoryContent>(), "TypeTalk", "TypeMsg", "MandIcon", "Emoticon",
				"TalkBox", "MandName", "MandTalk", "MsgText").gameObject;
			sub.set_ContentEnd = Prefab("SubStoryEnd", typeof(ShowOnStart));
			sub.GetComponent<ShowOnStart>().buttons = "OnClickStartStory, OnClick_Skip";
			sub.set_Content.GetComponent<ShowOnStart>().buttons = "SubStory(Clone) OnClick_NextLine (a line that waits for a touch), OnClick_Skip";
			sub.set_ContentEnd.GetComponent<ShowOnStart>().buttons = "SubStory(Clone) CloseWindow";
			scene.obj_SubStory = sub.gameObject;

			// ---- combining and materials ----
			GameObject combine = Prefab("Combine_Panel", typeof(PlayMakerFSM));
			// AllFields has already filled combine_main's object fields, so Panel_Main and
			// Panel_Unlock exist before buttons are added and the parts are hidden.
			combine_main main = AllFields(combine.AddComponent<combine_main>());
			foreach (string button in new string[] { "Gacha_1", "Gacha_2", "Ticket_B", "Ticket_S" }) Child(main.Panel_Main, button);
			// combine_open is added to the same panel only to have its fields filled. The return
			// value is not kept.
			AllFields(combine.AddComponent<combine_open>());
			// Both parts start hidden until the script picks one; locked, the panel prints itself when its unlock part shows (after the open condition is checked).
			main.Panel_Main.SetActive(false);
			main.Panel_Unlock.SetActive(false);
			ShowOnStart locked = main.Panel_Unlock.AddComponent<ShowOnStart>();
			locked.window = combine;
			locked.buttons = "OpenCombineSystem (offered once enough illustrations are found)";
			// DragPanel comes from AllFields. Its scroll bar is a new child named
			// Scroll_Bar_CombinePanel, since a bar is not among the filled fields.
			combine_list list = AllFields(combine.AddComponent<combine_list>());
			list.DragPanel.horizontalScrollBar = Child(list.DragPanel.gameObject, "Scroll_Bar_CombinePanel").AddComponent<UIScrollBar>();
			// Two category slots, each with an icon and a state sprite, matching the
			// grid_List/slot<n> hint.
			for (int i = 0; i < 2; i++)
			{
				GameObject slot = Child(list.grid_List.gameObject, "slot" + i, typeof(combine_list_slot));
				Child(slot, "0_icon", typeof(tk2dSprite));
				Child(slot, "state", typeof(tk2dSprite));
			}
			scene.obj_Combine_Panel = combine;

			combine_inven inven = Window<combine_inven>("Combine_Inven");
			// Three material slots, each with icon, count, title and description.
			for (int i = 0; i < 3; i++)
			{
				GameObject slot = Child(inven.Object_Grid.gameObject, "slot" + i, typeof(combine_inven_slot));
				Child(slot, "icon", typeof(tk2dSprite));
				Child(slot, "count", typeof(tk2dTextMesh));
				Label(Child(slot, "title"));
				Label(Child(slot, "dis"));
			}
			scene.obj_Combine_Inven = inven.gameObject;

			combine_mate_combine mix = Window<combine_mate_combine>("Material_Combine");
			// Two result entries, each with an icon and a count.
			for (int i = 0; i < 2; i++)
			{
				GameObject result = Child(mix.Grid_Result.gameObject, "result" + i);
				Child(result, "icon", typeof(tk2dSprite));
				Child(result, "count", typeof(tk2dTextMesh));
			}
			scene.obj_Meterial_Combine = mix.gameObject;
			scene.obj_Meterial_Sell = Window<combine_mate_sell>("Material_Sell").gameObject;

			combine_info info = Window<combine_info>("Combine_Info");
			// The loop writes Slot_Mate indexes 0 to 2, so the array must already hold at least
			// three entries. AllFields does not fill it, because an array is neither a GameObject
			// nor a Component.
			for (int i = 0; i < 3; i++)
			{
				info.Slot_Mate[i] = Child(info.gameObject, "mate" + i, typeof(tk2dSprite));
				Child(info.Slot_Mate[i], "need_cnt", typeof(tk2dTextMesh));
				Label(Child(info.Slot_Mate[i], "need_item_name"));
			}
			scene.obj_Combine_Info = info.gameObject;

			// ---- house ----
			House_Panel house = Window<House_Panel>("House_Main");
			// The drag area gets a 2D collider here; the mix house's drag area gets one the same
			// way.
			house.obj_drag_area.gameObject.AddComponent<BoxCollider2D>();
			house.obj_Menu.AddComponent<UIGrid>();
			for (int i = 1; i <= 4; i++) Child(house.obj_Menu, "Menu_Icon_" + i);
			// Twenty houses. Each has a Focus child and a back-reference to this panel, plus the
			// label fields filled by Fields.
			for (int i = 0; i < 20; i++)
			{
				House_House home = Fields(Child(house.obj_build.gameObject, "house" + i, typeof(tk2dSprite)).AddComponent<House_House>(), "label_group", "label_chr_name");
				home.obj_Focus = Child(home.gameObject, "Focus");
				home.m_HousePanel = house;
			}
			Child(house.obj_build.gameObject, "EditMenu", typeof(House_HouseEditButton));
			// Twelve walking characters in the main house.
			for (int i = 0; i < 12; i++) Walker(house.obj_chara, "chara" + i);
			scene.obj_HouseMain = house.gameObject;

			House_Panel_Mix mixHouse = Window<House_Panel_Mix>("House_Panel_Mix");
			mixHouse.obj_drag_area.gameObject.AddComponent<BoxCollider2D>();
			for (int i = 1; i <= 3; i++) Child(mixHouse.gameObject, "Menu_Icon_" + i);
			// Two mix blocks. Each has a Focus child and a mix_block sprite with three numbered
			// child sprites.
			for (int i = 0; i < 2; i++)
			{
				GameObject block = Child(mixHouse.obj_blocks, "block" + i);
				block.AddComponent<House_Mix_Block>().obj_Focus = Child(block, "Focus");
				GameObject blockSprite = Child(block, "mix_block", typeof(tk2dSprite));
				for (int j = 0; j < 3; j++) Child(blockSprite, j.ToString(), typeof(tk2dSprite));
			}
			// Four walking characters in the mix house.
			for (int i = 0; i < 4; i++) Walker(mixHouse.obj_chara, "chara" + i);
			scene.obj_HousePanelMix = mixHouse.gameObject;

			House_Info houseInfo = Window<House_Info>("House_Info");
			// Icon rows of 6, 2 and 2. Only the story icons also get a title text.
			IconRow(houseInfo.Object_Mand_Grid.gameObject, 6);
			IconRow(houseInfo.Object_Illust_Grid.gameObject, 2);
			foreach (GameObject icon in IconRow(houseInfo.Object_Story_Grid.gameObject, 2)) Child(icon, "title", typeof(tk2dTextMesh));
			scene.obj_HouseInfo = houseInfo.gameObject;
			House_Info_Mix mixInfo = Window<House_Info_Mix>("House_Info_Mix");
			IconRow(mixInfo.Object_Mand_Grid.gameObject, 4);
			scene.obj_HouseInfoMix = mixInfo.gameObject;

			House_EditPanel edit = Window<House_EditPanel>("House_Edit");
			edit.gameObject.AddComponent<ShowOnStart>().buttons = "SeedListTouch House_Edit(Clone)/grid_List/<seed item id>/ngui, HouseListTouch House_Edit(Clone)/GridSetHouse/<n>/ngui, "
				+ "HouseIn, HouseOut, HouseMoveUp, HouseMoveDown, HouseConfigConfirm, CloseWin";
			// SeedListGrid and grid_List refer to the same object.
			edit.SeedListGrid = edit.grid_List.gameObject;
			// A slot for each house the list may hold (20) and for each shipped seed kind.
			for (int i = 0; i < 20; i++)
			{
				// Both lists are filled in one loop, giving seed0 to seed19 and house0 to house19.
				EditSlot(edit.grid_List.gameObject, "seed" + i);
				EditSlot(edit.GridSetHouse.gameObject, "house" + i);
			}
			scene.obj_House_EditPanel = edit.gameObject;

			// ---- exploration and the treasure hunt ----
			Tamhum_Main map = Window<Tamhum_Main>("Tamhum_Main");
			// Tamhum_goguma sits on the map object, with only obj_new_label filled.
			Fields(map.gameObject.AddComponent<Tamhum_goguma>(), "obj_new_label");
			// Three areas. Each has a count text and a name label under Area_Name.
			for (int i = 0; i < 3; i++)
			{
				GameObject area = Child(map.area_list, "area" + i, typeof(tk2dSprite));
				Child(area, "count", typeof(tk2dTextMesh));
				Label(Child(Child(area, "Area_Name"), "Name"));
			}
			scene.obj_Tamhum_Main = map.gameObject;

			Tamhum_List trips = Window<Tamhum_List>("Tamhum_List");
			// Three trip rows, each built by TamhumRow and given a Tamhum_Slot.
			for (int i = 0; i < 3; i++) TamhumRow(trips.grid_List.gameObject, "slot" + i).AddComponent<Tamhum_Slot>();
			scene.obj_Tamhum_List = trips.gameObject;

			Tamhum_Gogo gogo = Window<Tamhum_Gogo>("Tamhum_Gogo");
			gogo.Main_Sprite_BG.gameObject.AddComponent<PlayMakerFSM>();
			// The request button's component points back to this panel through main_panel.
			gogo.FriendInfo_RequestButton.AddComponent<Tamhum_FriendYoChung>().main_panel = gogo;
			// Five characters named 1 to 5 and Focus1 to Focus5, matching the <1-5> hint.
			// CharaList and CharaFocus must each hold at least five entries.
			for (int i = 0; i < 5; i++)
			{
				gogo.CharaList[i] = Child(gogo.gameObject, (i + 1).ToString(), typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(PlayMakerFSM));
				gogo.CharaFocus[i] = Child(gogo.gameObject, "Focus" + (i + 1));
			}
			scene.obj_Tamhum_Gogo = gogo.gameObject;

			Tamhum_goguma_main hunt = Window<Tamhum_goguma_main>("Tamhum_Goguma");
			// Six mandrake slots, each with use and reuse buttons that have "hit" children, two
			// state labels, an icon, a name and a count.
			for (int i = 0; i < 6; i++)
			{
				GameObject slot = Child(hunt.MandrakeGrid, "slot" + i);
				Child(Child(slot, "button_use"), "hit");
				Child(Child(slot, "button_reuse"), "hit");
				Label(Child(slot, "Label_aleady_use"));
				Label(Child(slot, "Label_no_have"));
				Child(slot, "icon_mandrake", typeof(tk2dSprite));
				Label(Child(Child(slot, "slot_name"), "label_mandname"));
				Label(Child(Child(slot, "slot_count"), "label_count"));
			}
			scene.obj_Tamhum_Goguma = hunt.gameObject;

			Tamhum_goguma_result walk = Fields(Prefab("Tamhum_Goguma_Result", typeof(PlayMakerFSM)).AddComponent<Tamhum_goguma_result>(), "EventBanner",
				"player_chara", "TileGroup", "ObjectGroup", "GetCoinCount", "RestWalkCount", "GetBoxCount", "ResultWindow", "ResultGrid",
				"ResultViewButton", "ResultViewScrollBar", "ResultBoxNaiText");
			// This object's FSM is what the "player_chara" handlers receive; they send their
			// messages to its transform's parent.
			walk.player_chara.gameObject.AddComponent<PlayMakerFSM>();
			// One library holding the single clip "box_1" is shared by all twenty boxes.
			tk2dSpriteAnimation boxClips = Prefab("box_clip").AddComponent<tk2dSpriteAnimation>();
			boxClips.clipNames = new string[] { "box_1" };
			// Thirty tiles for the walk and twenty animated boxes.
			for (int i = 0; i < 30; i++) Child(walk.TileGroup, "tile" + i, typeof(tk2dSprite));
			for (int i = 0; i < 20; i++) Child(walk.ObjectGroup, "box" + i, typeof(tk2dSprite), typeof(tk2dSpriteAnimator)).GetComponent<tk2dSpriteAnimator>().Library = boxClips;
			walk.ResultGrid.AddComponent<UIGrid>();
			// Six result rows, each with a name, an icon, a count and two frames.
			for (int i = 0; i < 6; i++)
			{
				GameObject row = Child(walk.ResultGrid, "item" + i);
				Label(Child(row, "name_label"));
				Child(row, "icon_item", typeof(tk2dSprite));
				Child(row, "count_label", typeof(tk2dTextMesh));
				Child(row, "icon_frame", typeof(tk2dSlicedSprite));
				Child(row, "main_frame", typeof(tk2dSlicedSprite));
			}
			// The effect prefabs carry FSMs. CollectionSteps destroys their clones on start_move.
			walk.Fx_Box = Prefab("Fx_Box", typeof(PlayMakerFSM));
			walk.Fx_Coin = Prefab("Fx_Coin", typeof(PlayMakerFSM));
			scene.obj_Tamhum_Goguma_result = walk.gameObject;
		}

		/// <summary>A window prefab: a PlayMakerFSM and T, each object field of T set as the inspector would (Fields).</summary>
		static T Window<T>(string name) where T : Component
		{
			// Same order for every window: a prefab with a PlayMakerFSM, then T added, then T's
			// object fields filled.
			return AllFields(Prefab(name, typeof(PlayMakerFSM)).AddComponent<T>());
		}

		/// <summary>
		/// GetFields with Public and Instance also returns public fields T inherits. Only fields
		/// typed GameObject or a Component type are kept. Example: a GameObject[] or an int field
		/// is skipped and must be set by hand.
		/// </summary>
		static T AllFields<T>(T c) where T : Component
		{
			List<string> fields = new List<string>();
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) fields.Add(f.Name);
			}
			return Fields(c, fields.ToArray());
		}

		static GameObject DetailMandrake(string name)
		{
			// The animator is needed on obj_play_animation because the show_clip handler reads
			// that object's FSM variables.
			mandrakeDetail detail = Window<mandrakeDetail>(name);
			detail.obj_play_animation.gameObject.AddComponent<tk2dSpriteAnimator>();
			detail.grid_panel.AddComponent<UIGrid>();
			for (int i = 1; i <= 5; i++) Child(detail.grid_panel, "star" + i, typeof(tk2dSprite));
			detail.rare_icon.AddComponent<tk2dSprite>();
			detail.logo_image.AddComponent<PlayMakerFSM>();
			GameObject twitter = Child(detail.gameObject, "btn_twitter", typeof(tk2dSlicedSprite), typeof(BoxCollider2D));
			// The tweet button group gets the sprite and the collider of the same new child.
			detail.m_UI_PostToTwitterButtonGroup = new mandrakeDetail.PostTwitterButtonUIGroup { m_Sprite = twitter.GetComponent<tk2dSlicedSprite>(), m_Collider = twitter.GetComponent<BoxCollider2D>() };
			return detail.gameObject;
		}

		/// <summary>The friends to take along on an exploration: the player's card, the recommended user's row, then one row per friend.</summary>
		static GameObject SelectFriendPrefab()
		{
			// The player's own card gets its badge children before the rows are built.
			System_SelectFriend select = Window<System_SelectFriend>("Select_Friend");
			select.obj_Grid.AddComponent<UIGrid>();
			Badges(select.my_Info_Slot);
			// The bound uses <=, so 21 rows are built, slot0 to slot20.
			for (int i = 0; i <= 20; i++)
			{
				GameObject slot = Child(select.obj_Grid, "slot" + i, typeof(Friend_Slot));
				Child(slot, "user_avata", typeof(tk2dSprite));
				Label(Child(slot, "user_name"));
				Label(Child(slot, "value_m_name"));
				Child(slot, "value_m_count", typeof(tk2dTextMesh));
				Child(slot, "value_time", typeof(tk2dTextMesh));
				Child(slot, "icon_time_bonus");
				// The toggle's ButtonMessage sends Select_Slot to its own row.
				ButtonMessage check = Child(slot, "check", typeof(UIToggle)).AddComponent<ButtonMessage>();
				check.target = slot;
				check.functionName = "Select_Slot";
				Badges(slot);
			}
			return select.gameObject;
		}

		/// <summary>A friend row's badge, effect and emoticon clips.</summary>
		static void Badges(GameObject slot)
		{
			// Three animated children per row, one for each of badge, effect and emoticon.
			foreach (string clip in new string[] { "user_badge", "user_effect", "user_emoticon" }) Child(slot, clip, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		}

		/// <summary>A row of an exploration list: titles, mandrake, start button, and the condition frame with time, friend and price.</summary>
		static GameObject TamhumRow(GameObject grid, string name)
		{
			// Three labels, mandrake and background sprites, a start button label, and a condition
			// frame with two icons and three count texts.
			GameObject row = Child(grid, name);
			foreach (string label in new string[] { "Label_title", "Label_reward", "Label_text" }) Label(Child(row, label));
			Child(row, "Sprite_Mandrake", typeof(tk2dSprite));
			Child(row, "Sprite_BG", typeof(tk2dSprite));
			Label(Child(Child(row, "Button_Start"), "Label"));
			GameObject frame = Child(row, "Condition_Frame", typeof(tk2dSprite));
			foreach (string icon in new string[] { "Icon_time", "Icon_price" }) Child(frame, icon, typeof(tk2dSprite));
			foreach (string count in new string[] { "Label_time", "Label_friend", "Label_price" }) Child(frame, count, typeof(tk2dTextMesh));
			return row;
		}

		/// <summary>A character walking in a house.</summary>
		static void Walker(GameObject parent, string name)
		{
			// Each walker carries both a tk2dAnimatedSprite and a tk2dSpriteAnimator, plus a
			// widget, an FSM and House_Chara.
			Child(parent, name, typeof(tk2dAnimatedSprite), typeof(UIWidget), typeof(tk2dSpriteAnimator), typeof(PlayMakerFSM), typeof(House_Chara));
		}

		static List<GameObject> IconRow(GameObject grid, int count)
		{
			List<GameObject> icons = new List<GameObject>();
			// Icons are named 0 to count-1 and returned, so the caller can add children to them,
			// as the story grid does.
			for (int i = 0; i < count; i++) icons.Add(Child(grid, i.ToString(), typeof(tk2dSprite), typeof(CollectionBook_Icon)));
			return icons;
		}

		/// <summary>A seed row of the house editor: icon, name, group, select and disable marks, and its toggle.</summary>
		static void EditSlot(GameObject grid, string name)
		{
			// Every slot has the same six children, whether it sits in the seed list or the house
			// list; "ngui" is the toggle the tap hint addresses.
			GameObject slot = Child(grid, name);
			Child(slot, "seed_icon", typeof(tk2dSprite));
			Label(Child(slot, "seed_name"));
			Label(Child(slot, "seed_group"));
			Child(slot, "select");
			Child(slot, "disable");
			Child(slot, "ngui", typeof(UIToggle));
		}
	}
}
