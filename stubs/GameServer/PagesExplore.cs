// Plain stand-in for the game's server: exploration and treasure-hunt pages; not the real server.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Pages
    {
        private static int ToInt(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : 0;
        }

        private static Explore RunningOf(User u)
        {
            if (u.Running == null)
            {
                throw new PageError(Err.NotExistRunningExpore, "no exploration");
            }
            return u.Running;
        }

        private static void RegisterExplore()
        {
            Json("ajax_GetRunningExploreState", r =>
            {
                User u = r.User();
                Explore e = RunningOf(u);
                List<object> helpers = new List<object>();
                foreach (string uuid in e.Helpers)
                {
                    User h;
                    if (r.W.Users.TryGetValue(uuid, out h))
                    {
                        helpers.Add(new
                        {
                            user_key = h.Uuid, nick = h.Nick, avata = ToInt(h.Avata), cnt_mandrake = ToInt(h.CntMandrake),
                            cnt_illust = ToInt(h.CntIllust), comment = h.Comment, is_my_friend = u.Friends.Contains(h.Uuid),
                        });
                    }
                }
                return new
                {
                    result = 0,
                    explore_id = e.ExploreId,
                    left_complete_in_second = Math.Max(0, (int)Math.Ceiling((e.End - r.Now).TotalSeconds)),
                    reward_item_type = e.RewardType,
                    reward_item_id = e.RewardId,
                    reward_item_count = e.RewardCount,
                    explred_count = u.Get(u.ExploredCount, e.ExploreId),
                    is_unlimited_type = e.Unlimited,
                    helper_friend_list = helpers,
                };
            });

            // Helpers are the friends (user_key_friend_1..4) and one non-friend (user_key_none_friend), named
            // by uuid; "0" is an empty place. A helper cannot help the same player again for HelpCooldownSeconds.
            Json("ajax_StartExplore", r =>
            {
                User u = r.User();
                if (u.Running != null)
                {
                    throw new PageError(Err.ExistRunningExplore, "exploration running");
                }
                int useMoney = r.I("use_money");
                int useStar = r.I("use_star");
                List<string> helpers = new List<string>();
                List<string> keys = new List<string> { "user_key_friend_1", "user_key_friend_2", "user_key_friend_3", "user_key_friend_4", "user_key_none_friend" };
                foreach (string key in keys)
                {
                    string uuid = r.S(key, "0");
                    if (uuid != "0" && uuid.Length > 0 && !helpers.Contains(uuid))
                    {
                        r.Other(uuid);
                        foreach (Help help in r.W.Helps)
                        {
                            if (help.Owner == u.Uuid && help.Helper == uuid && help.Used.AddSeconds(r.W.HelpCooldownSeconds) > r.Now)
                            {
                                throw new PageError(Err.CannotHelpedExploreFriend, "helper cooling down");
                            }
                        }
                        helpers.Add(uuid);
                    }
                }
                Pay(u, useMoney, useStar);
                Explore e = new Explore
                {
                    ExploreId = r.I("explore_id"),
                    End = r.Now.AddSeconds(Math.Max(0, r.I("explore_deltatime_second"))),
                    RewardType = r.I("reward_item_type"),
                    RewardId = r.I("reward_item_id"),
                    RewardCount = r.I("reward_item_count"),
                    Unlimited = r.I("is_unlimited_type", 0) != 0,
                    Helpers = helpers,
                };
                u.Running = e;
                foreach (string uuid in helpers)
                {
                    r.W.Helps.Add(new Help { Owner = u.Uuid, Helper = uuid, Used = r.Now });
                }
                return new { result = 0, event_key = r.I("event_key", 0), use_money = useMoney, use_star = useStar };
            });

            Json("ajax_CancelExplore", r =>
            {
                User u = r.User();
                Explore e = RunningOf(u);
                if (e.ExploreId != r.I("explore_id"))
                {
                    throw new PageError(Err.InvalidExplorationID, "other exploration");
                }
                u.Running = null;
                r.W.Helps.RemoveAll(h => h.Owner == u.Uuid && !h.Claimable);
                return new { result = 0 };
            });

            // Pays the reward fixed at the start; an unfinished exploration needs use_star to finish now.
            Json("ajax_CompleteExplore", r =>
            {
                User u = r.User();
                Explore e = RunningOf(u);
                if (e.ExploreId != r.I("explore_id"))
                {
                    throw new PageError(Err.InvalidExplorationID, "other exploration");
                }
                int useStar = r.I("use_star");
                if (e.End > r.Now.AddSeconds(2) && useStar <= 0)
                {
                    throw new PageError(Err.CannotSuccessExplore, "not finished");
                }
                Pay(u, 0, Math.Max(0, useStar));
                Grant(u, e.RewardType, e.RewardId, e.RewardCount);
                u.Add(u.ExploredCount, e.ExploreId, 1);
                u.Running = null;
                foreach (Help help in r.W.Helps)
                {
                    if (help.Owner == u.Uuid)
                    {
                        help.Claimable = true;
                    }
                }
                return new
                {
                    result = 0, explore_id = e.ExploreId, reward_item_type = e.RewardType, reward_item_id = e.RewardId,
                    reward_item_count = e.RewardCount, use_star = Math.Max(0, useStar),
                };
            });

            // The helper's side: HelpRewardMoney for each finished exploration it helped in.
            Json("ajax_RecvHelpExploreReward", r =>
            {
                User u = r.User();
                int count = 0;
                foreach (Help help in r.W.Helps)
                {
                    if (help.Helper == u.Uuid && help.Claimable && !help.Claimed)
                    {
                        help.Claimed = true;
                        count++;
                    }
                }
                int money = count * r.W.HelpRewardMoney;
                u.Money += money;
                return new { result = 0, recv_reward_count = count, reward_money = money };
            });

            // Six slots, each a mandrake (type 3/4/5, id) to be found once.
            Json("ajax_ResetTreasureHunt", r =>
            {
                User u = r.User();
                u.TreasureSlots.Clear();
                u.TreasureDone.Clear();
                for (int n = 1; n <= 6; n++)
                {
                    u.TreasureSlots[n] = new int[] { r.I("slot_" + n + "_mandrake_type"), r.I("slot_" + n + "_mandrake_id") };
                }
                return new { result = 0 };
            });

            Json("ajax_CompleteTreasureHunt_v2", r =>
            {
                User u = r.User();
                int type = r.I("treasure_hunt_mandrake_type");
                int id = r.I("treasure_hunt_mandrake_id");
                r.S("treasure_hunt_slot_idx");
                int slot = 0;
                foreach (KeyValuePair<int, int[]> pair in u.TreasureSlots)
                {
                    if (slot == 0 && pair.Value[0] == type && pair.Value[1] == id && !u.TreasureDone.Contains(pair.Key))
                    {
                        slot = pair.Key;
                    }
                }
                if (slot == 0)
                {
                    throw new PageError(Err.TREASURE_HUNT_FAILED_COMPLETE, "no such slot");
                }
                int useStar = r.I("use_star");
                int money = r.I("reward_money");
                int star = r.I("reward_star");
                int[] items = { r.I("reward_inventory_item_id"), r.I("reward_inventory_item_count"), r.I("reward_inventory_item_id_2"), r.I("reward_inventory_item_count_2") };
                int[] materials = { r.I("reward_material_item_id"), r.I("reward_material_item_count"), r.I("reward_material_item_id_2"), r.I("reward_material_item_count_2") };
                int composite = r.I("reward_mandrake_composite_id", 0);
                Pay(u, 0, useStar);
                u.TreasureDone.Add(slot);
                u.Money += Math.Max(0, money);
                u.Star += Math.Max(0, star);
                for (int i = 0; i < 4; i += 2)
                {
                    if (items[i] != 0)
                    {
                        u.Add(u.Inventory, items[i], items[i + 1]);
                    }
                    if (materials[i] != 0)
                    {
                        u.Add(u.Materials, materials[i], materials[i + 1]);
                    }
                }
                if (composite != 0)
                {
                    u.Add(u.Mandrakes, User.MandrakeKey(2, composite), 1);
                }
                return new
                {
                    result = 0, use_star = useStar, reward_money = money, reward_star = star,
                    reward_inventory_item_id = items[0], reward_inventory_item_count = items[1],
                    reward_inventory_item_id_2 = items[2], reward_inventory_item_count_2 = items[3],
                    reward_material_item_id = materials[0], reward_material_item_count = materials[1],
                    reward_material_item_id_2 = materials[2], reward_material_item_count_2 = materials[3],
                };
            });
        }
    }
}
