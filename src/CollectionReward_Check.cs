/*
 * Finds collection rewards that are not yet claimed and shows a notification once any of them has
 * all its conditions met. InitRewardData, called from Awake, keeps rewards flagged "get" whose
 * save slot is not yet set; CheckRewardCollections tests up to three conditions per kept reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class CollectionReward_Check : MonoBehaviour {

	private List<Dictionary<string, string>> set_Data;

	void Awake() {
		InitRewardData();
	}
	public void InitRewardData() {
		Dictionary<int, Dictionary<string, string>> Collection_data = OwlDataAssetManager.Instance.FindData("db_collection_reward");
		set_Data = new List<Dictionary<string, string>>();
		for (int i = 0; i < Collection_data.Count; i++) {
			// save_slot is one-based, so slot 1 reads LoadCollectionReward[0].
			if (Collection_data[i]["get"] != "0" && !Memory.Instance.LoadCollectionReward[Collection_data[i]["save_slot"].ToInt() - 1]) {
				set_Data.Add(Collection_data[i]);
			}
		}
	}

	public void CheckRewardCollections() {
		for (int i = 0; i < set_Data.Count; i++) {
			bool is_unlock = true;
			for (int k = 1; k <= 3; k++) {
				// Unused condition slots are "-"; a reward with all three unused passes.
				if (set_Data[i][string.Format("check_type{0}", k)] == "-") {
					continue;
				}

				// Types 4 and 5 are seed item checks and type 6 needs a positive tamhum value; any
				// other type is a mandrake type that needs a count above zero and at least
				// check_cnt, e.g. count 2 fails when check_cnt is 3.
				if (set_Data[i][string.Format("check_type{0}", k)] == "4" || set_Data[i][string.Format("check_type{0}", k)] == "5") {
					bool unlock_sm = msystem.CheckSeedItem(set_Data[i][string.Format("check_id{0}", k)]);
					if (!unlock_sm) {
						is_unlock = false;
					}
				} else if (set_Data[i][string.Format("check_type{0}", k)] == "6") {
					int tamhumval = msystem.LoadTamhumData(set_Data[i][string.Format("check_id{0}", k)].ToInt());
					if (tamhumval <= 0) {
						is_unlock = false;
					}
				} else {
					int cnt = msystem.GetMandCount(set_Data[i][string.Format("check_type{0}", k)].ToInt(), set_Data[i][string.Format("check_id{0}", k)].ToInt());
					if (cnt <= 0 || cnt < set_Data[i][string.Format("check_cnt{0}", k)].ToInt()) {
						is_unlock = false;
					}
				}
			}
			if (is_unlock) {
				PublicManager.m_MainController.Notifi(msystem.TextLoad(544), 50f, null, null);
				// Stops at the first reward met, so one notification shows at most.
				return;
			}
		}
	}
}
