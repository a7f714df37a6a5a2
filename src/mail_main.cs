/*
 * Shows the paged mail window, fills its prebuilt rows from the server and hands each row's data
 * to its mail_list component. ShowList starts a chain of requests: GetMailCount fetches the
 * totals, CheckMailCount stores them and calls GetMailList, and SetMailList fills the rows for
 * MailPage. SetMailList then closes the loading screen and fires the PlayMakerFSM "show_win"
 * event. PagePrev and PageNext move within pages 1 to 3 and restart the chain. Closing the window
 * or any request failure sends "close_win".
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using PublicUtil;

public class mail_main : MonoBehaviour {
	
	public GameObject listObj;
	public GameObject label_new_mail;
	public GameObject listPageObj;
	/// <summary>
	/// 1-based page number; PagePrev and PageNext keep it between 1 and 3.
	/// </summary>
	int MailPage = 1;
	
	/// <summary>
	/// Total mail count and the count of mails whose items are not yet received, both taken from
	/// the server and shown in label_new_mail.
	/// </summary>
	int get_mail_count;
	int get_mail_count_new;
	
	GameObject ShowConnectServer;
	
	void CloseWin() {
        PublicManager.m_SoundController.PlaySE_ID(1);
        // Mail checking is handed to the menu panel clone if one exists, otherwise to the top bar.
        if (GameObject.Find("Menu_Panel(Clone)")) {
			PublicManager.m_MainController.ShowLoading ();
			GameObject.Find("Menu_Panel(Clone)").gameObject.GetComponent<Menu_Panel>().MainCheckMail();
		}
		else {
			GameObject.Find("main_top").gameObject.GetComponent<Menu_Top>().MainCheckMail();
		}
		 
		// Closing itself is driven by the PlayMakerFSM event.
		this.GetComponent<PlayMakerFSM>().Fsm.Event ("close_win"); 
	}
	
	void ResetBackbutton() {
		Memory.Instance.BackButton	=	false;
	}
	
	public void ShowList() {
		// This loading screen is closed at the end of SetMailList or in Fail_Connect.
		PublicManager.m_MainController.ShowLoading ();
		// Updates the page label right away; SetMailList updates it again once data arrives.
		SetPageObject();
		GetMailCount();
	}
	
	void Fail_Connect(int result, string message)
	{
		PublicManager.m_MainController.CloseLoading ();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0);//接続エラーもう一度試してください。
		// Any failed request in the chain also closes the mail window.
		this.GetComponent<PlayMakerFSM>().Fsm.Event ("close_win"); 
	}
	
	public void GetMailCount() {
		string cmdUrl	= Memory.Instance.serverUrl+"/ajax_GetMailCount_v2.aspx";

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("uuid", Memory.Instance.uuid);
        dic.Add("user_key", Memory.Instance.userkey);
        PublicManager.m_HttpRequester.Request_For_Structured<MailInfo>(cmdUrl, dic, CheckMailCount, Fail_Connect);
	}

	void CheckMailCount(MailInfo mcount)
	{
        get_mail_count_new = mcount.item_not_recv_count;
        get_mail_count = mcount.count;
        // The list request follows only after the counts have arrived, so the totals are set
        // before the label is written.
        GetMailList();
	}

	public void GetMailList() {
		string cmdUrl	= Memory.Instance.serverUrl+"/ajax_GetMailList_v2.aspx";

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("uuid", Memory.Instance.uuid);
        dic.Add("user_key", Memory.Instance.userkey);
        // The server returns only the mails for the requested page.
        dic.Add("page", MailPage.ToString());
        PublicManager.m_HttpRequester.Request_For_Structured<MailList>(cmdUrl, dic, SetMailList, Fail_Connect);
	}

    void SetMailList(MailList getMail)
    {
        // Rows are the existing children of listObj. The first mail_count rows get mail data and
        // the rest are blanked; mails beyond the child count are not shown.
        int mail_count = getMail.mails.Count;
        for (int count = 0; count < listObj.transform.childCount; ++count)
        {
            GameObject obj = listObj.transform.GetChild(count).gameObject;
            mail_list listScript = obj.GetComponent<mail_list>();

            GameObject objFalse = obj.transform.Find("false").gameObject;
            GameObject objTrue = obj.transform.Find("true").gameObject;
            GameObject noticTrue = obj.transform.Find("notice").gameObject;

            // All three variants are turned on again before the branches below turn off the unused
            // ones, so a row reused from another page starts from a known state.
            objTrue.SetActive(true);
            objFalse.SetActive(true);
            noticTrue.SetActive(true);
            if (count < mail_count)
            {
                objFalse.SetActive(false);

                listScript.mailid = System.Convert.ToInt32(getMail.mails[count].idx);
                listScript.itemid = getMail.mails[count].item_id;
                listScript.itemType = System.Convert.ToInt32(getMail.mails[count].item_type);
                listScript.itemCount = getMail.mails[count].item_count;
                listScript.mailPanel = this.gameObject;
                listScript.itemrecv = getMail.mails[count].is_item_recv;

                // Picks the time text by size. For example, 45 gives text 102 with value 0, 150
                // gives text 103 with 2, and 3000 gives 50 and then text 104 with 2.
                string tim = msystem.TextLoad(102);
                int timeHours = 0;
                float f_sec = System.Convert.ToSingle(getMail.mails[count].delta_time);

                if (f_sec >= 60f)
                {
                    timeHours = Mathf.FloorToInt(f_sec / 60f);
                    tim = msystem.TextLoad(103);
                }
                if (timeHours >= 24)
                {
                    timeHours = Mathf.FloorToInt(timeHours / 24f);
                    tim = msystem.TextLoad(104);
                }

                // Item type 0 marks a notice without an attachment, which uses the "notice" layout
                // instead of "true".
                if (getMail.mails[count].item_type != 0)
                {
                    //アイテム付き
                    noticTrue.SetActive(false);
                    //表示内容
                    objTrue.transform.Find("time").gameObject.GetComponent<RPGTextMesh>().Text = string.Format(tim, timeHours);
                    objTrue.transform.Find("title").gameObject.GetComponent<RPGTextMesh>().Text = getMail.mails[count].mail_title;
                    objTrue.transform.Find("text").gameObject.GetComponent<RPGTextMesh>().Text = getMail.mails[count].message;

                    tk2dBaseSprite icon_item = objTrue.transform.Find("icon").GetComponent<tk2dBaseSprite>();
                    switch (getMail.mails[count].item_type)
                    {
                        case 1:
                            icon_item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            // For type 1, item ids 1 and 2 use the coin and star icons; any other
                            // id uses the generic present icon.
                            if (getMail.mails[count].item_id == 1)
                            {
                                icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_coin_04");
                            }
                            else if (getMail.mails[count].item_id == 2)
                            {
                                icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_star_04");
                            }
                            else
                            {
                                icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "UI_present_icon");
                            }
                            break;
                        case 2:
                            icon_item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            // Item ids not listed here leave the sprite the row already had.
                            switch (getMail.mails[count].item_id)
                            {
                                case (int)GlobalConsts.ItemType_2_ItemNumber.Watering:
                                    icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_water_01");
                                    break;
                                case 141:
                                    icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_141");
                                    break;
                                case 142:
                                    icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_ticket_142");
                                    break;
                            }
                            break;
                        case 3:
                            // Mandrake and material icons are drawn at 0.7 scale, the others at
                            // full size.
                            icon_item.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
                            // Types 3 and 4 look up the mandrake with rarity "0" or "1" to find
                            // its group, then use that group's seed sprite.
                            icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, msystem.LoadSeedDataString(msystem.GetMandrakeData("0", getMail.mails[count].item_id.ToString())["group"], "sprite"));
                            break;
                        case 4:
                            icon_item.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
                            icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, msystem.LoadSeedDataString(msystem.GetMandrakeData("1", getMail.mails[count].item_id.ToString())["group"], "sprite"));
                            break;
                        case 9:
                            icon_item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            // Uses the sprite of the first table row whose item_id matches.
                            icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "item_id", getMail.mails[count].item_id.ToString())[0]["sprite"]);
                            break;
                        case 6:
                            icon_item.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
                            icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", getMail.mails[count].item_id.ToString())[0]["icon"]);
                            break;
                        default:
                            icon_item.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            icon_item.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "UI_present_icon");
                            break;
                    }
                    // Received or zero-count attachments are dimmed to 40% alpha and their count
                    // and claim button are hidden.
                    if ((getMail.mails[count].is_item_recv) || (getMail.mails[count].item_count <= 0))
                    {
                        //受取済み
                        icon_item.color = new Color(1f, 1f, 1f, 0.4f);
                        objTrue.transform.Find("count").gameObject.SetActive(false);
                        objTrue.transform.Find("Button").gameObject.SetActive(false);
                    }
                    else
                    {
                        //未受取
                        icon_item.color = new Color(1f, 1f, 1f, 1f);
                        objTrue.transform.Find("count").gameObject.GetComponent<tk2dTextMesh>().text = getMail.mails[count].item_count.ToString();
                        objTrue.transform.Find("Button").gameObject.SetActive(true);
                    }
                }
                else
                {
                    //アイテム無し
                    objTrue.SetActive(false);
                    //表示内容
                    noticTrue.transform.Find("time").gameObject.GetComponent<RPGTextMesh>().Text = string.Format(tim, timeHours);
                    noticTrue.transform.Find("title").gameObject.GetComponent<RPGTextMesh>().Text = getMail.mails[count].mail_title;
                    noticTrue.transform.Find("text").gameObject.GetComponent<RPGTextMesh>().Text = getMail.mails[count].message;
                    if (getMail.mails[count].is_item_recv)
                    {
                        noticTrue.transform.Find("Button").gameObject.SetActive(false);
                    }
                    else
                    {
                        noticTrue.transform.Find("Button").gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // With mailid 0, pressing this blank row's button gives an alert rather than a
                // server request.
                listScript.mailid = 0;
                listScript.mailPanel = this.gameObject;
                objTrue.SetActive(false);
                noticTrue.SetActive(false);
            }
        }
        // The localized format receives the total count and then the not-received count.
        label_new_mail.GetComponent<RPGTextMesh>().Text = string.Format(msystem.TextLoad(101), get_mail_count, get_mail_count_new);
        // Asks the NGUI grid to lay out the rows again after they have been shown or hidden.
        listObj.GetComponent<UIGrid>().repositionNow = true;
        SetPageObject();
        PublicManager.m_MainController.CloseLoading();
        this.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
    }
	
	void PagePrev() {
        PublicManager.m_SoundController.PlaySE_ID(2);
        // Page 1 is the floor; on page 1 only the sound plays.
        if (MailPage > 1) {
			MailPage--;
			ShowList ();
			// Springs the scroll view on the list's parent back to a fixed position; this starts
			// at once, before the new page's data arrives.
			SpringPanel temScript = listObj.transform.parent.gameObject.GetComponent<SpringPanel>();
			temScript.target.x	=	-10;
			temScript.target.y	=	-26;			
			temScript.target.z	=	-10;
			temScript.enabled	=	true;
		}
	}
	
	void PageNext() {
        PublicManager.m_SoundController.PlaySE_ID(2);
        // The upper limit of 3 matches the " / 3" text in SetPageObject.
        if (MailPage < 3) {
			MailPage++;
			ShowList ();
			SpringPanel temScript = listObj.transform.parent.gameObject.GetComponent<SpringPanel>();
			temScript.target.x	=	-10;
			temScript.target.y	=	-26;
			temScript.target.z	=	-10;
			temScript.enabled	=	true;
		}
	}
	
	void SetPageObject() {
		// For example, page 2 shows "2 / 3".
		listPageObj.transform.Find("friend_page").gameObject.GetComponent<RPGTextMesh>().Text = MailPage+" / 3";
	}
}
