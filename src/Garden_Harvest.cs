/*
 * Harvests one flower slot through the server and rolls what it grows next. GetMandrake shows a
 * waiting effect and calls HarvestFlower. HarvestFlower picks the next mandrake by weight from the
 * pot's seed data, may swap it for a rare one once the player has mastered it, and may turn it
 * into jabcho depending on the pot's cool time. It then posts this together with the harvested id
 * and coin gain. SaveServerComplete stores the returned next cycle locally, and on success credits
 * the harvest, queues discovery entries, and reloads the flower. Failures alert and reload the
 * flower. The active state of the waiting effect guards against a second request while one is
 * running.
 */
using UnityEngine;
using System.Collections.Generic;
using OwlDataAssetComponent;
using Syderex.CodeExtensions;

public class Garden_Harvest : MonoBehaviour
{

    private int FlowerID;
    /// <summary>
    /// Cool-time record of this slot's pot. HarvestFlower reads field 2 as a date, field 3 as the
    /// seed data key and field 4 as a flag compared with "1".
    /// </summary>
    private string[] PotCoolTime;
    /// <summary>
    /// Created once in Start as a child; while it is active, a harvest request is treated as
    /// running.
    /// </summary>
    private GameObject waitFX;
    private Vector3 waitFxPos;
    private string HarvestMandrakeVoice;
    private Menu_Top _main_top;

    // Use this for initialization
    void Start()
    {
        // Needs a scene object named "main_top" carrying Menu_Top.
        _main_top = GameObject.Find("main_top").GetComponent<Menu_Top>();
        //수확 대기 Fx
        waitFX = (GameObject)Instantiate(PublicControl.m_SceneControl.obj_FlowerWaitFx, new Vector3(0, 0, 0), Quaternion.identity);
        waitFX.transform.parent = transform;
        waitFX.transform.localPosition = new Vector3(0, 100, -6);
        waitFX.SetActive(false);
    }

    public void GetMandrake(int Flower_id)
    {
        // A second call while the effect is active is ignored until a reply or failure hides it
        // again.
        if (!waitFX.activeSelf)
        {
            FlowerID = Flower_id;
            // The pot is looked up through the parent's Garden_Pot.Pot_id, used as an index into
            // Memory.pot_id.
            PotCoolTime = msystem.LoadCoolTime(Memory.Instance.pot_id[transform.parent.GetComponent<Garden_Pot>().Pot_id]);
            
            PublicManager.m_SoundController.PlaySE_ID(8);

            //waitFx생성
            waitFxPos = transform.position;
            waitFxPos.y += 100;
            waitFxPos.z -= 5;

            waitFX.SetActive(true);

            // Hands this flower's object to the effect's FSM variable "FlowerObj".
            waitFX.GetComponent<PlayMakerFSM>().Fsm.Variables.GetFsmGameObject("FlowerObj").Value = gameObject;
			HarvestFlower ();
        }

    }

    private int GetNextMandrakeID()
    {
        // Only row 0 of the seed data is read. It must hold three candidates, mid_1..mid_3, with
        // weights mid_prob_1..mid_prob_3.
        Dictionary<int, Dictionary<string, string>> nextMandArr = msystem.LoadSeedDataTypeDictionaryAllLows(PotCoolTime[3]);
        string[] mandIds = new string[3];
        int[] mandWeights = new int[3];
        for (int i = 0; i < 3; i++)
        {
            mandIds[i] = nextMandArr[0][string.Format("mid_{0}", i + 1)];
            mandWeights[i] = nextMandArr[0][string.Format("mid_prob_{0}", i + 1)].ToInt();
        }
        // The ids and weights go to ProbCalc2 in matching order, and the pick is parsed as an int.
        ProbCalc2 mandPicker = new ProbCalc2(mandIds, mandWeights);
        return mandPicker.GetNext().ToInt();
    }
    private int GetRareMandrakeID(int a_normal_ID)
    {
        //rare 일경우
        Dictionary<int, Dictionary<string, string>> rareRows = OwlDataAssetManager.Instance.FindData("db_mand_list_rare", "parent_id", a_normal_ID.ToString());
        string[] rareIds = new string[rareRows.Count];
        int[] rareWeights = new int[rareRows.Count];
        int pickableCount = 0;
        for (int i = 0; i < rareRows.Count; i++)
        {
            // A rare row qualifies when "get" is "1" and either check_rare_id is "0" or the player
            // already owns at least one of that rare id. Rows that do not qualify keep a null id
            // and a weight of 0 in the arrays.
            if (rareRows[i]["get"] == "1")
            {
                if (rareRows[i]["check_rare_id"] == "0")
                {
                    rareIds[i] = rareRows[i]["id"];
                    rareWeights[i] = rareRows[i]["prob"].ToInt();
                    pickableCount++;
                }
                else if (msystem.GetMandCount(1, rareRows[i]["check_rare_id"].ToInt()) > 0)
                {
                    rareIds[i] = rareRows[i]["id"];
                    rareWeights[i] = rareRows[i]["prob"].ToInt();
                    pickableCount++;
                }
            }
        }

        if (pickableCount > 0)
        {
            ProbCalc2 rarePicker = new ProbCalc2(rareIds, rareWeights);
            return rarePicker.GetNext().ToInt();
        }
        else
        {
            // 0 means no rare row qualified; the caller then falls back to the normal mandrake.
            return 0;
        }
    }

    //서버로 매드라ㅡ를 얻는 정보를 보내는 메쏘드
    private void HarvestFlower()
    {
        string[] flowerInfo = msystem.LoadFlowerTime(FlowerID.ToString());

        //pod_key => flowerInfo[0]
        //pod_id => FlowerID
        //harvest_id => flowerInfo[3]
        //harvest_rare => flowerInfo[4] 
        //harvest_total_count => +1
        //next_mandrake는 희귀를 찾아 갈수 있는 방법을 통해 id를 결정
        //next_rare ==> msystem.GetMandMasterCheck(int a_idx)
        //next_id
        //next_seed_type
        //next_endTime_scalar
        //이를 통해 아래 produce에 server 데이터 쓰기 되는 itemkey는 0

        string url = Memory.Instance.serverUrl + "/ajax_Harvest_v3.aspx";
        var fromData_1 = new Dictionary<string, string>()
		{
			{"uuid",Memory.Instance.uuid},
			{"user_key",Memory.Instance.userkey},
			{"pod_key",flowerInfo[0]},
            {"pod_id",FlowerID.ToString()},
            {"harvest_id",flowerInfo[3]},
            {"harvest_rare",flowerInfo[4]},
            {"harvest_total_count","1"},
            {"mandrake_table_type", flowerInfo[4]}
        };


        // Field 3 "0" is a jabcho harvest. Its voice stays the string "null", but the voice is
        // played only for ids above 0 anyway.
        if (flowerInfo[3] == "0")
        {
            HarvestMandrakeVoice = "null";
        }
        else
        {
            // Field 4 selects the table: "0" is normal and "1" is rare. Any other value keeps the
            // voice from the previous harvest.
            if (flowerInfo[4] == "0")
            {
                HarvestMandrakeVoice = OwlDataAssetManager.Instance.GetDataById("db_mand_list_normal", "voice", flowerInfo[3]);
            }
            else if (flowerInfo[4] == "1")
            {
                HarvestMandrakeVoice = OwlDataAssetManager.Instance.GetDataById("db_mand_list_rare", "voice", flowerInfo[3]);
            }
        }

        if (flowerInfo[3] == "0")
        {
            // Jabcho harvests send table key 0 and no coins.
            fromData_1.Add("mandrake_table_key", "0");
            fromData_1.Add("inc_money", "0");
        }
        else
        {
            fromData_1.Add("mandrake_table_key",
                msystem.GetMandrakeTableKey(flowerInfo[4].ToInt(), flowerInfo[3].ToInt()));
            // Base coin from the mandrake data is adjusted by Equip_Skill for the badge in equip
            // slot 1.
            string _coin = (Equip_Skill.GetHarvestCoin(msystem.GetMandrakeData(flowerInfo[4], flowerInfo[3])["coin"].ToInt(), Memory.Instance.user_Equip_slot_1_badge)).ToString();
            fromData_1.Add("inc_money", _coin);
        }
        fromData_1.Add("inc_heart_exp", "0");
        fromData_1.Add("max_heart_exp", "100");
        

        
        //다음 노드
        int nextMandrakeID = GetNextMandrakeID();

        Dictionary<int, Dictionary<string, string>> temp = new Dictionary<int, Dictionary<string, string>>();
		//마스터 확인
		if (msystem.GetMandMasterCheck (nextMandrakeID)) {
			//마스터(10개) 보유 중일 경우 => 희귀 확률에 따라 찾기 가능
			float chance_abs = OwlDataAssetManager.Instance.GetDataById( "db_mand_list_normal","rare_chance", nextMandrakeID.ToString()).ToSingle();
			int rare_chance = Equip_Skill.GetRareChance (0, chance_abs, Memory.Instance.user_Equip_slot_1_badge);
			// Random.Range on ints excludes its top, so rand is 1..10000, and rare_chance counts
			// hundredths of a percent: 250 gives a 2.5% chance.
			int rand = Random.Range (1, 10001);
			if (rand <= rare_chance) {
				int rareID = GetRareMandrakeID (nextMandrakeID);
				// If no rare qualifies, the roll falls back to the normal id.
				if (rareID > 0) {
					temp = OwlDataAssetManager.Instance.FindData ("db_mand_list_rare", "id", rareID.ToString ());
					fromData_1.Add ("next_rare", "1");
				} else {
					temp = OwlDataAssetManager.Instance.FindData ("db_mand_list_normal", "id", nextMandrakeID.ToString ());
					fromData_1.Add ("next_rare", "0");
				}
			} else {
				temp = OwlDataAssetManager.Instance.FindData ("db_mand_list_normal", "id", nextMandrakeID.ToString ());
				fromData_1.Add ("next_rare", "0");
			}
		} else {
            //1~30개 획득시 => 희귀 확률 없음
            temp = OwlDataAssetManager.Instance.FindData("db_mand_list_normal", "id", nextMandrakeID.ToString());
            fromData_1.Add("next_rare", "0");
        }

        //시간(1~80)
        int nextTime = Random.Range(msystem.SettingLoad("garden_flower_growtime_min").ToInt(), temp[0]["time"].ToInt() * 60 + 1);

        // When the pot's cool time has passed and field 4 is "1", the chance comes from
        // pot_jobcho_timelimit_prob_1; every other case uses prob_2.
        if ((System.DateTime.Parse(PotCoolTime[2]) - System.DateTime.Now).TotalSeconds <= 0 && PotCoolTime[4] == "1")
        {
            // A setting of 15 gives 1500 out of 10000 draws, so 15%. On a hit, the next id becomes
            // "0" and the time is redrawn from the jabcho min..max inclusive.
            if (Random.Range(0, 10000) < msystem.SettingLoad("pot_jobcho_timelimit_prob_1").ToInt() * 100 - 0)
            {
                temp[0]["id"] = "0";
                nextTime = Random.Range(msystem.SettingLoad("pot_jabcho_grow_time_min").ToInt(), msystem.SettingLoad("pot_jabcho_grow_time_max").ToInt() + 1);
            }
        }
        else
        {
            //화분 유효시간에 따른 잡초 나옴 => 뽑기 실패
            if (Random.Range(0, 10000) < msystem.SettingLoad("pot_jobcho_timelimit_prob_2").ToInt() * 100 - 0)
            {
                temp[0]["id"] = "0";
                nextTime = Random.Range(msystem.SettingLoad("pot_jabcho_grow_time_min").ToInt(), msystem.SettingLoad("pot_jabcho_grow_time_max").ToInt() + 1);
            }
        }
        fromData_1.Add("next_id", temp[0]["id"]);
        fromData_1.Add("next_endTime_scalar", nextTime.ToString());
        fromData_1.Add("next_seed_type", "0");

        // A parsed reply goes to SaveServerComplete; a transport failure goes to Fail_Connect.
        PublicManager.m_HttpRequester.Request_For_Structured<HarvestResult_v2>(url, fromData_1, SaveServerComplete, Fail_Connect);
    }
    /// <summary>
    /// Shows an alert, re-enables touch, reloads the flower from its saved record, and hides waitFX
    /// so GetMandrake accepts the next request.
    /// </summary>
    private void Fail_Connect(int result, string msg)
    {
        PublicManager.m_MainController.Alert(msystem.TextLoad(38),msystem.TextLoad(3), 0, string.Empty);
        
        //flower init
        GetComponent<Garden_Flower>().TouchedEnable = true;
        GetComponent<Garden_Flower>().LoadFlower();
        waitFX.SetActive(false);
    }
    private void SaveServerComplete(HarvestResult_v2 flowerData)
    {
        //pod_key,pod_id,end_time,harvest_id,harvest_rare,seed_type,endTime_scalar
        System.DateTime _dt = System.DateTime.Now.AddSeconds(flowerData.next_endTime_scalar);
        msystem.SaveFlowerTime(
            flowerData.pod_key.ToString(),
            flowerData.pod_id.ToString(),
            _dt.ToString(),
            flowerData.next_id,
            flowerData.next_rare,
            flowerData.next_seed_type,
            flowerData.next_endTime_scalar.ToString()
        );

        // The next cycle above is saved before this check, so it is kept even when the server
        // reports failure.
        if (flowerData.is_success)
        {

            //잡초 이외 매드라 자라기 시작
            if (flowerData.harvest_id > 0)
            {
                //매드라 수확량 증가
				msystem.ChangeUserData(1, flowerData.inc_money,true);

                msystem.SaveMandrakeCount(flowerData.harvest_rare, flowerData.harvest_id, 1);
				_main_top.ShowUserInfoTypeCoinValue (flowerData.inc_money);
                
                //IGAW ADD
                int allMandrake = msystem.GetAllMandrakeCount();
                // Each total from 1 to 30 sends its checkpoint once, guarded by a saved bool of
                // the same name.
                if (allMandrake > 0 && allMandrake <= 30)
                {
                    if (!Load.LoadBool(string.Format("CheckPoint_GetMandrake_{0}", allMandrake)))
                    {
                        IGAWorksManager.IGAW_SetFirst(string.Format("CheckPoint_GetMandrake_{0}", allMandrake));
                        Save.SaveBool(string.Format("CheckPoint_GetMandrake_{0}", allMandrake), true);
                    }
                }
                
                // Voice and effects play only while the current menu is "menu1"; counts and coins
                // are updated either way.
                if (Memory.Instance.SetMenu == "menu1")
                {
                    PublicManager.m_SoundController.PlaySE_Mandrake(HarvestMandrakeVoice);

                    Dictionary<string, string> temp = msystem.GetMandrakeData(flowerData.harvest_rare.ToString(), flowerData.harvest_id.ToString());

                    PublicControl.m_EffectControl.Fx_Mandrake(gameObject.transform, temp["group"], temp["sprite"]);

                    //신규발견
                    if (flowerData.harvest_rare == 0 && msystem.GetMandCount(flowerData.harvest_rare, flowerData.harvest_id) ==
                        msystem.GetMandrakeData("0", flowerData.harvest_id.ToString())["master_count"].ToInt())
                    {
                        Dictionary<string, int> temp1 = new Dictionary<string, int>();
                        temp1.Add("mand_type", flowerData.harvest_rare);
                        temp1.Add("mand_id", flowerData.harvest_id);
                        temp1.Add("info_type", 1);
                        PublicManager.m_MainController.PendingNewFinds.Push(temp1);
                    }
                    // A count of 1 queues info_type 0 and bumps the top bar's count. If
                    // master_count is 1, both entries are queued for the same harvest.
                    if (msystem.GetMandCount(flowerData.harvest_rare, flowerData.harvest_id) == 1)
                    {
                        Dictionary<string, int> temp2 = new Dictionary<string, int>();
                        temp2.Add("mand_type", flowerData.harvest_rare);
                        temp2.Add("mand_id", flowerData.harvest_id);
                        temp2.Add("info_type", 0);

                        PublicManager.m_MainController.PendingNewFinds.Push(temp2);

                        _main_top.ShowUserInfoTypeMandrakeCount(1);
                    }
                }
            }
            else
            {
                //잡초 들어옴
                //fx_flower_jobchoi
                waitFxPos = transform.position;
                waitFxPos.y += 100;
                waitFxPos.z -= 5;
                Instantiate(PublicControl.m_SceneControl.obj_FlowerJabchoFx, waitFxPos, Quaternion.identity);
            }


            //flower init
            GetComponent<Garden_Flower>().TouchedEnable = true;
            GetComponent<Garden_Flower>().LoadFlower();
            
            waitFX.SetActive(false);
        }
        else
        {
            // A reply reporting failure is handled like a connection failure.
            Fail_Connect(0, "error");
        }
    }

    //동기화
    private void SyncFlower()
    {
        // Fetches the server's values for this slot's pod_key and rewrites the local record from
        // them.
        string url = Memory.Instance.serverUrl + "/ajax_GetFlowerValue.aspx";
        var formData = new Dictionary<string, string>()
		{
			{ "user_key",Memory.Instance.userkey},
			{ "uuid",  Memory.Instance.uuid},
			{ "pod_key", msystem.LoadFlowerTime(FlowerID.ToString())[0]}
		};
        PublicManager.m_HttpRequester.Request_For_Structured<GetFlowersResult>(url, formData, SyncSuccesFlower, Fail_Connect_Sync);
    }
    private void SyncSuccesFlower(GetFlowersResult result)
    {
        string pod_key = result.flower.pod_key.ToString();
        string pod_id = result.flower.podid.ToString();
        int harvest_id = result.flower.mandrakeid;
        int harvest_rare = result.flower.rare;
        int seed_type =result.flower.seedtype;
        int endTime = result.flower.endtime_scalar;
        string endTime_scalar = result.flower.endtime_scalar_origin.ToString();
        int resttime = result.flower.resttime;
        // The time passed on is the current time minus resttime seconds.
        System.DateTime getTime_2 = System.DateTime.Now.AddSeconds(resttime * -1);

        msystem.ChangeFlowerTime(pod_key, pod_id, getTime_2.ToString(), endTime, harvest_id, harvest_rare, seed_type, endTime_scalar);

        PublicManager.m_MainController.Alert(msystem.TextLoad(105), msystem.TextLoad(3), 0, string.Empty);

        //flower init
        GetComponent<Garden_Flower>().TouchedEnable = true;
        GetComponent<Garden_Flower>().LoadFlower();
        waitFX.SetActive(false);
    }
    /// <summary>
    /// Sync failures are ignored, so waitFX and the touch flag stay as they were.
    /// </summary>
    private void Fail_Connect_Sync(int result, string msg)
    {
        
    }
}
