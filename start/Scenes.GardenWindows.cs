// The start: the garden's and the shop's windows, built once as their prefabs would hold them, and the steps of their missing graphs.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameStart
{
	public static partial class Scenes
	{
		/// <summary>The graph steps these windows wait on.</summary>
		static void GardenSteps()
		{
			// A pot's harvest_all: the graph runs HarvestAllRun for each of the pot's flowers (a ripe one harvests, the others pass).
			for (int n = 1; n <= 5; n++)
				PlayMakerFSM.AddEventHandler("Pot" + n, "harvest_all", fsm => { for (int i = 1; i <= 4; i++) fsm.SendMessage("HarvestAllRun", i); });
			// The new-find window's close gives the new find's rain and frees the next find (AcceptRain: "releases the bundle on every close").
			PlayMakerFSM.AddEventHandler("NewFind_Mandrake(Clone)", "close_win", fsm => fsm.SendMessage("AcceptRain"));
			string[,] windows = {
				{ "Shop_PotList", "Shop_PotList(Clone)/Object_Grid/slot0 (slot1, slot2, slot3) TouchedItem, Shop_PotList(Clone)/Object_Detail_view BuyItem, CloseWin" },
				{ "Garden_PotInfo", "GetRareMandrake, ChangePotImage, OpenSeedList, CloseWin" },
				{ "Garden_ItemInfo", "TouchedUpgradeBtn, TouchedReduceCooltimeBtn, TouchedItem Garden_ItemInfo(Clone)/m_grid/<skin id>, CloseWin" },
				{ "Garden_Pot_List", "TouchedItem Garden_Pot_List(Clone)/m_grid/<skin id>, CloseWin" },
				{ "GardenBG_List", "TouchedItem GardenBG_List(Clone)/bg/m_grid/<skin id> (or table/m_grid/<skin id>), CloseWin" },
				{ "GardenBG_Prev", "CloseWin" },
				{ "Select_Offerwall", "OnClick_OpenTapjoy, CloseWin" },
				{ "NewFind_Mandrake", "CloseWin (a new find's rain comes with it), OnTouchPostTwitter" } };
			Windows(windows);
			// The store offers its free-stars and point-park buttons where the settings show them.
			PlayMakerFSM.AddEventHandler("Shop_Store(Clone)", "show_win", fsm =>
			{
				Transform buttons = fsm.GetComponent<Shop_Store_Main>().Categori_Group.transform;
				Show(fsm, "TouchBuyItem Shop_Store(Clone)/ItemListGrid/<item id>, ViewCate Shop_Store(Clone)/Categori_Group/Button_0 (Button_1, Button_2), "
					+ (buttons.Find("Button_FreeStar").gameObject.activeSelf ? "OpenStarShop, " : "") + (buttons.Find("Button_PointPark").gameObject.activeSelf ? "OpenPointPark, " : "") + "CloseWin");
			});
			// The Dorong's window and the flower's info fill their texts (talk, ad button; time, water needed) in their first frame: their graphs print them after it.
			PlayMakerFSM.AddEventHandler("Garden_DorongInfo(Clone)", "show_win", fsm => fsm.StartCoroutine(Wait(fsm, 0f, () =>
				Show(fsm, (fsm.GetComponent<Garden_DorongInfo_v2>().btn_ShowAds.activeSelf ? "OnClick_Ads, " : "") + "CloseWin"))));
			PlayMakerFSM.AddEventHandler("Flower_Info(Clone)", "show_win", fsm => fsm.StartCoroutine(Wait(fsm, 0f, () => Show(fsm, "UseWaterItem, CloseWin"))));
			// The pot's open window offers the coin price once enough illustrations are found, the star price before.
			PlayMakerFSM.AddEventHandler("Garden_Pot_Open(Clone)", "show_win", fsm =>
				Show(fsm, (fsm.GetComponent<Garden_Pot_Open>().button_buy_coin.activeSelf ? "OpenCoin" : "OpenStar") + ", CloseWin"));
			foreach (string window in new string[] { "Shop_Store(Clone)", "Garden_DorongInfo(Clone)", "Garden_Pot_Open(Clone)", "Flower_Info(Clone)" })
				CloseOn(window);
			// The garden's exploration timer: its graph shows the time while an exploration runs and hides it otherwise.
			PlayMakerFSM.AddEventHandler("Garden_Tamhum_Time", "show_win", fsm => fsm.GetComponent<main_tamhum_check>().label_time.gameObject.SetActive(true));
			PlayMakerFSM.AddEventHandler("Garden_Tamhum_Time", "close_win", fsm => fsm.GetComponent<main_tamhum_check>().label_time.gameObject.SetActive(false));
			// The seed detail shows again for each touched seed (its close_win only hides it meanwhile); the shop's own show prints it first.
			PlayMakerFSM.AddEventHandler("Object_Detail_view", "show_win", fsm =>
			{
				Transform shop = fsm.transform.parent;
				if (shop != null && shop.name == "Shop_PotList(Clone)" && shop.GetComponent<PlayMakerFSM>().Fsm.Events.Contains("show_win")) Show(fsm, "Shop_PotList(Clone)/Object_Detail_view BuyItem");
			});
			// A ladybug's graph: it waits its delay_time, then asks the bug where to appear (SetPos); "back" (resting or unlucky) waits again,
			// a later "next" is the bug out at pos_x, pos_y until it is touched; "hide" (caught) takes it off and waits again.
			foreach (string bug in new string[] { "Garden_Ladybug_S(Clone)", "Garden_Ladybug_B(Clone)" })
			{
				Action<PlayMakerFSM> wait = fsm => fsm.StartCoroutine(Wait(fsm, fsm.Fsm.Variables.GetFsmFloat("delay_time").Value, () => fsm.SendMessage("SetPos")));
				PlayMakerFSM.AddEventHandler(bug, "next", fsm =>
				{
					if (fsm.Fsm.Events.Count == 1)
					{
						wait(fsm);
						return;
					}
					fsm.transform.localPosition = new Vector3(fsm.Fsm.Variables.GetFsmFloat("pos_x").Value, fsm.Fsm.Variables.GetFsmFloat("pos_y").Value, 0f);
					fsm.SendMessage("ShowSpider");
					Debug.Log("[" + bug + "] out  [buttons: Garden_Item/" + bug + " Touched]");
				});
				PlayMakerFSM.AddEventHandler(bug, "back", wait);
				PlayMakerFSM.AddEventHandler(bug, "hide", fsm =>
				{
					fsm.transform.localPosition = new Vector3(-1000f, -800f, 0f);
					wait(fsm);
				});
			}
		}

		/// <summary>The window prefabs on the garden's sceneControl.</summary>
		static void GardenWindows(sceneControl scene, GameObject publicControl)
		{
			Root("GardenBG_EditBtn", typeof(GardenBG_EditBtn));
			scene.obj_SelectOfferwall = Fields(Prefab("Select_Offerwall", typeof(PlayMakerFSM)).AddComponent<Select_Offerwall>(),
				"Button_Grid", "Button_Adpopcorn", "Button_Tapjoy").gameObject;

			// The seed shop: a slot per seed the shop lists, and the detail view with the seed's mandrakes.
			Shop_PotList_Main shop = Prefab("Shop_PotList", typeof(PlayMakerFSM)).AddComponent<Shop_PotList_Main>();
			shop.Object_Grid = Child(shop.gameObject, "Object_Grid", typeof(UIGrid));
			// One slot for each shipped seed kind (20), with room for event seeds.
			for (int i = 0; i < 24; i++)
			{
				GameObject slot = Child(shop.Object_Grid, "slot" + i);
				Child(slot, "ngui_slot", typeof(UIToggle));
				foreach (string name in new string[] { "now_growing", "complete" }) Child(slot, name);
				foreach (string name in new string[] { "grade", "have_bg", "state_icon", "0_icon" }) Child(slot, name, typeof(tk2dSprite));
				slot.AddComponent<Shop_PotList_Item>();
			}
			Shop_PotList_Detail detail = Fields(Child(shop.gameObject, "Object_Detail_view", typeof(PlayMakerFSM)).AddComponent<Shop_PotList_Detail>(),
				"seed_grade", "groupseedlist", "mandlist_grid", "buy_seed_btn", "buy_seed_price_icon", "buy_seed_price_value", "random_seeding_btn",
				"random_seeding_price_icon", "random_seeding_price_value", "have_label_1:text", "have_label_2:text", "complete_icon");
			foreach (GameObject icon in new GameObject[] { detail.buy_seed_price_icon, detail.random_seeding_price_icon }) icon.AddComponent<tk2dSprite>();
			foreach (GameObject value in new GameObject[] { detail.buy_seed_price_value, detail.random_seeding_price_value }) value.AddComponent<tk2dTextMesh>();
			MandrakeIcons(detail.mandlist_grid);
			foreach (string name in new string[] { "name", "discript1", "discript2" }) Label(Child(detail.gameObject, name));
			Child(detail.gameObject, "icon", typeof(tk2dSprite));
			detail.Parent_panel = shop.gameObject;
			shop.Object_Detail_view = detail.gameObject;
			shop.Panel_Drag = Child(shop.gameObject, "Panel_Drag").AddComponent<UIScrollView>();
			shop.Panel_Drag.horizontalScrollBar = Child(shop.gameObject, "scroll_bar").AddComponent<UIProgressBar>();
			scene.obj_Shop_PotList = shop.gameObject;

			// Pot info, with its rare-mandrake and pot-skin parts.
			Garden_Pot_info pot = Fields(Prefab("Garden_PotInfo", typeof(PlayMakerFSM)).AddComponent<Garden_Pot_info>(),
				"Object_titleTxt:text", "Object_Sinsundo_nai", "Object_Sinsundo_aru", "Object_timebar", "Object_timeTxt:text", "Object_timeState:text",
				"Object_Mand_Grid", "Object_SeedIcon", "Object_SeedGrade");
			pot.Object_timebar.AddComponent<tk2dSlicedSprite>();
			MandrakeIcons(pot.Object_Mand_Grid);
			Garden_Pot_rare rare = Fields(pot.gameObject.AddComponent<Garden_Pot_rare>(), "Object_Disable_Text", "Object_Button", "Object_Button_BG");
			rare.Object_Button_Group = new GameObject[] { Child(pot.gameObject, "rare_buttons"), Child(pot.gameObject, "rare_closed") };
			Fields(pot.gameObject.AddComponent<Garden_Pot_change>(), "m_btn_PotChange");
			scene.obj_Garden_PotInfo = pot.gameObject;

			Garden_Flower_info flower = Fields(Prefab("Flower_Info", typeof(PlayMakerFSM), typeof(Garden_UseWater)).AddComponent<Garden_Flower_info>(),
				"Object_titleTxt:text", "Object_timebar", "Object_timeTxt:text", "Object_have_watercount", "Object_need_watercount", "Object_need_label:text",
				"jabcho_flower1", "jabcho_flower2");
			flower.Object_timebar.AddComponent<tk2dSlicedSprite>();
			flower.Object_have_watercount.AddComponent<tk2dTextMesh>();
			flower.Object_need_watercount.AddComponent<tk2dTextMesh>();
			flower.jabcho_flower1.AddComponent<tk2dSprite>();
			flower.jabcho_flower2.AddComponent<tk2dSprite>();
			scene.obj_FlowerInfo = flower.gameObject;

			// The sprinkler's info, with its skin list.
			Garden_item_info item = Fields(Prefab("Garden_ItemInfo", typeof(PlayMakerFSM)).AddComponent<Garden_item_info>(),
				"btn_upgrade", "btn_use_eru", "btn_upgrade_price_icon", "btn_upgrade_price_value", "btn_use_eru_price_icon", "btn_use_eru_price_value",
				"Object_info_win", "Object_complete", "Object_name:text", "Object_discript:text", "Object_discript_prev:text", "Object_discript_next:text",
				"Object_timeText:text", "Object_timebar", "Object_BadgeSkill");
			foreach (GameObject icon in new GameObject[] { item.btn_upgrade_price_icon, item.btn_use_eru_price_icon }) icon.AddComponent<tk2dSprite>();
			foreach (GameObject value in new GameObject[] { item.btn_upgrade_price_value, item.btn_use_eru_price_value }) value.AddComponent<tk2dTextMesh>();
			item.Object_timebar.AddComponent<tk2dSlicedSprite>();
			Fields(item.gameObject.AddComponent<Garden_item_skin>(), "m_panel_list", "m_panel_lock").m_grid = SkinGrid(item.gameObject, 3);
			scene.obj_Garden_ItemInfo = item.gameObject;

			Garden_Pot_List pots = Prefab("Garden_Pot_List", typeof(PlayMakerFSM)).AddComponent<Garden_Pot_List>();
			pots.m_grid = SkinGrid(pots.gameObject, 3);
			scene.obj_Garden_Pot_List = pots.gameObject;

			GardenBG_List bgs = Prefab("GardenBG_List", typeof(PlayMakerFSM)).AddComponent<GardenBG_List>();
			bgs.m_grid_bg = SkinGrid(Child(bgs.gameObject, "bg"), 2);
			bgs.m_grid_table = SkinGrid(Child(bgs.gameObject, "table"), 2);
			scene.obj_GardenBG_List = bgs.gameObject;
			scene.obj_GardenItem_Prev = Fields(Prefab("GardenBG_Prev", typeof(PlayMakerFSM)).AddComponent<GardenBG_Prev>(), "m_Image_bg", "m_Image_table", "m_item_name").gameObject;

			scene.obj_Garden_DorongInfo_V2 = Fields(Prefab("Garden_DorongInfo", typeof(PlayMakerFSM)).AddComponent<Garden_DorongInfo_v2>(),
				"lbl_DorongTalk", "btn_ShowAds", "lbl_Timer").gameObject;

			NewFind_Mandrake find = Fields(Prefab("NewFind_Mandrake", typeof(PlayMakerFSM)).AddComponent<NewFind_Mandrake>(),
				"Object_type_title", "Object_background2", "Object_mandrake", "Object_info_no:text", "Object_info_title:text", "Object_info_name:text",
				"TwitterCommitCheck", "TwitterCommitButton", "TwitterCommitButtonText");
			find.Object_mandrake.AddComponent<tk2dSprite>();
			scene.obj_NewFindMandPanel = find.gameObject;

			// The store: its category buttons and the rows of its item list.
			Shop_Store_Main store = Prefab("Shop_Store", typeof(PlayMakerFSM), typeof(IAPManager)).AddComponent<Shop_Store_Main>();
			store.ItemListGrid = Child(store.gameObject, "ItemListGrid", typeof(UIGrid)).GetComponent<UIGrid>();
			for (int i = 0; i < 3; i++)
			{
				GameObject row = Child(store.ItemListGrid.gameObject, "item_" + i);
				foreach (string sprite in new string[] { "get_icon", "price_icon", "hot_icon" }) Child(row, sprite, typeof(tk2dSprite));
				foreach (string text in new string[] { "get_count", "sale" }) Child(row, text, typeof(tk2dTextMesh));
				foreach (string label in new string[] { "item_text", "price_value", "price_value_shadow" }) Label(Child(row, label));
			}
			store.Categori_Group = Child(store.gameObject, "Categori_Group");
			foreach (string button in new string[] { "Button_0", "Button_1", "Button_2", "Button_FreeStar", "Button_PointPark" }) Child(store.Categori_Group, button, typeof(UIToggle));
			store.Object_Water_Count = Label(Child(store.gameObject, "Object_Water_Count"));
			scene.obj_Shop_Store = store.gameObject;
		}

		/// <summary>A grid of a seed's six mandrake icons (its three mandrakes and their rare ones).</summary>
		static void MandrakeIcons(GameObject grid)
		{
			grid.AddComponent<UIGrid>();
			IconRow(grid, 6);
		}

		/// <summary>A skin list grid: slots with item, name, state and lock (buy price or condition text) parts; a shown slot takes its skin's id as name.</summary>
		static UIGrid SkinGrid(GameObject window, int slots)
		{
			GameObject grid = Child(window, "m_grid");
			for (int i = 0; i < slots; i++)
			{
				GameObject slot = Child(grid, "slot" + i, typeof(tk2dSlicedSprite), typeof(BoxCollider2D));
				Child(slot, "item", typeof(tk2dSprite));
				Child(slot, "state_icon", typeof(tk2dSprite));
				Label(Child(slot, "item_name"));
				GameObject locked = Child(slot, "lock");
				GameObject buy = Child(locked, "buy_item");
				Child(buy, "price_icon", typeof(tk2dSprite));
				Child(buy, "price", typeof(tk2dTextMesh));
				Label(Child(locked, "lock_text"));
			}
			return grid.AddComponent<UIGrid>();
		}
	}
}
