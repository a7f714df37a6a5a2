// The start: what Unity would do with the missing scenes. Builds each scene's named objects, bare placeholders for dereferenced inspector fields, and the few FSM steps boot needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameStart
{
	public static partial class Scenes
	{
		static string s_Url;
		static readonly List<GameObject> s_Roots = new List<GameObject>();

		/// <summary>Registers the scene builders and the FSM steps of the missing graphs; builds the persistent root.</summary>
		public static void Register(string serverUrl)
		{
			s_Url = serverUrl;
			EngineHost.RegisterScene("0_logo", Logo);
			EngineHost.RegisterScene("1_update", Update);
			EngineHost.RegisterScene("2_title", Title);
			EngineHost.RegisterScene("3_tutorial", Tutorial);
			EngineHost.RegisterScene("4_main", Garden);

			// What the missing graphs do, where a boot step waits on them.
			PlayMakerFSM.AddEventHandler("AppConfigration", "show", fsm => Application.LoadLevelAsync("1_update"));
			PlayMakerFSM.AddEventHandler("title_main", "ShowLoginBtn", fsm => fsm.SendMessage("ShowStartBtn"));
			PlayMakerFSM.AddEventHandler("GameStart_User", "Show", fsm => Debug.Log("[title] start button shown (tap: TitlePanel GameStart)"));
			// The title graph puts the downloaded illustration that the player chose (TITLEILLUST) on the title, or keeps the default art.
			PlayMakerFSM.AddEventHandler("title_main", "set_texture", fsm => Debug.Log("[title] illustration " + Load.LoadInt("TITLEILLUST") + " shown"));
			PlayMakerFSM.AddEventHandler("title_main", "del_texture", fsm => Debug.Log("[title] the default title art shown"));
			// Windows: showing one prints its texts and its buttons (the tap lines); closing one removes it (the graph's close ends in Destroy).
			string[,] windows = {
				{ "Alert_Win", "CloseWin" }, { "Text_Win", "CloseWin" }, { "Confirm_Win", "Confirm, CloseWin" }, { "Confirm_Win2", "Confirm, Confirm2, CloseWin" },
				{ "Confirm_Money", "Confirm, CloseWin" }, { "Game_Exit", "Confirm, Confirm2, CloseWin" }, { "Server_State", "CloseWin" },
				{ "Tutorial_Win", "DetailNext" }, { "Notification_Win", "-" }, { "Notification_Win2", "-" },
				{ "Friend_AvataInfo", "CloseWin" }, { "Mandrake_Info", "CloseWin" }, { "CollectionReward_Info", "CloseWin" },
				{ "NickName", "Check_NickName, Start_Guest, Start_Syderex, Start_Facebook, CloseWin; type: NickName(Clone)/inputnickPanel Insert <name>" },
				{ "Input_Win", "Confirm, CloseWin; type: Input_Win(Clone)/inputPanel Insert <text>" },
				{ "Account_CreateAccount", "RegistAccount, CloseWin; type: Account_CreateAccount(Clone)/input_userid (input_resetpw1, input_resetpw2, input_question, input_answer, input_answer2) Insert <text>" } };
			Windows(windows);
			// The title's and the menu's notice: a page, its link button when the page has a link, the next page and "not today" (not on the menu's).
			foreach (string notice in new string[] { "Notice_Win(Clone)", "InGame_Notice(Clone)" })
			{
				PlayMakerFSM.AddEventHandler(notice, "show_win", fsm => Show(fsm, (fsm.GetComponent<title_notice>().notice_view_btn.activeSelf ? "LinkNoticeBtn, " : "")
					+ "NextLoadNotice, " + (fsm.GetComponent<title_notice>().notoday_check.activeSelf ? "notToday, " : "") + "CloseWin"));
				CloseOn(notice);
			}

			GardenSteps();
			CollectionSteps();
			SocialSteps();
			TutorialSteps();
			EngineHost.Commands["look"] = Look;

			PersistentRoot();
		}

		/// <summary>For each { window, buttons }: its graph prints it on "show_win" (ShowOn) and ends its "close_win" in Destroy.</summary>
		static void Windows(string[,] windows)
		{
			for (int i = 0; i < windows.GetLength(0); i++)
			{
				string name = windows[i, 0] + "(Clone)";
				ShowOn(name, windows[i, 1]);
				CloseOn(name);
			}
		}

		/// <summary>Registers what the window's graph does on "close_win": the window goes.</summary>
		static void CloseOn(string window)
		{
			PlayMakerFSM.AddEventHandler(window, "close_win", fsm => Object.Destroy(fsm.gameObject));
		}

		/// <summary>Registers what the window's graph does on "show_win": print its texts and the buttons it offers.</summary>
		public static void ShowOn(string window, string buttons)
		{
			PlayMakerFSM.AddEventHandler(window, "show_win", fsm => Show(fsm, buttons));
		}

		public static void Show(Component window, string buttons)
		{
			List<string> texts = new List<string>();
			foreach (Component c in window.GetComponentsInChildren<Component>(true))
			{
				string text = ShownIn(c.transform, window.transform) ? LabelText(c) : null;
				if (!string.IsNullOrEmpty(text)) texts.Add(text);
			}
			Debug.Log("[" + window.gameObject.name + "] " + string.Join(" | ", texts).Replace(Environment.NewLine, " ") + "  [buttons: " + buttons + "]");
		}

		/// <summary>Whether a part of the window is shown with it: nothing between them is hidden (a row the script has hidden prints nothing).</summary>
		static bool ShownIn(Transform part, Transform window)
		{
			for (; part != window; part = part.parent) if (!part.gameObject.activeSelf) return false;
			return true;
		}

		static string LabelText(Component c)
		{
			if (c is RPGTextMesh) return ((RPGTextMesh)c).Text;
			if (c is tk2dTextMesh) return ((tk2dTextMesh)c).text;
			if (c is UILabel) return ((UILabel)c).text;
			return null;
		}

		/// <summary>The screen's stand-in: "look [object]" prints the shown labels' texts and sprite names under the object, or in the whole scene.</summary>
		static void Look(string path)
		{
			GameObject under = path == "" ? null : GameObject.Find(path);
			if (path != "" && under == null)
			{
				Debug.Log("look: no active object named '" + path + "'");
				return;
			}
			foreach (GameObject root in EngineHost.SceneObjects())
			{
				if (!root.activeInHierarchy || (under == null ? root.transform.parent != null : root != under)) continue;
				foreach (Component c in root.GetComponentsInChildren<Component>())
				{
					if (ScaledAway(c.transform)) continue;
					string text = LabelText(c);
					tk2dBaseSprite sprite = c as tk2dBaseSprite;
					if (sprite != null && sprite.CurrentSprite != null && !string.IsNullOrEmpty(sprite.CurrentSprite.name)) text = "<" + sprite.CurrentSprite.name + ">";
					if (!string.IsNullOrEmpty(text)) Console.WriteLine("  " + PathOf(c.gameObject) + ": " + text.Replace(Environment.NewLine, " "));
				}
			}
		}

		/// <summary>An object at scale zero (or under one) is not on the screen (the garden hides a pot, or its buy sign, so).</summary>
		static bool ScaledAway(Transform t)
		{
			for (; t != null; t = t.parent)
				if (t.localScale.x == 0f && t.localScale.y == 0f) return true;
			return false;
		}

		static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		// ---- helpers ----

		/// <summary>A scene root, built inactive; Activate wakes the roots in order once the whole scene is there.</summary>
		static GameObject Root(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			s_Roots.Add(go);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		static void Activate()
		{
			foreach (GameObject go in s_Roots) go.SetActive(true);
			s_Roots.Clear();
		}

		/// <summary>A prefab asset (outside the scene) carrying these components.</summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			GameObject go = EngineHost.CreatePrefab(name);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		/// <summary>An RPGTextMesh as its serialized settings would hold it: blank text, no font (nothing drawn), no camera sizing.</summary>
		public static RPGTextMesh Label(GameObject go)
		{
			RPGTextMesh label = go.AddComponent<RPGTextMesh>();
			label._privateProperties = new RPGTextMesh.TextProperties { text = "", usePixelPerfect = false };
			label.textRenderer = label.GetComponent<MeshRenderer>();
			return label;
		}

		/// <summary>
		/// The inspector: each named field of c is set to a new child of that name carrying the field's component
		/// (tk2dBaseSprite: a tk2dSprite; RPGTextMesh: a blank label); a GameObject field gets a bare child.
		/// "name:text" puts a label on it, "name:fsm" a PlayMakerFSM.
		/// </summary>
		public static T Fields<T>(T c, params string[] fields) where T : Component
		{
			foreach (string spec in fields)
			{
				string[] p = spec.Split(':');
				FieldInfo f = c.GetType().GetField(p[0]);
				Type type = f.FieldType == typeof(tk2dBaseSprite) ? typeof(tk2dSprite) : f.FieldType;
				GameObject child = Child(c.gameObject, p[0]);
				Component made = type == typeof(RPGTextMesh) || spec.EndsWith(":text") ? Label(child)
					: type != typeof(GameObject) ? child.AddComponent(type) : null;
				if (spec.EndsWith(":fsm")) child.AddComponent<PlayMakerFSM>();
				f.SetValue(c, type == typeof(GameObject) ? (object)child : made);
			}
			return c;
		}

		/// <summary>A graph's wait state: after the seconds, then() runs, unless another event has moved the graph on meanwhile.</summary>
		static IEnumerator Wait(PlayMakerFSM fsm, float seconds, Action then)
		{
			int events = fsm.Fsm.Events.Count;
			yield return new WaitForSeconds(seconds);
			if (fsm.Fsm.Events.Count == events) then();
		}

		static AudioClip[] Clips(string name, int count)
		{
			AudioClip[] clips = new AudioClip[count];
			for (int i = 0; i < count; i++) clips[i] = AudioClip.Create(name + "_" + i, 44100, 1, 44100, false);
			return clips;
		}

		// ---- the persistent root (PublicManager, DontDestroyOnLoad in its Awake) ----

		static void PersistentRoot()
		{
			GameObject root = Root("PublicManager");
			Child(root, "HttpRequesterManager", typeof(HttpRequester_ForStructure), typeof(HttpRequester), typeof(WebImageDownLoader),
				typeof(VersionChecker), typeof(CheckLocalFile), typeof(HttpRequesterManager));
			Child(root, "EventManager", typeof(EventManager));
			Child(root, "AssetBundleLoader", typeof(AssetBundleLoader));
			System_Sound sound = Child(root, "SoundControl").AddComponent<System_Sound>();
			sound.BGM_List = Clips("bgm", 6);
			sound.SE_List = Clips("se", 21);
			Main_Control main = Child(root, "MainControl").AddComponent<Main_Control>();
			main.panel_alert = Fields(Prefab("Alert_Win", typeof(PlayMakerFSM)).AddComponent<alertWin>(), "Label_Content:text", "Label_Btn:text").gameObject;
			main.panel_textwin = Fields(Prefab("Text_Win", typeof(PlayMakerFSM)).AddComponent<alertWin>(), "Label_Content:text", "Label_Btn:text").gameObject;
			main.panel_confirm = ConfirmPrefab("Confirm_Win");
			main.panel_confirm_2 = ConfirmPrefab("Confirm_Win2");
			main.panel_confirm_money = ConfirmPrefab("Confirm_Money");
			main.panel_game_exit = ConfirmPrefab("Game_Exit");
			main.panel_loading = Prefab("Loading");
			main.panel_serverstate = Fields(Prefab("Server_State", typeof(PlayMakerFSM)).AddComponent<System_Server_State>(), "load_texture_images", "btn_gamequit").gameObject;
			main.panel_selectfriend = SelectFriendPrefab();
			main.panel_open_pot = Fields(Prefab("Garden_Pot_Open", typeof(PlayMakerFSM)).AddComponent<Garden_Pot_Open>(),
				"buy_now_price_icon", "buy_now_price_label", "buy_unlock_price_icon", "buy_unlock_price_label", "label_title", "label_condition",
				"button_buy_coin", "button_buy_star").gameObject;
			main.panel_notification = Fields(Prefab("Notification_Win", typeof(PlayMakerFSM)).AddComponent<System_MiniAlert>(), "label_text").gameObject;
			main.panel_notification2 = Fields(Prefab("Notification_Win2", typeof(PlayMakerFSM)).AddComponent<System_MiniAlert>(), "label_text").gameObject;
			System_InputWindow input = Fields(Prefab("Input_Win", typeof(PlayMakerFSM)).AddComponent<System_InputWindow>(), "inputPanel", "Label_Title", "Label_Content");
			input.Label_Btn = Label(Child(Child(input.gameObject, "Btn_Confirm"), "Label_Btn"));
			main.panel_inputwin = input.gameObject;
			main.panel_tutorial = Fields(Prefab("Tutorial_Win", typeof(PlayMakerFSM), typeof(UIPanel)).AddComponent<Tutorial_Main>(),
				"label_name", "label_text", "obj_chara_sprite:fsm", "btn_close").gameObject;
			main.panel_friendAvataInfo = AvataInfoPrefab("Friend_AvataInfo");
			main.panel_mandrakeInfo = AvataInfoPrefab("Mandrake_Info");
			main.panel_CollectionRewardInfo = AvataInfoPrefab("CollectionReward_Info");
			main.event_focus = Prefab("Event_Focus");
			main.sns_screenshot = Prefab("Sns_ScreenShot", typeof(TwitterImageCommitter));
			Child(root, "CaptureAndSave", typeof(ScreenShotManager));
			root.AddComponent<PublicManager>();
			root.AddComponent<NoticeLoader>();
			Activate();
		}

		static GameObject AvataInfoPrefab(string name)
		{
			return Fields(Prefab(name, typeof(PlayMakerFSM)).AddComponent<Friend_AvataInfo>(), "Object_SeedIcon", "Object_SeedGrade", "Object_MandIcon",
				"Lbl_GroupName", "Lbl_SeedName", "Lbl_MandName", "Lbl_Info1").gameObject;
		}

		static GameObject ConfirmPrefab(string name)
		{
			return Fields(Prefab(name, typeof(PlayMakerFSM)).AddComponent<System_Confirm>(),
				"Label_Content:text", "Label_Btn:text", "Label_Btn2:text", "price_value", "price_icon").gameObject;
		}

		// ---- 0_logo: AppConfigration with the inspector values that data/www answers to ----

		static void Logo()
		{
			Debug.Log("[scene] 0_logo");
			AppConfigration config = Root("AppConfigration", typeof(PlayMakerFSM)).AddComponent<AppConfigration>();
			config.ServerMode = AppConfigration.Mode.R;
			config.URL_GameServer_R = config.URL_GameServer_T = s_Url;
			config.URL_ResourceServer_R = config.URL_ResourceServer_T = s_Url;
			config.StoreType_AndroidOnly = AppConfigration.StoreType.Google;
			config.Folder_Assetbundle = "assetbundle";
			config.Version_CheckNumber = "100";
			config.Version_FolderName = "v1";
			config.Version_BuildNo = "1";
			config.CFG_UpdateList = new string[] { "update_list.cfg" };
			config.CFG_UpdateListOnlyReview = "update_list.cfg";
			Activate();
		}

		// ---- 1_update ----

		static void Update()
		{
			Debug.Log("[scene] 1_update");
			Root("PushNotification_Manager", typeof(PushNotification_Manager));
			Update_GameStart start = Root("Update_GameStart", typeof(AssetbundleDownloadControl)).AddComponent<Update_GameStart>();
			Fields(start, "LoadingStatePanel", "DownLoad_PrograssText", "DownLoad_PrograssBar", "GRB_Icon");
			start.voice_story_01_01 = Clips("voice_story_01_01", 3);
			Activate();
		}

		// ---- 2_title ----

		static void Title()
		{
			Debug.Log("[scene] 2_title");
			title_main title = Fields(Root("title_main", typeof(PlayMakerFSM)).AddComponent<title_main>(), "NoticeUrlBtn", "connectServer",
				"connectServerText", "loginBtn", "tipPanel", "ClientVersionObj", "ContentVersionObj", "gamestartBtn", "gameTitle", "obj_bg",
				"GRB_Icon", "Button_Moregames", "StartVoiceButton", "ToggleStartVoice");
			title.NoticePanel = Fields(Prefab("Notice_Win", typeof(PlayMakerFSM)).AddComponent<title_notice>(), "notice_view_btn", "text_url_button").gameObject;
			title.NoticePanel.transform.Find("text_url_button").parent = title.NoticePanel.transform.Find("notice_view_btn");
			Child(title.NoticePanel, "notoday_check", typeof(UIToggle));
			title.NoticePanel.GetComponent<title_notice>().notoday_check = title.NoticePanel.transform.Find("notoday_check").gameObject;

			titl_nickname nick = Fields(Prefab("NickName", typeof(PlayMakerFSM)).AddComponent<titl_nickname>(), "inputnickPanel", "Icon_CheckNick");
			nick.inputnickPanel.AddComponent<UIInput>();
			Account_CreateAccount create = Fields(Prefab("Account_CreateAccount", typeof(PlayMakerFSM)).AddComponent<Account_CreateAccount>(),
				"input_userid", "input_resetpw1", "input_resetpw2", "input_question", "input_answer", "input_answer2");
			create.New_Start = true;
			nick.CreateSyderexAccount = create.gameObject;
			Root("TitlePanel").AddComponent<title_gamestart>().obj_NickName = nick.gameObject;
			Root("GameStart_User", typeof(PlayMakerFSM));
			Root("android_backkey").AddComponent<android_backkey>().now_title = true;
			SocialTitle(title);
			Activate();
		}

		static effectControl EffectControl(GameObject publicControl)
		{
			effectControl fx = Child(publicControl, "effectControl").AddComponent<effectControl>();
			fx.Fx_HarvestDust = Prefab("Fx_HarvestDust");
			fx.Fx_mandrake_get = Prefab("Fx_mandrake_get", typeof(tk2dSprite), typeof(PlayMakerFSM));
			fx.Fx_IconCoin = Prefab("Fx_IconCoin");
			fx.Fx_IconStar = Prefab("Fx_IconStar");
			fx.Fx_SprinklerRain = Prefab("Fx_SprinklerRain");
			fx.Fx_WaterCan = Prefab("Fx_WaterCan", typeof(PlayMakerFSM));
			fx.Fx_OpenNewPotObj = Prefab("Fx_OpenNewPot", typeof(PlayMakerFSM));
			fx.Fx_GachaWait = Fields(Prefab("Fx_GachaWait", typeof(PlayMakerFSM)).AddComponent<fx_gacha_wait>(), "handle").gameObject;
			return fx;
		}

		// ---- 4_main: the garden ----

		static void Garden()
		{
			Debug.Log("[scene] 4_main");
			GameObject top = Root("main_top");
			foreach (string label in new string[] { "label_have_coin", "label_have_star", "label_have_heart", "label_mandrake_count" })
				Child(top, label, typeof(tk2dTextMesh));
			Child(Child(top, "mail_badge"), "label_mail_count", typeof(tk2dTextMesh));
			top.AddComponent<CollectionReward_Check>();
			top.AddComponent<Menu_Top>();
			Root("main_bottom", typeof(Menu_Bottom), typeof(PlayMakerFSM));

			GameObject pc = Root("PublicControl");
			sceneControl scene = Child(pc, "sceneControl", typeof(assetbundleControl), typeof(AssetbundleDownloadControl)).AddComponent<sceneControl>();
			scene.obj_FlowerWaitFx = Prefab("Fx_FlowerWait", typeof(PlayMakerFSM));
			scene.obj_FlowerJabchoFx = Prefab("Fx_FlowerJabcho");
			scene.obj_DailyRewardPanel = DailyRewardPrefab();
			scene.obj_LaydBugs = new GameObject[] { LadybugPrefab("Garden_Ladybug_S", 0), LadybugPrefab("Garden_Ladybug_B", 1) };
			EffectControl(pc);
			pc.AddComponent<PublicControl>();

			Fields(Root("Garden_MainBg").AddComponent<Garden_Background>(), "obj_bg", "obj_table_1", "obj_table_2", "Fx_Garden_Sunshine", "Fx_Garden_BugFly");
			Fields(Root("Garden_Tamhum_Time", typeof(PlayMakerFSM)).AddComponent<main_tamhum_check>(), "label_time");

			Garden_Pot_panel panel = Fields(Root("Garden_Pot").AddComponent<Garden_Pot_panel>(), "Pot_Drag");
			for (int n = 1; n <= 5; n++)
			{
				GameObject pot = Child(panel.gameObject, "Pot" + n);
				Child(pot, "Harvest", typeof(tk2dSprite));
				for (int f = 1; f <= 4; f++)
				{
					Garden_Flower flower = Fields(Child(pot, "Flower" + f, typeof(tk2dSprite), typeof(Garden_Harvest)).AddComponent<Garden_Flower>(),
						"_time_bg", "_time_show", "_time_value");
					flower.Flower_id = (n - 1) * 4 + f;
					flower.Flower_index = f - 1;
				}
				pot.AddComponent<tk2dSprite>();
				pot.AddComponent<PlayMakerFSM>();
				panel.Pot_Harvest_List[n - 1] = pot.AddComponent<Garden_Harvest_All>();
				pot.AddComponent<Garden_Pot>().Pot_id = n;
				panel.Pot_System_List[n - 1] = pot;
				panel.Pot_System_List_Buy[n - 1] = Child(panel.gameObject, "Pot" + n + "_buy");
				Label(Child(panel.Pot_System_List_Buy[n - 1], "PotBuy_Text"));
			}

			Root("Garden_Item");
			Fields(Root("Garden_Sprinkler", typeof(tk2dSprite), typeof(PlayMakerFSM)).AddComponent<Garden_item_sprinker>(), "fx_splinker");
			Root("Garden_Dorongi_v2", typeof(PlayMakerFSM), typeof(Garden_Dorong_v2));
			GardenWindows(scene, pc);
			CollectionWindows(scene, pc);
			SocialWindows(scene, pc);
			Activate();
		}

		static GameObject LadybugPrefab(string name, int type)
		{
			Garden_Ladybug bug = Fields(Prefab(name, typeof(PlayMakerFSM)).AddComponent<Garden_Ladybug>(), "Fx_Show", "Fx_Kill");
			bug.BugType = type;
			return bug.gameObject;
		}

		static GameObject DailyRewardPrefab()
		{
			daily_reward_main daily = Fields(Prefab("DailyReward_Panel", typeof(ShowOnStart)).AddComponent<daily_reward_main>(), "grid", "msg:text", "ok_btn");
			daily.GetComponent<ShowOnStart>().buttons = "GetRewardItem, then SetDailyReward";
			for (int i = 1; i <= 7; i++)
			{
				GameObject day = Child(daily.grid, "day_" + i);
				Label(Child(day, "day"));
				Child(day, "item_count", typeof(tk2dTextMesh));
				Child(day, "item_icon", typeof(tk2dSprite));
				Child(day, "check", typeof(PlayMakerFSM));
			}
			return daily.gameObject;
		}
	}

	/// <summary>A window whose graph prints it when it starts, where its script sends the graph no show event (the main menu, the tutorial's focus marker);
	/// on a part that shows later, it prints the window (window) when that part first shows.</summary>
	public class ShowOnStart : MonoBehaviour
	{
		public string buttons;
		public GameObject window;

		void Start()
		{
			Scenes.Show(window != null ? window.transform : transform, buttons);
		}
	}

	/// <summary>A button's message as NGUI's UIButtonMessage sends it: a tap (OnClick) sends functionName to the target with the button itself.</summary>
	public class ButtonMessage : MonoBehaviour
	{
		public GameObject target;
		public string functionName;

		void OnClick()
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
