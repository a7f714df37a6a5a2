/*
 * Equips an item into a badge slot on the server. On a zero result it mirrors the change into
 * Memory, refreshes the friend list and shows a confirmation. The friend panel and shop references
 * are resolved in Start, so SetBadgeItem's callbacks need Start to have run first.
 */
using UnityEngine;

public class Shop_Moonbangoo_changebadge : MonoBehaviour
{
	private Friend_GetList m_friend_panel;
	private Shop_Moonbangoo ShopMoonBanGoo;
	private string m_result_clip;
	private string m_result_text;


	private void Start()
	{
		m_friend_panel = UnityEngine.GameObject.FindObjectOfType<Friend_GetList>();
		ShopMoonBanGoo = base.GetComponent<Shop_Moonbangoo>();
	}

	//뱃지/이모티콘 설정
	public void SetBadgeItem(string a_item_id, string a_slot_number)
	{
		string url = Memory.Instance.serverUrl + "/ajax_ChangeBadge.aspx";

		System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();

		dictionary.Add("user_key"           , Memory.Instance.userkey);
		dictionary.Add("uuid"               , Memory.Instance.uuid);
		dictionary.Add("badge_id"           , a_item_id);
		dictionary.Add("badge_slot_number"  , a_slot_number);

		PublicManager.m_HttpRequester.Request_For_Structured<ChangeBadgeResponse>(url, dictionary, new HttpRequester_ForStructure.Response_Success_Function<ChangeBadgeResponse>(ResultChangeBadgeItem), new HttpRequester_ForStructure.Response_Error_Function(Fail_Connect));
	}

	/// <summary>
	/// Handles both connection errors and non-zero result codes: it closes loading, shows an alert
	/// and closes the shop window.
	/// </summary>
	private void Fail_Connect(int result, string message)
	{
		Debug.Log(string.Format("{0}/{1}", result, message));
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
		ShopMoonBanGoo.CloseWin();
	}

	private void ResultChangeBadgeItem(ChangeBadgeResponse result)
	{
		if (result.result == 0)
		{
			// Slot 1 holds the badge and slot 2 the emoticon. Any other returned slot changes no
			// local field, but the list is still refreshed and the confirmation still shown.
			if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot1)
				Memory.Instance.user_Equip_slot_1_badge = result.badgeId.ToString();
			else if (result.badgeSlotNumber == GlobalConsts.BadgeSlotNumber.BadgeSlot2)
				Memory.Instance.user_Equip_slot_2_emoti = result.badgeId.ToString();

			m_friend_panel.ViewFriendList();
			ShopMoonBanGoo.CloseWin();
			PublicManager.m_MainController.MsgBox(msystem.TextLoad(531), msystem.TextLoad(3), 0, string.Empty);
		}
		else
		{
			Fail_Connect(result.result, "result error");
		}
	}
}
