/*
 * Spawns and tracks the game's popup and overlay windows. Most public methods instantiate a panel
 * prefab at a fixed depth, store it in one of Memory.Instance's UI_Layer slots or a private field,
 * and pass the caller's text and callback target and method names to that panel's own component.
 * Alert and MsgBox go through MessageBoxBroker, so only one of them shows at a time; the other
 * dialogs appear at once. Update takes entries from PendingNewFinds one at a time while the menu
 * is "menu1", gated by Show_New_Info. GoShop's confirmation calls back into this object by method
 * name, and shop_cate carries the chosen category from GoShop to GoShopMove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; // for Stack

public class Main_Control : MonoBehaviour {

	/// <summary>
	/// Shared by Alert, MsgBox and both ViewMsg overloads; only the alertWin method each one calls
	/// differs.
	/// </summary>
	public GameObject panel_alert;
	public GameObject panel_confirm;
	public GameObject panel_confirm_2;
	public GameObject panel_confirm_money;
	public GameObject panel_loading;
	public GameObject panel_serverstate;
	public GameObject panel_textwin;
	public GameObject panel_selectfriend;
	public GameObject panel_open_pot;
	public GameObject panel_notification;
	public GameObject panel_notification2;
	public GameObject panel_inputwin;
	public GameObject panel_game_exit;
	public GameObject panel_tutorial;
	public GameObject panel_friendAvataInfo;
	public GameObject panel_mandrakeInfo;
	public GameObject panel_CollectionRewardInfo;
	public GameObject event_focus;
    public GameObject sns_screenshot;

	/// <summary>
	/// The screenshot instance is found again by this name through GameObject.Find instead of a
	/// stored reference; the name stays set after that object is destroyed.
	/// </summary>
	private string snsScreenShotGameObjectName;

	private GameObject set_alert;
	/// <summary>
	/// Non-null only while a loading panel exists, which keeps ShowLoading from spawning a second
	/// copy.
	/// </summary>
	private GameObject set_loading;
	private GameObject set_serverstate;
	private GameObject set_eventfocus;
	private GameObject confirm_win;
	private GameObject set_textwin;

	/// <summary>
	/// Gate for Update: true while a new-find window is open. Nothing in this class sets it back to
	/// false, so no further finds open until other code clears it.
	/// </summary>
	public bool Show_New_Info = false;
	/// <summary>
	/// Being a stack, the most recently pushed find is shown first. Each dictionary needs the keys
	/// mand_type, mand_id and info_type, or Update throws KeyNotFoundException.
	/// </summary>
	public Stack<Dictionary<string, int>> PendingNewFinds = new Stack<Dictionary<string, int>>();
	public Stack<GameObject> OpenWindow = new Stack<GameObject>();

	/// <summary>
	/// Set by GoShop before the player answers and read by GoShopMove after confirmation. An
	/// unmapped shop type leaves the previous value, which is 0 on the first call.
	/// </summary>
	private int shop_cate;


	void Update()
	{
		//Check New Info
		if(Memory.Instance.SetMenu == "menu1")
		{
			// Opens at most one find per frame, and only when none is showing. For example, three
			// pushed finds open one by one, each waiting until Show_New_Info is cleared again.
			if(PendingNewFinds.Count > 0 && !Show_New_Info)
			{
				Dictionary<string, int> get_value = PendingNewFinds.Pop();
				PublicControl.m_SceneControl.Open_NewFind(get_value["mand_type"], get_value["mand_id"], get_value["info_type"]);
				Show_New_Info = true;
			}
		}
	}

	public void ShowLoading() {
		if (set_loading == null) {
			// Loading panel sits at z -25, between the dialogs at -30 and the server-state window
			// at -10.
			set_loading = Instantiate(this.panel_loading, new Vector3(0f, 0f, -25), Quaternion.identity) as GameObject;
		}
	}
	
	public void CloseLoading() {
		if (set_loading != null) {
			// Destroy does not null the field, but once Unity finishes the destruction its
			// overloaded == reports the field as null, so ShowLoading can spawn again.
			Destroy(set_loading);
		}
	}

	public void ShowEventFocus(GameObject a_parent, Vector3 gen_pos, float x, float y, float z) {
		// Keeps only one focus marker: any earlier one is removed first.
		CloseEventFocus();

		// Position is gen_pos shifted by (x, y, z); gen_pos (10, 5, 0) with offsets (0, 2, -1)
		// gives (10, 7, -1). Parenting afterwards makes the marker follow a_parent.
		set_eventfocus = Instantiate(this.event_focus, new Vector3(gen_pos.x+x, gen_pos.y+y, gen_pos.z+z), Quaternion.identity) as GameObject;
		set_eventfocus.transform.parent = a_parent.transform;
	}

	public void CloseEventFocus() {
		if (set_eventfocus != null) {
			Destroy(set_eventfocus);
		}
	}

	public void FriendAvataInfo(string a_avata_id, string a_type = "mand")
	{
		// Only an illust with id "0" opens nothing; id "0" with the default "mand" type still
		// opens the window.
		if(a_type == "illust" && a_avata_id == "0"){ return; }

		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_friendAvataInfo, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<Friend_AvataInfo>().ShowWin(a_avata_id, a_type);
	}

	public void MandrakeInfo(string a_mand_type, string a_mand_id, string a_info1 = null)
	{
		// Uses the Friend_AvataInfo component on a different prefab; RewardItemInfo does the same
		// with a third prefab.
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_mandrakeInfo, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<Friend_AvataInfo>().ShowWinByMandId(a_mand_type, a_mand_id, a_info1);
	}

	public void RewardItemInfo(string a_type, string a_mand_id, string a_info1 = null)
	{
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_CollectionRewardInfo, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<Friend_AvataInfo>().ShowCollectionRewardInfo(a_type, a_mand_id, a_info1);
	}

	public void Notifi(string caption, float up_pos=0f, GameObject a_target=null, string a_method=null) {
		// Looks up an earlier instance by its clone name and destroys it, so repeated calls leave
		// only the newest notification.
		if(GameObject.Find("Notification_Win(Clone)"))
		{
			Destroy(GameObject.Find("Notification_Win(Clone)").gameObject);
		}

		GameObject set_alert = Instantiate(this.panel_notification, new Vector3(0f, 800f, 0f-up_pos), Quaternion.identity) as GameObject;
		// The window spawns at y 800, while the FSM variable set_pos gets y 440. Both use z =
		// -up_pos; for example, up_pos 10 gives z -10.
		set_alert.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmVector3("set_pos").Value = new Vector3(0f, 440, 0f-up_pos);
		set_alert.GetComponent<System_MiniAlert>().ShowWin(caption, a_target, a_method);
	}

	public void Notifi_MSG(string caption, float up_pos=0f) {
		// Unlike Notifi, no earlier window is removed, so several of these can be on screen
		// together, and up_pos has no effect.
		GameObject set_alert = Instantiate(this.panel_notification2, new Vector3(0f, 200f, 0f), Quaternion.identity) as GameObject;
		set_alert.GetComponent<System_MiniAlert>().ShowWin(caption, null, null);
	}

	public void Alert(string caption, string btn_str, int type = 0, string link_url="") {
		// The broker runs this delegate in its Update, and only when no other brokered box is
		// marked shown; caption and the other arguments are captured by the closure.
		MessageBoxBroker.GetInstance().SetMessageBoxShow(
			delegate {
				Memory.Instance.UI_Layer_3 = Instantiate(this.panel_alert, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
				Memory.Instance.UI_Layer_3.GetComponent<alertWin>().ShowWin(caption, btn_str, type, link_url);
			}
		);
	}

	public void MsgBox(string caption, string btn_str, int type = 0, string link_url="") {
		MessageBoxBroker.GetInstance().SetMessageBoxShow(
			delegate {
				Memory.Instance.UI_Layer_3 = Instantiate(this.panel_alert, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
				Memory.Instance.UI_Layer_3.GetComponent<alertWin>().ShowMsg(caption, btn_str, type, link_url);
			}
		);
	}


	/// <summary>
	/// Shown at once, bypassing the broker queue, so it can appear on top of a brokered alert.
	/// </summary>
	public void ViewMsg(string caption, string btn_str, int type = 0, string link_url="") {
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_alert, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<alertWin>().ShowText(caption, btn_str, type, link_url);
	}

	public void ViewMsg(string caption, string btn_str, GameObject m_target, string m_Method) {
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_alert, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<alertWin>().ShowText(caption, btn_str, m_target, m_Method);
	}

	/// <summary>
	/// Uses the textwin prefab but drives it through the same alertWin.ShowText call as ViewMsg.
	/// </summary>
	public void TextBox(string caption, string btn_str, int type = 0, string link_url="") {
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_textwin, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<alertWin>().ShowText(caption, btn_str, type, link_url);

	}

	public void InputWin(string title, string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel, float up_pos=0f)
	{
		// up_pos moves the window further along negative z: up_pos 5 puts it at z -35 instead of
		// -30. Confirm, ConfirmTypeTowBtn, CompConfirm and GameExit apply the same rule.
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_inputwin, new Vector3(0f, 0f, -30-up_pos), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<System_InputWindow>().ShowInputWin(title, caption, btn_str, send_obj, m_name_confirm, m_name_cancel);
	}

	public void Confirm(string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel, float up_pos=0f)
	{
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_confirm, new Vector3(0f, 0f, -30-up_pos), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm>().ShowWin(caption, btn_str, send_obj, m_name_confirm, m_name_cancel);
	}

	public void ConfirmTypeTowBtn(string caption, string btn_str1, string btn_str2, GameObject send_obj, string m_name_confirm1, string m_name_confirm2, string m_name_cancel, float up_pos=0f)
	{
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_confirm_2, new Vector3(0f, 0f, -30-up_pos), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm>().ShowWinTypeTowBtn(caption, btn_str1, btn_str2, send_obj, m_name_confirm1, m_name_confirm2, m_name_cancel);
	}
	
	public void CompConfirm(string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel, float up_pos=0f) {
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_confirm, new Vector3(0f, 0f, -30-up_pos), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm>().ShowWin2(caption, btn_str, send_obj, m_name_confirm, m_name_cancel);
	}

	public void ConfirmMoney(List<string> price, string caption, string btn_str, GameObject send_obj, string m_name_confirm, string m_name_cancel)
	{
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_confirm_money, new Vector3(0f, 0f, -30), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm>().ShowMoneyWin(price, caption, btn_str, send_obj, m_name_confirm, m_name_cancel);
	}

	public void GameExit(string caption, string btn_str1, string btn_str2, GameObject send_obj, string m_name_confirm1, string m_name_confirm2, string m_name_cancel, float up_pos=0f)
	{
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_game_exit, new Vector3(0f, 0f, -30-up_pos), Quaternion.identity) as GameObject;
		// Same two-button setup as ConfirmTypeTowBtn, only with the game-exit prefab.
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm>().ShowWinTypeTowBtn(caption, btn_str1, btn_str2, send_obj, m_name_confirm1, m_name_confirm2, m_name_cancel);
	}

	public void OpenPot(string pot_id, GameObject send_obj, string m_name_confirm)
	{
		// Stored in UI_Layer_1 at z 20, unlike the dialogs that use UI_Layer_3 at z -30.
		Memory.Instance.UI_Layer_1 = Instantiate(this.panel_open_pot, new Vector3(0f, 0f, 20), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_1.GetComponent<Garden_Pot_Open>().ShowWin(pot_id, send_obj, m_name_confirm);
	}
	
	public void GoShop(string caption, string btn_str, int shop_type)
	{
		Memory.Instance.UI_Layer_3 = Instantiate(this.panel_confirm, new Vector3(0f, 0f, -20), Quaternion.identity) as GameObject;
		// The callbacks are passed as strings naming methods on this object, so GoShopMove and
		// Cancel must keep these exact names.
		Memory.Instance.UI_Layer_3.GetComponent<System_Confirm>().ShowWin(caption, btn_str, this.gameObject, "GoShopMove", "Cancel");
		
		// Maps shop types to store categories: 0→0, 1→1, 2→0, 140→2. Any other type keeps the
		// current shop_cate.
		switch (shop_type) {
		case 0:
			shop_cate = 0; break;
		case 1:
			shop_cate = 1; break;
		case 2:
			shop_cate = 0; break;
		case 140:
			shop_cate = 2; break;
		default:
			break;
		}
	}

	void Cancel()
	{
		Debug.Log("Cancel");
	}

	void GoShopMove()
	{
		// Destroys whatever UI_Layer_3 now references, which is the GoShop confirm unless another
		// dialog has been opened into that slot since.
		if(Memory.Instance.UI_Layer_3 != null) {
			Destroy(Memory.Instance.UI_Layer_3);
		}
		
		PublicControl.m_SceneControl.Open_Shop_Store(shop_cate);
	}

	public void SelectFriend(string sel_mand_group, string sel_tamhum_id, string sel_tamhum_time, GameObject target, int select_count, int osusume_count, string send_msg)
	{
		// Stored in UI_Layer_2 at z 0, between the pot window and the dialogs.
		Memory.Instance.UI_Layer_2 = Instantiate(this.panel_selectfriend, new Vector3(0f, 0f, 0), Quaternion.identity) as GameObject;
		Memory.Instance.UI_Layer_2.GetComponent<System_SelectFriend>().ShowSelectFriend(sel_mand_group, sel_tamhum_id, sel_tamhum_time, target, select_count, osusume_count, send_msg);
	}

	public void Tutorial(int tuto_id, GameObject send_obj, string send_msg, int z_depth = 80)
	{
		GameObject set_tutorial = Instantiate(this.panel_tutorial, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		set_tutorial.GetComponent<Tutorial_Main>().ShowWindow(tuto_id, send_obj, send_msg, z_depth);
	}

	public void PermissionInfo(GameObject a_Target, string a_Method)
	{
		// With resource root R, folder F and random 42, this builds
		// "R/F/Notice/permissioninfo.jpg?key=42". The int Random.Range excludes its upper bound,
		// so key runs from 0 to 999 and usually differs between calls.
		string serverUrl = string.Format("{0}/{1}/Notice/permissioninfo.jpg?key={2}", Memory.Instance.serverUrl_Resource, Memory.Instance.AssetBundlesFolder, Random.Range(0, 1000));
		GameObject set_notice = Instantiate(this.panel_serverstate, new Vector3(0f, 0f, -10), Quaternion.identity) as GameObject;
		// Passes false plus the caller's callback, whereas ShowServerState passes true and no
		// callback.
		set_notice.GetComponent<System_Server_State>().ShowImage(serverUrl, false, a_Target, a_Method);
	}

	public void ShowServerState(string url)
	{
		GameObject set_notice = Instantiate(this.panel_serverstate, new Vector3(0f, 0f, -10), Quaternion.identity) as GameObject;
		set_notice.GetComponent<System_Server_State>().ShowImage(url, true, null, null);
	}

	public void ShowSnsScreenShot(bool flag)
	{
		if(flag)
		{
			// First request: creates the instance and records its name for later lookups.
			if(string.IsNullOrEmpty(this.snsScreenShotGameObjectName))
			{
				GameObject snsScreenShot = Instantiate(this.sns_screenshot) as GameObject;
				snsScreenShotGameObjectName = snsScreenShot.name;
			}
			else 
			{
				//すでに生成されている
				GameObject snsScreenShot = GameObject.Find(snsScreenShotGameObjectName);
				// GameObject.Find skips inactive objects, so a hidden instance is treated like a
				// destroyed one and a new one is created.
				if(snsScreenShot == null)
				{
					GameObject snsScreenShotNow = Instantiate(this.sns_screenshot) as GameObject;
					snsScreenShotGameObjectName = snsScreenShotNow.name;
				}
			}
		}
		else 
		{
			// The stored name is kept, so a later ShowSnsScreenShot(true) finds nothing and
			// creates a fresh instance.
			GameObject snsScreenShot = GameObject.Find(snsScreenShotGameObjectName);
			if(snsScreenShot != null)
			{
				Destroy(snsScreenShot);
			}
		}
	}
	/// <summary>
	/// Returns null when no active object has the stored name.
	/// </summary>
	public GameObject GetSnsScreenShotObject()
	{
		return GameObject.Find(snsScreenShotGameObjectName);
	}
}
