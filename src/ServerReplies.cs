/*
 * Holds the game server's JSON replies, one plain field-only class per reply shape, grouped by
 * feature. None has methods: a class is given as the type argument of
 * HttpRequester_ForStructure.Request_For_Structured, whose success callback receives the filled
 * object, as ServerClock does with GetServerTimeResult. Nested classes such as FlowerData,
 * HelperFriend, LoginReward and Mail describe list entries, and FlowerData is reused by several
 * replies. Renaming a field changes the JSON key it is matched to.
 */
using System;
using System.Collections.Generic;

// Replies of the game-server pages answered through HttpRequester_ForStructure.Request_For_Structured.
// Public field names are the reply's JSON keys. result is a GlobalConsts.ErrorNumber code
// (0 = success); the is_success replies follow SimpleResult instead.

#region Account and settings

public class AccountInfo_v2
{
    public int result;
    /// <summary>
    /// 1 = Facebook, 2 = own id, anything else is a guest account.
    /// </summary>
    public int accountType;
    public string accountID;
}

/// <summary>
/// Has no result field; success is only known from the success callback being called.
/// </summary>
public class GetServerTimeResult
{
    /// <summary>
    /// ServerClock sets its offset to this value minus the device time. For example, a server time
    /// of 12:00:10 and a device time of 12:00:00 give +10 seconds, which ServerClock.Now adds to
    /// every later device reading.
    /// </summary>
    public DateTime server_datetime;
}

public class IsExistNickResponse
{
    public int result;
}

public class ChangeNickResult
{
    public int result;
    public string nick;
    public int use_star;
}

public class DeleteAccountResult
{
    public int result;
}

public class AcquireCouponReward
{
    public int result;
}

/// <summary>
/// Carries no result code, unlike most replies here, so the list is the whole answer.
/// </summary>
public class EventEnableListResult
{
    public List<EventState> event_state_list;
}

#endregion

#region Currency, illustrations and inventory

/// <summary>
/// Holds the three balances and no result code; callers can take them as they are.
/// </summary>
public class GetCurrencyResult
{
    public int money;
    public int star;
    public int heart;
}

public class GetIllustResult
{
    /// <summary>
    /// The whole illustration string in the "SEED#ITEM_..." form that Memory.LoadIllustData holds.
    /// </summary>
    public string illust;
}

/// <summary>
/// Describes a single item and its count, not a list of the inventory.
/// </summary>
public class GetInventoryResult
{
    public int item_id;
    public int item_count;
}

public class BuyIllustResult
{
    public int result;
    public int illust_id;
    public int money;
    public int star;
}

/// <summary>
/// The m_ prefixes are part of the JSON keys, so they stay as they are. m_Result is the result code
/// under another name.
/// </summary>
public class PurchaseInfo
{
    public int m_Result;
    // What the purchase takes and gives: 0 none, a user data index (1 money, 2 star) or a shop item (140 the watering can).
    public int m_PaymentType;
    public int m_PaymentAmount;
    public int m_MerchandiseType;
    public int m_MerchandiseAmount;
}

public class BuyBadgeResponse
{
    public int result;
    public int badgeId;
    public int useMoney;
    public int useStar;
}

public class ChangeBadgeResponse
{
    public int result;
    /// <summary>
    /// Typed as the GlobalConsts enum rather than an int, so the slot is read straight into that
    /// enum.
    /// </summary>
    public GlobalConsts.BadgeSlotNumber badgeSlotNumber;
    /// <summary>
    /// 0 means the slot was cleared.
    /// </summary>
    public int badgeId;
}

public class UnityAdsRequestRewardResponse
{
    public int result;
    public int playCount;
    public int leftPlayCount;
    public int totalPlayCount;
    public double cooldownExpireLeftTime;
    public int rewardItemID;
    public int rewardItemCount;
}

#endregion

#region Flowers and cool-times

/// <summary>
/// The flowers growing in the pots, one entry per pot.
/// </summary>
public class FlowerDataList2
{
    /// <summary>
    /// Shared entry shape: GetFlowersResult and ReduceTimeResult use this same class for a single
    /// flower and for lists.
    /// </summary>
    public class FlowerData
    {
        public long pod_key;
        public int podid;
        public int mandrakeid;
        public int rare;
        public int seedtype;
        /// <summary>
        /// Seconds left until the flower is grown.
        /// </summary>
        public int endtime_scalar;
        public long endtime_scalar_origin;
        public int resttime;
    }

    public List<FlowerData> flowerDatas;
}

public class GetFlowersResult
{
    /// <summary>
    /// One flower in the same shape as an entry of FlowerDataList2.flowerDatas.
    /// </summary>
    public FlowerDataList2.FlowerData flower;
}

/// <summary>
/// Sends the updated flowers back as a list, not just a success flag.
/// </summary>
public class ReduceTimeResult
{
    public bool is_success;
    public List<FlowerDataList2.FlowerData> flowerDatas;
}

public class HarvestResult_v2
{
    public bool is_success;
    public long pod_key;
    public int pod_id;
    public int harvest_id;
    public int harvest_rare;
    public int inc_money;
    public int next_id;
    public int next_rare;
    public int next_seed_type;
    /// <summary>
    /// Spelt with a capital T, unlike FlowerData.endtime_scalar, so the two keys are not
    /// interchangeable.
    /// </summary>
    public int next_endTime_scalar;
}

public class IncMandrakeCurrencyResult
{
    public int result;
    public int mandrake_id;
    public int use_star;
}

/// <summary>
/// Has the same fields as ChangeCoolTimeInfoResult. The two are separate types, so a change to one
/// does not reach the other.
/// </summary>
public class AddNewCoolTimeResult
{
    public bool is_success;
    public int id;
    public int item_id;
    public int endtime;
    public int money;
    public int star;
}

public class ChangeCoolTimeInfoResult
{
    public bool is_success;
    public int id;
    public int item_id;
    public int endtime;
    public int money;
    public int star;
}

/// <summary>
/// Has no endtime, unlike the add and change replies.
/// </summary>
public class ReduceCoolTimeResult
{
    public bool is_success;
    public int id;
    public int item_id;
    public int money;
    public int star;
}

public class GainMoneyForCoolTimeResult
{
    public int result;
    public int id;
    public int item_id;
    public int endtime;
    public int gain_money;
}

public class GainStarForCoolTimeResult
{
    public int result;
    public int id;
    public int item_id;
    public int endtime;
    /// <summary>
    /// Reports money as well as stars, so callers can apply both amounts from one reply.
    /// </summary>
    public int gain_money;
    public int gain_star;
}

#endregion

#region Materials and combining

public class GainMaterialForCoolTimeResult
{
    public int result;
    public int material_id;
    public int material_count;
    public int endtime;
}

public class AcquireMaterialForCurrencyResult
{
    public int result;
    public int material_id;
    public int material_count;
    public int money;
    public int star;
}

public class AcquireMaterialForItemResult
{
    public int result;
    public int material_id;
    public int material_count;
    public int item_id;
    public int item_count;
}

public class AcquireMaterialForMaterialResult
{
    public int result;
    public int use_material_id;
    public int use_material_count;
    public int material_id;
    public int material_count;
    public int money;
    public int star;
}

public class SellMaterialResult
{
    public int result;
    public int material_id;
    public int material_count;
    public int money;
}

public class CompositeMandrakeResult
{
    public int result;
    public int mandrake_composite_id;
    public int money;
    public int star;
    /// <summary>
    /// Three fixed material slots (use1 to use3) stand in place of a list, so a fourth material
    /// would need new fields.
    /// </summary>
    public int use1_material_id;
    public int use1_material_count;
    public int use2_material_id;
    public int use2_material_count;
    public int use3_material_id;
    public int use3_material_count;
}

#endregion

#region Exploration and treasure hunt

public class GetRunningExploreResult
{
    /// <summary>
    /// One helper on a running exploration. is_my_friend separates the player's friends from other
    /// helpers.
    /// </summary>
    public class HelperFriend
    {
        public string user_key;
        public string nick;
        public int avata;
        public int cnt_mandrake;
        public int cnt_illust;
        public string comment;
        public bool is_my_friend;
    }

    public int result;
    public int explore_id;
    public int left_complete_in_second;
    public int reward_item_type;
    public int reward_item_id;
    public int reward_item_count;
    /// <summary>
    /// Spelt as the server sends it; the request parameter is explored_count.
    /// </summary>
    public int explred_count;
    public bool is_unlimited_type;
    public List<HelperFriend> helper_friend_list;
}

public class RequestStartExploreResult
{
    public int result;
    public int event_key;
    public int use_money;
    public int use_star;
}

public class RequestCancelExploreResult
{
    public int result;
}

public class RequestCompleteExploreResult
{
    public int result;
    public int explore_id;
    public int reward_item_type;
    public int reward_item_id;
    public int reward_item_count;
    public int use_star;
}

public class RecvHelpExploreRewardResult
{
    public int result;
    public int recv_reward_count;
    public int reward_money;
}

public class ResetTreasureHuntResponse
{
    public int result;
}

public class CompleteTreasureHuntResponse_v2
{
    public int result;
    public int use_star;
    public int reward_money;
    public int reward_star;
    public int reward_inventory_item_id;
    public int reward_inventory_item_count;
    /// <summary>
    /// Rewards come in two fixed slots for each kind. Fields ending in _2 are the second slot, and
    /// the same shape is used for material rewards.
    /// </summary>
    public int reward_inventory_item_id_2;
    public int reward_inventory_item_count_2;
    public int reward_material_item_id;
    public int reward_material_item_count;
    public int reward_material_item_id_2;
    public int reward_material_item_count_2;
}

#endregion

#region Friends, presents and invitations

public class RecvPresentFromFriendResult
{
    public int result;
    public int item_id;
}

public class RecvPresentFromFriendAllResult
{
    public int result;
    public int item_id;
    public int item_count;
}

public class RecommendStateResult
{
    public int result;
    /// <summary>
    /// Kept as a string rather than a number, so it is used as text.
    /// </summary>
    public string recommend_public_serial;
    public int recommended_count;
}

/// <summary>
/// Only success or failure of this request is used.
/// </summary>
public class RecommendRewardInfoListResult
{
    public int result;
}

public class RecommendRegisterTargetResult
{
    public int result;
}

#endregion

#region Mail, login reward, collection reward

/// <summary>
/// Only counts, with no result code.
/// </summary>
public class MailInfo
{
    public int count;
    public int item_not_recv_count;
}

public class RecvMailResult
{
    public int result;
    public int reward_item_type;
    public int reward_item_id;
    public int reward_item_count;
}

public class LoginRewardState
{
    public int result;
    /// <summary>
    /// Above 0 while today's reward has already been taken.
    /// </summary>
    public int leftNextLoginRewardSecond;
    public int nextLoginRewardDay;
}

public class LoginRewardInfoList
{
    /// <summary>
    /// One day's entry of the login reward table, keyed by loginDay.
    /// </summary>
    public class LoginReward
    {
        public int loginDay;
        public int itemID;
        public int itemType;
        public int itemCount;
    }

    public int result;
    public List<LoginReward> loginRewardList;
}

public class LoginRewardAcquireResponse
{
    public int result;
    public int rewardLoginDay;
    public int rewardItemType;
    public int rewardItemID;
    public int rewardItemCount;
}

public class RequestCompleteCollectQuestResponse
{
    public int result;
    public int collectQuestID;
    public int rewardItemType;
    public int rewardItemID;
    public int rewardItemCount;
}

#endregion

namespace PublicUtil
{
    /// <summary>
    /// One page of the mailbox. delta_time is the mail's age in minutes.
    /// </summary>
    public class MailList
    {
        public class Mail
        {
            /// <summary>
            /// A long, unlike most ids here, matching the long pod_key used by the flower replies.
            /// </summary>
            public long idx;
            public int item_id;
            public int item_type;
            public int item_count;
            public bool is_item_recv;
            public int delta_time;
            public string mail_title;
            public string message;
        }

        public List<Mail> mails;
    }
}
