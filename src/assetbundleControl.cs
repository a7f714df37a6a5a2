/*
 * Loads effect atlases and harvest voice clips from asset bundles into caches on Memory.Instance,
 * as a chain of single-bundle loads. SetAssetBundleFx shows the loading screen and builds a
 * de-duplicated list of groups from planted pots and pots in cooldown. CheckMandFxAsset and
 * GetAssetBundleFx then step through that list one bundle at a time. When the list is used up, the
 * index and count fields are reset and reused to walk a list of voice assets in the same way. The
 * voice chain ends by closing the loading screen. DestroyAssetBundle clears both caches.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using PublicUtil;
using Syderex.CodeExtensions;

public class assetbundleControl : MonoBehaviour
{
    /// <summary>
    /// Cursor shared by both phases; the voice phase resets it only after the effect chain has
    /// finished, so the two never run at once.
    /// </summary>
    int load_fx_index;	//로드 처리중인 데이터의 인덱스
    int load_fx_count;
    /// <summary>
    /// Group names; each one maps to a bundle named mand_fx_{group}.unity3d and an atlas named
    /// atlas_mand_fx_{group}.
    /// </summary>
    List<string> load_fx_group;
    List<string> load_mand_id;

    public void SetAssetBundleFx()
    {
        //실행하는 씬 앞에 넣을것
        PublicManager.m_MainController.ShowLoading();
        load_fx_group = new List<string>();
        load_fx_index = 0;
        load_fx_count = 0;
        // Cleared first so the cache holds only the groups loaded by this run.
        Memory.Instance.Asset_mand_fx_col.Clear();

        for (int i = 1; i <= msystem.SettingLoad("use_flower_count").ToInt(); i++)
        {
            //화분에서 자라는 맨드레이크의 그룹명으로 mand_fx_{group}.unity3d 어셋번들 리스트 작성 (중복 제외)
            string[] times = msystem.LoadFlowerTime(i.ToString());
            // Pots whose entry at index 3 is "0" are skipped; otherwise indices 4 and 3 are the
            // keys for the mandrake lookup.
            if (times[3] != "0")
            {
                // 해당 화분에서 자라는 key index 맨드레이크 그룹명
                string lgroup = msystem.GetMandrakeData(times[4], times[3])["group"];
                if (!load_fx_group.Contains(lgroup))
                {
                    load_fx_group.Add(lgroup);
                }
            }
        }
        //준비중이거나 수확 기다리는 맨드-리스트에 표시 해야하는 맨드 리스트에 추가
        for (int i = 1; i <= 6; i++)
        {
            if (msystem.LoadCoolTime(Memory.Instance.pot_id[i]) != null)
            {
                string[] in_times = msystem.LoadCoolTime(Memory.Instance.pot_id[i]);	//저장된 화분돌리기 시간값
                if (!load_fx_group.Contains(in_times[3]))
                {
                    load_fx_group.Add(in_times[3]);
                }
            }
        }
        load_fx_count = load_fx_group.Count;
        // Starts the chain; when the list is empty it goes straight on to the voice phase.
        CheckMandFxAsset();
    }

    void CheckMandFxAsset()
    {
        if (load_fx_index < load_fx_count)
        {
            // The next load is only requested from the load callback, so bundles load strictly one
            // after another.
            PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("mand_fx_{0}.unity3d", load_fx_group[load_fx_index]), GetAssetBundleFx);
        }
        else
        {
            SetAssetBundleVoiceHarvest();
        }
    }

    void GetAssetBundleFx(AssetBundle tmp_AssetBundle)
    {
        // A null bundle adds nothing, but the index still advances, so one missing bundle does not
        // stall the chain.
        if (tmp_AssetBundle != null)
        {
            tk2dSpriteCollectionData m_col = Memory.LoadAsset<tk2dSpriteCollectionData>(tmp_AssetBundle, string.Format("atlas_mand_fx_{0}", load_fx_group[load_fx_index]));
            Memory.Instance.Asset_mand_fx_col.Add(load_fx_group[load_fx_index], m_col);
            // Unload(false) frees the bundle's data but keeps the atlas already loaded from it.
            tmp_AssetBundle.Unload(false);
        }
        load_fx_index++;
        CheckMandFxAsset();        //다음 인덱스 어셋번들 로드
    }

    void SetAssetBundleVoiceHarvest()
    {
        load_mand_id = new List<string>();
        load_fx_index = 0;
        load_fx_count = 0;
        Memory.Instance.VoiceHarvest.Clear();	//이전 로드 클리어

        for (int i = 1; i <= msystem.SettingLoad("use_flower_count").ToInt(); i++)
        {
            string[] times = msystem.LoadFlowerTime(i.ToString());
            if (times[3] != "0")
            {
                // 해당 화분에서 자라는 맨드레이크의 보이스 어셋명
                string lgroup = msystem.GetMandrakeData(times[4], times[3])["voice_asset"];
                // Skips duplicates and entries whose voice_asset is "-".
                if (!load_mand_id.Contains(lgroup) & lgroup != "-")
                {
                    load_mand_id.Add(lgroup);
                }
            }
        }
        //준비중이거나 수확 기다리는 맨드-리스트에 표시 해야하는 맨드 리스트에 추가
        for (int i = 1; i <= 6; i++)
        {

            if (msystem.LoadCoolTime(Memory.Instance.pot_id[i]) != null)
            {
                string[] in_times = msystem.LoadCoolTime(Memory.Instance.pot_id[i]);	//저장된 화분돌리기 시간값

                // For a pot in cooldown, every normal and rare mandrake in its group whose "get"
                // is not "0" adds its voice asset bundle.
                Dictionary<int, Dictionary<string, string>> mand_nor = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "group", in_times[3]);
                for (int idx = 0; idx < mand_nor.Count; idx++)
                {
                    if (mand_nor[idx]["get"] != "0")
                    {
                        if (!load_mand_id.Contains(mand_nor[idx]["voice_asset"]) & mand_nor[idx]["voice_asset"] != "-")
                        {
                            load_mand_id.Add(mand_nor[idx]["voice_asset"]);
                        }
                    }
                }

                Dictionary<int, Dictionary<string, string>> mand_rare = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "group", in_times[3]);
                for (int idx = 0; idx < mand_rare.Count; idx++)
                {
                    if (mand_rare[idx]["get"] != "0")
                    {
                        if (!load_mand_id.Contains(mand_rare[idx]["voice_asset"]) & mand_rare[idx]["voice_asset"] != "-")
                        {
                            load_mand_id.Add(mand_rare[idx]["voice_asset"]);
                        }
                    }
                }
            }
        }
        load_fx_count = load_mand_id.Count;
        CheckVoiceHarvestAsset();		//어셋번들 보이스 파일 체크
    }

    void CheckVoiceHarvestAsset()
    {
        if (load_fx_index < load_fx_count)
        {
            // Each voice asset name is itself the bundle name, for example "v_a" loads
            // "v_a.unity3d".
            PublicManager.m_AssetLoader.GetSingleAssetBundle(string.Format("{0}.unity3d", load_mand_id[load_fx_index]), GetAssetBundleVoiceHarvest);
        }
        else
        {
            // End of the whole chain: the loading screen opened by SetAssetBundleFx is closed
            // here.
            PublicManager.m_MainController.CloseLoading();
        }
    }

    void GetAssetBundleVoiceHarvest(AssetBundle tmp_AssetBundle)
    {
        if (tmp_AssetBundle != null)
        {
            // Reverse lookup of every mandrake that uses this bundle. Each one with "get" not "0"
            // has its clip loaded by its "voice" name, and clips already cached by a shared name
            // are skipped.
            Dictionary<int, Dictionary<string, string>> mand_nor = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "voice_asset", load_mand_id[load_fx_index]);
            for (int idx = 0; idx < mand_nor.Count; idx++)
            {

                if (mand_nor[idx]["get"] != "0" && !Memory.Instance.VoiceHarvest.ContainsKey(mand_nor[idx]["voice"]))
                {
                    Memory.Instance.VoiceHarvest.Add(mand_nor[idx]["voice"], Memory.LoadAsset(tmp_AssetBundle, mand_nor[idx]["voice"]));
                }
            }

            Dictionary<int, Dictionary<string, string>> mand_rare = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "voice_asset", load_mand_id[load_fx_index]);
            for (int idx = 0; idx < mand_rare.Count; idx++)
            {
                if (mand_rare[idx]["get"] != "0" && !Memory.Instance.VoiceHarvest.ContainsKey(mand_rare[idx]["voice"]))
                {
                    Memory.Instance.VoiceHarvest.Add(mand_rare[idx]["voice"], Memory.LoadAsset(tmp_AssetBundle, mand_rare[idx]["voice"]));
                }
            }
            tmp_AssetBundle.Unload(false);
        }
        load_fx_index++;
        CheckVoiceHarvestAsset();        //다음 인덱스 어셋번들 로드
    }

    public void SetAssetBundleFriendIllust()
    {
        PublicControl.m_SceneControl.Open_Friend_Panel();
    }

    public void DestroyAssetBundle()
    {
        if (Memory.Instance.get_AssetBundle_MixIcon != null)
        {
            // Unload(true) also destroys the objects loaded from the MixIcon bundle.
            Memory.Instance.get_AssetBundle_MixIcon.Unload(true);
        }

        Memory.Instance.Asset_mand_fx_col.Clear();
        Memory.Instance.VoiceHarvest.Clear();
    }
}
