/*
 * Claims one collection reward through the server. GetReward refuses, with an alert, when the
 * reward is already taken or not yet available. Otherwise it looks up the first
 * db_collection_reward row whose save_slot equals collectionRewardId, shows loading, and sends the
 * request. On a success result, GetCollectionRewardResult applies the reward locally according to
 * rewardItemType, marks the 1-based slot as claimed, and calls m_DelResult, which must be assigned
 * before a claim. A failed connection or a nonzero result closes loading, alerts the user, and
 * closes the panel found by its clone object name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectionReward_Reward : MonoBehaviour
{
    /// <summary>
    /// When true, GetReward shows the already-claimed alert.
    /// </summary>
    public bool collectionComplete = false;
    /// <summary>
    /// When false, GetReward shows the not-available alert.
    /// </summary>
    public bool collectionTake = false;
    public string collectionRewardId;
    Dictionary<string, string> getDB;

    private void GetReward()
    {
        PublicManager.m_SoundController.PlaySE_ID(2);
        if (collectionComplete == true)
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(469), msystem.TextLoad(3), 0, string.Empty);
            return;
        }
        else if(collectionTake == false)
        {
            PublicManager.m_MainController.Alert(msystem.TextLoad(471), msystem.TextLoad(3), 0, string.Empty);
            return;
        }

        getDB = OwlDataAssetComponent.OwlDataAssetManager.Instance.FindData("db_collection_reward", "save_slot", collectionRewardId)[0];

        PublicManager.m_MainController.ShowLoading();
        GetCollectionReward();
    }

    // a_type 0 = Collect_Det_DB DB 전용임.
    // 0 = 도꼬리, 1 = 열매, 2 = 꽃
    // 3 = 도꼬리, 4 = 열매, 5 = 꽃
    string TransformMandType(string a_mand_type)
    {
        switch (a_mand_type)
        {
            case "0":
                return "3";
            case "1":
                return "4";
            case "2":
                return "5";
            default:
                return "0";
        }
    }
    
    //...Collection result request
    public void GetCollectionReward()
    {
        string url = string.Format("{0}/ajax_CompleteCollectQuest.aspx", Memory.Instance.serverUrl);
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("uuid", Memory.Instance.uuid);
        param.Add("user_key", Memory.Instance.userkey);
        param.Add("collect_quest_id", getDB["save_slot"]);

        // 최대 3개의 컨텐츠 달성 체크
        for (int i = 1; i <= 3; i++)
        {
            // 컨텐츠가 없는지 체크
            if (getDB[string.Format("check_type{0}", i)] == "-")
            {
                param.Add(string.Format("condition_{0}_type", i), "0");
                param.Add(string.Format("condition_{0}_id", i), "0");
                param.Add(string.Format("condition_{0}_count", i), "0");
            }
            else
            {
                param.Add(string.Format("condition_{0}_type", i), TransformMandType(getDB[string.Format("check_type{0}", i)]));
                param.Add(string.Format("condition_{0}_id", i), getDB[string.Format("check_id{0}", i)]);
                param.Add(string.Format("condition_{0}_count", i), getDB[string.Format("check_cnt{0}", i)]);
            }
        }

        param.Add("reward_item_type", getDB["reward_type"]);
        param.Add("reward_item_id", getDB["reward_id"]);
        param.Add("reward_item_count", getDB["reward_value"]);

        // The result goes to GetCollectionRewardResult and connection failures go to Fail_Connect,
        // while the loading screen stays up until one of them closes it.
        PublicManager.m_HttpRequester.Request_For_Structured<RequestCompleteCollectQuestResponse>(url, param, GetCollectionRewardResult, Fail_Connect);
    }
    void Fail_Connect(int result, string message)
    {
        Debug.Log(result);
        Debug.Log(message);
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
        // This needs an active object with exactly this clone name, or the call fails.
        GameObject.Find("CollectionReward_Panel(Clone)").GetComponent<CollectionReward_Panel>().CloseWin();
    }
    void GetCollectionRewardResult(RequestCompleteCollectQuestResponse result)
    {
        // A result of 0 is success. Any other code is passed on to Fail_Connect.
        if (result.result == 0)
        {
            PublicManager.m_MainController.CloseLoading();
            switch (result.rewardItemType)
            {
                case 0: // 클라이언트 대기
                    PublicManager.m_MainController.MsgBox(msystem.TextLoad(397), msystem.TextLoad(3), 0, string.Empty); //탐혼초 유물
                    break;
                case 1: // 재화
                    msystem.ChangeUserData(result.rewardItemID, result.rewardItemCount, true);
                    GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
                    PublicControl.m_SceneControl.Open_NewFindItem("1",
                        result.rewardItemID.ToString(),
                        result.rewardItemCount.ToString());
                    break;
                case 2: // 시간단축
                    msystem.ChangeItemCount(result.rewardItemID, true, result.rewardItemCount);
                    PublicControl.m_SceneControl.Open_NewFindItem("2",
                        result.rewardItemID.ToString(),
                        result.rewardItemCount.ToString());

                    break;
                case 3:
                    // The first argument 0, 1 or 2 matches server types 3, 4 and 5, the reverse of
                    // TransformMandType.
                    msystem.SaveMandrakeCount(0, result.rewardItemID, result.rewardItemCount);
                    PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.rewardItemID.ToString(), "0");
                    break;
                case 4:
                    msystem.SaveMandrakeCount(1, result.rewardItemID, result.rewardItemCount);
                    PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.rewardItemID.ToString(), "1");
                    break;
                case 5:
                    msystem.SaveMandrakeCount(2, result.rewardItemID, result.rewardItemCount);
                    PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.rewardItemID.ToString(), "2");
                    break;
                case 6: //성물
                    Memory.Instance.MaterialData.Inc(result.rewardItemID, result.rewardItemCount);
                    PublicControl.m_SceneControl.Open_NewFindItem("material",
                    result.rewardItemID.ToString(),
                    result.rewardItemCount.ToString());
                    break;
                case 7: // 탐혼 (씨앗 포함)
                    msystem.SaveTamhumData(result.rewardItemID);
                    PublicManager.m_MainController.MsgBox(msystem.TextLoad(106), msystem.TextLoad(3), 0, string.Empty);
                    break;
                case 8: // 코스튬
                    PublicManager.m_MainController.MsgBox(msystem.TextLoad(106), msystem.TextLoad(3), 0, string.Empty);
                    break;
                case 9: // 씨앗
                    msystem.SaveSeedShopData(result.rewardItemID);
                    PublicControl.m_SceneControl.Open_NewFindItem("9",
                        result.rewardItemID.ToString(),
                        result.rewardItemCount.ToString());
                    break;
            }

            // The slot is marked claimed after any success, even when rewardItemType matches no
            // case and nothing is granted.
            Memory.Instance.LoadCollectionReward[result.collectQuestID - 1] = true;
            // The callback is invoked without a null check, so it must be set before GetReward
            // runs.
            m_DelResult();
        }
        else
        {
            Fail_Connect(result.result, "isSuccess Fail");
        }
    }

    public delegate void del_Result();
    public del_Result m_DelResult;
}
