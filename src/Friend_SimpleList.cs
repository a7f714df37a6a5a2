/*
 * Fills a grid with the owned badge items of one category and opens the popup through its
 * PlayMakerFSM; the animation library is passed in by the caller and reused for every slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class Friend_SimpleList : MonoBehaviour 
{
	public UIGrid ItemListGrid;
	object m_set_asset;
	
	public void ShowSimpleList(int a_type, object asset_clip)
	{
		m_set_asset = asset_clip;
		// Type 0 lists equip type "1" and type 1 lists type "2"; any other value lists nothing and
		// the window isn't shown.
		if (a_type == 0) {
			ShowBadgeList ("1");
		} else if (a_type == 1) {
			ShowBadgeList ("2");
		}
	}

	void ShowBadgeList(string a_type)
	{

		Dictionary<int, Dictionary<string, string>> clipData = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_equip_item","type", a_type);

		List<Dictionary<string, string>> TempDatas = new List<Dictionary<string, string>>();
		// Reads keys 0 to Count-1, so the lookup result must use consecutive keys starting at 0;
		// only rows whose get value is "1" are kept.
		for(int i = 0 ; i < clipData.Count ; ++i){
			if(clipData[i]["get"] == "1")
				TempDatas.Add(clipData[i]);
		}

		int cnt = TempDatas.Count;
		// 현재 장착중인 뱃지
		string SelectClip = "10";
		
		for (int j = 0; j < ItemListGrid.transform.childCount; j++) 
		{
			GameObject go =  ItemListGrid.transform.GetChild(j).gameObject;
			if (j < cnt) 
			{
				go.SetActive(true);
				
				// Each slot is renamed to its item_id, which is the name TouchedItem later logs.
				go.name = string.Format ("{0}", TempDatas[j]["item_id"]);
				tk2dSpriteAnimator itemAni = go.transform.Find ("item_clip").GetComponent<tk2dSpriteAnimator>();
				itemAni.Library = m_set_asset as tk2dSpriteAnimation;
				itemAni.Play(TempDatas[j]["clip_name"]);
				// Only the slot whose item_id matches gets its toggle switched on; the other
				// toggles are left as they were.
				if (TempDatas[j]["item_id"] == SelectClip)
					go.transform.Find ("ngui_slot").GetComponent<UIToggle> ().value = true;
			}
			else 
			{
				go.SetActive(false);
			}
		}
		ItemListGrid.repositionNow = true;

		gameObject.GetComponent<PlayMakerFSM> ().Fsm.Event ("show_win");
	}

	// 팝업창 닫기 버튼
	void CloseWin()
	{
		PublicManager.m_SoundController.PlaySE_ID (1);
		gameObject.GetComponent<PlayMakerFSM> ().Fsm.Event("close_win");
	}

	void ResetBackbutton()
	{
		Memory.Instance.BackButton = false;
	}

	//클릭 된 뱃지
	void TouchedItem(GameObject a_btn)
	{
		PublicManager.m_SoundController.PlaySE_ID (2);
		Debug.Log (a_btn.name);
	}
}
