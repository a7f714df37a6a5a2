/*
 * Controls the exploration area map. ShowWindow asks the server whether an exploration is already
 * running: if one is, it opens the running-exploration screen, and if none exists, it lays out the
 * area markers. Any other result or a request error offers a retry through a confirm dialog.
 * ShowMap fills one marker child per area row with get "1", names it with the area id that
 * TouchedArea later passes to the list screen, and shows how many entries pass their condition
 * check.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Tamhum_Main : MonoBehaviour {

	public GameObject area_list;
	private Menu_Top m_menu_top;
	
	private void TouchedArea(GameObject touch_area){
		PublicManager.m_SoundController.PlaySE_ID(2);
		PublicControl.m_SceneControl.Open_Tamhum_List(touch_area.name);
	}

	private void complete_GetRunningExploreState(GetRunningExploreResult result)
	{
		// NotExistRunningExpore is the normal outcome when nothing is running, and it leads to the
		// map.
		if( result.result == 0 )
		{
			PublicControl.m_SceneControl.Open_Tamhum_Gogo(result);
		}
		else if( result.result == (int)GlobalConsts.ErrorNumber.NotExistRunningExpore )
		{
			PublicManager.m_MainController.CloseLoading();		

			// 맵으로 이동하자.
			ShowMap();
		}
		else 
		{
			error_GetRunningExploreState(0, "error");
		}
	}
	
	private void error_GetRunningExploreState(int result, string message)
	{
		PublicManager.m_MainController.CloseLoading();
		
		// Confirm calls ShowWindow on this object to retry, or ConfirmCancel if the user declines.
		PublicManager.m_MainController.Confirm(
		msystem.TextLoad(278), msystem.TextLoad(279), 
			gameObject, "ShowWindow", "ConfirmCancel", 
				0
			);
	}
	
	private void ConfirmCancel()
	{
		PublicManager.m_MainController.Alert(
			msystem.TextLoad(280),msystem.TextLoad(3), 3, "menu1");
	}
	
	private void Fail_Connect(int result, string message) {
		
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}
	
	public void ShowWindow(){
		
		PublicManager.m_MainController.ShowLoading();
		
		Veltalor.NetworksUtility.QueryToServer<GetRunningExploreResult>(
				"ajax_GetRunningExploreState.aspx",
					complete_GetRunningExploreState,
					error_GetRunningExploreState,
						"uuid", Memory.Instance.uuid, "user_key", Memory.Instance.userkey
				);
		
	}
	
	private void ShowMap()
	{
		// Markers match area rows by child position, and extra children are hidden. Keys 0 to
		// Count-1 are read as positions.
		Dictionary<int, Dictionary<string, string>> get_list = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_map", "get", "1");
		
		for(int i = 0; i < area_list.transform.childCount; i ++ ){
			
			GameObject Area_object = area_list.transform.GetChild(i).gameObject;
			
			if( i < get_list.Count ){
				
				Area_object.SetActive(true);
			
				Area_object.name = get_list[i]["id"];
				// 포지션 지정해줘
				Area_object.transform.localPosition = new Vector3(get_list[i]["pos_x"].ToSingle() * 2, get_list[i]["pos_y"].ToSingle() * 2, -10f);
				Dictionary<int, Dictionary<string, string>> list_tamhum_db = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tamhum_list", "area_id", get_list[i]["id"] );
				
				int get_list_count = 0;
				int get_ok_count = 0;
				
				// get_list_count counts every entry, while get_ok_count counts only entries with
				// get "1" that pass CheckJoGun.
				for(int j = 0; j < list_tamhum_db.Count; j ++ ){
					if(list_tamhum_db[j]["get"] == "1")
					{
						if( msystem.CheckJoGun( list_tamhum_db[j] ) ){
							
							get_ok_count++;
						}
					}
					get_list_count++;
				}
				
				Area_object.transform.Find("count").GetComponent<tk2dTextMesh>().text = get_ok_count.ToString();
				
				
				Area_object.transform.Find("Area_Name").transform.Find("Name").GetComponent<RPGTextMesh>().Text = get_list[i]["area_name"];
                
				
				
				if(get_ok_count > 0){
					// red
					Area_object.GetComponent<tk2dBaseSprite>().SetSprite("UI_Point_Red");
				}else{
					// gray
					Area_object.GetComponent<tk2dBaseSprite>().SetSprite("UI_Point_Gray");
				}
				
				// An event area with no available entries is hidden, and so is any area with no
				// entries at all.
				if( get_ok_count <= 0 && get_list[i]["event"] == "1" ){
					Area_object.SetActive(false);
				}
				
				if( get_list_count <= 0 ){
					Area_object.SetActive(false);
				}
				
			}else{
				Area_object.SetActive(false);
			}
		}
		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
		
		// Found once and cached for later calls.
		if(m_menu_top == null) m_menu_top = FindObjectOfType<Menu_Top>();
		
		//만드라고 보물창고가 열렸을 때와, 안내팝업이 출력되지 않았다면 출력해줍니다.
		if(Memory.Instance.ResetTreasureMandrake == true && msystem.SettingLoad("treasure_system_open") == "1"){
			PublicManager.m_MainController.Notifi(msystem.TextLoad(447), 50);
		}
	}

}
