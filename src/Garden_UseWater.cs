/*
 * Spends watering-pot items to shorten one flower's growth timer through the server, and resyncs
 * the flower and the item count when that fails. UseWaterItem reads the flower id and needed count
 * from Garden_Flower_info; if enough items are held it sends the reduce request, otherwise it
 * opens the shop. A request failure or an unsuccessful result leads to SyncFlower, which refetches
 * the flower and then the inventory. A failure while syncing only alerts, reloads the flower and
 * closes the info window.
 */
using OwlDataAssetComponent;
using UnityEngine;

using System.Collections.Generic;
using System;
using Syderex.CodeExtensions;

public class Garden_UseWater : MonoBehaviour {
	public GameObject Object_flower;
	int Flower_id;
	/// <summary>
	/// Copied from Garden_Flower_info on each use and reused by the request and by the local item
	/// decrement.
	/// </summary>
	int WaterNeedCount;


	void UseWaterItem ()
	{
		PublicManager.m_SoundController.PlaySE_ID(1);
		Flower_id = this.GetComponent<Garden_Flower_info>().Flower_id;
		WaterNeedCount = this.GetComponent<Garden_Flower_info>().WaterNeedCount;

		if (msystem.GetItemHaveCount(Memory.Instance.WateringPotSlotID) >= WaterNeedCount)
		{
			PublicManager.m_MainController.ShowLoading();
			UseWaterConfirm();
		}
		else
		{
			PublicManager.m_MainController.GoShop(msystem.TextLoad(78),msystem.TextLoad(3),Memory.Instance.WateringPotSlotID);
		}
	}

	#region 使用道具縮短時間
	void UseWaterConfirm()
	{
		string url = Memory.Instance.serverUrl + "/ajax_ReduceTime_v2.aspx";
		Dictionary<string, string> prams = new Dictionary<string, string>();
		prams.Add ("user_key", Memory.Instance.userkey);
		prams.Add ("uuid", Memory.Instance.uuid);
		// Seconds to cut are WateringTime × 60 × count; WateringTime 30 and count 2 give 3600.
		prams.Add ("reduce_time", ((msystem.SettingLoad("WateringTime").ToInt() * 60)*WaterNeedCount).ToString());
		prams.Add ("type", "3");
		prams.Add ("pod_key", msystem.LoadFlowerTime (Flower_id.ToString())[0]);
		prams.Add ("item_table_key", msystem.GetItemKey(Memory.Instance.WateringPotSlotID));
		prams.Add ("item_id", Memory.Instance.WateringPotSlotID.ToString());
		prams.Add ("item_count", WaterNeedCount.ToString());
		PublicManager.m_HttpRequester.Request_For_Structured<ReduceTimeResult> (url, prams, this.WaterTimeAccept, this.Fail_Connect);
	}

	void Fail_Connect(int result ,string msg)
	{
		SyncFlower();
	}

	//加速花朵成長
	void WaterTimeAccept(ReduceTimeResult reduce)
	{
		// Every returned flower is written locally before is_success is checked, so timers update
		// even when the reduce fails.
		for(int i = 0; i < reduce.flowerDatas.Count ; i ++)
		{
			string pod_key = reduce.flowerDatas[i].pod_key.ToString();
			string podid = reduce.flowerDatas[i].podid.ToString();
			int mandrakeID = reduce.flowerDatas[i].mandrakeid;
			int rare = reduce.flowerDatas[i].rare;
			int seedtype = reduce.flowerDatas[i].seedtype;
			int endTime = reduce.flowerDatas[i].endtime_scalar;
			string endTime2 = reduce.flowerDatas[i].endtime_scalar_origin.ToString();
			int restTime = reduce.flowerDatas[i].resttime;
			// The stored time is now minus resttime seconds; resttime 600 stores a time ten
			// minutes before now.
			DateTime tmp = System.DateTime.Now.AddSeconds (restTime * (-1));
			msystem.ChangeFlowerTime(pod_key,podid, tmp.ToString(),endTime,mandrakeID,rare,seedtype,endTime2);
		}
		if (reduce.is_success)
		{
			PublicManager.m_SoundController.PlaySE_ID(6);
			PublicManager.m_MainController.CloseLoading();
			// The item count is lowered locally only on success; after a failure SyncItemData
			// takes the count from the server instead.
			msystem.ChangeItemCount(Memory.Instance.WateringPotSlotID,false,WaterNeedCount);
			Object_flower.GetComponent<Garden_Flower>().LoadFlower();
			this.GetComponent<Garden_Flower_info>().CloseWin();
			PublicControl.m_EffectControl.Fx_WaterCanUse(Object_flower.transform, 10);
		}
		else
		{
			SyncFlower();
		}
	}

	//加速失敗強制同步
	void SyncFlower()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetFlowerValue.aspx";
		Dictionary<string, string> prams = new Dictionary<string, string>();
		prams.Add ("user_key", Memory.Instance.userkey);
		prams.Add ("uuid", Memory.Instance.uuid);
		prams.Add ("pod_key", msystem.LoadFlowerTime (Flower_id.ToString())[0]);
		PublicManager.m_HttpRequester.Request_For_Structured<GetFlowersResult> (url, prams, this.SyncSuccesFlower, this.Fail_Connect_Sync);
	}

	void SyncSuccesFlower(GetFlowersResult result)
	{
		string pod_key = result.flower.pod_key.ToString();
		string podid = result.flower.podid.ToString();
		int mandrakeID = result.flower.mandrakeid;
		int rare = result.flower.rare;
		int seedtype = result.flower.seedtype;
		int endTime = result.flower.endtime_scalar;
		string endTime2 = result.flower.endtime_scalar_origin.ToString();
		int restTime = result.flower.resttime;
		DateTime tmp = System.DateTime.Now.AddSeconds (restTime * (-1));
		msystem.ChangeFlowerTime(pod_key,podid, tmp.ToString(),endTime,mandrakeID,rare,seedtype,endTime2);
		Object_flower.GetComponent<Garden_Flower>().LoadFlower();

		SyncItemData();
	}

	void SyncItemData()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetInventoryValue.aspx";
		Dictionary<string, string> prams = new Dictionary<string, string>();
		prams.Add ("user_key", Memory.Instance.userkey);
		prams.Add ("uuid", Memory.Instance.uuid);
		prams.Add ("item_table_key", msystem.GetItemKey(Memory.Instance.WateringPotSlotID));
		prams.Add ("item_id", Memory.Instance.WateringPotSlotID.ToString());
		PublicManager.m_HttpRequester.Request_For_Structured<GetInventoryResult> (url, prams, this.GetItemDataResult, this.Fail_Connect_Sync);
	}

	void GetItemDataResult(GetInventoryResult result)
	{
		msystem.SetInventory(result.item_id, result.item_count);
		PublicManager.m_MainController.CloseLoading();
		this.GetComponent<Garden_Flower_info>().CloseWin();
	}

	void Fail_Connect_Sync(int result ,string msg)
	{
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38),msystem.TextLoad(3),0,string.Empty);
		Object_flower.GetComponent<Garden_Flower>().LoadFlower();
		this.GetComponent<Garden_Flower_info>().CloseWin();

	}
	#endregion
}
