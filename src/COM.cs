/*
 * Plain data holders with public fields, describing a daily reward list, a simple success flag
 * with text, wild flower slots, and friends' wild flower lists with help flags. The nested enums
 * give names to some numeric codes, but the fields themselves are stored as raw int or short
 * values.
 */
using System.Collections.Generic;

public struct DailyRewardList
{
    public enum Result
    {
        Success = 0,
        DAILYREWARD_SAME_VERSION = 531,
    }
    public class DailyReward
    {
        public short day;
        public int item_id;
        public short item_type;
        public int item_count;
    }

    /// <summary>
    /// Stored as a plain int, so compare it to the nested Result enum through a cast, for example
    /// (Result)result == Result.Success.
    /// </summary>
    public int result;
    public string version;
    public List<DailyReward> rewardList;
}
public class SimpleResult
{
    public bool is_success;
    public string result_text;
}
public class WildFlower
{
    public enum State
    {
        Disable = 0,
        Empty = 1,
        Exist = 2,
        RequestedHelping = 3,
    }

    public long wild_flower_key;
    public int seed_id;
    public short slot;
    public short need_min_gauge;
    public short bonus_from_mandrake;
    public short bonus_from_illust;

    public short current_gauge;
    public short max_gauge;
    public int expire;
    public int next_start;
    /// <summary>
    /// Holds a raw short that lines up with the State enum above, so 2 reads as Exist and 3 as
    /// RequestedHelping.
    /// </summary>
    public short state;

    public int acquired_mandrake_id;
    public int acquired_rare;
}
public struct FriendWildFlowerList
{
    public class Friend
    {
        public string friend_uuid;
        public string nick;
        public int avata;
        public bool give_help;
        public bool recv_help;
        /// <summary>
        /// Each friend carries its own list of flower slots, reusing the WildFlower class defined
        /// in this file.
        /// </summary>
        public List<WildFlower> list;
    }

    public List<Friend> friends;
}

public struct FriendWildFlowerHelpList
{
    public class Friend
    {
        public string friend_uuid;
        public string nick;
        public int avata;
        public bool give_help;
        public bool recv_help;
    }

    /// <summary>
    /// Same friend fields as FriendWildFlowerList, minus the per-friend flower list.
    /// </summary>
    public List<Friend> friends;
}
