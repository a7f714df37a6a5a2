using UnityEngine;
using System;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

/// <summary>
/// Base class for a shop seed's detail view. The constructor loads the seed row and the pot's
/// cooldown record; subclasses supply purchase and planting through the virtual hooks.
/// </summary>
public class Seed{
	public const int RANDOM_SEED_PREFIX = 1000;
	public const int EVENT_SEED_PREFIX = 2000;
	
	public enum SEED_TYPE
	{
		NormalSeed = 0,
        RandomeSeed,
        EventSeed,
	}
	
	protected GameObject m_obj_DetailView;			//DetailView Object
	protected Shop_PotList_Detail m_DetailView;		//DetailView Script
	protected Dictionary <string, string> getDB = new Dictionary<string, string>();
    protected int pot_id;

    // 야생무 쿨타임 정보
    protected RPGTextMesh _discript2;
	protected string[] LoadPotCoolTimeData;
	protected DateTime coolTime;			//야생무 획득 쿨타임 
	protected TimeSpan cTime;				//현재 시간값
	protected TimeSpan totalT;				//총 쿨타임
	protected int totalTime;				//현재시간을 퍼센트로 계산하기 위한 변수
	protected bool UpdateTime = false;
	protected string load_show_str;
	protected bool m_EventSeed = false;
	protected int m_ID;
	protected int m_ItemID;
	
	protected string UpdateGroupSeedString;

	/// <summary>
	/// Cooldown record layout: index 1 is the last harvest, index 2 is the next ready time. For
	/// example, 09:00 and 13:30 give totalT of 4h30m. cTime turns negative once the ready time has
	/// passed.
	/// </summary>
	public Seed(GameObject arg_obj_DetailView, int arg_PotID, string arg_SeedID, bool arg_Event)
	{
		// ToInt on the seed id comes first, so the id is expected to be numeric. Group seed rows
		// are looked up by this id.
		m_ID = arg_SeedID.ToInt();
		m_obj_DetailView = arg_obj_DetailView;
		// The view must carry Shop_PotList_Detail, since Update and Closing use m_DetailView
		// without checks.
		m_DetailView = arg_obj_DetailView.GetComponent<Shop_PotList_Detail>();
		m_EventSeed = arg_Event;
        pot_id = arg_PotID;		// 해당 pot
        // The view needs a child named "discript2". Without it this line throws before the seed
        // row is read.
        _discript2 = arg_obj_DetailView.transform.Find("discript2").GetComponent<RPGTextMesh>();

        // 기본적으로 읽어옴
        getDB = msystem.LoadSeedDataTypeDictionaryFromID (arg_SeedID);
		// The seed row must contain "item_id". A missing column throws here, before any view state
		// is set.
		m_ItemID = getDB["item_id"].ToInt();

        // 해당 화분(arg_PotID)의 
        // 쿨타임 정보를 읽어옴
        // 0 id,
        // 1 마지막으로 수확한 시간,
        // 2 다음 수확 쿨타임 시간
        LoadPotCoolTimeData = msystem.LoadCoolTime(Memory.Instance.pot_id[pot_id]);
        //1) 마지막으로 수확한 시간 + 처음 설정된 쿨타임
        coolTime = DateTime.Parse(LoadPotCoolTimeData[2]);
        //2) 쿨타임
        totalT = coolTime - DateTime.Parse(LoadPotCoolTimeData[1]);
		//3) 현재시간 - 마지막으로 수확한 시간
		cTime = coolTime - DateTime.Now;
		// Update fills this text with hours, minutes and seconds as {0}, {1} and {2}. A
		// placeholder beyond {2} makes string.Format throw.
		load_show_str = msystem.TextLoad(95);
    }

    public virtual void ShowInfo()
	{
		PlaySound("DisplayInfo");
	}

	//once ////////////////////////////////////////////
	public virtual void BuyItem(){}
	public virtual void PlantSeed(){}
	public virtual void PlantSeedError(){}
	//////////////////////////////////////////////////
	
    // 개별 씨드의 남은 시간을 계산함!
	public virtual void Update()
	{
		// UpdateTime starts false, so Update does nothing each frame until a subclass turns the
		// countdown on.
		if(UpdateTime)
		{
			// Only the Hours, Minutes and Seconds parts are formatted below, so a remaining time
			// of a day or more loses its day part. For example, 1d2h shows as 2h.
			cTime = coolTime - DateTime.Now;
			// Exactly zero remaining counts as finished, so the label never shows 0:0:0.
			if(cTime.TotalSeconds <= 0)
			{
				// When the countdown ends, the label switches to the group seed text and updating
				// stops until a subclass sets UpdateTime again.
				_discript2.Text = UpdateGroupSeedString;
				UpdateTime = false;
			}
			else
			{
				_discript2.Text = string.Format(load_show_str, cTime.Hours, cTime.Minutes, cTime.Seconds);
			}
		}
	}

	/// <summary>
	/// Fills the detail view from getDB and then fires "show_win". Group seeds use groupseedlist,
	/// and other seeds use the creature grid and the completion mark.
	/// </summary>
	protected void Closing()
	{
		m_obj_DetailView.transform.Find("name").GetComponent<RPGTextMesh>().Text = getDB["name"];
		// Line breaks are stored as the two characters "/n" and become real newlines here.
		m_obj_DetailView.transform.Find("discript1").GetComponent<RPGTextMesh>().Text = getDB["discript_1"].Replace("/n", Environment.NewLine);//get column,feed value
		tk2dBaseSprite icon = m_obj_DetailView.transform.Find("icon").GetComponent<tk2dBaseSprite>();
		icon.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, getDB["sprite"]);
		// The completion mark is reset on every call so a previous seed's mark never carries over.
		m_DetailView.complete_icon.SetActive(false);
		
		//discript setting
		if(getDB["seed_type"] == "group")				//group type
		{
			m_DetailView.groupseedlist.SetActive(true);
			m_DetailView.mandlist_grid.gameObject.SetActive(false);

			for(int tempidx = 0; tempidx < m_DetailView.groupseedlist.transform.childCount; tempidx++)
			{
				GameObject group_child = m_DetailView.groupseedlist.transform.GetChild(tempidx).gameObject;
				// Slot k reads column mid_{k+1}. The group panel must have no more children than
				// the mid_N columns in the row.
				string sedd_id = getDB[string.Format("mid_{0}", tempidx+1)];		
				Dictionary <string, string> suDB = msystem.LoadSeedDataTypeDictionary(sedd_id);
				
				////////////////////////
				//그룹 씨드의 야생무 항목의 각 아이템의 획득여부에 따른 하라이 표시
				if(msystem.CheckSeedItem(sedd_id) == false)
				{
					// have_bg reflects whether this group member's seed item is already owned.
					group_child.transform.Find("have_bg").gameObject.SetActive(false);
				}
				else	
				{
					group_child.transform.Find("have_bg").gameObject.SetActive(true);
				}
				////////////////////////
				
				//별개수 표시 처리
				if(suDB["seed_grade"] == "-" || suDB["seed_grade"] == "0")
				{					
					// Grades "-" and "0" hide the stars. Any other value must have a matching
					// sprite, e.g. grade 3 uses UI_grade_star_3.
					group_child.transform.Find("grade").gameObject.SetActive(false);
				}
				else
				{
					group_child.transform.Find("grade").gameObject.SetActive(true);
					group_child.transform.Find("grade").GetComponent<tk2dBaseSprite>().SetSprite(string.Format("UI_grade_star_{0}", suDB["seed_grade"]));
				}
				
				//total prob
				int getAllProb = 0;
				// The total is always taken over mid_prob_1..3, whatever the child count. If all
				// three are 0 the division yields NaN or infinity.
				for(int idx = 1; idx <= 3; idx++)
				{
					getAllProb += getDB[string.Format("mid_prob_{0}", idx)].ToInt();	
				}
				// The shown percentage is this slot's weight over the total, rounded. For example,
				// weights 50/30/20 show 50%, 30% and 20%. With 1/1/1 each shows 33%, so the total
				// can differ from 100.
				group_child.transform.Find("prob").GetComponent<tk2dTextMesh>().text = string.Format("{0}%", Mathf.RoundToInt(getDB[string.Format("mid_prob_{0}", tempidx+1)].ToSingle()/(getAllProb * 1.0f) * 100));
				
				//icon
				tk2dBaseSprite icon_sprite = group_child.transform.Find("icon").GetComponent<tk2dBaseSprite>();
				icon_sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, suDB["sprite"]);
				
			}
		}
		else
		{
			m_DetailView.groupseedlist.SetActive(false);
			m_DetailView.mandlist_grid.gameObject.SetActive(true);

			//get mandrake rare/normal split list [0] : sprite, [1]:last mand id
			Dictionary<int, Dictionary<string, string>> mand_List = msystem.MandrakeListCreate(getDB["item_id"]);

			// 만드락을 모두 찾았는지 count할 공간
			// 간혹, 만드락의 마지막 단계가 중복으로 나와서, 찾은 만드락의 수가 
			// 총 표시해야하는 만드락 수와 같음에도 불구하고 complete가 표시되지 않는 경우가 있음 (0번씨 애도 그런듯)
			int totalMandCount = 0;

			// Children beyond mand_List.Count are hidden below, so a shorter list never leaves
			// icons from a previously shown seed.
			for(int listidx = 0; listidx < m_DetailView.mandlist_grid.transform.childCount; listidx++)
			{
				GameObject mand_child = m_DetailView.mandlist_grid.transform.GetChild(listidx).gameObject;

				// 실제로 그려지는건 0, 1번이고 (Panel_seed_detail,-> mandlist_grid -> mand_none (0번), mand_none (1번))
				// for문을 2번 순환한다
				// 첫번째에는 0번 씨앗의 만드락을 찾아서 화면에 그리고, 
				// 두번째에는 1번 씨앗의 만드락을 찾아서 화면에 그린다.
				if(listidx < mand_List.Count)
				{
					mand_child.SetActive(true);
					tk2dBaseSprite mand_sprite = mand_child.GetComponent<tk2dBaseSprite>();

					// id 와 type은 각각 DB의 mandrake id, lv
					// 몇개나 보유 중인지 알아본다.
					int havingMand = msystem.GetMandCount(mand_List[listidx]["type"].ToInt()
						, mand_List[listidx]["id"].ToInt()); 

					if (havingMand > 0)  // 하나라도 가지고 있으면, 이미지 로딩하고 관련 정보들 처리
					{
						// The count rises only for owned entries. The completion mark needs every
						// listed entry owned.
						totalMandCount++;
						mand_sprite.SetSprite(Memory.Instance.Asset_icon_mand_group_col, 
							msystem.LoadMandrakeSpriteName( mand_List[listidx]["type"].ToInt(), mand_List[listidx]["id"].ToInt()));
						
						//collection 화면으로 이동하기 위해 변수 추가
						mand_child.GetComponent<CollectionBook_Icon>().item_id = mand_List[listidx]["id"].ToInt();
						// item_id and mandrake_id both take the same "id" column.
						mand_child.GetComponent<CollectionBook_Icon>().mandrake_id = mand_List[listidx]["id"].ToInt();
						mand_child.GetComponent<CollectionBook_Icon>().mandrake_type = mand_List[listidx]["type"].ToInt();
						mand_child.GetComponent<CollectionBook_Icon>().item_type = "mand";				

						//only normal mandrake
						mand_child.GetComponent<CollectionBook_Icon>().touched = true;
					}

					else // 만약 하나도 가지고 있지 않으면.. 빈 이미지를 그린다.
					{
						mand_child.GetComponent<CollectionBook_Icon>().touched = false;
						// Type "0" gets the normal empty sprite. Every other type gets the rare
						// one.
						if(mand_List[listidx]["type"] == "0")
						{						
							//fill case
							mand_sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_n_empty");//empty sprite						
						}
						else
						{
							mand_sprite.SetSprite(Memory.Instance.Asset_icon_mand_asset_col, "mandrake_r_empty");//empty sprite						
						}
					}
				}
				else
				{
					mand_child.SetActive(false);
				}
			}//end for
			
			// 만약 완료 마크를 표시해야 한다면?
			// 찾은 만드락과 표시해야 하는 만드락이 일치하고
			// 0번 씨앗이 아니어야 함, 왜냐… 0번 씨앗은 표시할 만드락이 전혀 없음.. 0으로 나누면 안됨( ㅡ.ㅡ; )
			if(mand_List.Count == totalMandCount && getDB["item_id"] != "0")
			{
				m_DetailView.complete_icon.SetActive(true);
			}
			
			//grid sorting
			m_DetailView.mandlist_grid.GetComponent<UIGrid>().repositionNow = true;
		}
		
		// The window event fires only after every label, icon and list is set.
		m_obj_DetailView.GetComponent<PlayMakerFSM>().Fsm.Event("show_win");
	}
	
	
	/// <summary>
	/// Picks one of three seed ids weighted by the three probabilities, then loads that seed's row.
	/// </summary>
	protected Dictionary <string, string> GetGroupSeedID(string seed1, string seed2, string seed3, int prob1, int prob2, int prob3)
	{
		string[] nameStr = {seed1, seed2, seed3};
        int[] probInt = {prob1, prob2, prob3 };
        // Names and weights pair by position, so seed1 goes with prob1.
        ProbCalc2 group_seed_id = new ProbCalc2(nameStr, probInt);
        return msystem.LoadSeedDataTypeDictionary(group_seed_id.GetNext());
    }
	
	//랜덤씨드 한개를 가져옴
	protected Dictionary <string, string> GetRandomSeedID(string min, string max)
	{
		// Keys run 0..n-1 with no gaps, so the loop below can read them as plain indexes.
		Dictionary <int, Dictionary <string, string>> RandomSeedDB = new Dictionary<int, Dictionary<string, string>>();
		int insertidx = 0;
		// Random set types min..max are inclusive, and their rows are merged into one list keyed
		// 0..n-1.
		for(int type = min.ToInt() ; type <= max.ToInt() ; type++)
		{
			// FindData rows are read by index 0..Count-1, so each result is expected to be keyed
			// from 0.
			Dictionary <int, Dictionary <string, string>> rSeed = OwlDataAssetManager.Instance.FindData("db_seed_list_v2", "random_set", type.ToString());
			
			//리뷰모드가 활성화 되고, 아이템 아이디가 20보다 크면 가져오지 않고 넘어가서 최대 20까지만 가져옴
			for(int index = 0 ; index < rSeed.Count ; index++)
			{
				if(Memory.Instance.ReviewMode == true)
				{
					// In review mode, only rows with item_id of 20 or less are kept.
					if(rSeed[index]["item_id"].ToInt() <= 20)
					{
						RandomSeedDB.Add(insertidx, rSeed[index]);
						insertidx++;
					}
				}
				else
				{
					RandomSeedDB.Add(insertidx, rSeed[index]);
					insertidx++;
				}
			}
		}
		
		string[] nameStr = new string[RandomSeedDB.Count];
		
		int[] probInt = new int[RandomSeedDB.Count];
		for(int i = 0 ; i < RandomSeedDB.Count ; i++)
		{
			// Names are list indexes, so the weighted pick maps straight back to a key in
			// RandomSeedDB.
			nameStr[i] = i.ToString();
			probInt[i] = RandomSeedDB[i]["random_prob"].ToInt();
		}
		
		ProbCalc2 random_seed_id = new ProbCalc2(nameStr, probInt);
		// The pick is a RandomSeedDB key, not an item_id.
		int selectr = random_seed_id.GetNext().ToInt();
		
		// ReviewGroupLimit is compared against that key, not against the row's item_id.
		if(Memory.Instance.ReviewMode == true && (selectr > Memory.Instance.ReviewGroupLimit))
		{
			// In review mode, a pick above ReviewGroupLimit is forced to index 1. This needs at
			// least two collected rows.
			selectr = 1;
		}
		
		// If no rows were collected, this lookup throws.
		return RandomSeedDB[selectr];
	}

	//상점 씨드 구매 여부 확인
	protected bool PurchasedAlready()
	{
		// Any value other than "0" at this item's index counts as already bought.
		string v = msystem.LoadSeedShopData()[getDB["item_id"].ToInt()];
		if(v != "0") return true;
		else return false;
	}
	
	//새로 하는 유저 데이타 시작
	protected void BuySeedResult(BuyIllustResult result)
	{
		// Result 0 means success. 511 resyncs currency, 517 resyncs illustration data, and any
		// other code shows the connection failure alert.
		if(result.result == 0)
		{
			msystem.SaveSeedShopData(result.illust_id);
			// Index 1 is money and index 2 is star, the same slots written in GetUserDataResult.
			msystem.ChangeUserData(1, result.money, false);
			msystem.ChangeUserData(2, result.star, false);
			
			GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
			PublicControl.m_SceneControl.Show_PotInfo();

			// Loading is closed before the confirm dialog so the dialog is not left behind it.
			PublicManager.m_MainController.CloseLoading();	
			// TextLoad(405) gets the item name as {0}. Confirming calls "BuyItem" on the detail
			// view, and both other buttons call "CancelConfirm".
			PublicManager.m_MainController.ConfirmTypeTowBtn(string.Format(msystem.TextLoad(405), msystem.LoadSeedDataString(getDB["item_id"], "name")), msystem.TextLoad(406), msystem.TextLoad(407), m_DetailView.gameObject, "BuyItem", "CancelConfirm","CancelConfirm", 0f);

			// The window is reopened for the same pot and seed so the purchased state is shown.
			m_DetailView.Parent_panel.GetComponent<Shop_PotList_Main>().ShowWindow(pot_id, getDB["id"]);
		}
		else if(result.result == (int)GlobalConsts.ErrorNumber.NEED_SYNC_CURRENCY)			//MONEY OR CURRENCY
		{
			// On both sync codes no purchase is saved locally. Only server data is refreshed.
			SyncDataNow();
		}
		else if(result.result == (int)GlobalConsts.ErrorNumber.NEED_SYNC_ILLUST)					//ILLUST ALREADY PURCHED
		{
			SyncIllustData();
		}
		else
		{
			Fail_Connect(0, "error");
		}
	}

	//유저 데이타 갱신 요청
	protected void SyncDataNow()
	{
		// Both sync requests send user_key and uuid. A failure goes to Fail_Connect, which closes
		// the loading view.
		string url = Memory.Instance.serverUrl + "/ajax_GetCurrency.aspx";
		Dictionary <string, string> formdata = new Dictionary<string, string>();
		formdata.Add("user_key", Memory.Instance.userkey);	
		formdata.Add("uuid", Memory.Instance.uuid);	
		PublicManager.m_HttpRequester.Request_For_Structured<GetCurrencyResult>(url, formdata, GetUserDataResult, Fail_Connect);	
	}
	
	protected void SyncIllustData()
	{
		string url = Memory.Instance.serverUrl + "/ajax_GetIllust.aspx";	
		Dictionary <string, string> formdata = new Dictionary<string, string>();
		formdata.Add("user_key", Memory.Instance.userkey);	
		formdata.Add("uuid", Memory.Instance.uuid);	
		PublicManager.m_HttpRequester.Request_For_Structured<GetIllustResult>(url, formdata, GetIllustResult, Fail_Connect);	
	}
	
	protected void GetUserDataResult(GetCurrencyResult result)
	{
		// Only money (1), star (2) and heart (8) are overwritten. The rest of the local user data
		// is kept.
		int[] userData = msystem.LoadUserData();
		userData[1] = result.money;		// GOLD GRANT
		userData[2] = result.star;		// STAR
		userData[8] = result.heart;
		
		// The whole array is written back, so every other slot keeps its locally loaded value.
		msystem.SaveUserData(userData);
		
		GameObject.Find("main_top").GetComponent<Menu_Top>().ShowUserInfo();
		
		PublicManager.m_MainController.CloseLoading();
		
		PublicManager.m_MainController.Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);
	}
	
	protected void GetIllustResult(GetIllustResult result)
	{
		// The server's illustration data replaces the local copy as a whole.
		Memory.Instance.LoadIllustData = result.illust;
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);
	}
	/// /유저 데이타 갱신 요청

	//connect fail
	protected void Fail_Connect(int result = 0, string message = "error")
	{
		// result and message are ignored, so every failure shows the same text 38 alert. The
		// defaults let the method be called directly and also passed as a failure callback.
		PublicManager.m_MainController.CloseLoading();
		PublicManager.m_MainController.Alert(msystem.TextLoad(38), msystem.TextLoad(3), 0, string.Empty);
	}
	
	//씨드 심었을 때의 connect fail 처리
	protected void Fail_ConnectSeeding(int result, string message)
	{
		// After a planting failure, cooldowns are resynced so the local pot timer matches the
		// server.
		Fail_Connect(0, "error");
		PublicControl.m_SceneControl.SyncCooltimeData();
	}
	
	protected void PlaySound(string arg_Index)
	{
		// Only "DisplayInfo" plays a sound. Any other key plays nothing.
		switch(arg_Index)
		{
		case "DisplayInfo":
			PublicManager.m_SoundController.PlaySE_ID(9);
			break;
		}
	}
	
	protected void ShowLoading(bool arg_Flag)
	{
		// Only true has an effect. The loading view is closed through CloseLoading in the result
		// and failure handlers.
		if(arg_Flag)
		{
			PublicManager.m_MainController.ShowLoading();
		}
		else
		{
		}
	}
}
