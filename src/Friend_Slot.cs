/*
 * Button handlers on one friend slot. Each forwards the slot's stored fields to the panel that
 * owns the action, found by its "(Clone)" GameObject name, so that panel must exist when the
 * button is pressed. The fields are filled in by the list that sets up the slot.
 */
using Syderex.CodeExtensions;
using UnityEngine;

public class Friend_Slot : MonoBehaviour 
{
	public string friend_key, friend_avata, reduce_time, friend_choochun, friend_illust;

	// 내 정보 수정
	void EditMyInfo()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);
		PublicControl.m_SceneControl.Open_FriendEdit_Panel ();
	}

	// 무료 배달
	void PresentSend()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);
		GameObject.Find ("Friend_List(Clone)").GetComponent<Friend_Present> ().PresentSend (friend_key);
	}
	// 물뿌리개 받기
	void PresentTake()
	{
		//받기 버튼 눌러을 때 최대 보유량 넘는지 확인
		if (msystem.GetItemHaveCount (Memory.Instance.WateringPotSlotID) + 1 > msystem.SettingLoad ("water_limit_from_friend").ToInt ()) {
			// Blocks collecting when one more would exceed water_limit_from_friend: holding 5 with
			// a limit of 5 gives 6 > 5, so the alert shows and no request is sent.
			PublicManager.m_MainController.Alert (msystem.TextLoad (145), msystem.TextLoad (3), 0, string.Empty);
			return;
		}
		PublicManager.m_SoundController.PlaySE_ID (2);
		GameObject.Find ("Friend_List(Clone)").GetComponent<Friend_Present> ().PresentTake (friend_key);
	}
	// 친구 삭제
	void DeleteFriend()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);
		// The dialog calls ConfirmDeleteFriend or CancelConfirm on this GameObject by name, so
		// renaming those methods breaks it; cancel does nothing.
		PublicManager.m_MainController.Confirm(msystem.TextLoad(292), msystem.TextLoad(3), gameObject, "ConfirmDeleteFriend", "CancelConfirm");
	}

	void ConfirmDeleteFriend()
	{
		GameObject.Find ("Friend_List(Clone)").GetComponent<Friend_Delete> ().RemoveFriend (friend_key);
	}

	void CancelConfirm()
	{
		
	}

	// 마법시트 꺼내기
	void FriendKudasai()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);
		GameObject.Find ("Friend_Find(Clone)").GetComponent<Friend_Find> ().FriendKudasai (friend_key);
	}
	// 친구 수락
	void RequestAccept()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);
		GameObject.Find ("Friend_Request(Clone)").GetComponent<Friend_Request> ().ConfirmFriendYes (friend_key);
	}
	// 친구 삭제(수락 거절)
	void RequestRemove()
	{
		PublicManager.m_SoundController.PlaySE_ID (2);
		GameObject.Find ("Friend_Request(Clone)").GetComponent<Friend_Request> ().AcceptFriend_CANCEL (friend_key);
	}
	// 친구선택창 항목 선택
	void Select_Slot(GameObject check_value)
	{
		PublicManager.m_SoundController.PlaySE_ID (2);
		// The toggle's new value decides the action: checked adds the friend with the slot's other
		// fields, unchecked removes it by key.
		if(check_value.GetComponent<UIToggle>().value)
			GameObject.Find ("Select_Friend(Clone)").GetComponent<System_SelectFriend> ().AddFriend (friend_key, friend_avata, reduce_time, friend_choochun);
		else
			GameObject.Find ("Select_Friend(Clone)").GetComponent<System_SelectFriend> ().RemoveFriend (friend_key);
		
	}
	// 친구 아바타
	void ShowFriendAvataInfo()
	{
		// The second argument chooses the kind of view; the illust handler below passes
		// friend_illust with "illust".
		PublicManager.m_MainController.FriendAvataInfo (friend_avata, "mand");
	}
	// 친구 일러스트
	void ShowFriendIllustInfo()
	{
		PublicManager.m_MainController.FriendAvataInfo (friend_illust, "illust");
	}
}
