// The start: scene 3_tutorial as Unity would build it from the missing scene, and the steps of its missing graphs.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameStart
{
	public static partial class Scenes
	{
		/// <summary>The tutorial's graph steps.</summary>
		static void TutorialSteps()
		{
			// Each of these panels prints its texts with no buttons ("-") when its graph gets
			// "show_win".
			foreach (string panel in new string[] { "panel_flower_info", "panel_tamhum_map", "panel_tamhum_list", "panel_friend_select", "panel_tamhum_complete", "panel_PotInfo", "Tutorial_SeedList(Clone)" })
				ShowOn(panel, "-");
			foreach (string panel in new string[] { "panel_flower_info", "panel_PotInfo" })
			{
				// These two panels are built inactive and are reused: "show_win" turns them on and
				// "close_win" turns them off instead of destroying them.
				PlayMakerFSM.AddEventHandler(panel, "show_win", fsm => fsm.gameObject.SetActive(true));
				PlayMakerFSM.AddEventHandler(panel, "close_win", fsm => fsm.gameObject.SetActive(false));
			}
			// The story: its start buttons, the pages, the finish panel's close; closed, it unloads and tells its caller.
			PlayMakerFSM.AddEventHandler("Story_Panel(Clone)", "show_win", fsm =>
			{
				List<string> buttons = new List<string>();
				// Only the start buttons that are active at show time are offered. For example, if
				// only Object_Button_Start_DownAsset is active, the tap line is
				// "StartStory_DownAsset".
				foreach (string start in new string[] { "AleadyDownAsset", "DownAsset", "NotDownAsset" })
					if (fsm.transform.Find("Object_Button_Start_" + start).gameObject.activeSelf) buttons.Add("StartStory_" + start);
				Show(fsm, string.Join(", ", buttons));
			});
			PlayMakerFSM.AddEventHandler("Story_Panel(Clone)", "start_story", fsm =>
			{
				// ShowStoryDetail goes to the panel's scripts first; the printed line names the
				// page buttons and leaves the page text to "look".
				fsm.SendMessage("ShowStoryDetail");
				Show(fsm, "StoryNext, StorySkip; look Story_Panel(Clone) for the page");
			});
			// The finish panel's graph prints its parent, the story panel, with CloseWin as its
			// only button. This needs the finish panel to be a direct child of an object with a
			// PlayMakerFSM, which StoryPanelPrefab's Fields gives it.
			PlayMakerFSM.AddEventHandler("Object_Finish_Panel", "start", fsm => Show(fsm.transform.parent.GetComponent<PlayMakerFSM>(), "CloseWin"));
			PlayMakerFSM.AddEventHandler("Story_Panel(Clone)", "close_win", fsm =>
			{
				// UnloadAsset is sent before Destroy, while the panel's scripts can still receive
				// it.
				fsm.SendMessage("UnloadAsset");
				Object.Destroy(fsm.gameObject);
			});
		}

		// ---- 3_tutorial ----

		static void Tutorial()
		{
			Debug.Log("[scene] 3_tutorial");
			// Roots stay inactive until Activate, so no Awake runs before these components' fields
			// are filled in.
			GameObject pc = Root("PublicControl");
			EffectControl(pc);
			pc.AddComponent<PublicControl>();
			// Each ":fsm" field's child also gets a PlayMakerFSM, so the graph steps registered by
			// object name apply to it.
			Tutorial_Scene scene = Fields(Root("Tutorial_Scene").AddComponent<Tutorial_Scene>(), "panel_flower_info:fsm", "obj_fx_mandrake:fsm",
				"label_mandrake_count", "label_have_coin", "label_have_star", "menu_bottom:fsm", "panel_garden_pot", "panel_tamhum_map:fsm",
				"panel_tamhum_list:fsm", "panel_friend_select:fsm", "panel_tamhum_gogo", "panel_tamhum_complete:fsm", "panel_PotInfo:fsm");
			scene.obj_TouchFocus = Prefab("Tutorial_Focus", typeof(Tutorial_Focus), typeof(ShowOnStart));
			scene.obj_TouchFocus.GetComponent<ShowOnStart>().buttons = "TouchedFocus";
			// A one-second clip: 44100 samples on one channel at 44100 Hz.
			scene.sound_fx_mandrake = AudioClip.Create("sound_fx_mandrake", 44100, 1, 44100, false);
			scene.panel_flower_info_title = Label(Child(scene.panel_flower_info, "panel_flower_info_title"));
			// The panel starts hidden; its "show_win" handler turns it on.
			scene.panel_flower_info.SetActive(false);
			// Fields creates these children under the scene object; Under then moves them beneath
			// panel_garden_pot.
			Under(scene.panel_garden_pot, scene, "obj_flower", "obj_pot_icon", "obj_flower_time");
			scene.obj_pot_icon.gameObject.SetActive(false);

			scene.grid_tamhum_list = Child(scene.panel_tamhum_list, "grid_tamhum_list");
			for (int i = 0; i < 4; i++) TamhumRow(scene.grid_tamhum_list, "row_" + i);
			Under(scene.panel_friend_select, scene, "my_nickname", "my_mandname", "my_avataicon", "my_reducetime", "friend_nickname", "friend_mandname",
				"friend_avataicon", "friend_reducetime", "check_friend");
			// Hidden, so ShownIn leaves check_friend out of the friend panel's printed texts.
			scene.check_friend.SetActive(false);
			scene.panel_story_view = StoryPanelPrefab();

			Tutorial_SeedList seeds = Fields(Prefab("Tutorial_SeedList", typeof(PlayMakerFSM)).AddComponent<Tutorial_SeedList>(), "Object_Grid",
				"Object_Detail_view:fsm", "random_seeding_price_icon", "random_seeding_price_value");
			// Three seed slots, seed_0 to seed_2, each with a grade sprite and an icon sprite.
			for (int i = 0; i < 3; i++)
			{
				GameObject row = Child(seeds.Object_Grid, "seed_" + i);
				Child(row, "grade", typeof(tk2dSprite));
				Child(row, "0_icon", typeof(tk2dSprite));
			}
			foreach (string label in new string[] { "name", "discript1", "discript2" }) Label(Child(seeds.Object_Detail_view, label));
			Child(seeds.Object_Detail_view, "icon", typeof(tk2dSprite));
			seeds.random_seeding_price_icon.AddComponent<tk2dSprite>();
			seeds.random_seeding_price_value.AddComponent<tk2dTextMesh>();
			scene.panel_Shop_PotList = seeds.gameObject;

			Under(scene.panel_PotInfo, scene, "PotInfo_titleTxt", "PotInfo_Mand_Grid", "PotInfo_SeedIcon", "PotInfo_SeedGrade");
			for (int i = 0; i < 6; i++) Child(scene.PotInfo_Mand_Grid, "mand_" + i, typeof(tk2dSprite));
			scene.panel_PotInfo.SetActive(false);
			// Every root built since the last Activate wakes in creation order: PublicControl
			// first, then Tutorial_Scene.
			Activate();
		}

		/// <summary>Fields of c set as Fields sets them, on children of panel.</summary>
		static void Under(GameObject panel, Component c, params string[] fields)
		{
			Fields(c, fields);
			// Find works because Fields made each child directly under c's object; moving a child
			// keeps the field's reference.
			foreach (string f in fields) c.transform.Find(f).parent = panel.transform;
		}

		/// <summary>The story window (Story_Panel): its start buttons, page labels, characters and finish panel.</summary>
		static GameObject StoryPanelPrefab()
		{
			// The start buttons are bare GameObjects; TutorialSteps reads their activeSelf to list
			// the story's start taps.
			return Fields(Prefab("Story_Panel", typeof(PlayMakerFSM), typeof(AssetbundleDownloadControl)).AddComponent<Story_Panel>(), "Object_Title_title",
				"Object_Story_Panel:fsm", "Object_Story_BG", "Object_Story_Mandrake_1:fsm", "Object_Story_Mandrake_2:fsm", "Object_Story_Mandrake_3:fsm",
				"Object_Story_Name", "Object_Story_Talk", "Object_Story_Title", "Object_Finish_Panel:fsm", "Object_Button_Start_DownAsset",
				"Object_Button_Start_NotDownAsset", "Object_Button_Start_AleadyDownAsset").gameObject;
		}
	}
}
