/*
 * Runs the garden sprinkler. It reads cooldown record 1 for the time the sprinkler is ready and
 * the garden item level it is at, applies the saved skin or that level's image, and polls every
 * frame until the ready time passes, then starts its animation and particles. Tapping while ready
 * sends a growth-time reduction for the flowers, adjusted by the badge in equip slot 1. The reply
 * rewrites each flower's saved times, reloads those flowers and restarts the cooldown. Tapping
 * before then opens the item info window, which calls LoadGardenItem on this object after a
 * purchase. FindNewReduceTime sends a similar request with a reduction from the settings and
 * leaves the cooldown alone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Syderex.CodeExtensions;

public class Garden_item_sprinker : MonoBehaviour {
	public ParticleSystem fx_splinker;
	
	int totalTime;
	
	/// <summary>
	/// When the sprinkler becomes ready, taken from field 2 of cooldown record 1.
	/// </summary>
	System.DateTime rainTime, nTime;
	TimeSpan cTime;
	
	Dictionary<string, string> getDB = new Dictionary<string, string>();
	
	/// <summary>
	/// True once ready; decides whether a tap waters the flowers or opens the info window.
	/// </summary>
	bool resetOk = false;
	/// <summary>
	/// Stops per-frame polling once ready, and is cleared when the cooldown restarts or a request
	/// fails.
	/// </summary>
	bool nowFull = false;
	tk2dSprite _water;
	int prevHour;
	public List<GameObject> flowerList = new List<GameObject>();
	
	
	void Start() {
		// Pots 1 to 6 each add four flowers when open; with pots 1 and 3 open, pot 3's flowers sit
		// at indexes 4 to 7. The reply handlers index this list by podid minus one.
		for(int i = 1; i <= 6; i++) {
			if(msystem.SettingLoad(string.Format("pot{0}_system_open", i)) == "1") {
				GameObject p = GameObject.Find(string.Format("Pot{0}", i)).gameObject;
				for(int j = 1; j <= 4; j++) {
					flowerList.Add(p.transform.Find(string.Format("Flower{0}", j)).gameObject);
				}
			}
		}
		
		nowFull = false;
		fx_splinker.enableEmission = false;
		LoadGardenItem();
	}
	
	public void LoadGardenItem() {
		resetOk = false;
		String[] ini_data = msystem.LoadCoolTime(1);
		// If no cooldown record exists, a fresh one is made for the first sprinkler, item 1.
		if(ini_data == null) {
			msystem.ResetCoolTime(1, 1);
			ini_data = msystem.LoadCoolTime(1);
		}
		rainTime = DateTime.Parse(ini_data[2]);
		// Field 3 of the record is the item id, whose row gives the default image and the reduce
		// and regen times.
		getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_garden_items", "id", ini_data[3])[0];

		// A skin chosen in the skin list overrides the level image.
		string setImage = Load.LoadString(msystem.EncryptString("KEY-SprinkerImage"));
		if( !System.String.IsNullOrEmpty(setImage))
		{
			setImage = msystem.DecryptString(setImage);
		}
		else
		{
			setImage = getDB["image"];
		}
		
		GetComponent<tk2dBaseSprite>().SetSprite(Memory.Instance.Asset_icon_mand_asset_col, setImage);
		ShowRainTime();
	}
	
	void ShowRainTime() {
		nTime = System.DateTime.Now;
		cTime = rainTime - nTime;
		
		if(cTime.TotalSeconds <= 0) {
			resetOk = true;
			nowFull = true;
			GetComponent<PlayMakerFSM>().Fsm.Event("start_ani");
			fx_splinker.enableEmission = true;
		}
	}
	
	void Update() {
		if(!nowFull) ShowRainTime();
	}
	
	public void RainBtnTouch() {
		PublicManager.m_SoundController.PlaySE_ID(2);
		if(resetOk) {
			// Watering is refused with alert 464 when no flower is growing.
			if(GameObject.Find("Garden_Pot").GetComponent<Garden_Pot_panel>().CheckPotAnyFlowerGrowing()) {
				
				PublicManager.m_MainController.ShowLoading();
				SetReduceTime ();
				
			}
			else {
				PublicManager.m_MainController.Alert(msystem.TextLoad(464), msystem.TextLoad(3));
			}
		}
		else {
			PublicControl.m_SceneControl.Open_Garden_ItemInfo (gameObject, msystem.LoadCoolTime(1)[3].ToInt());
		}
	}
	
	public void SetReduceTime() {
		string url = Memory.Instance.serverUrl + "/ajax_ReduceTime_v2.aspx";
		Dictionary<string, string> _form = new Dictionary<string, string>();
		_form.Add("user_key", Memory.Instance.userkey);
		_form.Add("uuid", Memory.Instance.uuid);
		_form.Add("type", "1");

		var minus_time = Equip_Skill.GetSprinklerFlowerReduceTime(getDB["reduce_time"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		_form.Add("reduce_time", minus_time.ToString());

		var cooltime = Equip_Skill.GetSprinklerCoolTime(getDB["regen_time"].ToInt(), Memory.Instance.user_Equip_slot_1_badge);
		_form.Add("next_sprinkler_time", cooltime.ToString());
		PublicManager.m_HttpRequester.Request_For_Structured<ReduceTimeResult>(url, _form, RainTimeAccept, Fail_Connect);
	}
	
	/// <summary>
	/// Resyncs cooldown data and resumes polling so the sprinkler can become ready again.
	/// </summary>
	void Fail_Connect(int result, String message) {
		PublicControl.m_SceneControl.SyncCooltimeData();
		nowFull = false;
	}
	
	void RainTimeAccept(ReduceTimeResult reduce) {
		// The number of flower entries read comes from the use_flower_count setting.
		for(int i = 0 ; i < msystem.SettingLoad("use_flower_count").ToInt() ; i++) {
			var pod = reduce.flowerDatas[i];
			var pod_key = pod.pod_key.ToString();
			var podid = pod.podid.ToString();
			var mandrakeid = pod.mandrakeid;
			var rare = pod.rare;
			var seedtype = pod.seedtype;
			var endtime_scalar = pod.endtime_scalar;
			var endtime_scalar_origin = pod.endtime_scalar_origin.ToString();
			var resttime = pod.resttime;
			// Rest time is turned into a past date: 600 s left gives a date ten minutes before
			// now.
			var resttime_date = System.DateTime.Now.AddSeconds(resttime * -1);

			msystem.ChangeFlowerTime(pod_key, podid, resttime_date.ToString(), endtime_scalar, mandrakeid, rare, seedtype, endtime_scalar_origin);
			flowerList[System.Convert.ToInt32(podid)-1].GetComponent<Garden_Flower>().LoadFlower();
		}
		
		// Flower times are saved before the success flag is checked.
		if(reduce.is_success){
			ResetCoolTimeData();
		}
		else {
			Fail_Connect(0, "error");
		}
	}
	
	void ResetCoolTimeData() {
		// Restarts the cooldown for the same item id, then reloads so rainTime moves forward and
		// polling resumes.
		msystem.ResetCoolTime(1, msystem.LoadCoolTime(1)[3].ToInt());
		LoadGardenItem();
		nowFull = false;
			
		GetComponent<PlayMakerFSM>().Fsm.Event("stop_ani");
		fx_splinker.enableEmission = false;
		PublicManager.m_MainController.CloseLoading();
		
		RainFx();
	}
	
	void RainFx() {
		PublicManager.m_SoundController.PlaySE_ID(10);
		PublicControl.m_EffectControl.Fx_Rain();
	}
	
	public void FindNewReduceTime() {
		string url = Memory.Instance.serverUrl + "/ajax_ReduceTime_v2.aspx";
		Dictionary<string, string> _form = new Dictionary<string, string>();
		_form.Add("user_key", Memory.Instance.userkey);
		_form.Add("uuid", Memory.Instance.uuid);
		_form.Add("reduce_time", msystem.SettingLoad("new_mandrake_rain_time"));
		_form.Add("type", "4");
		PublicManager.m_HttpRequester.Request_For_Structured<ReduceTimeResult>(url, _form, FindNewReduceTimeAccept, Fail_Connect_Rain);
	}
	
	/// <summary>
	/// Passed only with FindNewReduceTime's request; it closes loading and alerts without touching
	/// the sprinkler state.
	/// </summary>
	void Fail_Connect_Rain(int result, String message) {
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3));
	}
	
	void FindNewReduceTimeAccept(ReduceTimeResult reduce) {
		for(int i = 0 ; i < msystem.SettingLoad("use_flower_count").ToInt() ; i++) {
			var pod = reduce.flowerDatas[i];
			var pod_key = pod.pod_key.ToString();
			var podid = pod.podid.ToString();
			var mandrakeid = pod.mandrakeid;
			var rare = pod.rare;
			var seedtype = pod.seedtype;
			var endtime_scalar = pod.endtime_scalar;
			var endtime_scalar_origin = pod.endtime_scalar_origin.ToString();
			var resttime = pod.resttime;
			var resttime_date = System.DateTime.Now.AddSeconds(resttime * -1);

			msystem.ChangeFlowerTime(pod_key, podid, resttime_date.ToString(), endtime_scalar, mandrakeid, rare, seedtype, endtime_scalar_origin);
			flowerList[System.Convert.ToInt32(podid)-1].GetComponent<Garden_Flower>().LoadFlower();
		}
		
		if(reduce.is_success){
			PublicManager.m_MainController.CloseLoading();
			RainFx();
		}
		else {
			// A failed reply here goes through Fail_Connect, which resyncs cooldowns.
			Fail_Connect(0, "error");
		}
	}
}
