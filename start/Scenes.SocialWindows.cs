// The start: the account, friend, mail, menu, option and help windows, built once as their prefabs would hold them, and the steps of their missing graphs.
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameStart
{
	public static partial class Scenes
	{
		/// <summary>The graph steps these windows wait on.</summary>
		static void SocialSteps()
		{
			// Windows: showing one prints its texts and its buttons (the tap lines); closing one removes it (the graph's close ends in Destroy).
			string[,] windows = {
				{ "Account_Main", "Login_Syderex, Login_Facebook, CloseWin" },
				{ "Menu_ChangePass", "Check_Answer, ResetPassword, CloseWin; type: Menu_ChangePass(Clone)/input_answer (input_resetpw1, input_resetpw2) Insert <text>" },
				{ "Friend_List", "TouchMenuBtn Friend_List(Clone)/Object_MenuGrid/Button_<0 find, 1 requests, 2 remove mode, 3 send all, 4 take all, 5 shop>, "
					+ "OpenBadgeItem Friend_List(Clone)/Object_Friend_Grid/0_user/user_badge (user_emoticon), CloseWin; own row: Friend_List(Clone)/Object_Friend_Grid/0_user EditMyInfo; "
					+ "friend rows: Friend_List(Clone)/Object_Friend_Grid/<1..> PresentSend, PresentTake, DeleteFriend, ShowFriendAvataInfo, ShowFriendIllustInfo" },
				{ "Friend_Find", "FindFriend, PageNext, PagePrev, CloseWin; rows: Friend_Find(Clone)/ListGrid/<0..4> FriendKudasai; type: Friend_Find(Clone)/inputnickPanel Insert <nick>, then TypeNickName" },
				{ "Friend_Request", "PageNext, PagePrev, CloseWin; rows: Friend_Request(Clone)/ListGrid/<0..4> RequestAccept, RequestRemove" },
				{ "Friend_Edit", "ConfirmNickName, ConfirmComment, OpenAvataList, OpenIllustList, ResetIllust, CloseWin; type: Friend_Edit(Clone)/input_nickname (input_comment) Insert <text>, then TypeNickName (TypeComment)" },
				{ "Friend_ChangeBadge", "TouchedItem Friend_ChangeBadge(Clone)/obj_Grid/<badge id>/button, ResetItem, OpenMoonbangoo, OnClick_PagePrev, OnClick_PageNext, CloseWin" },
				{ "Friend_ChangeEmoticon", "TouchedItem Friend_ChangeEmoticon(Clone)/obj_Grid/<have|none>=<id>/button, ResetItem, OnClick_PagePrev, OnClick_PageNext, CloseWin" },
				{ "Moonbangoo", "ChangeSubMenu Moonbangoo(Clone)/badge (emoticon), BuyBadgeItem, ApplyBadgeItem Moonbangoo(Clone)/grid_BadgeItemList/<id>/apply, "
					+ "BuyEmotionItem Moonbangoo(Clone)/grid_EmoticonItemList/<id>/buyButton, ApplyEmotionItem Moonbangoo(Clone)/grid_EmoticonItemList/<id>/getCheck, CloseWin" },
				{ "Mail_Win", "PagePrev, PageNext, CloseWin; rows: Mail_Win(Clone)/scroll/listObj/<0..9> GetMailBtn" },
				{ "Menu_Config", "Config_BGM, Config_SE, Config_PUSH, Config_VOICE, Config_VOICE_Confirm, Config_TOWN, DownloadFullVoice, ContactUS, showPrivacy1, showPrivacy2, OpenNotice, "
					+ "GoToTitle, DeleteAccount, CloseWin" },
				{ "Menu_Help", "RevivalTutorial, ShowStaff, CloseWin; rows: Menu_Help(Clone)/Obj_List_Grid/<slot_0..> ShowDetail" },
				{ "Menu_Staff", "CloseWin" } };
			// Each row pairs a window's prefab name with the tap line printed for it, and the
			// whole table goes to Windows in one call, so a plain social window needs only a row
			// here.
			Windows(windows);
			// Account_ResetPass fires "ShowWin" rather than "show_win", so it gets its own
			// handler; this line covers step one's inputs, and steps two and three print theirs
			// through the ShowOnStart parts added in AccountMainPrefab.
			PlayMakerFSM.AddEventHandler("Account_ResetPass(Clone)", "ShowWin", fsm => Show(fsm, "LoginSyderex, ChangePass (a forgotten password), CloseWin; "
				+ "type: Account_ResetPass(Clone)/Step_1_Login/input_userid (input_userpw) Insert <text>"));
			// Moonbangoo_Result is the popup made as a child in MoonbangooPrefab, so its name has
			// no "(Clone)"; it has only an item clip and a text, and "-" stands as its tap line.
			PlayMakerFSM.AddEventHandler("Moonbangoo_Result", "show", fsm => Show(fsm, "-"));
			// The invite window shows once the serial and rewards that it asked the server for are in (the loading that it opened has closed).
			PlayMakerFSM.AddEventHandler("Friend_Invite(Clone)", "show_win", fsm => fsm.StartCoroutine(ShowLoaded(fsm, "OnInputPublicSerialClicked, OnCopyToClipboardClicked, "
				+ "OnFacebookPostClicked, OnLinePostClicked, OnTwitterPostClicked, OnCloseButtonClicked; type: Friend_Invite(Clone)/FriendPublicSerialInput Insert <the other player's serial>")));
			// The invite window is not in the table above, so its close is hooked here on its own,
			// next to its custom show.
			CloseOn("Friend_Invite(Clone)");
			// The loading tip's graph: "next" waits the tip's time (its "wait" variable), then shows the next tip; "start_voice" shows the next one at once.
			PlayMakerFSM.AddEventHandler("tipPanel", "next", fsm => fsm.StartCoroutine(Wait(fsm, fsm.Fsm.Variables.GetFsmFloat("wait").Value, () => fsm.SendMessage("ShowTip"))));
			// "start_voice" skips the wait that "next" reads from the tip's "wait" variable and
			// asks for ShowTip at once.
			PlayMakerFSM.AddEventHandler("tipPanel", "start_voice", fsm => fsm.SendMessage("ShowTip"));
			// The privacy agreement's agree button: the agreed version is saved where title_main reads it (Load.LoadString("PrivacyAgreed")), then the window closes.
			PlayMakerFSM.AddEventHandler("Privacy(Clone)", "agree", fsm =>
			{
				// The version is read from the settings when agree is pressed and saved before the
				// window is gone, under the key the title reads back.
				Save.SaveString("PrivacyAgreed", msystem.SettingLoad("privacy_ver"));
				// Destroying the window's object is its whole close: no close_win is sent, so
				// CloseOn handlers do not run for the privacy window.
				Object.Destroy(fsm.gameObject);
			});
		}

		/// <summary>
		/// Prints the window's tap line once no loading window is left in the scene, for windows
		/// whose content comes back from a server call.
		/// </summary>
		static IEnumerator ShowLoaded(PlayMakerFSM window, string buttons)
		{
			// The do-while yields before its first check, so at least one frame passes and a
			// loading window opened in the same frame as show_win is found; if that loading never
			// closes, the loop runs until the window's object is destroyed, which stops its
			// coroutines.
			do yield return null; while (GameObject.Find("Loading(Clone)") != null);
			Show(window, buttons);
		}

		/// <summary>The window prefabs on the garden's sceneControl, and the back key.</summary>
		static void SocialWindows(sceneControl scene, GameObject publicControl)
		{
			// AccountMainPrefab builds a new tree on each call, so the menu here and the title in
			// SocialTitle each hold their own account window and its reset and create parts.
			scene.obj_RegistAccount = AccountMainPrefab();
			scene.obj_ChangePass_Panel = Fields(Prefab("Menu_ChangePass", typeof(PlayMakerFSM)).AddComponent<Menu_ChangePass>(), "Icon_Check", "Question_Text", "UserId_Text",
				"input_answer", "input_resetpw1", "input_resetpw2").gameObject;

			// The friend list: its menu buttons, the player's own row and a row for each friend it can hold.
			Friend_GetList list = Fields(Prefab("Friend_List", typeof(PlayMakerFSM), typeof(Friend_Present), typeof(Friend_Delete)).AddComponent<Friend_GetList>(),
				"Object_Friend_Grid", "Object_Request_Badge", "Object_Friend_Count", "Object_Water_Count", "Object_MenuGrid");
			// The count sits under the request badge, so it shows and hides with the badge.
			list.Object_Request_Count = Child(list.Object_Request_Badge, "Object_Request_Count", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
			list.Object_Friend_Grid.AddComponent<UIGrid>();
			// Runs 0 to 50 inclusive: 51 rows, row 0 named "0_user" for the player's own entry and
			// rows "1".."50" for friends, the names the tap line's "<1..>" rows use.
			for (int i = 0; i <= 50; i++) FriendRow(list.Object_Friend_Grid, i == 0 ? "0_user" : i.ToString());
			// Button_0 to Button_5 are the six menu buttons the tap line numbers; the lines below
			// look up 2 to 5 by these names, so renaming them breaks those lookups.
			for (int i = 0; i < 6; i++) Child(list.Object_MenuGrid.gameObject, "Button_" + i);
			// Button_2, the remove-mode button, is the only menu button given a sprite, kept as
			// the list's remove toggle.
			list.Object_Btn_RemoveToggle = list.Object_MenuGrid.transform.Find("Button_2").gameObject.AddComponent<tk2dSprite>();
			list.Btn_PresentGive = list.Object_MenuGrid.transform.Find("Button_3").gameObject;
			list.Btn_PresentTake = list.Object_MenuGrid.transform.Find("Button_4").gameObject;
			list.Btn_MoonBanGoo = list.Object_MenuGrid.transform.Find("Button_5").gameObject;
			scene.obj_FriendPanel = list.gameObject;

			// The find and request windows share PagedRows, which gives each a page label, next
			// and prev buttons and five rows named "0" to "4", the rows their tap lines list.
			Friend_Find find = Fields(Prefab("Friend_Find", typeof(PlayMakerFSM)).AddComponent<Friend_Find>(), "inputnickPanel", "InfoLabel", "PagePanel", "ListGrid");
			find.inputnickPanel.AddComponent<UIInput>();
			PagedRows(find.PagePanel, find.ListGrid);
			scene.obj_FriendFindPanel = find.gameObject;
			Friend_Request request = Fields(Prefab("Friend_Request", typeof(PlayMakerFSM)).AddComponent<Friend_Request>(), "Label_Request_Count", "Label_Friend_Count", "PagePanel", "ListGrid");
			PagedRows(request.PagePanel, request.ListGrid);
			scene.obj_FriendRequestPanel = request.gameObject;
			// The "illust_friend:fsm" entry gets the same pair of parts as a friend row's
			// user_illust: a PlayMakerFSM and, on the next line, a Friend_Illust.
			Friend_Edit edit = Fields(Prefab("Friend_Edit", typeof(PlayMakerFSM)).AddComponent<Friend_Edit>(), "input_nickname", "input_comment", "default_nickname", "default_comment",
				"price_icon", "price_value", "avata_icon", "illust_friend:fsm");
			edit.illust_friend.AddComponent<Friend_Illust>();
			scene.obj_FriendEditPanel = edit.gameObject;
			// The flag adds name and skill labels to each item: badges get them, emoticons do not.
			scene.obj_FriendChangeBadge = BadgeChoice<Friend_ChangeBadge>("Friend_ChangeBadge", true);
			scene.obj_FriendChangeEmoticon = BadgeChoice<Friend_ChangeEmoticon>("Friend_ChangeEmoticon", false);
			scene.obj_MoonBanGoo = MoonbangooPrefab();
			scene.obj_FriendInvitePanel = InvitePrefab();

			// The mailbox: a page of rows, each with its item part ("true"), its notice part and its empty part ("false").
			mail_main box = Fields(Prefab("Mail_Win", typeof(PlayMakerFSM)).AddComponent<mail_main>(), "label_new_mail:text", "listPageObj");
			// listObj sits under "scroll" with its SpringPanel, the nesting the tap line's
			// Mail_Win(Clone)/scroll/listObj/<0..9> path relies on.
			box.listObj = Child(Child(box.gameObject, "scroll", typeof(SpringPanel)), "listObj", typeof(UIGrid));
			Label(Child(box.listPageObj, "friend_page"));
			// Ten rows named "0" to "9", one page of mail.
			for (int i = 0; i < 10; i++)
			{
				GameObject row = Child(box.listObj, i.ToString(), typeof(mail_list));
				// "false" is the empty part and stays bare; only "true" and "notice" get time,
				// title and text labels and a Button.
				Child(row, "false");
				GameObject item = Child(row, "true"), notice = Child(row, "notice");
				Child(item, "icon", typeof(tk2dSprite));
				Child(item, "count", typeof(tk2dTextMesh));
				foreach (GameObject part in new GameObject[] { item, notice })
				{
					foreach (string label in new string[] { "time", "title", "text" }) Label(Child(part, label));
					Child(part, "Button");
				}
			}
			scene.obj_MailPanel = box.gameObject;

			// The main menu: TouchedMenu dispatches on the button's name.
			Menu_Panel menu = Prefab("Menu_Panel", typeof(PlayMakerFSM), typeof(ShowOnStart)).AddComponent<Menu_Panel>();
			// The grid sits on the menu's root, so the buttons made below are its direct children.
			menu.MenuGrid = menu.gameObject.AddComponent<UIGrid>();
			menu.label_mail_count = Child(Child(menu.gameObject, "mail_badge"), "label_mail_count", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>();
			// This one string both names the buttons made below (split on ", ") and fills the
			// printed tap line, so a button added here is made and listed at once; the split needs
			// every entry separated by exactly ", ".
			string buttons = "Menu_mail, Menu_shop, Menu_account, Menu_option, Menu_help, Menu_notice, Menu_Coupon, Menu_Tutorial, Menu_Staff, Menu_Icon_1, Menu_Icon_2, Menu_Icon_3, "
				+ "Menu_collection_reward, Menu_Invite, Menu_Adpopcorn, Menu_moregames";
			foreach (string button in buttons.Split(new string[] { ", " }, StringSplitOptions.None)) Child(menu.gameObject, button);
			// These lookups by name need "Menu_account", "Menu_Invite" and "Menu_moregames" to
			// stay in the string above.
			menu.obj_menu_account = menu.transform.Find("Menu_account").gameObject;
			Label(Child(menu.obj_menu_account, "Menu_Label"));
			menu.obj_menu_invite = menu.transform.Find("Menu_Invite").gameObject;
			menu.obj_menu_moregames = menu.transform.Find("Menu_moregames").gameObject;
			// The menu has no CloseWin of its own; its close goes through sceneControl's
			// CloseAllWin.
			menu.GetComponent<ShowOnStart>().buttons = "TouchedMenu Menu_Panel(Clone)/<" + buttons + "> (the ones shown); close: PublicControl/sceneControl CloseAllWin";
			scene.obj_Menu_Panel = menu.gameObject;

			scene.obj_GameOption = Fields(Prefab("Menu_Config", typeof(PlayMakerFSM)).AddComponent<Menu_Config>(), "Version_Label", "Btn_Quit", "Toggle_SE", "Toggle_PUSH",
				"Toggle_VOICE_PLAY", "Slider_BGM", "Slider_GroupCount", "GroupCount_Label").gameObject;
			Menu_Help help = Fields(Prefab("Menu_Help", typeof(PlayMakerFSM)).AddComponent<Menu_Help>(), "Obj_Title_Text", "Obj_List_Grid");
			// Ten help slots, slot_0 to slot_9, each with a "new" mark and a title label.
			for (int i = 0; i < 10; i++)
			{
				GameObject slot = Child(help.Obj_List_Grid.gameObject, "slot_" + i, typeof(Menu_Help_Slot));
				Child(slot, "new");
				Label(Child(slot, "title"));
			}
			scene.obj_GameHelp = help.gameObject;
			GameObject staff = Prefab("Menu_Staff", typeof(PlayMakerFSM));
			// The staff text is a UILabel carrying its own BoxCollider2D.
			staff.AddComponent<Menu_Staff>().Object_Text = Child(staff, "Object_Text", typeof(UILabel), typeof(BoxCollider2D));
			scene.obj_StaffInfo = staff;
			title_notice news = Fields(Prefab("InGame_Notice", typeof(PlayMakerFSM)).AddComponent<title_notice>(), "notice_view_btn", "notoday_check", "text_url_button");
			news.notoday_check.AddComponent<UIToggle>();
			// Moving the link button under the view button makes it show and hide with that
			// button.
			news.text_url_button.transform.parent = news.notice_view_btn.transform;
			scene.obj_InGameNotice = news.gameObject;

			Root("android_backkey", typeof(android_backkey));
		}

		/// <summary>The title's account and privacy windows, and its tip line.</summary>
		static void SocialTitle(title_main title)
		{
			// The privacy agreement holds its text and an agree button; it prints itself when it starts.
			title.PrivacyObj = Prefab("Privacy", typeof(PlayMakerFSM), typeof(ShowOnStart));
			// The text set here is the fixed line the privacy window shows.
			Label(Child(title.PrivacyObj, "Label_Content"))._privateProperties.text = "Please read and agree to the privacy policy and the terms of use to play.";
			// Its only tap line sends "agree", which the Privacy(Clone) handler in SocialSteps
			// turns into the save and the destroy.
			title.PrivacyObj.GetComponent<ShowOnStart>().buttons = "SendEvent agree";
			title.Obj_Account_Login = AccountMainPrefab();
			// tipPanel is the title's own object, not a clone, so the handlers in SocialSteps
			// listen on "tipPanel"; the PlayMakerFSM added here is what those "next" and
			// "start_voice" events arrive on.
			title.tipPanel.AddComponent<PlayMakerFSM>();
			Label(title.tipPanel);
			title.tipPanel.AddComponent<tip_script>().Tip_Type = "2";
		}

		/// <summary>The account window with what it opens: from the title the own-id login and password reset, from the menu the account form.</summary>
		static GameObject AccountMainPrefab()
		{
			Account_Main main = Fields(Prefab("Account_Main", typeof(PlayMakerFSM)).AddComponent<Account_Main>(), "label_alert");
			main.obj_CreateAccount_Panel = Fields(Prefab("Account_CreateAccount", typeof(PlayMakerFSM)).AddComponent<Account_CreateAccount>(),
				"input_userid", "input_resetpw1", "input_resetpw2", "input_question", "input_answer", "input_answer2").gameObject;
			Account_ResetPass reset = Fields(Prefab("Account_ResetPass", typeof(PlayMakerFSM)).AddComponent<Account_ResetPass>(), "Step_1_Login", "Step_2_Answer", "Step_3_Reset");
			// Each input is made under its step's object, so it shows only while that step is
			// shown.
			reset.input_userid = Child(reset.Step_1_Login, "input_userid").AddComponent<UIInput>();
			reset.input_userpw = Child(reset.Step_1_Login, "input_userpw").AddComponent<UIInput>();
			reset.label_question = Label(Child(reset.Step_2_Answer, "label_question"));
			reset.input_answer = Child(reset.Step_2_Answer, "input_answer").AddComponent<UIInput>();
			reset.input_resetpw1 = Child(reset.Step_3_Reset, "input_resetpw1").AddComponent<UIInput>();
			reset.input_resetpw2 = Child(reset.Step_3_Reset, "input_resetpw2").AddComponent<UIInput>();
			// The password reset's next steps print the window when they show.
			ShowOnStart answer = reset.Step_2_Answer.AddComponent<ShowOnStart>(), password = reset.Step_3_Reset.AddComponent<ShowOnStart>();
			// Both ShowOnStart parts point at the reset window's root, so each step prints the
			// whole window, whose paths start at Account_ResetPass(Clone).
			answer.window = password.window = reset.gameObject;
			answer.buttons = "ConfirmAnswer, CloseWin; type: Account_ResetPass(Clone)/Step_2_Answer/input_answer Insert <answer>";
			password.buttons = "ResetPassword, CloseWin; type: Account_ResetPass(Clone)/Step_3_Reset/input_resetpw1 (input_resetpw2) Insert <password>";
			main.obj_ChangePass_Panel = reset.gameObject;
			return main.gameObject;
		}

		/// <summary>A row of the friend lists: avatar, texts, counts, badge clips, illustration, present and remove buttons.</summary>
		static void FriendRow(GameObject grid, string name)
		{
			// Used for every friend row: 51 in the list and five each in the find and request
			// pages.
			GameObject row = Child(grid, name, typeof(Friend_Slot));
			Child(row, "user_avata", typeof(tk2dSprite));
			foreach (string label in new string[] { "user_name", "user_comment", "user_time" }) Label(Child(row, label));
			foreach (string count in new string[] { "user_mand_count", "user_illust_count" }) Child(row, count, typeof(tk2dTextMesh));
			Badges(row);
			// The illustration gets a PlayMakerFSM and a Friend_Illust, the same pair as the edit
			// window's illust_friend.
			Child(row, "user_illust", typeof(PlayMakerFSM), typeof(Friend_Illust));
			foreach (string button in new string[] { "present_send", "present_take" }) Child(row, button, typeof(tk2dSprite), typeof(BoxCollider2D));
			Child(row, "user_del");
		}

		/// <summary>A page of five friend rows with its page buttons and label.</summary>
		static void PagedRows(GameObject pagePanel, GameObject grid)
		{
			Child(pagePanel, "friend_page_next");
			Child(pagePanel, "friend_page_prev");
			Label(Child(pagePanel, "friend_page"));
			grid.AddComponent<UIGrid>();
			for (int i = 0; i < 5; i++) FriendRow(grid, i.ToString());
		}

		/// <summary>The badge or emoticon choice: a page of items (clip, check, button; badges also name and skill).</summary>
		static GameObject BadgeChoice<T>(string name, bool texts) where T : Component
		{
			// T is only known as a Component, so the grid below is found through the transform by
			// name instead of a typed field.
			T choice = Fields(Prefab(name, typeof(PlayMakerFSM)).AddComponent<T>(), "obj_Grid", "m_btn_reset", "m_btn_buy", "lbl_Page");
			// Four items make one page of the choice.
			for (int i = 0; i < 4; i++)
			{
				GameObject item = Child(choice.transform.Find("obj_Grid").gameObject, "item_" + i);
				Child(item, "item_clip", typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
				if (texts) foreach (string label in new string[] { "name", "skill" }) Label(Child(item, label));
				Child(item, "checked");
				Child(item, "button");
			}
			return choice.gameObject;
		}

		/// <summary>The Moonbangoo shop: badge and emoticon tabs, their item slots, the result popup.</summary>
		static GameObject MoonbangooPrefab()
		{
			Shop_Moonbangoo shop = Fields(Prefab("Moonbangoo", typeof(PlayMakerFSM), typeof(Shop_Moonbangoo_buybadge), typeof(Shop_Moonbangoo_buyemoticon),
				typeof(Shop_Moonbangoo_changebadge)).AddComponent<Shop_Moonbangoo>(), "panel_BadgeItem", "obj_GachaMachine", "lbl_BadgeItemCount", "obj_BadgePriceIcon",
				"lbl_BadgePriceValue", "grid_BadgeItemList", "lbl_BadgeSaleValue", "lbl_NoBadge", "obj_HaveListPanel", "Panel_EmoticonItem", "grid_EmoticonItemList", "btn_GetBadgeItem");
			// The "badge" and "emoticon" children are the tab targets the tap line's ChangeSubMenu
			// paths name.
			Child(shop.gameObject, "badge");
			Child(shop.gameObject, "emoticon");
			// One loop makes six slots in each tab: badge_0 to badge_5 and emoticon_0 to
			// emoticon_5.
			for (int i = 0; i < 6; i++)
			{
				GameObject slot = Child(shop.grid_BadgeItemList.gameObject, "badge_" + i);
				Child(slot, "new");
				Child(slot, "item", typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
				foreach (string label in new string[] { "name", "skill1", "skill2" }) Label(Child(slot, label));
				Child(slot, "apply", typeof(tk2dSlicedSprite));
				Child(slot, "checker");
				Child(slot, "frame_0", typeof(tk2dSlicedSprite));
				Fields(Child(shop.grid_EmoticonItemList.gameObject, "emoticon_" + i).AddComponent<Shop_Moonbangoo_slotemoticon>(), "obj_item", "state_icon", "haveCheck",
					"buyButton", "PriceIcon", "PriceValue", "getCheck", "UseIcon", "setItem", "setItemCount");
			}
			// The result popup is a child with its own PlayMakerFSM, kept as ResultWindow; its
			// name matches the "Moonbangoo_Result" handler in SocialSteps.
			GameObject result = Child(shop.gameObject, "Moonbangoo_Result", typeof(PlayMakerFSM));
			shop.ResultWindow = result.GetComponent<PlayMakerFSM>();
			shop.obj_Result_Item = Child(result, "obj_Result_Item", typeof(tk2dSprite), typeof(tk2dSpriteAnimator)).GetComponent<tk2dSpriteAnimator>();
			shop.lbl_Result_text = Label(Child(result, "lbl_Result_text"));
			return shop.gameObject;
		}

		/// <summary>The invite window: serial input and label, share cover, four share buttons, a reward row per db_friend_invite row.</summary>
		static GameObject InvitePrefab()
		{
			// The SnsPost part sits on the window's root next to its PlayMakerFSM.
			GameObject prefab = Prefab("Friend_Invite", typeof(PlayMakerFSM), typeof(Syderex.SnsPost.SnsPost));
			Friend_Invite.UILinker ui = new Friend_Invite.UILinker();
			ui.FriendPublicSerialInput = Child(prefab, "FriendPublicSerialInput").AddComponent<UIInput>();
			ui.MyPublicSerialInput = Label(Child(prefab, "MyPublicSerialInput"));
			ui.SnsPostCoverObject = Child(prefab, "SnsPostCoverObject");
			ui.CopyButtonImage = Child(prefab, "Copy", typeof(BoxCollider2D)).AddComponent<tk2dSlicedSprite>();
			ui.FacebookButtonImage = Child(prefab, "Facebook", typeof(BoxCollider2D)).AddComponent<tk2dSlicedSprite>();
			ui.LineButtonImage = Child(prefab, "Line", typeof(BoxCollider2D)).AddComponent<tk2dSlicedSprite>();
			ui.TwitterButtonImage = Child(prefab, "Twitter", typeof(BoxCollider2D)).AddComponent<tk2dSlicedSprite>();
			// Each collider is read from the object its sprite was added to, where Child already
			// placed a BoxCollider2D.
			ui.CopyButtonCollider = ui.CopyButtonImage.GetComponent<BoxCollider2D>();
			ui.FacebookButtonCollider = ui.FacebookButtonImage.GetComponent<BoxCollider2D>();
			ui.LineButtonCollider = ui.LineButtonImage.GetComponent<BoxCollider2D>();
			ui.TwitterButtonCollider = ui.TwitterButtonImage.GetComponent<BoxCollider2D>();
			ui.RewardItemGrid = Child(prefab, "RewardItemGrid");
			// Two reward rows named "0" and "1", each with value and day labels, a check mark and
			// an item sprite.
			for (int i = 0; i < 2; i++)
			{
				GameObject item = Child(ui.RewardItemGrid, i.ToString());
				Label(Child(item, "text_reward_value"));
				Label(Child(item, "text_reward_day"));
				Child(item, "sprite_check");
				Child(item, "sprite_item", typeof(tk2dSprite));
			}
			// The linker is filled in full before it is handed to the Friend_Invite part.
			prefab.AddComponent<Friend_Invite>().UI = ui;
			return prefab;
		}
	}
}
