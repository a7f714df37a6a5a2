/*
 * Runs the main menu panel. ShowMenu shows the loading overlay, hides entries that settings or
 * saved state turn off, labels the account entry, and lays out the grid again. It then asks the
 * server how many mails have not been received; CheckMailCount or Fail_MainCheckMail closes the
 * overlay. TouchedMenu sends each button press by GameObject name to a scene, a dialog or a server
 * request. Coupon, account-question and Facebook registration requests each end in a callback that
 * closes the loading overlay and shows a message. A successful registration runs ShowMenu again so
 * the menu reflects the new account state.
 */
using Syderex.CodeExtensions;
using System.Collections.Generic;
using UnityEngine;

public class Menu_Panel : MonoBehaviour
{

	public UIGrid MenuGrid;
	public tk2dTextMesh label_mail_count;
	public GameObject obj_menu_account;
	public GameObject obj_menu_invite;
	public GameObject obj_menu_moregames;

	/// <summary>
	/// Holds the email passed to RegistFacebook until SetFacebookId confirms the registration and
	/// copies it into Memory.
	/// </summary>
	private string get_userid;

    private Menu_Top m_menu_top;

	public void ShowMenu()
	{

        PublicManager.m_MainController.ShowLoading();

        // Looked up on every ShowMenu call; CheckMailCount uses it, so ShowMenu must have run
        // before a mail-count response arrives.
        m_menu_top = FindObjectOfType<Menu_Top>();

        label_mail_count.transform.parent.gameObject.SetActive(false);

		// These checks only deactivate entries; this method never turns a hidden entry back on.
		if (msystem.SettingLoad("coupon_view_android") == "0")
		{
			transform.Find("Menu_Coupon").gameObject.SetActive(false);
		}

		if (msystem.SettingLoad("offerwall_menu_android") == "0")
		{
			transform.Find("Menu_Adpopcorn").gameObject.SetActive(false);
		}

		if (Memory.Instance.URL_MoreGames == "-")
		{
			obj_menu_moregames.SetActive(false);
		}

		// Account values 0, 1 and 2 each pick a text; any other value leaves the label as it was.
		// TouchedMenu branches on the same three values.
		if (Memory.Instance.Account == 0)
		{
			obj_menu_account.transform.Find("Menu_Label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(66);
		}
		else if (Memory.Instance.Account == 1)
		{
			obj_menu_account.transform.Find("Menu_Label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(216);
		}
		else if(Memory.Instance.Account == 2)
        {
			obj_menu_account.transform.Find("Menu_Label").GetComponent<RPGTextMesh>().Text = msystem.TextLoad(343);
        }

		//친구초대 보상이벤트 중일 때만 'FRIENDS초대' 버튼 보여줌
		obj_menu_invite.SetActive(msystem.SettingLoad("friend_invite_event").ToBoolean());

        // Asks the grid to lay out its children again, so the entries hidden above leave no gaps.
        MenuGrid.repositionNow = true;

        // The loading overlay shown at the start stays up until this request's success or failure
        // callback closes it.
        MainCheckMail();
    }

    public void MainCheckMail()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetMailCount_v2.aspx";
        Dictionary<string, string> product = new Dictionary<string, string>();
        product.Add("uuid", Memory.Instance.uuid);
        product.Add("user_key", Memory.Instance.userkey);
        PublicManager.m_HttpRequester.Request_For_Structured<MailInfo>(url, product, CheckMailCount, Fail_MainCheckMail);

    }

    /// <summary>
    /// On failure the badge stays hidden and only the overlay is closed; no message is shown.
    /// </summary>
    void Fail_MainCheckMail(int result, string message)
    {
        label_mail_count.transform.parent.gameObject.SetActive(false);
        PublicManager.m_MainController.CloseLoading();
    }

    void CheckMailCount(MailInfo mcount)
    {
        // A positive count shows the badge and a notification whose close handler is
        // CheckRewardCollections on Menu_Top. With zero, the same collection check runs at once.
        // Either way the check runs once per menu refresh.
        if (mcount.item_not_recv_count > 0)
        {
            label_mail_count.transform.parent.gameObject.SetActive(true);
            label_mail_count.text = mcount.item_not_recv_count.ToString();
            PublicManager.m_MainController.Notifi(msystem.TextLoad(310), 0f, m_menu_top.gameObject, "CheckRewardCollections");
        }
        else
        {
            label_mail_count.transform.parent.gameObject.SetActive(false);
            m_menu_top.m_CollectionCheck.CheckRewardCollections();
        }
        PublicManager.m_MainController.CloseLoading();

    }

    /// <summary>
    /// The switch matches the pressed button's GameObject name exactly, so renaming a button in the
    /// scene silently disconnects it. An unmatched name only plays the sound.
    /// </summary>
    public void TouchedMenu(GameObject arg_Btn)
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        switch (arg_Btn.name)
        {

            case "Menu_Icon_1":
                PublicControl.m_SceneControl.Open_CollectionBook_Mand("1");
                break;
            case "Menu_Icon_2":
                PublicControl.m_SceneControl.Open_CollectionBook_Illust();
                break;
            case "Menu_Icon_3":
                PublicControl.m_SceneControl.Open_CollectionBook_Story("0");
                break;
            case "Menu_notice":
                PublicControl.m_SceneControl.Open_InGameNotice();
                break;
            case "Menu_mail":
                PublicControl.m_SceneControl.Open_Mail_List();
                break;
			case "Menu_shop":
                PublicControl.m_SceneControl.Open_Shop_Store(0);
                break;
            case "Menu_account":
                if (Memory.Instance.Account == 0)
                {
                    PublicControl.m_SceneControl.Open_RegistAccount();
                }
                else if (Memory.Instance.Account == 1)
                {
                    PublicManager.m_MainController.Alert(msystem.TextLoad(200), msystem.TextLoad(3));
                }
                else if(Memory.Instance.Account == 2)
                {
                    // The overlay shown here is closed by GetQuestion_Complete or Fail_Connect.
                    PublicManager.m_MainController.ShowLoading();
                    LoadDataUserQuestion();
                }
                break;
            case "Menu_option":
                PublicControl.m_SceneControl.Open_GameOption();
                break;
            case "Menu_help":
                InAppBrowser.DisplayOptions dp = new InAppBrowser.DisplayOptions();
                dp.displayURLAsPageTitle = false;
                dp.pageTitle = msystem.TextLoad(68);
                InAppBrowser.OpenURL(msystem.SettingLoad("HelpURL"), dp);

                break;
            case "Menu_collection_reward":
                PublicControl.m_SceneControl.Open_CollectionReward_Panel("0");
                break;
            case "Menu_Adpopcorn":
                OpenStarShop();
                break;
            case "Menu_Coupon":
              // The dialog calls its callbacks by method name on this gameObject. UseCouponNumber
              // receives the typed text, and CancelConfirm exists only so the cancel name has a
              // target.
              PublicManager.m_MainController.InputWin(msystem.TextLoad(296), msystem.TextLoad(297), msystem.TextLoad(3), gameObject, "UseCouponNumber", "CancelConfirm");
              break;
              case "Menu_moregames":
                  Application.OpenURL(Memory.Instance.URL_MoreGames);
                      break;
			case "Menu_Tutorial":
				PublicManager.m_MainController.Confirm(msystem.TextLoad(312), msystem.TextLoad(3), gameObject, "RevivalTutorialConfirm", "RevivalTutorialCancel");
				break;
			case "Menu_Staff":
				PublicControl.m_SceneControl.Open_WhoMakedGame();
				break;
			case "Menu_Invite":
				PublicControl.m_SceneControl.Open_Friend_Invite_Panel ();
				break;

        }
    }

    void LoadDataUserQuestion()
    {
        string url = Memory.Instance.serverUrl + "/ajax_GetQuestion.aspx";
        Dictionary<string, string> product = new Dictionary<string, string>();
        product.Add("id", Memory.Instance.userid);
        product.Add("type", "2");
        // The request sends the user id with type "2". RegistFacebook sends type "1" to a
        // different endpoint.
        PublicManager.m_HttpRequester.Request_For_Structured<SimpleResult>(url, product, GetQuestion_Complete, Fail_Connect);
    }

    void GetQuestion_Complete(SimpleResult result)
    {
        // A failed result goes through Fail_Connect, so the user sees the same generic alert as
        // for a network error.
        if (result.is_success)
        {
            PublicManager.m_MainController.CloseLoading();
            PublicControl.m_SceneControl.Open_ChangePass(result.result_text);
        }
        else
            Fail_Connect(0, "error");
    }

    void CancelConfirm()
    {

    }

    void UseCouponNumber(string a_coupon_key)
    {
        PublicManager.m_MainController.ShowLoading();
        // ShowLoading above pairs with CloseLoading in UseCouponResult or Fail_Connect.
        string url = Memory.Instance.serverUrl + "/ajax_AcquireCouponReward.aspx";
        Dictionary<string, string> product = new Dictionary<string, string>();
        product.Add("uuid", Memory.Instance.uuid);
        product.Add("user_key", Memory.Instance.userkey);
        product.Add("coupon_serial", a_coupon_key);
        PublicManager.m_HttpRequester.Request_For_Structured<AcquireCouponReward>(url, product, UseCouponResult, Fail_Connect);

    }

    void Fail_Connect(int result, string error)
    {
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
    }

    void UseCouponResult(AcquireCouponReward result)
    {
        PublicManager.m_MainController.CloseLoading();
        // Result 0 is success and gets MsgBox; the listed error codes get Alert. Any other code
        // closes the overlay and shows nothing.
        switch (result.result)
        {
            case 0:
                PublicManager.m_MainController.MsgBox(msystem.TextLoad(298), msystem.TextLoad(3));
                break;
            case (int)GlobalConsts.ErrorNumber.COUPON_NOTEXIST_REWARD:
                PublicManager.m_MainController.Alert(msystem.TextLoad(299), msystem.TextLoad(3));
                break;
            case (int)GlobalConsts.ErrorNumber.COUPON_INVALID:
                PublicManager.m_MainController.Alert(msystem.TextLoad(300), msystem.TextLoad(3));
                break;
            case (int)GlobalConsts.ErrorNumber.COUPON_ALREADY_USED_SAME_EVENT:
                PublicManager.m_MainController.Alert(msystem.TextLoad(301), msystem.TextLoad(3));
                break;
            case (int)GlobalConsts.ErrorNumber.COUPON_ALREADY_USED:
                PublicManager.m_MainController.Alert(msystem.TextLoad(302), msystem.TextLoad(3));
                break;
            case (int)GlobalConsts.ErrorNumber.COUPON_ALREADY_EXPIRED:
                PublicManager.m_MainController.Alert(msystem.TextLoad(303), msystem.TextLoad(3));
                break;
            }
    }

    void OpenStarShop()
    {
        PublicControl.m_SceneControl.Open_SelectOfferwall();
    }

    void CloseFreeStarShop()
    {
        PublicManager.m_SoundController.PlaySE_ID(1);
        GetComponent<PlayMakerFSM>().Fsm.Event("close_FreeStarShop");
    }

    public void RegistFacebook(string facebook_email, string facebook_token)
    {
        get_userid = facebook_email;
        PublicManager.m_MainController.ShowLoading();
        string url = Memory.Instance.serverUrl + "/ajax_RegistAccount.aspx";
        Dictionary<string, string> product = new Dictionary<string, string>();
        product.Add("id", facebook_email);
        product.Add("type", "1");
        product.Add("uuid", Memory.Instance.uuid);
        product.Add("user_key", Memory.Instance.userkey);
        product.Add("token", facebook_token);
        PublicManager.m_HttpRequester.Request_None_Data(url, product, SetFacebookId);
    }

    void SetFacebookId(int result, string message)
    {
        PublicManager.m_MainController.CloseLoading();
        // Result 0 commits the stored email and sets Account to 1. ShowMenu then relabels the
        // account entry and requests the mail count again. Result 500 has its own alert text, and
        // every other code shares one.
        if (result == 0)
        {
            PublicManager.m_MainController.MsgBox(msystem.TextLoad(217), msystem.TextLoad(3));
            Memory.Instance.userid = get_userid;
            Memory.Instance.Account = 1;
            ShowMenu();
        }
        else if (result == 500)
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(210), msystem.TextLoad(3));
        }
        else
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(211), msystem.TextLoad(3));
        }
    }

    void RevivalTutorialCancel()
	{

	}
    /// <summary>
    /// Named as the confirm callback of the tutorial dialog in TouchedMenu. The loading overlay
    /// stays up while the scene loads asynchronously.
    /// </summary>
    void RevivalTutorialConfirm()
	{
		PublicManager.m_MainController.ShowLoading();
		Application.LoadLevelAsync("3_tutorial");
    }
}
