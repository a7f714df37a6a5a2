/*
 * Edits the player's profile: nickname, comment, avatar icon and illustration. ShowWindow loads
 * the avatar's icon atlas from an asset bundle chosen by the avatar type, and the LoadFriendsIcon
 * callback fills the form and opens the window. A nickname change costs currency and goes through
 * ajax_ChangeNick after checks and a confirm dialog. Comment, avatar and illustration changes
 * share SetUserInfo, which sends whichever stored choices are non-empty. Each success stores the
 * server's values in Memory, sets isChangeInfo and reruns ShowWindow, and CloseWin refreshes the
 * friend list only when isChangeInfo is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using Syderex;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

public class Friend_Edit : MonoBehaviour {
	public UIInput input_nickname;
	public UIInput input_comment;

	public RPGTextMesh default_nickname;
	public RPGTextMesh default_comment;

	public tk2dBaseSprite price_icon;
	public tk2dTextMesh price_value;

	public tk2dBaseSprite avata_icon;
	public GameObject illust_friend;

	private string get_nickname;
	private string get_comment;
	private string get_avata_id;
	private string get_illust_id;

	/// <summary>
	/// Row of db_avata_icon_list for the current avatar id. Its "type", "m_type", "m_id" and "icon"
	/// fields drive the icon load.
	/// </summary>
	private Dictionary<string, string> getAvataDB = new Dictionary<string, string>();

	/// <summary>
	/// Holds either a group number taken from the mandrake data or "mix". LoadFriendsIcon uses it
	/// to pick the atlas name.
	/// </summary>
	private string my_group;
    private tk2dSpriteCollectionData my_col;
    private bool isChangeInfo;

	public void ShowWindow()
	{
		getAvataDB = OwlDataAssetManager.Instance.FindData("db_avata_icon_list", "id", Memory.Instance.user_avataid)[0];

		// Only types "mand" and "mix" load a bundle. For any other type nothing is loaded and the
		// window is not shown.
		if (getAvataDB ["type"] == "mand") {
			my_group = msystem.GetMandrakeData (getAvataDB ["m_type"], getAvataDB ["m_id"])["group"];
			PublicManager.m_AssetLoader.GetSingleAssetBundle (string.Format ("icon_mand_group{0}.unity3d", my_group), LoadFriendsIcon);			
		} else if (getAvataDB ["type"] == "mix") {
			my_group = "mix";
            PublicManager.m_AssetLoader.GetSingleAssetBundle ("icon_mix.unity3d", LoadFriendsIcon);
		}
	}

	private void LoadFriendsIcon(AssetBundle tmp_AssetBundle){
		if (my_group == "mix") {
			my_col = Memory.LoadAsset<tk2dSpriteCollectionData> (tmp_AssetBundle, "atlas_icon_mix");
		} else {
			my_col = Memory.LoadAsset<tk2dSpriteCollectionData> (tmp_AssetBundle, string.Format ("atlas_icon_mand_group{0}", my_group));
		}
		// Unload(false) releases the bundle but keeps the atlas already loaded from it, so my_col
		// stays usable.
		tmp_AssetBundle.Unload (false);

		this.ViewMyInfo ();
	}

    private void ViewMyInfo()
    {
		// The stored nick and comment are URL-escaped, so they are unescaped for display.
		input_nickname.value = WWW.UnEscapeURL(Memory.Instance.user_nick);
		input_comment.value = WWW.UnEscapeURL(Memory.Instance.user_comment); 

		default_nickname.Text = WWW.UnEscapeURL(Memory.Instance.user_nick);
		default_comment.Text = WWW.UnEscapeURL(Memory.Instance.user_comment); 

		price_icon.SetSprite(msystem.GetIconFromPriceType("2"));
		price_value.text = msystem.SettingLoad ("friend_nick_change_price"); 

		avata_icon.SetSprite(my_col, getAvataDB ["icon"]);
		illust_friend.GetComponent<Friend_Illust>().LoadTextureIllustFriend(Memory.Instance.user_illustid);  

		// Seeds get_comment from the input, so ConfirmComment and SetUserInfo see the current text
		// even if the user never types.
		this.TypeComment ();

		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }

    public void TypeNickName()
    {
        get_nickname = input_nickname.value;
    }

    private void ConfirmNickName() {
		PublicManager.m_SoundController.PlaySE_ID (2); 

        if (string.IsNullOrEmpty(get_nickname))
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(17), msystem.TextLoad(3), 0, string.Empty);
        }
        else if (msystem.IsApprovedWord(get_nickname) == false)
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(1034), msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
			// Index 2 of the user data is compared with the price setting, and the same index is
			// written back from use_star on success. If the amount is too low, the shop prompt
			// opens instead.
			if (msystem.LoadUserData () [2] >= msystem.SettingLoad ("friend_nick_change_price").ToInt ()) { 
				// Confirm calls ConfirmNickNameYes or ConfirmNickNameNo by name on this object, so
				// those method names must stay as they are.
				PublicManager.m_MainController.Confirm(msystem.TextLoad(313), msystem.TextLoad(3), gameObject, "ConfirmNickNameYes", "ConfirmNickNameNo");
			} else { 
				PublicManager.m_MainController.GoShop(msystem.TextLoad(32), msystem.TextLoad(3), 2); 
			}
        }
    }

    private void ConfirmNickNameNo() { }
    private void ConfirmNickNameYes()
    {
        PublicManager.m_MainController.ShowLoading();

		this.ConfirmChangeNick();
    }

	private void ConfirmChangeNick()
	{
		string requestUri = Memory.Instance.serverUrl + "/ajax_ChangeNick.aspx";
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add("user_key", Memory.Instance.userkey);
		parameters.Add("uuid", Memory.Instance.uuid); 
		// The price sent is the current setting value, the same one checked in ConfirmNickName.
		parameters.Add("use_star", msystem.SettingLoad("friend_nick_change_price")); 
		// The nick is URL-escaped as UTF-8 before sending, and ViewMyInfo unescapes the stored
		// value again.
		parameters.Add("nick", WWW.EscapeURL(get_nickname, System.Text.Encoding.UTF8));

		PublicManager.m_HttpRequester.Request_For_Structured<ChangeNickResult> (requestUri, parameters, ChangeNickComplete, Fail_Connect); 
	}

	private void Fail_Connect(int result, string msg){
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}

	private void ChangeNickComplete(ChangeNickResult result)
	{
		// Success updates the nick, the currency and the top menu, then reruns ShowWindow so the
		// form shows the new values.
		if (result.result == 0)
		{
			this.isChangeInfo = true;
			Memory.Instance.user_nick = result.nick;
			msystem.ChangeUserData(2, result.use_star, false);
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();

			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_MainController.MsgBox(msystem.TextLoad(171), msystem.TextLoad(3), 0, string.Empty);
			this.ShowWindow();
		}
		else if (result.result == (int)GlobalConsts.ErrorNumber.Duplicated_Nick_Name)
		{
			// A duplicate nick gets text 173 and sound 0, and the form is reloaded with the old
			// values.
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_SoundController.PlaySE_ID(0);
			PublicManager.m_MainController.Alert(msystem.TextLoad(173), msystem.TextLoad(3), 0, string.Empty);
			this.ShowWindow();
		}
		else if (result.result == (int)GlobalConsts.ErrorNumber.SAME_NICK)
		{
			// A nick identical to the current one gets text 172.
			PublicManager.m_MainController.CloseLoading();
			PublicManager.m_SoundController.PlaySE_ID(0);
			PublicManager.m_MainController.Alert(msystem.TextLoad(172), msystem.TextLoad(3), 0, string.Empty);
			this.ShowWindow();
		}
		else
		{
			// Any other code goes to Fail_Connect, which only closes the loading overlay and shows
			// alert 38.
			this.Fail_Connect(0,"error");
		}
	}

    private void SetUserInfo()
    {
        PublicManager.m_MainController.ShowLoading();

		string requestUri = Memory.Instance.serverUrl + "/ajax_GetUserProperties_v2.aspx";
        Dictionary<string, string> parameters = new Dictionary<string, string>();

		parameters.Add("uuid", Memory.Instance.uuid);
		parameters.Add("user_key", Memory.Instance.userkey);
		// Empty fields are left out of the request. get_avata_id and get_illust_id keep their last
		// choice, so later calls send them again along with the current comment.
		if (!string.IsNullOrEmpty(get_comment)) {
			parameters.Add("Comment", WWW.EscapeURL(get_comment, System.Text.Encoding.UTF8));
        }

        if (!string.IsNullOrEmpty(get_avata_id))
        {
			parameters.Add("Avata", get_avata_id);
        }
        if (!string.IsNullOrEmpty(get_illust_id))
        {
			parameters.Add("AvataIllust", get_illust_id);
        }

        PublicManager.m_HttpRequesterGet.Request_Form(requestUri, parameters, 
            this.ChangeOk,
            this.Fail_SetUserInfo);
    }

    private void Fail_SetUserInfo(){
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
    }

    private void ChangeOk(XmlDocument xmlData)
    {
        this.isChangeInfo = true;
		// The reply must hold nickname, comment, avata and avataillust nodes, and each is read
		// from its first match.
		Memory.Instance.user_nick = xmlData.SelectNodes("//nickname").Item(0).InnerText;
		Memory.Instance.user_comment = xmlData.SelectNodes("//comment").Item(0).InnerText;
		Memory.Instance.user_avataid = xmlData.SelectNodes("//avata").Item(0).InnerText;
		Memory.Instance.user_illustid = xmlData.SelectNodes("//avataillust").Item(0).InnerText;
		Debug.Log(Memory.Instance.user_illustid);

		// An avatar id of "0" is stored as "1".
		if (Memory.Instance.user_avataid == "0")
			Memory.Instance.user_avataid = "1";

		// The illustration id is also saved as an integer under TITLEILLUST.
		Save.SaveInt("TITLEILLUST", Memory.Instance.user_illustid.ToInt());

        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.MsgBox(msystem.TextLoad(171), msystem.TextLoad(3), 0, string.Empty);
        ShowWindow();
    }

	private void OpenAvataList(){
		PublicManager.m_SoundController.PlaySE_ID (9); 
		// The collection book calls SelectedAvataID on this object by name with the chosen id.
		PublicControl.m_SceneControl.Open_CollectionBook_Mand ("1", gameObject, "SelectedAvataID"); 
	}
	private void SelectedAvataID(string select_id){
		get_avata_id = select_id; 
		SetUserInfo ();
	}

	private void OpenIllustList(){
		PublicManager.m_SoundController.PlaySE_ID (9);
		// The illustration book calls SelectedIllustID on this object by name with the chosen id.
		PublicControl.m_SceneControl.Open_CollectionBook_Illust (gameObject, "SelectedIllustID"); 
	}
	private void SelectedIllustID(string select_id){ 
		get_illust_id = select_id; 
		SetUserInfo ();
	}

	private void ResetIllust(){
		// A positive garden background id is shifted by 1000, so "3" becomes "1003". An id of zero
		// or less is sent as it is.
		get_illust_id = Memory.Instance.garden_bg_id;
		if (Memory.Instance.garden_bg_id.ToInt () > 0) {
			get_illust_id = string.Format ("{0}", Memory.Instance.garden_bg_id.ToInt () + 1000); 
		}
		SetUserInfo (); 
	}
 
    public void TypeComment()
    {
        get_comment = input_comment.value;
    }

    private void ConfirmComment()
    { 
		PublicManager.m_SoundController.PlaySE_ID (2);
        if (string.IsNullOrEmpty(get_comment))
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(17), msystem.TextLoad(3), 0, string.Empty);
        }
        else if (msystem.IsApprovedWord(get_comment) == false)
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(1034), msystem.TextLoad(3), 0, string.Empty);
        }
        else
        {
            SetUserInfo();
        }
    }

	private void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID (1);
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win"); 
        if (isChangeInfo)
        {
            // The friend list is rebuilt only after a successful change made in this window.
            UnityEngine.Object.FindObjectOfType<Friend_GetList>().ShowList();
        }
	}

	private void ResetBackbutton(){
		// Clears Memory's BackButton flag.
		Memory.Instance.BackButton = false; 
	}
}
