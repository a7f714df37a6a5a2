/*
 * Shows a paged tutorial dialog. ShowWindow looks up the tutorial's key in db_tutorial_list, loads
 * every db_tutorial_detail row with that key as a page, shows page 0, and fires show_win on the
 * PlayMaker state machine. Each DetailNext call moves one page forward. After the last page it
 * shows that page's tip as a notification, returns the tutorial id to the caller through
 * SendMessage, and closes the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Tutorial_Main : MonoBehaviour {


	public RPGTextMesh label_text;
	public RPGTextMesh label_name;
	public tk2dBaseSprite obj_chara_sprite;
	
	public GameObject btn_close;

	private GameObject get_send_obj;
	private string get_send_msg;

	private string now_tutorial_id;

	private int now_page;

	private int set_tuto_id;
	private string set_tip_msg;
	
	/// <summary>
	/// ViewDetail reads getDB[now_page] with now_page counting up from 0, so the rows must be keyed
	/// 0 through Count-1.
	/// </summary>
	private Dictionary<int,Dictionary<string,string>> getDB = new Dictionary<int,Dictionary<string,string>>();
	
	// Use this for initialization
	public void ShowWindow(int tuto_id,GameObject send_obj,string send_msg,int z_depth)
	{
		GetComponent<UIPanel>().depth = z_depth;

		get_send_obj = send_obj;
		get_send_msg = send_msg;

		now_page =0;



		Dictionary<int,Dictionary<string,string>> getDB2;
		
		
		
		getDB2 = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tutorial_list","id",tuto_id.ToString());
	

		set_tuto_id = tuto_id;

		// Only the first matching list row's key is used.
		getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_tutorial_detail","key",getDB2[0]["key"]);
		
		ViewDetail();

		GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	
	private void CloseWin()
	{
		GetComponent<PlayMakerFSM>().Fsm.Event("close_win");
	}

	/// <summary>
	/// Renders the row at now_page. A field of "-" means none: the portrait is scaled to zero, the
	/// effect falls back to "default", and no voice plays. The literal two characters "/n" in text
	/// and tip become real line breaks.
	/// </summary>
	private void ViewDetail()
	{
		//cutin image
		if(getDB[now_page]["cutin_image"] == "-")
		{
			obj_chara_sprite.transform.localScale = new Vector3(0,0,0);
		}else{
			obj_chara_sprite.transform.localScale = new Vector3(1f,1f,1f);
			obj_chara_sprite.SetSprite(getDB[now_page]["cutin_image"]);
		}
		//cutin effect
		if(getDB[now_page]["cutin_fx"] != "-")
		{
			obj_chara_sprite.GetComponent<PlayMakerFSM>().Fsm.Event(getDB[now_page]["cutin_fx"]);
		}else{
			obj_chara_sprite.GetComponent<PlayMakerFSM>().Fsm.Event("default");
		}
		//name
		label_name.Text = getDB[now_page]["name"];
		//text
		label_text.Text = getDB[now_page]["text"].Replace("/n",Environment.NewLine);

		//tip
		set_tip_msg = getDB[now_page]["tip"].Replace("/n",Environment.NewLine);
		
		//voice
		if(getDB[now_page]["voice"] != "-")
		{
			PublicManager.m_SoundController.PlaySE_Tutorial(getDB[now_page]["voice"]);
		}
	}
	
	public void DetailNext()
	{
		PublicManager.m_SoundController.PlaySE_ID(2);
		// Example: with 3 pages, clicks on pages 0 and 1 advance to pages 1 and 2. On page 2 the
		// test 2 > 2 fails, so the tutorial ends.
		if(getDB.Count-1 > now_page)
		{
			now_page ++;
			ViewDetail();
		}else{
			Tutorail_End();
		}
	}

	/// <summary>
	/// ViewDetail overwrites set_tip_msg on each page, so the tip shown here comes from the last
	/// page viewed.
	/// </summary>
	private void Tutorail_End()
	{
		btn_close.SetActive(false);

		if(set_tip_msg != "-")
		{
			PublicManager.m_MainController.Notifi(set_tip_msg, 30f, null, null);
		}

		get_send_obj.SendMessage(get_send_msg,set_tuto_id,SendMessageOptions.DontRequireReceiver);
		
		CloseWin();
	}
	
	
}
