/*
 * Fills one collection-reward slot from its DB row. It shows up to three requirement rows, each
 * with a 0–100% gauge and a lock cover, then the reward's label and icon, the background colour, a
 * completed mark and a play button for a sub story. UpdateContent must run after set_Data and
 * set_col are assigned. It works out whether every shown requirement is met and hands that result,
 * the save slot id and CompleteReward as a callback to the CollectionReward_Reward child.
 * SubStoryState, set at the end of UpdateContent, decides what OnClick_PlaySubStory does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

public class CollectionReward_SubStory : MonoBehaviour {
    public tk2dSprite Sprite_PlayButton;
    public tk2dSpriteCollectionData set_col;			// 현재 슬롯의 아틀라스
	public Dictionary<string,string> set_Data;			// 현재 슬롯의 DB

    /// <summary>
    /// Set only by UpdateContent when the row has a sub story. It is "yet" until the reward is
    /// flagged complete, and otherwise holds the row's sub_story value, which is passed to
    /// Open_SubStory. Rows without a sub story leave it unchanged and just hide the button.
    /// </summary>
    private string SubStoryState;

#region 버튼 처리
    /// <summary>
    /// With "yet" the story is locked and only an alert is shown. Any value other than "-" and
    /// "yet" plays the click sound and opens the sub story with this slot's atlas.
    /// </summary>
    public void OnClick_PlaySubStory() {
        if(SubStoryState == "-") {
            return;
        }
        else if(SubStoryState == "yet") {
            PublicManager.m_MainController.Alert(msystem.TextLoad(536), msystem.TextLoad(3));
            return;
        }
        else {
            PublicManager.m_SoundController.PlaySE_ID(2);
            PublicControl.m_SceneControl.Open_SubStory(SubStoryState, set_col);
        }
    }
#endregion

/////////////////////////////////////////////////////////////////////////////
#region 컨텐츠 로드
    void ShowButton(bool a_show)
	{
        if(a_show) {
            if(SubStoryState == "yet") {
                // A locked story keeps the button visible but at half alpha, so a click still
                // reaches the alert in OnClick_PlaySubStory.
                Sprite_PlayButton.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
            else {
                Sprite_PlayButton.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }            
            Sprite_PlayButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else {
            // Hidden by scaling x and y to zero rather than deactivating the object.
            Sprite_PlayButton.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
        }
    }

    /// <summary>
    /// Reads the set_Data keys check_typeN, check_idN, check_cntN, sprite_N and Mandrake_NameN for
    /// N = 1 to 3, plus reward_type, reward_id, reward_value, color_R/G/B, save_slot and sub_story.
    /// A missing key throws KeyNotFoundException. The children "title", "reward", "1", "2", "3" and
    /// "complete" must exist under this transform.
    /// </summary>
    public void UpdateContent()
	{
        Transform target_content;
        RPGTextMesh RPGtext;
		tk2dTextMesh tk2dText;
		tk2dSprite tk2dSprite;

        RPGtext 	= transform.Find("title").GetComponent<RPGTextMesh>();
		RPGtext.Text 					= set_Data["title"];

        CollectionReward_Reward slot_reward = transform.Find("reward").GetComponent<CollectionReward_Reward>();
        // Starts true and is cleared by any shown row that is below 100%. Rows hidden with "-"
        // never affect it.
        bool collectionTake = true;
        Dictionary<string, string> m;

        int row;
        // Rows are the children named "1" to "3", and check_type picks how progress is measured.
        // "-" hides the row, "4"/"5" use a seed item check, "6" a tamhum lookup, "7" an equip item
        // count and "8" an equip inventory check. Any other value counts mandrakes of that type.
        for(row = 1; row <= 3; row++) {
            if(set_Data[string.Format("check_type{0}", row)] == "-") {
                transform.Find(row.ToString()).gameObject.SetActive(false);
            }
            else if (set_Data[string.Format("check_type{0}", row)] == "4" || set_Data[string.Format("check_type{0}", row)] == "5") {

                transform.Find(row.ToString()).gameObject.SetActive(true);

                // A yes/no check, so these rows only ever show 0% or 100%.
                bool check_mand = msystem.CheckSeedItem(set_Data[string.Format("check_id{0}", row)]);

				tk2dSprite 		= transform.Find(row.ToString()).GetComponent<tk2dSprite>();
                tk2dSprite.SetSprite(set_col, set_Data[string.Format("sprite_{0}", row)]);

                CollectionReward_Slot slot = transform.Find(row.ToString()).GetComponent<CollectionReward_Slot>();
                slot.mand_type      = set_Data[string.Format("check_type{0}", row)];
                slot.mand_id        = set_Data[string.Format("check_id{0}", row)];

                string temp_mand_name = set_Data[string.Format("Mandrake_Name{0}", row)];
                string temp_mand_title = null;
                // The title text id depends on the type; the name from Mandrake_NameN fills the
                // text's placeholder.
                if(set_Data[string.Format("check_type{0}", row)] == "4") {
                    temp_mand_title = string.Format(msystem.TextLoad(533), temp_mand_name);
                }
                else if(set_Data[string.Format("check_type{0}", row)] == "5") {
                    temp_mand_title = string.Format(msystem.TextLoad(534), temp_mand_name);
                }
                else if(set_Data[string.Format("check_type{0}", row)] == "6") {
                    temp_mand_title = string.Format(msystem.TextLoad(550), temp_mand_name);
                }

                slot.string_info1 = temp_mand_title;

                GameObject gauge = transform.Find(row.ToString()).transform.Find("gauge").gameObject;
                var cnt_text = gauge.transform.Find("cnt").GetComponent<tk2dTextMesh>();
                var bar = gauge.transform.Find("bar").GetComponent<tk2dClippedSprite>();

                // Unmet: show the cover "cv", set the text to 0% and give the bar a zero-width
                // clip rect. Met: hide the cover and clip the bar at full width.
                if(!check_mand) {
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(true);
                    collectionTake = check_mand;
                    cnt_text.text = "0%";
                    bar.ClipRect = new Rect(0f, 0f, 0, 1f);
                }
                else {
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(false);
                    cnt_text.text = "100%";
                    bar.ClipRect = new Rect(0f, 0f, 1f, 1f);
                }
            }
            else if (set_Data[string.Format("check_type{0}", row)] == "6")
            {
                transform.Find(row.ToString()).gameObject.SetActive(true);

                // A returned value of 0 or less counts as not owned.
                int tamhumID = msystem.LoadTamhumData(set_Data[string.Format("check_id{0}", row)].ToInt());

                tk2dSprite = transform.Find(row.ToString()).GetComponent<tk2dSprite>();
                tk2dSprite.SetSprite(set_col, set_Data[string.Format("sprite_{0}", row)]);

                CollectionReward_Slot slot = transform.Find(row.ToString()).GetComponent<CollectionReward_Slot>();
                slot.mand_type = set_Data[string.Format("check_type{0}", row)];
                slot.mand_id = set_Data[string.Format("check_id{0}", row)];
                // The icon for this type comes from sprite_N in set_col, as for types 4 and 5.
                slot.string_info1 = string.Format(msystem.TextLoad(550), set_Data[string.Format("Mandrake_Name{0}", row)]);
                

                GameObject gauge = transform.Find(row.ToString()).transform.Find("gauge").gameObject;
                var cnt_text = gauge.transform.Find("cnt").GetComponent<tk2dTextMesh>();
                var bar = gauge.transform.Find("bar").GetComponent<tk2dClippedSprite>();

                if (tamhumID <= 0)
                {
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(true);
                    collectionTake = false;
                    cnt_text.text = "0%";
                    bar.ClipRect = new Rect(0f, 0f, 0, 1f);
                }
                else
                {
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(false);
                    cnt_text.text = "100%";
                    bar.ClipRect = new Rect(0f, 0f, 1f, 1f);
                }
            }
            else if (set_Data[string.Format("check_type{0}", row)] == "7")
            {
                transform.Find(row.ToString()).gameObject.SetActive(true);

                // Owned count, compared below against check_cntN.
                int itemCount = msystem.GetEquipItemHaveCount(set_Data[string.Format("check_id{0}", row)]);

                tk2dSprite = transform.Find(row.ToString()).GetComponent<tk2dSprite>();
                tk2dSprite.SetSprite(set_col, set_Data[string.Format("sprite_{0}", row)]);

                CollectionReward_Slot slot = transform.Find(row.ToString()).GetComponent<CollectionReward_Slot>();
                slot.mand_type = set_Data[string.Format("check_type{0}", row)];
                slot.mand_id = set_Data[string.Format("check_id{0}", row)];
                slot.string_info1 = string.Format(msystem.TextLoad(564), set_Data[string.Format("Mandrake_Name{0}", row)]);


                GameObject gauge = transform.Find(row.ToString()).transform.Find("gauge").gameObject;
                var cnt_text = gauge.transform.Find("cnt").GetComponent<tk2dTextMesh>();
                var bar = gauge.transform.Find("bar").GetComponent<tk2dClippedSprite>();

                if (itemCount <= 0)
                {
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(true);
                    cnt_text.text = "0%";
                    bar.ClipRect = new Rect(0f, 0f, 0, 1f);
                    collectionTake = false;
                }
                else
                {
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(false);
                    // Ratio of owned to required. For example, 3 owned with check_cnt 4 gives
                    // 0.75, shown as 75%, and the row clears collectionTake. Only perc is capped
                    // at 100; cnt is used uncapped as the clip width.
                    float cnt = (float)itemCount / set_Data[string.Format("check_cnt{0}", row)].ToSingle();
                    int perc = Mathf.FloorToInt(cnt * 100f);

                    if (perc >= 100) {
                        perc = 100;
                    }
                    else {
                        collectionTake = false;
                    }
                    cnt_text.text = string.Format("{0}%", perc);
                    bar.ClipRect = new Rect(0f, 0f, cnt, 1f);
                }
            }
            else if (set_Data[string.Format("check_type{0}", row)] == "8")
            {
                transform.Find(row.ToString()).gameObject.SetActive(true);
                
                // A yes/no check of the equip inventory, so the row shows 0% or 100%.
                bool check_mand = msystem.LoadEquipInven(set_Data[string.Format("check_id{0}", row)]);

                tk2dSprite = transform.Find(row.ToString()).GetComponent<tk2dSprite>();
                tk2dSprite.SetSprite(set_col, set_Data[string.Format("sprite_{0}", row)]);

                CollectionReward_Slot slot = transform.Find(row.ToString()).GetComponent<CollectionReward_Slot>();
                slot.mand_type = set_Data[string.Format("check_type{0}", row)];
                slot.mand_id = set_Data[string.Format("check_id{0}", row)];
                slot.string_info1 = string.Format(msystem.TextLoad(564), set_Data[string.Format("Mandrake_Name{0}", row)]);
                
                // Progress bar
                GameObject gauge = transform.Find(row.ToString()).transform.Find("gauge").gameObject;
                var cnt_text = gauge.transform.Find("cnt").GetComponent<tk2dTextMesh>();
                var bar = gauge.transform.Find("bar").GetComponent<tk2dClippedSprite>();

                if (!check_mand)
                {
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(true);
                    collectionTake = check_mand;
                    cnt_text.text = "0%";
                    bar.ClipRect = new Rect(0f, 0f, 0, 1f);
                }
                else
                {
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(false);
                    cnt_text.text = "100%";
                    bar.ClipRect = new Rect(0f, 0f, 1f, 1f);
                }
            }
            else {
                transform.Find(row.ToString()).gameObject.SetActive(true);

				// Other types look up the mandrake record by type and id, and its "sprite" value,
				// not sprite_N, sets the row icon.
				var mand_data = msystem.GetMandrakeData(set_Data[string.Format("check_type{0}", row)], set_Data[string.Format("check_id{0}", row)]);

				tk2dSprite 		= transform.Find(row.ToString()).GetComponent<tk2dSprite>();
                tk2dSprite.SetSprite(set_col, mand_data["sprite"]);

                CollectionReward_Slot slot = transform.Find(row.ToString()).GetComponent<CollectionReward_Slot>();
                slot.mand_type      = set_Data[string.Format("check_type{0}", row)];
                slot.mand_id        = set_Data[string.Format("check_id{0}", row)];

                // Both the type and the id are parsed to int for the count lookup.
                int MandCount = msystem.GetMandCount(set_Data[string.Format("check_type{0}", row)].ToInt(), set_Data[string.Format("check_id{0}", row)].ToInt());

                // Info text shows the owned count next to the required check_cntN.
                slot.string_info1 = string.Format(msystem.TextLoad(470), MandCount, set_Data[string.Format("check_cnt{0}", row)]);

                GameObject gauge = transform.Find(row.ToString()).transform.Find("gauge").gameObject; 
				var cnt_text = gauge.transform.Find("cnt").GetComponent<tk2dTextMesh>();
				var bar = gauge.transform.Find("bar").GetComponent<tk2dClippedSprite>();

				if(MandCount <= 0)
				{
					transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(true);
					cnt_text.text = "0%";
					bar.ClipRect = new Rect(0f, 0f, 0, 1f);
					collectionTake = false;
				}
				else
				{		
                    transform.Find(row.ToString()).transform.Find("cv").gameObject.SetActive(false);					
					// Same ratio as type 7. For example, 5 owned of check_cnt 2 gives cnt 2.5 and
					// perc 250, which is capped to 100, so the row counts as met.
					float cnt = (float)MandCount / set_Data[string.Format("check_cnt{0}", row)].ToSingle();
					int perc = Mathf.FloorToInt(cnt * 100f);
					
					if(perc >= 100)
					{
						perc = 100;
					}
					else
					{
						collectionTake = false;
					}
					cnt_text.text = string.Format("{0}%", perc);
					bar.ClipRect = new Rect(0f, 0f, cnt, 1f);
				}
			}
		}

        // From here tk2dSprite refers to the reward icon, not a row icon.
        target_content 			= transform.Find("reward").transform;
        tk2dText 		       	= target_content.Find("count").GetComponent<tk2dTextMesh>();
		RPGTextMesh rpg_mand_type;
		rpg_mand_type		    = target_content.Find("type").GetComponent<RPGTextMesh>();
        tk2dSprite              = target_content.Find("icon").GetComponent<tk2dSprite>();
        tk2dText.text 			= set_Data["reward_value"];
		
		// Default icon on the mand icon atlas. The cases below only change the sprite name within
		// that collection. A reward_type or reward_id matched by no case keeps icon_coin_01 and
		// leaves the type text as it was.
		tk2dSprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "icon_coin_01");
		
		// reward_type "1" and "2" pick a currency or item by reward_id. "3", "4" and "5" read a
		// mandrake with type "0", "1" and "2". "6", "8" and "9" take a name from row 0 of a data
		// table lookup.
		switch(set_Data["reward_type"])
		{
			case "1":
				switch(set_Data["reward_id"])
				{
					case "1":
						rpg_mand_type.Text = msystem.TextLoad(87);
						tk2dSprite.SetSprite("icon_coin_03");
					break;
					case "2":
						rpg_mand_type.Text = msystem.TextLoad(88);
						tk2dSprite.SetSprite("icon_star_03");
					break;
				}
			break;
			case "2":
				switch(set_Data["reward_id"])
				{
					case "140":
						rpg_mand_type.Text = msystem.TextLoad(90);
						tk2dSprite.SetSprite("icon_water_01");
					break;
                    case "141":
                        rpg_mand_type.Text = msystem.TextLoad(387);
                        tk2dSprite.SetSprite("icon_ticket_141");
                    break;
                    case "142":
                        rpg_mand_type.Text = msystem.TextLoad(388);
                        tk2dSprite.SetSprite("icon_ticket_142");
                    break;
                }
            break;
			case "3":
				m = msystem.GetMandrakeData("0", set_Data["reward_id"]);
                rpg_mand_type.Text = string.Format("{0} {1}", m["character_title"], m["character_name"]);
                tk2dSprite.SetSprite("UI_present_icon");
            break;
			case "4":
				m = msystem.GetMandrakeData("1", set_Data["reward_id"]);
                rpg_mand_type.Text = string.Format("{0} {1}", m["character_title"], m["character_name"]);
                tk2dSprite.SetSprite("UI_present_icon");
            break;
			case "5":
				m = msystem.GetMandrakeData("2", set_Data["reward_id"]);
                rpg_mand_type.Text = string.Format("{0} {1}", m["character_title"], m["character_name"]);
                tk2dSprite.SetSprite("UI_present_icon");
            break;
            case "6":
                Dictionary<string, string> ConvertMandrake = OwlDataAssetManager.Instance.FindData("db_combine_mate_list_v2", "id", set_Data["reward_id"])[0];
                rpg_mand_type.Text = ConvertMandrake["name"];
                tk2dSprite.SetSprite("UI_present_icon");
            break;
            case "8":
                Debug.Log(set_Data["reward_id"]);
                Dictionary<string, string> ItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", set_Data["reward_id"])[0];
                rpg_mand_type.Text = ItemData["text"];
                tk2dSprite.SetSprite("UI_present_icon");
            break;
            case "9":
                Dictionary<string, string> SeedData = OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "item_id", set_Data["reward_id"])[0];
                rpg_mand_type.Text = SeedData["name"];
                tk2dSprite.SetSprite("UI_present_icon");
            break;
        }        

        GetComponent<tk2dSlicedSprite>().color = msystem.SetColor(set_Data["color_R"].ToInt(), set_Data["color_G"].ToInt(), set_Data["color_B"].ToInt(), 1f);
        // save_slot is 1-based and LoadCollectionReward is indexed from 0, so save_slot 1 reads
        // entry 0.
        bool flag_complete = Memory.Instance.LoadCollectionReward[set_Data["save_slot"].ToInt() - 1];
		transform.Find("complete").gameObject.SetActive(flag_complete);

        slot_reward.collectionRewardId      = set_Data["save_slot"];
        slot_reward.collectionComplete      = flag_complete;
        slot_reward.collectionTake          = collectionTake;
        // Registers CompleteReward as the reward component's result callback.
        slot_reward.m_DelResult             = CompleteReward;


        // Dims the reward icon to alpha 0.32 while any requirement is unmet, and restores full
        // alpha otherwise.
        if (!collectionTake) {
            tk2dSprite.color = new Color(1, 1, 1, 0.32f);
        }
        else {
            tk2dSprite.color = new Color(1, 1, 1, 1f);
        }

        if(set_Data["sub_story"] == "-") {
            ShowButton(false);
        }
        else {

            // The sub story stays locked until this collection reward is flagged complete.
            if(!flag_complete) {
                SubStoryState = "yet";
            }
            else {
                SubStoryState = set_Data["sub_story"];                
            }

            ShowButton(true);
        }        
    }
    
    /// <summary>
    /// Redraws this slot first. Only when a CollectionReward_Panel is in the scene does it
    /// re-initialise the top menu's reward data and the panel's count, and that path needs a
    /// Menu_Top in the scene too.
    /// </summary>
    void CompleteReward()
    {
        UpdateContent();

        CollectionReward_Panel collect = GameObject.FindObjectOfType<CollectionReward_Panel>();
        if (collect != null)
        {
            GameObject.FindObjectOfType<Menu_Top>().m_CollectionCheck.InitRewardData();
            collect.UpdateCollectCount();
        }
    }
#endregion
}
