/*
 * Handles one row of the mail list and claims its attached reward. GetMailBtn ignores rows already
 * marked received and shows an alert for empty rows. For other rows it shows the loading screen
 * and GetAttachItem posts the row's mail and item values to the server. GetRewardMail applies the
 * returned reward by type, then asks the owning mail_main panel to reload its list. Connection
 * failures and nonzero results both close the loading screen and show a retry alert.
 */
using UnityEngine;
using System.Collections.Generic;
using PublicUtil;
using OwlDataAssetComponent;

public class mail_list : MonoBehaviour {
	
	/// <summary>
	/// Filled in by mail_main.SetMailList; 0 marks a row with no mail behind it.
	/// </summary>
	public int mailid;
	public int itemid;
	public int itemType;
	public int itemCount;
	/// <summary>
	/// True once the attachment has been received; GetMailBtn then does nothing.
	/// </summary>
	public bool itemrecv;
	public GameObject mailPanel;
    string get_item_msg;

    string returnitemkey;
    string returnitemid;

    void GetMailBtn()
    {
        if (!itemrecv)
        {
            PublicManager.m_SoundController.PlaySE_ID(2);
            if (mailid == 0)
            {
                PublicManager.m_MainController.Alert(msystem.TextLoad(98), msystem.TextLoad(3));
            }
            else
            {
                // The loading screen shown here is closed either by Fail_Connection or at the end
                // of the list reload that GetRewardMail triggers.
                PublicManager.m_MainController.ShowLoading();
                GetAttachItem();
            }
        }
    }

    void GetAttachItem()
    {
        string cmdUrl = Memory.Instance.serverUrl + "/ajax_RecvMail.aspx";

        Dictionary<string, string> mailattachdata = new Dictionary<string, string>();
        mailattachdata.Add("user_key", Memory.Instance.userkey);
        mailattachdata.Add("uuid", Memory.Instance.uuid);
        mailattachdata.Add("mail_key", mailid.ToString());
        mailattachdata.Add("reward_item_type", itemType.ToString());
        mailattachdata.Add("reward_item_id", itemid.ToString());
        mailattachdata.Add("reward_item_count", itemCount.ToString());
        PublicManager.m_HttpRequester.Request_For_Structured<RecvMailResult>(cmdUrl, mailattachdata, GetRewardMail, Fail_Connection);
    }

    void GetRewardMail(RecvMailResult result)
    {
        if (result.result == 0)
        {
            // The reward is applied from the server's response fields, not from this row's stored
            // values.
            switch (result.reward_item_type)
            {
                case 0:
                    PublicManager.m_MainController.MsgBox(msystem.TextLoad(397), msystem.TextLoad(3), 0);
                    break;
                // Type 1 updates user currency and refreshes the top bar before the item popup
                // opens.
                case 1:		//ゴールド・ダイヤモンド受取、所持数変更
                    msystem.ChangeUserData(result.reward_item_id, result.reward_item_count, true);
                    GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
                    PublicControl.m_SceneControl.Open_NewFindItem("1", result.reward_item_id.ToString(), result.reward_item_count.ToString());
                    break;
                case 2:		//アイテム受取
                    msystem.ChangeItemCount(result.reward_item_id, true, result.reward_item_count);        //アイテム
                    PublicControl.m_SceneControl.Open_NewFindItem("2", result.reward_item_id.ToString(), result.reward_item_count.ToString());
                    break;
                case 3:   //ノーマルマンドラゴラ受取
                    msystem.SaveMandrakeCount(0, result.reward_item_id, result.reward_item_count);
                    // The three mandrake cases pass rarity 0, 1 or 2 both to SaveMandrakeCount and
                    // to the popup.
                    PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "0");
                    break;
                case 4: 	//レアマンドラゴラ受取
                    msystem.SaveMandrakeCount(1, result.reward_item_id, result.reward_item_count);
                    PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "1");
                    break;
                case 5: //レジェンドマンドラゴラ受取
                    msystem.SaveMandrakeCount(2, result.reward_item_id, result.reward_item_count);
                    PublicControl.m_SceneControl.Open_NewFindItem("mail_mandrake", result.reward_item_id.ToString(), "2");
                    break;
                case 6:  //素材アイテム受取
                    Memory.Instance.MaterialData.Inc(result.reward_item_id, result.reward_item_count);
                    PublicControl.m_SceneControl.Open_NewFindItem("material", result.reward_item_id.ToString(), result.reward_item_count.ToString());
                    break;
                case 7: //タム受取
                    msystem.SaveTamhumData(result.reward_item_id);         //tamhum
                    PublicManager.m_MainController.MsgBox(msystem.TextLoad(106), msystem.TextLoad(3), 0);//おめでとう　アイテムが入手できました
                    break;
                case 8://紋章受取
                    msystem.SaveEquipInven(result.reward_item_id.ToString());      //args1:itemid
                    PublicManager.m_MainController.MsgBox(msystem.TextLoad(106), msystem.TextLoad(3), 0);//おめでとう　アイテムが入手できました
                    break;
                case 9:  //種アイテム受取
                    msystem.SaveSeedShopData(result.reward_item_id);
                    PublicControl.m_SceneControl.Open_NewFindItem("9", result.reward_item_id.ToString(), result.reward_item_count.ToString());
                    break;
            }
            // Runs for every successful result, including types not matched above, so the list
            // always reloads after a claim.
            mailPanel.GetComponent<mail_main>().ShowList();
        }
        else
        {
            // A nonzero result code is treated like a connection failure.
            Fail_Connection(0, "error");
        }
    }

    /// <summary>
    /// The result and message arguments are ignored; the same localized alert is always shown.
    /// </summary>
    void Fail_Connection(int result, string msg)
    {
        PublicManager.m_MainController.CloseLoading();
        PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);//接続エラーもう一度試してください。
    }
}
