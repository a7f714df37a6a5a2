/*
 * Computes how equipment badges change game values: exploration time and coin price, harvest
 * coins, the material gacha wait, the combine probability, box and walk chances, sprinkler timing
 * and bug ids. Each Get method first walks every db_equip_item row of type "1" that is owned and
 * passes msystem.CheckEquipItemState, summing the possession_value of the matching skill but
 * leaving out the badge in Memory.Instance.user_Equip_slot_1_badge. It then applies the
 * equip_value of the item given in a_item_id ("0" means none) and combines the two totals,
 * clamping some results. The Is methods report whether such a skill is active, first through
 * isFindPassessionSkill for possessed badges and then through an equipped item. The class keeps no
 * state of its own; it reads the data tables and the shared Memory and msystem objects.
 */
using UnityEngine;
using System.Collections.Generic;
using Syderex.CodeExtensions;
using OwlDataAssetComponent;

public class Equip_Skill : MonoBehaviour 
{
    /// <summary>
    /// Each key below is compared with the skill column of db_equip_item rows, and a row's skill
    /// decides which Get method counts its possession_value or equip_value.
    /// </summary>
    public static string BadgeSkill_Null = "-";
    public static string BadgeSkill_TamhumTime_Persent = "tamhum_time_per";     // 탐험 시간 감소: 퍼센트
    public static string BadgeSkill_TamhumTime_Absolute = "tamhum_time_abs";    // 탐험 시간 감소: 절대시간 감소
    public static string BadgeSkill_TamhumTime_CompleteSeed = "tamhum_time_seed";  // 탐험시간 감소: 완성 씨앗 수

    public static string BadgeSkill_TamhumPrice_Persent = "tamhum_price_per";                 // 탐험 필요 코인 퍼센트 감소 (여러 배지시 더해짐)
    public static string BadgeSkill_TamhumPrice_Illust = "tamhum_price_illust";                 // 일러스트 보유 수만큼 탐험 필요 코인 감소 

    public static string BadgeSkill_HarvestCoinPersent = "harvest_coin_per";       // 수확시 코인 증가 퍼센트
    public static string BadgeSkill_HarvestCoinAbsolut = "harvest_coin_abs";       // 수확시 코인 증가 단순수치

    public static string BadgeSkill_MaterialFreeGacha = "free_material_gacha";     // 재료 가챠가능시간 무료로 바뀔 때까지 걸리는 시간 감소시키기 

    public static string BadgeSkill_Material1Prob = "material_id1_prob";          // 합성 프로브 재료Id 1번 확률 증가 시키기

    public static string BadgeSkill_SprinklerTime = "sprinkler_time";           // 살수기 쿨타임 감소
    public static string BadgeSkill_SprinklerPower = "sprinkler_pow";           // 살수기 감소시키기

    public static string BadgeSkill_GogumaBox = "island_box";                    // 고구마 상자 발생 확률 증가
    public static string BadgeSkill_GogumaWalk_Me = "island_walk_user";          // 고구마 만드라고라 걷기 : 내 씨앗
    public static string BadgeSkill_GogumaWalk_Mand = "island_walk_mand";        // 고구마 만드라고라 걷기 : 만드라고라

    public static string BadgeSkill_LadyBugChange_S = "bug0_coin_add";          // 작은 차코 문양 발생시 얻을 수 있는 코인량 증가
    public static string BadgeSkill_LadyBugChange_M = "bug1_coin_add";          // 큰 차코 문양 발생시 얻을 수 있는 코인량 증가

    //---------------------------------------------------------------------------------------------------------------------------------
    public static bool isFindPassessionSkill(string a_skill_type)
    {
        // The loop reads keys 0 to Count-1 of the returned rows, so it expects FindData to key
        // them consecutively from 0.
        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "skill", a_skill_type);
        if (findBadgeData == null) return false;

        for (int i = 0; i < findBadgeData.Count; i++)
        {
            // A row counts only when get and possession_value are not "0", its type is "1" and
            // msystem.CheckEquipItemState passes; the first such row returns true. Unlike the Get
            // methods, this check does not skip the slot-1 badge.
            if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["type"] == "1" && findBadgeData[i]["possession_value"] != "0")
            {
                if (msystem.CheckEquipItemState(findBadgeData[i]))
                {
                    return true;
                }            
            }
        }

        return false;
    }

    /// <summary>
    /// True when a possessed badge has any of the three exploration-time skills, or else when the
    /// badge in equip slot 1 has one; "0" in that slot means nothing is equipped and ends the
    /// check.
    /// </summary>
    public static bool IsTamhumTimeReduceType()
    {
        if (isFindPassessionSkill(BadgeSkill_TamhumTime_Persent)) return true;
        if (isFindPassessionSkill(BadgeSkill_TamhumTime_Absolute)) return true;
        if (isFindPassessionSkill(BadgeSkill_TamhumTime_CompleteSeed)) return true;

        // 아이템 장착시에도 확인
        if (Memory.Instance.user_Equip_slot_1_badge == "0") return false;

        // Takes the first row for the slot-1 id; this badge is judged by its skill alone, without
        // the ownership checks applied to possessed badges.
        Dictionary<string, string> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", Memory.Instance.user_Equip_slot_1_badge)[0];
        if (findBadgeData["skill"] == BadgeSkill_TamhumTime_Persent || findBadgeData["skill"] == BadgeSkill_TamhumTime_Absolute || findBadgeData["skill"] == BadgeSkill_TamhumTime_CompleteSeed) return true;
        return false;
    }

    /// <summary>
    /// Returns the exploration time after all reductions, in the unit of a_time_min and never below
    /// 0. Example: a_time_min 120, a possessed percent badge with possession_value 10 gives
    /// floor(12) = 12, an equipped absolute item with equip_value 30 gives 120 - 30 = 90, so the
    /// result is 90 - 12 = 78.
    /// </summary>
    public static int GetTamhumTimeReduceFromBadgeItem(int a_time_min, string a_item_id)
    {
        int value = 0;

        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {
            for (int i = 0; i < findBadgeData.Count; i++)
            {
                // Owned badges only. The slot-1 badge is then skipped, because an equipped item's
                // effect is applied once, further down, through a_item_id and its equip_value.
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                {
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        if (findBadgeData[i]["skill"] == BadgeSkill_TamhumTime_Persent)
                        {
                            // Every percent is taken of the original a_time_min, not of a time
                            // already reduced, so several percent badges add linearly: 10 and 5 on
                            // 120 give 12 + 6.
                            float persent = findBadgeData[i]["possession_value"].ToSingle() / 100f;
                            int a_time_value = Mathf.FloorToInt(a_time_min * persent);
                            Debug.Log(BadgeSkill_TamhumTime_Persent+" : "+a_time_value);
                            value += a_time_value;
                        }
                        else if (findBadgeData[i]["skill"] == BadgeSkill_TamhumTime_Absolute)
                        {
                            value += findBadgeData[i]["possession_value"].ToInt();
                        }
                        else if (findBadgeData[i]["skill"] == BadgeSkill_TamhumTime_CompleteSeed)
                        {
                            // This reduction scales with msystem.GetCompleteSeedCount(): 4
                            // complete seeds at possession_value 3 take off 12.
                            value += (msystem.GetCompleteSeedCount() * findBadgeData[i]["possession_value"].ToInt());
                        }
                    }

                    
                }
            }
        }

        // Starts from the unreduced time. Only an equipped item with one of the three time skills
        // changes it before the possession total is subtracted.
        int a_ret_value = a_time_min;
        if(a_item_id != "0")
        {
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            if (findItemData["skill"] == BadgeSkill_TamhumTime_Persent)
            {
                float persent = findItemData["equip_value"].ToSingle() / 100f;
                int a_time_value = Mathf.FloorToInt(a_time_min * persent);
                a_ret_value = a_time_min - a_time_value;
            }
            else if (findItemData["skill"] == BadgeSkill_TamhumTime_Absolute)
            {
                a_ret_value = a_time_min - findItemData["equip_value"].ToInt();
            }
            else if (findItemData["skill"] == BadgeSkill_TamhumTime_CompleteSeed)
            {
                a_ret_value = a_time_min - (msystem.GetCompleteSeedCount() * findItemData["equip_value"].ToInt());
            }
        }
        a_ret_value -= value;

        // When the reductions exceed the base time, the result is floored at 0.
        if (a_ret_value < 0) return 0;
        return a_ret_value;
    }

    public static bool IsTamhumPriceSkill()
    {
        // Same pattern as IsTamhumTimeReduceType for the two price skills, and it also consults
        // the slot-1 badge rather than a passed item id.
        if (isFindPassessionSkill(BadgeSkill_TamhumPrice_Illust)) return true;
        if (isFindPassessionSkill(BadgeSkill_TamhumPrice_Persent)) return true;

        // 아이템 장착시에도 확인
        if (Memory.Instance.user_Equip_slot_1_badge == "0") return false;

        Dictionary<string, string> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", Memory.Instance.user_Equip_slot_1_badge)[0];
        if (findBadgeData["skill"] == BadgeSkill_TamhumPrice_Illust) return true;
        if (findBadgeData["skill"] == BadgeSkill_TamhumPrice_Persent) return true;

        return false;
    }

    /// <summary>
    /// Returns the exploration price after badge discounts, never below 1. Example: price 1000 with
    /// type "1", a possessed percent badge of 5 takes floor(50) = 50 and an equipped percent item
    /// of 15 takes ceil(150) = 150, so 1000 - 150 - 50 = 800.
    /// </summary>
    public static int GetTamhumPrice(string a_price_type, int a_original_price , string a_item_id)
    {
        if (a_price_type != "1") return a_original_price;   // 코인이 아니면 가격 계산 하지 않음.

        int value = 0;

        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {
            for (int i = 0; i < findBadgeData.Count; i++)
            {
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                {
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        if (findBadgeData[i]["skill"] == BadgeSkill_TamhumPrice_Persent)
                        {
                            float persent = findBadgeData[i]["possession_value"].ToSingle() / 100f;
                            // Possessed percent discounts round down with FloorToInt, while the
                            // equipped one below rounds up with CeilToInt. On a price of 333 at
                            // 10%, a badge takes 33 and an equipped item takes 34.
                            int a_price_value = Mathf.FloorToInt(a_original_price * persent);
                            value += a_price_value;
                        }
                        else if (findBadgeData[i]["skill"] == BadgeSkill_TamhumPrice_Illust)
                        {
                            // The illustration discount is msystem.GetIllustHaveCount() times
                            // possession_value; 20 illustrations at 2 each take off 40.
                            value += (msystem.GetIllustHaveCount() * findBadgeData[i]["possession_value"].ToInt());
                        }
                    }
                }
            }
        }

        int a_ret_value = a_original_price;
        if (a_item_id != "0")
        {
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            if (findItemData["skill"] == BadgeSkill_TamhumPrice_Illust)
            {
                a_ret_value = a_original_price - (msystem.GetIllustHaveCount() * findItemData["equip_value"].ToInt());
            }
            else if (findItemData["skill"] == BadgeSkill_TamhumPrice_Persent)
            {
                float persent = findItemData["equip_value"].ToSingle() / 100f;
                int a_time_value = Mathf.CeilToInt(a_original_price * persent);
                a_ret_value = a_original_price - a_time_value;
            }
        }
        a_ret_value -= value;

        // The price stays at 1 or more however large the combined discount is.
        if (a_ret_value < 1) return 1;
        return a_ret_value;
    }

    //---------------------------------------------------------------------------------------------------------------------------------
    public static bool IsHarvestSkill(string a_item_id)
    {
        // Unlike the exploration checks, this one inspects the passed a_item_id and not the slot-1
        // badge.
        if (isFindPassessionSkill(BadgeSkill_HarvestCoinAbsolut)) return true;
        if (isFindPassessionSkill(BadgeSkill_HarvestCoinPersent)) return true;

        // 아이템 장착시에도 확인
        if (a_item_id == "0") return false;

        Dictionary<string, string> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
        if (findBadgeData["skill"] == BadgeSkill_HarvestCoinAbsolut || findBadgeData["skill"] == BadgeSkill_HarvestCoinPersent) return true;

        return false;
    }

    /// <summary>
    /// Returns harvest coins with bonuses added, with no clamp. Example: 200 coins, a possessed
    /// percent badge of 15 adds floor(30) = 30, an equipped absolute item of 50 makes 250, so the
    /// result is 280.
    /// </summary>
    public static int GetHarvestCoin(int a_mand_coin, string a_item_id)
    {
        int value = 0;

        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {
            for (int i = 0; i < findBadgeData.Count; i++)
            {
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                {
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        if (findBadgeData[i]["skill"] == BadgeSkill_HarvestCoinPersent)
                        {
                            float persent = findBadgeData[i]["possession_value"].ToSingle() / 100f;
                            int a_harvest_value = Mathf.FloorToInt(a_mand_coin * persent);
                            value += a_harvest_value;
                        }
                        else if (findBadgeData[i]["skill"] == BadgeSkill_HarvestCoinAbsolut)
                        {
                            value += findBadgeData[i]["possession_value"].ToInt();
                        }
                    }
                }
            }
        }

        int a_ret_value = a_mand_coin;
        if (a_item_id != "0")
        {
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            // The two checks are separate ifs, but an item has a single skill value, so at most
            // one of them sets a_ret_value.
            if (findItemData["skill"] == BadgeSkill_HarvestCoinAbsolut)
            {
                a_ret_value = a_mand_coin + findItemData["equip_value"].ToInt();
            }
            if (findItemData["skill"] == BadgeSkill_HarvestCoinPersent)
            {
                float persent = findItemData["equip_value"].ToSingle() / 100f;
                int a_harvest_value = Mathf.FloorToInt(a_mand_coin * persent);
                a_ret_value = a_mand_coin + a_harvest_value;
            }
        }

        return (a_ret_value + value);
    }

    //---------------------------------------------------------------------------------------------------------------------------------
    // 교배확률을 백분율 정수로 변환
    public static int GetRareChance(int a_mand_type, float a_prob, string a_item_id)
    {
        // Turns a fraction into a whole percentage: 0.257 becomes 25.7 and rounds to 26.
        return Mathf.RoundToInt(a_prob * 100);
    }

    //---------------------------------------------------------------------------------------------------------------------------------
    // 재료 가챠 무료까지 걸리는 시간 단축시키기!
    public static int GetMaterialGachaTime(int a_original_time, string a_item_id)
    {
        // a_original_time is in minutes and the result is in seconds. Badge and item values are
        // minutes as well, so each is multiplied by 60.
        int value = a_original_time * 60;
        int sec_to_value = 0;
        
        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {
            for (int i = 0; i < findBadgeData.Count; i++)
            {
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                { //보유한 배지인 경우 
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        if (findBadgeData[i]["skill"] == BadgeSkill_MaterialFreeGacha)
                        {
                            //단순 시간 값
                            sec_to_value += (findBadgeData[i]["possession_value"].ToInt() * 60);
                        }
                    }
                }
            }
        }
       
       if(a_item_id != "0")
       {   //장착 아이템 효과, 위와 같음
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            if (findItemData["skill"] == BadgeSkill_MaterialFreeGacha)
            {
                sec_to_value += (findItemData["equip_value"].ToInt() * 60);
            }
       }

        // Example: 60 minutes is 3600 s; badges totalling 20 and an equipped item of 30 remove
        // 3000 s, leaving 600. Any result under 300 s is raised to 300, so the wait never drops
        // below five minutes.
        int ret = value - sec_to_value;
        if(ret < 300)
        {
            ret = 300;
        }
        return ret;
    }

    //---------------------------------------------------------------------------------------------------------------------------------
    //합성시 요구되는 조각 확률 증가 
    public static int GetCombineMaterialID1Prob(string a_mate_id, string a_item_id)
    {
        // Only material id "1" gets a bonus. For any other id, 0 is returned before any table
        // lookup.
        int value = 0;

        if (a_mate_id != "1") return value; // id가 1이 아니면 확률 증가 안함요.

        //-------------------------------------------------------------------------
        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {    //보유한 배지인 경우 
            for (int i = 0; i < findBadgeData.Count; i++)
            {
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                {
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        if (findBadgeData[i]["skill"] == BadgeSkill_Material1Prob)
                        {
                            // Each point of possession_value or equip_value adds 1000 to the
                            // result, so values 2 and 3 give 5000.
                            value += findBadgeData[i]["possession_value"].ToInt() * 1000;
                        }
                    }
                }
            }
        }

        // -------------------------------------------------------------------------
        if (a_item_id != "0")
        {
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            if (findItemData["skill"] == BadgeSkill_Material1Prob)
            {
                value += (findItemData["equip_value"].ToInt() * 1000);
            }
        }

        return value;
    }

    //---------------------------------------------------------------------------------------------------------------------------------
    //탐험 중 고구마 상자 등장 증가 
    public static int GetGogumaBoxCount(string a_item_id)
    {
        // Sums the box bonus from possessed badges and the equipped item without scaling or
        // clamping, so 3 and 2 give 5.
        int value = 0;

        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {
            for (int i = 0; i < findBadgeData.Count; i++)
            {   //보유한 배지인 경우 
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                {
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        if (findBadgeData[i]["skill"] == BadgeSkill_GogumaBox)
                        {
                            value += findBadgeData[i]["possession_value"].ToInt();
                        }
                    }
                 }
            }
        }

        if (a_item_id != "0")
        {
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            if (findItemData["skill"] == BadgeSkill_GogumaBox)
            {
                value += findItemData["equip_value"].ToInt();
            }
        }

        return value;
    }

    //---------------------------------------------------------------------------------------------------------------------------------
    //탐험 중 고구마, 만드라고라 상호작용 확률 증가
    public static int GetGogumaWalkCount(int a_slot_id, string a_item_id)
    {
        // a_slot_id 0 selects the island_walk_user skill and any other slot id selects
        // island_walk_mand. The same choice applies to possessed badges and the equipped item, and
        // the values are summed unscaled.
        int value = 0;
        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {
            for (int i = 0; i < findBadgeData.Count; i++)
            {   //보유한 배지인 경우 
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                {
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        //고구마 일때
                        if (a_slot_id == 0)
                        {
                            if (findBadgeData[i]["skill"] == BadgeSkill_GogumaWalk_Me)
                            {
                                value += findBadgeData[i]["possession_value"].ToInt();
                            }
                        }
                        //만드라고라 일때
                        else
                        {
                            if (findBadgeData[i]["skill"] == BadgeSkill_GogumaWalk_Mand)
                            {
                                value += findBadgeData[i]["possession_value"].ToInt();
                            }
                        }
                    }
                }
            }
        }

        if (a_item_id != "0")
        {
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            if (a_slot_id == 0)
            {
                if (findItemData["skill"] == BadgeSkill_GogumaWalk_Me)
                {
                    value += findItemData["equip_value"].ToInt();
                }
            }
            else
            {
                if (findItemData["skill"] == BadgeSkill_GogumaWalk_Mand)
                {
                    value += findItemData["equip_value"].ToInt();
                }
            }
        }

        return value;
    }

    //---------------------------------------------------------------------------------------------------------------------------------
    public static bool IsSprinklerSkill(string a_item_id)
    {
        // Covers both sprinkler skills, so it is true when either the cooldown bonus or the power
        // bonus applies.
        if (isFindPassessionSkill(BadgeSkill_SprinklerTime)) return true;
        if (isFindPassessionSkill(BadgeSkill_SprinklerPower)) return true;

        // 아이템 장착시에도 확인
        if (a_item_id == "0") return false;

        Dictionary<string, string> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
        if (findBadgeData["skill"] == BadgeSkill_SprinklerTime || findBadgeData["skill"] == BadgeSkill_SprinklerPower) return true;

        return false;
    }

    /// <summary>
    /// Takes minutes and returns seconds. Example: 30 minutes is 1800 s; an equipped item of 10
    /// removes 600 and a possessed badge of 5 removes 300, giving 900. No lower bound is applied to
    /// the result.
    /// </summary>
    public static int GetSprinklerCoolTime(int a_original_min, string a_item_id)
    {
        int value = 0;

        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {
            for (int i = 0; i < findBadgeData.Count; i++)
            {
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                {
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        if (findBadgeData[i]["skill"] == BadgeSkill_SprinklerTime)
                        {
                            value += (findBadgeData[i]["possession_value"].ToInt() * 60);
                        }
                    }
                }
            }
        }

        int a_ret_value = a_original_min * 60;
        if (a_item_id != "0")
        {
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            if (findItemData["skill"] == BadgeSkill_SprinklerTime)
            {
                int a_cool_value = findItemData["equip_value"].ToInt() * 60;
                a_ret_value -= a_cool_value;
            }
        }

        return (a_ret_value - value);
    }

    /// <summary>
    /// Unlike the cooldown, this adds: bonus minutes are converted to seconds and added to
    /// a_original_sec. Example: 30 s, an equipped item of 1 adds 60 and a possessed badge of 2 adds
    /// 120, giving 210.
    /// </summary>
    public static int GetSprinklerFlowerReduceTime(int a_original_sec, string a_item_id)
    {
        int value = 0;

        Dictionary<int, Dictionary<string, string>> findBadgeData = OwlDataAssetManager.Instance.FindData("db_equip_item", "type", "1");
        if (findBadgeData != null)
        {
            for (int i = 0; i < findBadgeData.Count; i++)
            {
                if (findBadgeData[i]["get"] != "0" && findBadgeData[i]["possession_value"] != "0")
                {
                    // 선택 아이템은 여기서 빼줌
                    if (findBadgeData[i]["item_id"] != Memory.Instance.user_Equip_slot_1_badge && msystem.CheckEquipItemState(findBadgeData[i]))
                    {
                        if (findBadgeData[i]["skill"] == BadgeSkill_SprinklerPower)
                        {
                            value += (findBadgeData[i]["possession_value"].ToInt() * 60);
                        }
                    }
                }
            }
        }

        int a_ret_value = a_original_sec;
        if (a_item_id != "0")
        {
            Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
            if (findItemData["skill"] == BadgeSkill_SprinklerPower)
            {
                int a_cool_value = findItemData["equip_value"].ToInt() * 60;
                a_ret_value += a_cool_value;
            }
        }

        return (a_ret_value + value);
    }

    //---------------------------------------------------------------------------------------------------------------------------------
    public static string GetBugID(int a_big, string a_item_id)
    {
        // Without an equipped item the ids are fixed: "2000" when a_big is 1 and "1000" for any
        // other value.
        if (a_item_id == "0")
        {
            if(a_big == 1)
            {
                return "2000";
            }
            return "1000";
        }

        Dictionary<string, string> findItemData = OwlDataAssetManager.Instance.FindData("db_equip_item", "item_id", a_item_id)[0];
        // Only the equipped item is consulted, and possessed badges play no part. The
        // small-pattern skill replaces the id only when a_big is 0, the large one only when a_big
        // is 1, and otherwise the fixed ids are returned.
        if(findItemData["skill"] == BadgeSkill_LadyBugChange_S)
        {
            if (a_big == 0)
            {
                return findItemData["equip_value"];
            }
            // In this branch any a_big other than 0 yields "2000", so an a_big of 2 gives "2000"
            // here but "1000" in the default branch.
            return "2000";
        }
        else if(findItemData["skill"] == BadgeSkill_LadyBugChange_M)
        {
            if (a_big == 1)
            {
                return findItemData["equip_value"];
            }
            return "1000";
        }
        else
        {
            if (a_big == 1)
            {
                return "2000";
            }
            return "1000";
        }


    }
}
