/*
 * Sends and collects friend presents through server calls, then reports the outcome in a message
 * box and refreshes the friend list. Each public entry point shows the loading indicator, builds a
 * form from the player's identity in Memory.Instance and posts it. On success the confirm
 * callbacks either update the local item count or just show text. Both failure paths end in one
 * handler that closes loading and shows a connection alert. The single-friend and all-friends
 * variants differ in endpoint, in whether a friend key is sent, and in how the result count is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Friend_Present : MonoBehaviour
{
	/// <summary>
	/// Uses the form-based requester, whose success callback receives raw XML; the nickname is
	/// URL-escaped as UTF-8 before it is added to the form.
	/// </summary>
	public void PresentSend(string friend_key)
	{
		// 로딩 시작
		PublicManager.m_MainController.ShowLoading();
		// 서버 통신 준비
		string ConnectUrl = Memory.Instance.serverUrl + "/ajax_SendAPresent.aspx";
		Dictionary<string, string> ConnectForm = new Dictionary<string, string> ();
		ConnectForm.Add ("user_key", Memory.Instance.userkey);
		ConnectForm.Add ("UUID_Player", Memory.Instance.uuid);
		ConnectForm.Add ("UUID_Friend", friend_key);
		ConnectForm.Add ("nick", WWW.EscapeURL (Memory.Instance.user_nick, System.Text.Encoding.UTF8));
		PublicManager.m_HttpRequesterGet.Request_Form(ConnectUrl, ConnectForm, PresentSendConfirm, Fail_ConnectionOld);
	}

	/// <summary>
	/// Shows the sent message without inspecting the XML, then refreshes through the Friend_GetList
	/// on this same GameObject.
	/// </summary>
	void PresentSendConfirm(XmlDocument xml)
	{
		PublicManager.m_MainController.MsgBox (msystem.TextLoad (140), msystem.TextLoad(3), 0, string.Empty);
		GetComponent<Friend_GetList> ().ShowFriendList ();
	}

	public void PresentTake(string friend_key)
	{
		// 로딩 시작
		PublicManager.m_MainController.ShowLoading();
		// 서버 통신 준비
		string ConnectUrl = Memory.Instance.serverUrl + "/ajax_RecvPresentFromFriend.aspx";
		Dictionary<string, string> ConnectForm = new Dictionary<string, string> ();
		ConnectForm.Add ("user_key", Memory.Instance.userkey);
		ConnectForm.Add ("uuid", Memory.Instance.uuid);
		ConnectForm.Add ("uuid_friend", friend_key);
		// The table key and the item ID both come from WateringPotSlotID, so the server is told
		// which item the received present becomes.
		ConnectForm.Add ("item_table_key", Memory.Instance.LoadShopItem.GetTableKey(Memory.Instance.WateringPotSlotID).ToString());
		ConnectForm.Add ("item_id", Memory.Instance.WateringPotSlotID.ToString());

		PublicManager.m_HttpRequester.Request_For_Structured<RecvPresentFromFriendResult>(ConnectUrl, ConnectForm, PresentTakeConfirm, Fail_Connection);

	}
	/// <summary>
	/// Only result 0 counts as success, and it adds exactly one of result.item_id locally before
	/// refreshing; any other code goes to the failure handler with a code and text that the handler
	/// ignores.
	/// </summary>
	void PresentTakeConfirm(RecvPresentFromFriendResult result)
	{
		if (result.result == 0)
		{
			msystem.ChangeItemCount (result.item_id, true, 1);
			PublicManager.m_MainController.MsgBox (msystem.TextLoad (139), msystem.TextLoad (3), 0, string.Empty);
			GetComponent<Friend_GetList>().ShowFriendList();
		}
		else
		{
			Fail_Connection(999, "fail");
		}

	}

	#region 모두 주고 받기
	public void PresentSendAll()
	{
		// 로딩 시작
		PublicManager.m_MainController.ShowLoading();
		// 서버 통신 준비
		string ConnectUrl = Memory.Instance.serverUrl + "/ajax_SendPresentsToAll.aspx";
		Dictionary<string, string> ConnectForm = new Dictionary<string, string> ();
		ConnectForm.Add ("user_key", Memory.Instance.userkey);
		ConnectForm.Add ("UUID_Player", Memory.Instance.uuid);
		ConnectForm.Add ("nick_name", Memory.Instance.user_nick);
		PublicManager.m_HttpRequesterGet.Request_Form(ConnectUrl, ConnectForm, PresentSendAllResult, Fail_ConnectionOld);
	}

	void PresentSendAllResult(XmlDocument xml)
	{
		// Expects at least one totalsent element with a count attribute; the first one found holds
		// the number of presents sent.
		XmlNodeList tagname = xml.SelectNodes ("//totalsent");
		int tag_val = Convert.ToInt32 (tagname.Item(0).Attributes.GetNamedItem ("count").Value);

		// A positive count is shown in the formatted message and the list, found by its clone
		// name, is refreshed; zero closes loading itself and shows an alert, because no refresh
		// follows in that branch.
		if(tag_val > 0)
		{
			PublicManager.m_MainController.MsgBox (string.Format(msystem.TextLoad(142), tag_val), msystem.TextLoad(3), 0, string.Empty);
			// 갱신
			GameObject.Find ("Friend_List(Clone)").GetComponent<Friend_GetList> ().ShowFriendList ();

		}
		else
		{
			PublicManager.m_MainController.CloseLoading ();
			PublicManager.m_MainController.Alert (msystem.TextLoad (141), msystem.TextLoad(3), 0, string.Empty);
		}
	}

	public void PresentTakeAll()
	{

		// 로딩 시작
		PublicManager.m_MainController.ShowLoading();
		// 서버 통신 준비
		string ConnectUrl = Memory.Instance.serverUrl + "/ajax_RecvPresentFromFriendAll.aspx";
		Dictionary<string, string> ConnectForm = new Dictionary<string, string> ();
		ConnectForm.Add ("user_key", Memory.Instance.userkey);
		ConnectForm.Add ("uuid", Memory.Instance.uuid);
		ConnectForm.Add ("item_table_key", Memory.Instance.LoadShopItem.GetTableKey(Memory.Instance.WateringPotSlotID).ToString());
		ConnectForm.Add ("item_id", Memory.Instance.WateringPotSlotID.ToString());
		PublicManager.m_HttpRequester.Request_For_Structured<RecvPresentFromFriendAllResult>(ConnectUrl, ConnectForm, PresentTakeAllResult, Fail_Connection);
	}

	void PresentTakeAllResult(RecvPresentFromFriendAllResult result)
	{
		if (result.result == 0)
		{
			// An item_count of 0 is a success with nothing to collect, so an alert replaces the
			// message box; for example, item_count 3 adds three of item_id. The list refreshes in
			// both cases.
			if (result.item_count > 0) {
				msystem.ChangeItemCount (result.item_id, true, result.item_count);
				PublicManager.m_MainController.MsgBox (string.Format (msystem.TextLoad (143), result.item_count), msystem.TextLoad (3), 0, string.Empty);
			} else {
				PublicManager.m_MainController.Alert (msystem.TextLoad (144), msystem.TextLoad (3), 0, string.Empty);
			}
			GameObject.Find ("Friend_List(Clone)").GetComponent<Friend_GetList> ().ShowFriendList ();
		}
		else
		{
			Fail_Connection(999, "fail take all");
		}

	}
	#endregion

	#region 오류 처리

	void Fail_ConnectionOld()
	{
		PublicManager.m_MainController.CloseLoading ();
		PublicManager.m_MainController.Alert (msystem.TextLoad (38), msystem.TextLoad(3), 0, string.Empty);
	}

	/// <summary>
	/// Matches the structured requester's failure signature; the code and message are dropped and
	/// the same alert as the XML path is shown.
	/// </summary>
	void Fail_Connection(int result, string msg)
	{
		Fail_ConnectionOld();
	}
	#endregion

}
