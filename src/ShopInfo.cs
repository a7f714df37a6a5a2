/*
 * Response shapes for the badge inventory, completed collect quests, an event cooldown change, and
 * event state. Each has an int result that lines up with its nested Result enum. The two
 * chunk-based responses turn their lists of long values into one flat list of bools by passing
 * each chunk, in order, to BitUtil.ToList along with a chunk size from GlobalConsts.
 */
using System.Collections.Generic;

public struct BadgeInventoryListResponse
{
    public enum Result
    {
        Success = 0,
        UnkownFailed = 2,
        NotExistAccountFromUUID = 502,
    }
    
    public int result;
    public List<long> badgeInventoryList;


    /// <summary>
    /// Appends each chunk's flags to the same list through ref, so the flags follow chunk order; an
    /// empty badgeInventoryList returns an empty list, and a null list throws in the foreach.
    /// </summary>
    public List<bool> ToListFromBadgeInventory()
    {
        List<bool> resultList = new List<bool>();
        foreach (long chunk in badgeInventoryList)
        {
            BitUtil.ToList
            (
                ref resultList
                ,chunk
                ,GlobalConsts.CHUNK_SIZE_BADGE_INVENTORY_ACQUIRE_BLOCK
            );
        }

        return resultList;
    }
}

public struct CompleteCollectQuestList
{
    public enum Result
    {
        Success = 0,
        UnkownFailed = 2,
        NotExistAccountFromUUID = 502,
    }

    public int result;
    public List<long> completeChunkList;

    /// <summary>
    /// Works like ToListFromBadgeInventory, but uses the collect reward chunk size; a null
    /// completeChunkList throws.
    /// </summary>
    public List<bool> ToListFromCompleteChunk()
    {
        List<bool> resultList = new List<bool>();
        foreach (long chunk in completeChunkList)
        {
            BitUtil.ToList
            (
                ref resultList
                ,chunk
                ,GlobalConsts.CHUNK_SIZE_COMPLETE_COLLECT_REWARD_BLOCK
            );
        }

        return resultList;
    }
}

public class ChangeCoolTimeForEventResult
{
    public enum Result
    {
        Success = 0,
        UnkownFailed = 2,
        NotExistAccountFromUUID = 502,
        INVALID_EVENT_INFO = 558,
        NEED_SYNC_EVENT = 559,
        NOT_EXIST_COOLTIME = 557,
        NEED_SYNC_CURRENCY = 511,
    }
    
    /// <summary>
    /// Holds a raw int, so compare it to Result by casting, for example (Result)result ==
    /// Result.NEED_SYNC_EVENT.
    /// </summary>
    public int result;
    public int cooltime_id;
    public int cooltime_item_id;
    public int cooltime_interval;
    public int event_key;
    public int event_left_enable_start_time;
    public int event_left_enable_end_time;
    public int use_money;
    public int use_star;
    public int current_money;
    public int current_star;
}

public class EventState
{
    public int event_key;
    public short event_type;
    public int excute_id;
    public bool is_repeat;
    public string name;
    public int left_enable_start_time;
    public int left_enable_end_time;
}
