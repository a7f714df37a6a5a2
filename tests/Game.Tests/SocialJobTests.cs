/*
 * Runs the account, profile, menu, friend, mail, reward, notice and tip flows through the game's
 * own windows, tapping them with TestGame and reading back both the client's saved state (Load,
 * msystem, Memory.Instance) and the server's GameServer.User records. Most tests build their state
 * on the server first, through NewPlayer, World.NewUser or the Friend and OwnAccount helpers, and
 * only then boot or enter the garden, so that the client loads it. Each step taps, waits with
 * RunUntil for a window, text or scene, then asserts. OpenFriendList is internal so other test
 * classes can reach the friend list the same way.
 */
using System.Text.RegularExpressions;
using GameStart;
using Syderex.CodeExtensions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start, account, profile, friend, mail, reward and menu jobs (jobs.md §2.1, §2.7, §2.8), each through the game's own scripts.</summary>
	public class SocialJobTests
	{
		// ---- accounts (jobs 7-14) ----

		[Fact]
		public void ATakenOrRudeNicknameIsRefusedAndNoStartGoesAhead()
		{
			TestGame.NewDevice();
			// A server user already holding the nick Taken makes the nickname check collide.
			TestGame.Server.World.NewUser(0, null).Nick = "Taken";
			TestGame.BootToTitle();

			TestGame.Tap("TitlePanel GameStart", "NickName(Clone)/inputnickPanel Insert Taken", "NickName(Clone) Check_NickName");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			Assert.Equal(msystem.TextLoad(173), TestGame.AlertText());
			// After a refused check the icon shows UI_check_nick_2.
			Assert.Equal("UI_check_nick_2", GameObject.Find("NickName(Clone)").GetComponent<titl_nickname>().Icon_CheckNick.CurrentSprite.name);

			// Starting with a refused name raises text entry 337 instead of the start confirm.
			TestGame.Tap("Alert_Win(Clone) CloseWin", "NickName(Clone) Start_Guest");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			Assert.Equal(msystem.TextLoad(337), TestGame.AlertText());

			TestGame.Tap("Alert_Win(Clone) CloseWin", "NickName(Clone)/inputnickPanel Insert BadWord", "NickName(Clone) Check_NickName");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			// The word filter's refusal is plain text, not a text-table entry.
			Assert.Equal("The nickname contains a word that is not allowed.", TestGame.AlertText());
		}

		[Fact]
		public void ANicknameEditedAfterItsCheckIsCheckedAgainBeforeTheStart()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();
			TestGame.Tap("TitlePanel GameStart", "NickName(Clone)/inputnickPanel Insert Clover", "NickName(Clone) Check_NickName");
			TestGame.RunUntil(() => GameObject.Find("NickName(Clone)").GetComponent<titl_nickname>().Icon_CheckNick.CurrentSprite.name == "UI_check_nick_1");

			// The name is edited after a passed check; the start must check again and refuse it.
			TestGame.Tap("NickName(Clone)/inputnickPanel Insert BadWord", "NickName(Clone) Start_Guest");
			// Waiting for either window lets the asserts tell which one came up.
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win") || TestGame.Shown("Confirm_Win"));

			Assert.Equal(msystem.TextLoad(337), TestGame.AlertText());
			Assert.False(TestGame.Shown("Confirm_Win"));
		}

		[Fact]
		public void ANewPlayerSignsUpWithAnOwnIdAndReachesTheTutorial()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();
			TestGame.Tap("TitlePanel GameStart", "NickName(Clone)/inputnickPanel Insert Owly", "NickName(Clone) Check_NickName");
			TestGame.RunUntil(() => GameObject.Find("NickName(Clone)").GetComponent<titl_nickname>().Icon_CheckNick.CurrentSprite.name == "UI_check_nick_1");

			// Own-id start: pick it, confirm, fill the form, register and confirm.
			TestGame.Tap("NickName(Clone) Start_Syderex", "Confirm_Win(Clone) Confirm");
			FillAccountForm("Account_CreateAccount(Clone)", "owlyid", "pass1");
			TestGame.Tap("Account_CreateAccount(Clone) RegistAccount", "Confirm_Win(Clone) Confirm");
			// Reaching the tutorial scene shows the sign-up finished.
			TestGame.RunUntil(() => EngineHost.CurrentScene == "3_tutorial");

			// The UUID saved on the device is the key of the new server user.
			GameServer.User user = TestGame.Server.World.Users[Load.LoadString("UUID")];
			// Account type 2 is the own-id value, on the server user and in
			// Memory.Instance.Account alike.
			Assert.Equal(2, user.AccountType);
			Assert.Equal("owlyid", user.AccountId);
			// The server holds the password in its GetEncPassword form, not the typed text.
			Assert.Equal(scr_PasswordEnc.GetEncPassword("pass1"), user.Password);
			Assert.Equal("Owly", user.Nick);
			Assert.Equal(2, Memory.Instance.Account);
		}

		[Fact]
		public void AGuestRegistersAnOwnIdFromTheMenuAndLogsInWithItOnAnotherDevice()
		{
			GameServer.User user = TestGame.NewPlayer("Reggie");
			TestGame.ToGarden();
			TestGame.OpenMenu();

			Menu("Menu_account");
			TestGame.Tap("Account_Main(Clone) Login_Syderex", "Confirm_Win(Clone) Confirm");
			FillAccountForm("Account_CreateAccount(Clone)", "reggieid", "word1");
			TestGame.Tap("Account_CreateAccount(Clone) RegistAccount", "Confirm_Win(Clone) Confirm");
			// Memory.Instance.Account turning 2 marks the registration as done on the client.
			TestGame.RunUntil(() => Memory.Instance.Account == 2);
			Assert.Equal("reggieid", user.AccountId);
			Assert.Equal(2, user.AccountType);
			// The menu's account label then switches to text entry 343.
			TestGame.RunUntil(() => TestGame.Text("Menu_Panel(Clone)/Menu_account/Menu_Label") == msystem.TextLoad(343));

			// The new device has no saved UUID, so the login must find the user by id and
			// password.
			TestGame.NewDevice();
			TestGame.BootToTitle();
			TestGame.Tap("title_main Open_Account_Panel", "Account_Main(Clone) Login_Syderex", "Confirm_Win(Clone) Confirm");
			TestGame.Type("Account_ResetPass(Clone)/Step_1_Login/input_userid", "reggieid");
			TestGame.Type("Account_ResetPass(Clone)/Step_1_Login/input_userpw", "word1");
			TestGame.Tap("Account_ResetPass(Clone) LoginSyderex");
			TestGame.RunUntil(() => EngineHost.CurrentScene == "4_main");

			// The second device saves the same UUID the server gave the first.
			Assert.Equal(user.Uuid, Load.LoadString("UUID"));
			Assert.Null(GameObject.Find("Account_ResetPass(Clone)"));
		}

		[Fact]
		public void AForgottenPasswordIsResetByTheSecurityAnswer()
		{
			TestGame.NewDevice();
			// The account is made on the server after NewDevice and before the boot, so the title
			// can find it.
			GameServer.User user = OwnAccount("forgetful", "old1", "Pet?", "rex");
			TestGame.BootToTitle();
			TestGame.Tap("title_main Open_Account_Panel", "Account_Main(Clone) Login_Syderex", "Confirm_Win(Clone) Confirm");
			Account_ResetPass reset = GameObject.Find("Account_ResetPass(Clone)").GetComponent<Account_ResetPass>();

			TestGame.Type("Account_ResetPass(Clone)/Step_1_Login/input_userid", "forgetful");
			TestGame.Tap("Account_ResetPass(Clone) ChangePass");
			// Giving only the id and asking to change the password opens step 2 with the stored
			// question.
			TestGame.RunUntil(() => reset.Step_2_Answer.activeSelf);
			Assert.Equal("Pet?", reset.label_question.Text);

			TestGame.Type("Account_ResetPass(Clone)/Step_2_Answer/input_answer", "re");
			TestGame.Tap("Account_ResetPass(Clone) ConfirmAnswer");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			// The stored answer is the encoded rex, so re fails with text entry 213 and the window
			// stays on step 2.
			Assert.Equal(msystem.TextLoad(213), TestGame.AlertText());
			TestGame.Tap("Alert_Win(Clone) CloseWin");

			// Type adds to the field's text: re plus x makes rex, the stored answer, and step 3
			// opens.
			TestGame.Type("Account_ResetPass(Clone)/Step_2_Answer/input_answer", "x");
			TestGame.Tap("Account_ResetPass(Clone) ConfirmAnswer");
			TestGame.RunUntil(() => reset.Step_3_Reset.activeSelf);
			TestGame.Type("Account_ResetPass(Clone)/Step_3_Reset/input_resetpw1", "new22");
			TestGame.Type("Account_ResetPass(Clone)/Step_3_Reset/input_resetpw2", "new22");
			TestGame.Tap("Account_ResetPass(Clone) ResetPassword");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(214), TestGame.AlertText());
			// The server now holds the encoded new22 and the reset window has closed.
			Assert.Equal(scr_PasswordEnc.GetEncPassword("new22"), user.Password);
			Assert.False(TestGame.Shown("Account_ResetPass"));
		}

		[Fact]
		public void AnOwnIdPlayerChangesThePasswordFromTheMenu()
		{
			GameServer.User user = TestGame.NewPlayer("Chang");
			// An own-id account with a question and an encoded answer, so the account button opens
			// the password change instead of the account window.
			user.AccountType = 2;
			user.AccountId = "changid";
			user.Question = "Color?";
			user.Answer = scr_PasswordEnc.GetEncPassword("blue");
			TestGame.ToGarden();

			TestGame.OpenMenu();
			Menu("Menu_account");
			TestGame.RunUntil(() => TestGame.Shown("Menu_ChangePass"));
			Assert.Equal("Color?", TestGame.Text("Menu_ChangePass(Clone)/Question_Text"));
			// The id is shown with its last two characters masked: changid becomes chang**.
			Assert.Equal("chang**", TestGame.Text("Menu_ChangePass(Clone)/UserId_Text"));

			TestGame.Type("Menu_ChangePass(Clone)/input_answer", "blue");
			TestGame.Tap("Menu_ChangePass(Clone) Check_Answer");
			// The new passwords are typed only after the icon shows the answer matched.
			TestGame.RunUntil(() => GameObject.Find("Menu_ChangePass(Clone)/Icon_Check").GetComponent<tk2dSprite>().CurrentSprite.name == "UI_check_nick_1");
			TestGame.Type("Menu_ChangePass(Clone)/input_resetpw1", "fresh1");
			TestGame.Type("Menu_ChangePass(Clone)/input_resetpw2", "fresh1");
			TestGame.Tap("Menu_ChangePass(Clone) ResetPassword", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(341), TestGame.AlertText());
			Assert.Equal(scr_PasswordEnc.GetEncPassword("fresh1"), user.Password);
		}

		[Fact]
		public void DeletingTheAccountNeedsTheShownCodeThenClearsBothSidesAndRestarts()
		{
			GameServer.User user = TestGame.NewPlayer("Leaver");
			TestGame.ToGarden();
			TestGame.OpenMenu();
			Menu("Menu_option");

			TestGame.Tap("Menu_Config(Clone) DeleteAccount", "Confirm_Win(Clone) Confirm");
			// A single 0 cannot equal the four-digit code shown, so it gets text entry 293 and the
			// server user stays.
			TestGame.Type("Input_Win(Clone)/inputPanel", "0");
			TestGame.Tap("Input_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			Assert.Equal(msystem.TextLoad(293), TestGame.AlertText());
			Assert.True(TestGame.Server.World.Users.ContainsKey(user.Uuid));

			TestGame.Tap("Alert_Win(Clone) CloseWin", "Menu_Config(Clone) DeleteAccount", "Confirm_Win(Clone) Confirm");
			// The code is the first run of four digits in the input window's content text.
			string code = Regex.Match(TestGame.Text("Input_Win(Clone)/Label_Content"), "[0-9]{4}").Value;
			TestGame.Type("Input_Win(Clone)/inputPanel", code);
			TestGame.Tap("Input_Win(Clone) Confirm");
			// The game returns to the logo scene once the account is gone on both sides.
			TestGame.RunUntil(() => EngineHost.CurrentScene == "0_logo");

			Assert.False(TestGame.Server.World.Users.ContainsKey(user.Uuid));
			Assert.Equal(string.Empty, Load.LoadString("UUID"));
		}

		[Fact]
		public void TheResetChoiceAfterALostAccountStartsAgainAsANewInstall()
		{
			GameServer.User user = TestGame.NewPlayer("Lost");
			// Removing the user on the server while the device keeps its UUID gives a lost account
			// at the next start.
			TestGame.Server.World.Users.Remove(user.Uuid);
			TestGame.Restart();
			EngineHost.LoadScene("0_logo");
			TestGame.RunUntil(() => TestGame.Shown("Confirm_Win2"));

			// Confirm2 on Confirm_Win2 picks the reset.
			TestGame.Tap("Confirm_Win2(Clone) Confirm2");
			TestGame.RunUntil(() => TestGame.Shown("Server_State"));

			// After the reset the device holds no UUID and no user key, as on a fresh install.
			Assert.Equal(string.Empty, Load.LoadString("UUID"));
			Assert.Null(Memory.Instance.userkey);
		}

		// ---- profile (job 15) ----

		[Fact]
		public void ANicknameChangeCostsItsStarsOnBothSides()
		{
			GameServer.User user = TestGame.NewPlayer("Before");
			TestGame.ToGarden();
			OpenFriendList();

			TestGame.Tap("Friend_List(Clone)/Object_Friend_Grid/0_user EditMyInfo");
			// Typing waits until the field holds the current nick.
			TestGame.RunUntil(() => GameObject.Find("Friend_Edit(Clone)/input_nickname").GetComponent<UIInput>().value == "Before");
			// Type adds to the field: Before plus 2 gives Before2.
			TestGame.Type("Friend_Edit(Clone)/input_nickname", "2");
			TestGame.Tap("Friend_Edit(Clone) TypeNickName", "Friend_Edit(Clone) ConfirmNickName", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			int price = msystem.SettingLoad("friend_nick_change_price").ToInt();
			Assert.Equal(msystem.TextLoad(171), TestGame.AlertText());
			Assert.Equal("Before2", user.Nick);
			Assert.Equal("Before2", Memory.Instance.user_nick);
			// Example: with a price of 3, stars go from 10 to 7 on the server and in the client
			// data.
			Assert.Equal(10 - price, user.Star);
			Assert.Equal(user.Star, msystem.LoadUserData()[2]);
		}

		// ---- menu (jobs 6, 70, 71-74, 81) ----

		[Fact]
		public void TheMenuShowsTheUnreadMailCountAndTheGuestsAccountLabel()
		{
			GameServer.User user = TestGame.NewPlayer("Menno");
			// NextMailIdx++ gives this mail the next index and moves the counter on for later
			// mails.
			user.Mails.Add(new GameServer.Mail { Idx = user.NextMailIdx++, ItemType = 1, ItemId = 1, ItemCount = 5, Sent = System.DateTime.Now, Title = "Hi", Message = "Coins" });
			TestGame.ToGarden();

			TestGame.OpenMenu();
			TestGame.RunUntil(() => GameObject.Find("Menu_Panel(Clone)/mail_badge") != null);

			// The badge count equals the one unread mail; the account label of this player is text
			// entry 66.
			Assert.Equal("1", GameObject.Find("Menu_Panel(Clone)/mail_badge/label_mail_count").GetComponent<tk2dTextMesh>().text);
			Assert.Equal(msystem.TextLoad(66), TestGame.Text("Menu_Panel(Clone)/Menu_account/Menu_Label"));
			Assert.True(GameObject.Find("Menu_Panel(Clone)").transform.Find("Menu_Adpopcorn").gameObject.activeSelf);
		}

		[Fact]
		public void ThePushOptionIsSetOnTheServerAndTheSoundOptionsLocally()
		{
			GameServer.User user = TestGame.NewPlayer("Opty");
			TestGame.ToGarden();
			TestGame.OpenMenu();
			Menu("Menu_option");
			Menu_Config config = GameObject.Find("Menu_Config(Clone)").GetComponent<Menu_Config>();
			// Read before the tap so the wait below can see it flip.
			bool push = Load.LoadBool("SET_PUSH");

			TestGame.Tap("Menu_Config(Clone) Config_PUSH");
			// Push is waited for, while SE below is asserted right after its tap with no wait.
			TestGame.RunUntil(() => Load.LoadBool("SET_PUSH") != push);
			Assert.Equal(!push, user.PushEnabled);
			Assert.Equal(!push, config.Toggle_PUSH.value);

			bool se = Load.LoadBool("SET_SE");
			TestGame.Tap("Menu_Config(Clone) Config_SE");
			Assert.Equal(!se, Load.LoadBool("SET_SE"));
			// SE on before the tap sets VolumeSE to 0; SE off before sets it to 1.
			Assert.Equal(se ? 0f : 1f, Memory.Instance.VolumeSE);
		}

		[Fact]
		public void ReadingAHelpTopicShowsItsTextAndClearsItsNewMark()
		{
			TestGame.NewPlayer("Helpy");
			TestGame.ToGarden();
			TestGame.OpenMenu();
			TestGame.Tap("PublicControl/sceneControl Open_GameHelp");
			// Slot 0 starts with its new mark shown.
			Assert.True(GameObject.Find("Menu_Help(Clone)/Obj_List_Grid/slot_0/new").activeSelf);

			TestGame.Tap("Menu_Help(Clone)/Obj_List_Grid/slot_0 ShowDetail");

			string id = GameObject.Find("Menu_Help(Clone)/Obj_List_Grid/slot_0").GetComponent<Menu_Help_Slot>().item_id;
			// HELPCHECKED is indexed from 0 while the ids start at 1, so id 1 reads element 0.
			Assert.True(Load.LoadBoolArray("HELPCHECKED")[id.ToInt() - 1]);
			Assert.False(GameObject.Find("Menu_Help(Clone)/Obj_List_Grid/slot_0").transform.Find("new").gameObject.activeSelf);
			// The help text's /n sequences become line breaks in the shown window.
			Assert.Equal(OwlDataAssetComponent.OwlDataAssetManager.Instance.GetDataById("db_help", "text", id).Replace("/n", System.Environment.NewLine),
				TestGame.Text("Text_Win(Clone)/Label_Content"));
		}

		[Fact]
		public void TheMenuReplaysTheTutorialAfterTheConfirm()
		{
			TestGame.NewPlayer("Replay");
			TestGame.ToGarden();

			TestGame.OpenMenu();
			Menu("Menu_Tutorial");
			// The replay opens only after the confirm, in the tutorial scene.
			TestGame.Tap("Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Tutorial_Win"));

			Assert.Equal("3_tutorial", EngineHost.CurrentScene);
		}

		[Fact]
		public void TheStaffCreditsListTheStaffTable()
		{
			TestGame.NewPlayer("Staffy");
			TestGame.ToGarden();

			TestGame.OpenMenu();
			Menu("Menu_Staff");
			// One frame passes before the credits label is read.
			EngineHost.Frame();

			// The first db_staff row whose get column is 1.
			var row = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_staff", "get", "1")[0];
			// The label starts with the row's text in a color tag: color ff0000 and text Lead give
			// [ff0000]Lead[-].
			Assert.StartsWith(string.Format("[{0}]{1}[-]", row["color"], row["text"]), GameObject.Find("Menu_Staff(Clone)/Object_Text").GetComponent<UILabel>().text);
		}

		[Fact]
		public void TheBackKeysExitDialogCanRestartTheGameFromTheUpdate()
		{
			TestGame.NewPlayer("Backy");
			TestGame.ToGarden();

			TestGame.Tap("android_backkey OpenSysWin");
			Assert.Equal(msystem.TextLoad(28), TestGame.Text("Game_Exit(Clone)/Label_Content"));
			// Confirm2 in the exit dialog restarts into the update scene.
			TestGame.Tap("Game_Exit(Clone) Confirm2");
			TestGame.RunUntil(() => EngineHost.CurrentScene == "1_update");
		}

		// ---- friends (jobs 56-61) ----

		[Fact]
		public void APresentSentToAFriendWaitsForThemAndOneFromThemIsTaken()
		{
			GameServer.User user = TestGame.NewPlayer("Giver");
			GameServer.User friend = Friend(user, "Taker");
			// On the user, keyed by the friend, PresentsWaiting holds the present to take; after
			// sending, the friend's entry keyed by the user holds 1.
			user.PresentsWaiting[friend.Uuid] = 1;
			TestGame.ToGarden();
			OpenFriendList();
			// Watering-pot count before the take; a taken present adds one.
			int cans = msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID);

			TestGame.Tap("Friend_List(Clone)/Object_Friend_Grid/1 PresentSend");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
			Assert.Equal(msystem.TextLoad(140), TestGame.AlertText());
			Assert.Equal(1, friend.PresentsWaiting[user.Uuid]);
			TestGame.Tap("Alert_Win(Clone) CloseWin");
			// RunUntil takes TestGame.Loaded itself as the condition.
			TestGame.RunUntil(TestGame.Loaded);

			TestGame.Tap("Friend_List(Clone)/Object_Friend_Grid/1 PresentTake");
			TestGame.RunUntil(() => msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID) == cans + 1);
			Assert.Equal(cans + 1, user.Inventory[Memory.Instance.WateringPotSlotID]);
			// The entry may be removed or left at zero; either passes.
			Assert.False(user.PresentsWaiting.ContainsKey(friend.Uuid) && user.PresentsWaiting[friend.Uuid] > 0);
		}

		[Fact]
		public void ARemovedFriendLeavesBothLists()
		{
			GameServer.User user = TestGame.NewPlayer("Parter");
			GameServer.User friend = Friend(user, "Parted");
			TestGame.ToGarden();
			OpenFriendList();

			TestGame.Tap("Friend_List(Clone)/Object_Friend_Grid/1 DeleteFriend", "Confirm_Win(Clone) Confirm");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win") && GameObject.Find("Friend_List(Clone)/Object_Friend_Grid/1") == null); // the open list rebuilt without the friend

			Assert.Equal(msystem.TextLoad(124), TestGame.AlertText());
			Assert.DoesNotContain(friend.Uuid, user.Friends);
			Assert.DoesNotContain(user.Uuid, friend.Friends);
			// No friends left out of a maximum of 50.
			Assert.Equal("0 / 50", TestGame.Text("Friend_List(Clone)/Object_Friend_Count"));
		}

		[Fact]
		public void HelpingAFriendsExplorationPaysItsCoinsOnceWhenTheFriendListOpens()
		{
			GameServer.User user = TestGame.NewPlayer("Helper");
			GameServer.User friend = Friend(user, "Helped");
			// A claimable help by this user on the friend's exploration, made before the garden
			// loads, is paid when the friend list opens.
			TestGame.Server.World.Helps.Add(new GameServer.Help { Owner = friend.Uuid, Helper = user.Uuid, Used = System.DateTime.Now, Claimable = true });
			// A waiting present lets row 1 take a present later in the test.
			user.PresentsWaiting[friend.Uuid] = 1;
			TestGame.ToGarden();
			int coins = msystem.LoadUserData()[1];

			OpenFriendList();
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			int reward = TestGame.Server.World.HelpRewardMoney;
			// Text entry 238 takes the help count and the coins: one help with a reward of 100
			// fills in 1 and 100.
			Assert.Equal(string.Format(msystem.TextLoad(238), 1, reward), TestGame.AlertText());
			Assert.Equal(coins + reward, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);

			// Taking a present rebuilds the open list: no second claim follows its message.
			TestGame.Tap("Alert_Win(Clone) CloseWin", "Friend_List(Clone)/Object_Friend_Grid/1 PresentTake");
			// The wait needs text entry 139 and finished loading before the alert is closed.
			TestGame.RunUntil(() => TestGame.AlertText() == msystem.TextLoad(139) && TestGame.Loaded());
			TestGame.Tap("Alert_Win(Clone) CloseWin");
			Assert.False(TestGame.Shown("Alert_Win"));
		}

		[Fact]
		public void AFriendRequestFromTheFindWindowReachesTheOtherPlayer()
		{
			GameServer.User user = TestGame.NewPlayer("Seeker");
			GameServer.User found = TestGame.Server.World.NewUser(0, null);
			found.Nick = "Findme";
			// Findme and Findyou1 to Findyou5 make six users matching Find, enough to fill two
			// pages.
			for (int i = 1; i <= 5; i++) TestGame.Server.World.NewUser(0, null).Nick = "Findyou" + i;
			TestGame.ToGarden();
			OpenFriendList();

			TestGame.Tap("Friend_List(Clone) TouchMenuBtn Friend_List(Clone)/Object_MenuGrid/Button_0");
			TestGame.RunUntil(() => TestGame.Shown("Friend_Find") && TestGame.Loaded());
			// A first search's second page, then a new search: it starts again at its first page.
			TestGame.Type("Friend_Find(Clone)/inputnickPanel", "Find");
			TestGame.Tap("Friend_Find(Clone) TypeNickName", "Friend_Find(Clone) FindFriend");
			TestGame.RunUntil(() => TestGame.Text("Friend_Find(Clone)/PagePanel/friend_page") == "1 / 2" && TestGame.Loaded());
			TestGame.Tap("Friend_Find(Clone) PageNext");
			TestGame.RunUntil(() => TestGame.Text("Friend_Find(Clone)/PagePanel/friend_page") == "2 / 2" && TestGame.Loaded());
			// Type adds me to Find, so the second search is for Findme and finds one user on page
			// 1 / 1.
			TestGame.Type("Friend_Find(Clone)/inputnickPanel", "me");
			TestGame.Tap("Friend_Find(Clone) TypeNickName", "Friend_Find(Clone) FindFriend");
			Friend_Slot slot = GameObject.Find("Friend_Find(Clone)/ListGrid/0").GetComponent<Friend_Slot>();
			// The wait ends once slot 0 holds found's UUID and loading is done.
			TestGame.RunUntil(() => slot.friend_key == found.Uuid && TestGame.Loaded());
			Assert.Equal("1 / 1", TestGame.Text("Friend_Find(Clone)/PagePanel/friend_page"));
			string other = slot.friend_key;
			TestGame.Tap("Friend_Find(Clone)/ListGrid/0 FriendKudasai");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(131), TestGame.AlertText());
			// The server records the request in the other user's FriendRequests.
			Assert.Contains(user.Uuid, TestGame.Server.World.Users[other].FriendRequests);
		}

		[Fact]
		public void AnAcceptedFriendRequestMakesBothFriends()
		{
			GameServer.User user = TestGame.NewPlayer("Accepter");
			GameServer.User asker = TestGame.Server.World.NewUser(0, null);
			asker.Nick = "Asker";
			// The request waits on the server before the garden loads.
			user.FriendRequests.Add(asker.Uuid);
			TestGame.ToGarden();
			OpenFriendList();

			TestGame.Tap("Friend_List(Clone) TouchMenuBtn Friend_List(Clone)/Object_MenuGrid/Button_1");
			// Button_1 opens the request window; its row 0 must hold the asker.
			TestGame.RunUntil(() => GameObject.Find("Friend_Request(Clone)/ListGrid/0").GetComponent<Friend_Slot>().friend_key == asker.Uuid);
			TestGame.Tap("Friend_Request(Clone)/ListGrid/0 RequestAccept");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(136), TestGame.AlertText());
			Assert.Contains(asker.Uuid, user.Friends);
			Assert.Contains(user.Uuid, asker.Friends);
			// Accepting adds each to the other's friends and empties the request list.
			Assert.Empty(user.FriendRequests);
		}

		[Fact]
		public void AnOwnedBadgeIsEquippedOnBothSidesFromTheFriendList()
		{
			GameServer.User user = TestGame.NewPlayer("Badger");
			// Badge 1 is owned on the server before the client loads.
			user.Badges.Add(1);
			TestGame.ToGarden();
			OpenFriendList();

			// Two taps: the badge slot on the player's own row, then badge 1 in the change window.
			TestGame.Tap("Friend_List(Clone) OpenBadgeItem Friend_List(Clone)/Object_Friend_Grid/0_user/user_badge",
				"Friend_ChangeBadge(Clone) TouchedItem Friend_ChangeBadge(Clone)/obj_Grid/1/button");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(531), TestGame.AlertText());
			Assert.Equal(1, user.BadgeSlots[1]);
			// The client keeps the equipped badge as the string 1, the server as the number.
			Assert.Equal("1", Memory.Instance.user_Equip_slot_1_badge);
		}

		// ---- mail, rewards, coupon (jobs 67-69) ----

		[Fact]
		public void AMailsBadgeIsTakenOnceAndKept()
		{
			GameServer.User user = TestGame.NewPlayer("Mailer");
			// ItemType 8 with ItemId 2 must end as badge 2 in user.Badges.
			GameServer.Mail mail = new GameServer.Mail { Idx = user.NextMailIdx++, ItemType = 8, ItemId = 2, ItemCount = 1, Sent = System.DateTime.Now, Title = "Gift", Message = "Badge" };
			user.Mails.Add(mail);
			TestGame.ToGarden();
			TestGame.OpenMenu();
			Menu("Menu_mail");
			// Idx is cast to int to compare with the row's mailid; the wait also needs loading
			// done.
			TestGame.RunUntil(() => GameObject.Find("Mail_Win(Clone)/scroll/listObj/0").GetComponent<mail_list>().mailid == (int)mail.Idx && TestGame.Loaded());

			TestGame.Tap("Mail_Win(Clone)/scroll/listObj/0 GetMailBtn");
			TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));

			Assert.Equal(msystem.TextLoad(106), TestGame.AlertText());
			Assert.True(mail.Received);
			Assert.Contains(2, user.Badges);
			// The badge is also in the client's equip inventory, keyed by the string 2.
			Assert.True(msystem.LoadEquipInven("2"));
		}

		[Fact]
		public void TheDailyRewardOfTheFirstDayIsPaidOnBothSides()
		{
			GameServer.User user = TestGame.NewPlayer("Daily");
			TestGame.ToGarden();
			TestGame.RunUntil(() => TestGame.Shown("DailyReward_Panel"));
			int coins = msystem.LoadUserData()[1];

			// Two taps take the day's reward and then record it.
			TestGame.Tap("DailyReward_Panel(Clone) GetRewardItem", "DailyReward_Panel(Clone) SetDailyReward");
			TestGame.RunUntil(() => msystem.LoadUserData()[1] != coins);

			GameServer.Reward day1 = TestGame.Server.World.LoginRewards[0];
			// Day 1 is LoginRewards[0]: its Count is added to the coins at index 1 of the user
			// data, and the server's next reward day becomes 2.
			Assert.Equal(coins + day1.Count, msystem.LoadUserData()[1]);
			Assert.Equal(user.Money, msystem.LoadUserData()[1]);
			Assert.Equal(2, user.NextLoginRewardDay);
		}

		[Fact]
		public void ACouponSendsItsRewardByMailOnlyOnce()
		{
			GameServer.User user = TestGame.NewPlayer("Couponer");
			TestGame.ToGarden();
			TestGame.OpenMenu();

			// The same code twice: the first try answers text entry 298, the second text entry
			// 302.
			for (int i = 0; i < 2; i++)
			{
				Menu("Menu_Coupon");
				TestGame.Type("Input_Win(Clone)/inputPanel", "welcome");
				TestGame.Tap("Input_Win(Clone) Confirm");
				TestGame.RunUntil(() => TestGame.Shown("Alert_Win"));
				Assert.Equal(msystem.TextLoad(i == 0 ? 298 : 302), TestGame.AlertText());
				TestGame.Tap("Alert_Win(Clone) CloseWin");
			}

			// One mail holding 5 items shows the second entry sent nothing.
			Assert.Single(user.Mails);
			Assert.Equal(5, user.Mails[0].ItemCount);
		}

		// ---- notices and tips (jobs 5, 6, 75) ----

		[Fact]
		public void TheMenusNoticeShowsEvenANoticeHiddenForToday()
		{
			TestGame.NewPlayer("Noticer");
			// Restart keeps the player, so the title shows the notice that is then hidden for
			// today.
			TestGame.Restart();
			TestGame.BootToTitle();
			TestGame.RunUntil(() => TestGame.ShownWin("Notice_Win"));
			TestGame.Tap("Notice_Win(Clone) notToday", "Notice_Win(Clone) CloseWin", "TitlePanel GameStart");
			TestGame.RunUntil(() => EngineHost.CurrentScene == "4_main" && GameObject.Find("main_top") != null);
			// NoToday1 holds today's date string; 0 is the value when unset.
			Assert.Equal(System.DateTime.Today.ToString(), msystem.LoadLocal_String("NoToday1", "0"));

			TestGame.OpenMenu();
			Menu("Menu_notice");
			PlayMakerFSM fsm = GameObject.Find("InGame_Notice(Clone)").GetComponent<PlayMakerFSM>();
			// Waits until the notice FSM's Texture variable holds a texture.
			TestGame.RunUntil(() => fsm.Fsm.Variables.GetFsmTexture("Texture").Value != null);

			// Opened from the menu, the notice hides its not-today check and its view button.
			Assert.False(fsm.transform.Find("notoday_check").gameObject.activeSelf);
			Assert.False(fsm.transform.Find("notice_view_btn").gameObject.activeSelf);
		}

		[Fact]
		public void ALoadingTipIsPickedFromTheTipsOfItsType()
		{
			TestGame.NewDevice();
			TestGame.BootToTitle();
			GameObject panel = GameObject.Find("title_main/tipPanel");
			TestGame.RunUntil(() => panel.GetComponent<RPGTextMesh>().Text != "");

			string text = panel.GetComponent<RPGTextMesh>().Text;
			Assert.StartsWith("[TIP] ", text);
			// The text after [TIP] and its space, from index 6, must be a tip in db_tip.
			Assert.NotNull(OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tip", "tip", text.Substring(6)));
			// The tip FSM's wait variable is set to 3.
			Assert.Equal(3f, panel.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmFloat("wait").Value);
		}

		// ---- helpers ----

		private static GameServer.User OwnAccount(string id, string password, string question, string answer)
		{
			// NewUser with type 2 and the id gives an own-id account; password and answer are
			// stored in their GetEncPassword form, the same form the asserts compare.
			GameServer.User user = TestGame.Server.World.NewUser(2, id);
			user.Password = scr_PasswordEnc.GetEncPassword(password);
			user.Question = question;
			user.Answer = scr_PasswordEnc.GetEncPassword(answer);
			return user;
		}

		/// <summary>A friend of user on the server (both lists).</summary>
		private static GameServer.User Friend(GameServer.User user, string nick)
		{
			GameServer.User friend = TestGame.Server.World.NewUser(0, null);
			friend.Nick = nick;
			// Both lists are filled, so each side sees the other as a friend.
			friend.Friends.Add(user.Uuid);
			user.Friends.Add(friend.Uuid);
			return friend;
		}

		/// <summary>The friend list opened by the line its graph calls, shown once its requests are done.</summary>
		internal static Friend_GetList OpenFriendList()
		{
			TestGame.Tap("PublicControl/sceneControl SetAssetBundleFriendIllust");
			// The wait needs the window shown and every request loaded before the list is read.
			TestGame.RunUntil(() => TestGame.ShownWin("Friend_List") && TestGame.Loaded());
			return GameObject.Find("Friend_List(Clone)").GetComponent<Friend_GetList>();
		}

		private static void FillAccountForm(string window, string id, string password)
		{
			TestGame.Type(window + "/input_userid", id);
			TestGame.Type(window + "/input_resetpw1", password);
			TestGame.Type(window + "/input_resetpw2", password);
			// Question and answer are fixed; the answer is typed twice to fill its confirm field.
			TestGame.Type(window + "/input_question", "Town?");
			TestGame.Type(window + "/input_answer", "Oak");
			TestGame.Type(window + "/input_answer2", "Oak");
		}

		/// <summary>Taps a button of the open main menu.</summary>
		private static void Menu(string button)
		{
			// The button's path is appended to the open menu panel's TouchedMenu tap.
			TestGame.Tap("Menu_Panel(Clone) TouchedMenu Menu_Panel(Clone)/" + button);
		}

	}
}
