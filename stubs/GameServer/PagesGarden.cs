// Plain stand-in for the game's server: garden pages (flowers, harvest, watering, cool-times, ladybugs, ads); not the real server.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace GameServer
{
    public static partial class Pages
    {
        /// <summary>
        /// A flower as the client reads it: endtime_scalar is the growing time, resttime the seconds since
        /// planting (the client puts the start at now - resttime and the end at start + endtime_scalar).
        /// </summary>
        private static object FlowerJson(Req r, Flower f)
        {
            return new
            {
                pod_key = f.PodKey,
                podid = f.PodId,
                mandrakeid = f.MandrakeId,
                rare = f.Rare,
                seedtype = f.SeedType,
                endtime_scalar = f.Length,
                endtime_scalar_origin = f.OriginLength,
                resttime = Math.Max(0, (int)(r.Now - f.Start).TotalSeconds),
            };
        }

        private static List<object> FlowerList(Req r, User u)
        {
            List<object> list = new List<object>();
            foreach (Flower f in u.Flowers.Values)
            {
                list.Add(FlowerJson(r, f));
            }
            return list;
        }

        private static Flower PodOf(Req r, User u)
        {
            Flower f = r.W.FindFlower(u, r.L("pod_key"));
            if (f == null)
            {
                throw new PageError(Err.NEED_SNYC_FLOWERS, "no pod " + r.S("pod_key"));
            }
            return f;
        }

        private static void Shorten(Flower f, int seconds)
        {
            f.Length = Math.Max(0, f.Length - Math.Max(0, seconds));
        }

        private static CoolTime SetCoolTime(Req r, User u, int id, int itemId, int seconds)
        {
            CoolTime c = new CoolTime { ItemId = itemId, Length = Math.Max(0, seconds), End = r.Now.AddSeconds(Math.Max(0, seconds)) };
            u.CoolTimes[id] = c;
            return c;
        }

        private static CoolTime CoolTimeOf(User u, int id)
        {
            CoolTime c;
            return u.CoolTimes.TryGetValue(id, out c) ? c : null;
        }

        private static object PutInCoolTime(Req r, bool existing)
        {
            User u = r.User();
            int id = r.I("id");
            int itemId = r.I("item_id");
            int endtime = r.I("endtime");
            int money = r.I("money");
            int star = r.I("star");
            if (existing)
            {
                r.I("key_category");
                if (CoolTimeOf(u, id) == null)
                {
                    throw new PageError(Err.NEED_SYNC_COOLTIME, "no cool-time " + id);
                }
            }
            Pay(u, money, star);
            SetCoolTime(r, u, id, itemId, endtime);
            return new { is_success = true, id = id, item_id = itemId, endtime = endtime, money = money, star = star };
        }

        private static void RegisterGarden()
        {
            Json("ajax_GetFlowerList", r => new { result = 0, flowerDatas = FlowerList(r, r.User()) });

            Json("ajax_GetFlowerValue", r =>
            {
                User u = r.User();
                return new { result = 0, flower = FlowerJson(r, PodOf(r, u)) };
            });

            // Harvests the grown flower in the pod: its mandrake is counted, inc_money is paid, and the pod
            // starts the next flower the client picked. An unripe flower is not harvested (is_success false)
            // and the reply's next_* describe the flower still growing there.
            Json("ajax_Harvest_v3", r =>
            {
                User u = r.User();
                Flower f = PodOf(r, u);
                int incMoney = r.I("inc_money");
                int nextId = r.I("next_id");
                int nextRare = r.I("next_rare");
                int nextSeed = r.I("next_seed_type", 0);
                int nextTime = r.I("next_endTime_scalar");
                double left = (f.Start.AddSeconds(f.Length) - r.Now).TotalSeconds;
                if (left > 2)
                {
                    return new
                    {
                        is_success = false, pod_key = f.PodKey, pod_id = f.PodId, harvest_id = f.MandrakeId, harvest_rare = f.Rare, inc_money = 0,
                        next_id = f.MandrakeId, next_rare = f.Rare, next_seed_type = f.SeedType, next_endTime_scalar = (int)Math.Ceiling(left),
                    };
                }
                int harvestId = f.MandrakeId;
                int harvestRare = f.Rare;
                if (harvestId > 0)
                {
                    u.Add(u.Mandrakes, User.MandrakeKey(harvestRare, harvestId), r.I("harvest_total_count", 1));
                    u.Money += Math.Max(0, incMoney);
                }
                else
                {
                    incMoney = 0;
                }
                f.MandrakeId = nextId;
                f.Rare = nextRare;
                f.SeedType = nextSeed;
                f.Length = Math.Max(0, nextTime);
                f.OriginLength = f.Length;
                f.Start = r.Now;
                return new
                {
                    is_success = true, pod_key = f.PodKey, pod_id = f.PodId, harvest_id = harvestId, harvest_rare = harvestRare, inc_money = incMoney,
                    next_id = f.MandrakeId, next_rare = f.Rare, next_seed_type = f.SeedType, next_endTime_scalar = f.Length,
                };
            });

            // type 3: watering cans on one pod (item_count cans of item_id); type 1: the sprinkler on every
            // pod, which then cools down for next_sprinkler_time seconds; type 4: a rain on every pod.
            Json("ajax_ReduceTime_v2", r =>
            {
                User u = r.User();
                int type = r.I("type");
                int seconds = r.I("reduce_time");
                bool success = true;
                if (type == 3)
                {
                    Flower f = PodOf(r, u);
                    int itemId = r.I("item_id");
                    int count = r.I("item_count");
                    if (count <= 0 || u.Get(u.Inventory, itemId) < count)
                    {
                        success = false;
                    }
                    else
                    {
                        u.Add(u.Inventory, itemId, -count);
                        Shorten(f, seconds);
                    }
                }
                else if (type == 1 || type == 4)
                {
                    if (type == 1)
                    {
                        CoolTime sprinkler = CoolTimeOf(u, 1);
                        if (r.W.IsUsed(sprinkler))
                        {
                            success = false;
                        }
                        else
                        {
                            SetCoolTime(r, u, 1, sprinkler != null ? sprinkler.ItemId : 1, r.I("next_sprinkler_time"));
                        }
                    }
                    if (success)
                    {
                        foreach (Flower f in u.Flowers.Values)
                        {
                            Shorten(f, seconds);
                        }
                    }
                }
                else
                {
                    throw new PageError(Err.Invalid_InputParammeter, "bad type");
                }
                return new { result = success ? 0 : Err.NEED_SNYC_FLOWERS, is_success = success, flowerDatas = FlowerList(r, u) };
            });

            // resttime_scalar is the seconds left, endtime_scalar_origin the cool-time's length.
            Xml("ajax_GetCooltimeData_v2", r =>
            {
                User u = r.User();
                XElement root = new XElement("cooltime");
                foreach (KeyValuePair<int, CoolTime> pair in u.CoolTimes)
                {
                    root.Add(new XElement("row",
                        new XAttribute("id", pair.Key),
                        new XAttribute("endtime_scalar_origin", pair.Value.Length),
                        new XAttribute("resttime_scalar", RestSeconds(r, pair.Value)),
                        new XAttribute("item_id", pair.Value.ItemId)));
                }
                return root;
            });

            // Opens a cool-time slot (a pot, the combine gacha): money and star are its price.
            Json("ajax_AddNewCoolTime", r => PutInCoolTime(r, false));

            // Puts another item (a seed, an upgraded garden item) into an existing slot.
            Json("ajax_ChangeCoolTimeInfo_v2", r => PutInCoolTime(r, true));

            // Ends a running cool-time at once for its price.
            Json("ajax_ReduceCoolTime", r =>
            {
                User u = r.User();
                int id = r.I("id");
                int itemId = r.I("item_id");
                int money = r.I("money");
                int star = r.I("star");
                CoolTime c = CoolTimeOf(u, id);
                if (c == null)
                {
                    throw new PageError(Err.NEED_SYNC_COOLTIME, "no cool-time " + id);
                }
                Pay(u, money, star);
                c.ItemId = itemId;
                c.End = r.Now;
                return new { is_success = true, id = id, item_id = itemId, money = money, star = star };
            });

            // A seed given by a running seed event.
            Json("ajax_ChangeCoolTimeForEvent", r =>
            {
                User u = r.User();
                int eventKey = r.I("event_key");
                GameEvent found = null;
                foreach (GameEvent e in r.W.Events)
                {
                    if (e.event_key == eventKey && e.Start <= r.Now && e.End > r.Now)
                    {
                        found = e;
                    }
                }
                if (found == null)
                {
                    throw new PageError(Err.INVALID_EVENT_INFO, "no event " + eventKey);
                }
                CheckCurrent(r, u, "current_money", "current_star");
                int id = r.I("cooltime_id");
                int itemId = r.I("cooltime_item_id");
                int interval = r.I("cooltime_interval");
                int useMoney = r.I("use_money");
                int useStar = r.I("use_star");
                Pay(u, useMoney, useStar);
                SetCoolTime(r, u, id, itemId, interval);
                return new
                {
                    result = 0, cooltime_id = id, cooltime_item_id = itemId, cooltime_interval = interval, event_key = eventKey,
                    event_left_enable_start_time = 0, event_left_enable_end_time = (int)(found.End - r.Now).TotalSeconds,
                    use_money = useMoney, use_star = useStar, current_money = u.Money, current_star = u.Star,
                };
            });

            // Ladybugs: paid only when their cool-time is over, which then restarts for endtime seconds.
            Json("ajax_GainMoneyForCoolTime", r =>
            {
                User u = r.User();
                int id = r.I("id");
                int itemId = r.I("item_id");
                int gain = r.I("gain_money");
                int endtime = r.I("endtime");
                if (r.W.IsUsed(CoolTimeOf(u, id)))
                {
                    throw new PageError(Err.NEED_SYNC_COOLTIME, "cool-time running");
                }
                u.Money += Math.Max(0, gain);
                SetCoolTime(r, u, id, itemId, endtime);
                return new { result = 0, id = id, item_id = itemId, endtime = endtime, gain_money = gain };
            });

            Json("ajax_GainStarForCoolTime", r =>
            {
                User u = r.User();
                int id = r.I("id");
                int itemId = r.I("item_id");
                int gainMoney = r.I("gain_money");
                int gainStar = r.I("gain_star");
                int endtime = r.I("endtime");
                if (r.W.IsUsed(CoolTimeOf(u, id)))
                {
                    throw new PageError(Err.NEED_SYNC_COOLTIME, "cool-time running");
                }
                u.Money += Math.Max(0, gainMoney);
                u.Star += Math.Max(0, gainStar);
                SetCoolTime(r, u, id, itemId, endtime);
                return new { result = 0, id = id, item_id = itemId, endtime = endtime, gain_money = gainMoney, gain_star = gainStar };
            });

            // Buys one mandrake of mandrake_type (1 = rare) with money/stars.
            Json("ajax_IncMandrakeForCurrency", r =>
            {
                User u = r.User();
                CheckCurrent(r, u, "current_money", "current_star");
                int type = r.I("mandrake_type");
                int id = r.I("mandrake_id");
                int useMoney = r.I("use_money");
                int useStar = r.I("use_star");
                Pay(u, useMoney, useStar);
                u.Add(u.Mandrakes, User.MandrakeKey(type, id), 1);
                return new { result = 0, mandrake_id = id, use_money = useMoney, use_star = useStar };
            });

            // An ad watched: the reward is paid once per cool-down, up to AdsDailyLimit a day.
            Json("ajax_AcquireUnityAdsReward", r =>
            {
                User u = r.User();
                int type = r.I("rewardItemType");
                int id = r.I("rewardItemID");
                int count = r.I("rewardItemCount");
                int cooldown = r.I("cooldownInterval");
                int clientTotal = r.I("currentTotalPlayCount");
                if (!r.W.SameDay(u.AdsDay, r.Now))
                {
                    u.AdsDay = r.Now.Date;
                    u.AdsPlayToday = 0;
                }
                if (clientTotal != u.AdsPlayTotal)
                {
                    throw new PageError(Err.NEED_SYNC_UNITY_ADS, "play count differs");
                }
                if (u.AdsCooldownEnd > r.Now)
                {
                    throw new PageError(Err.UNITY_ADS_NOT_EXPIRE_COOLDOWN, "cool-down");
                }
                if (u.AdsPlayToday >= r.W.AdsDailyLimit)
                {
                    throw new PageError(Err.UNITY_ADS_NOT_ENOUGH_DAILY_PLAY_COUNT, "daily limit");
                }
                Grant(u, type, id, count);
                u.AdsPlayToday++;
                u.AdsPlayTotal++;
                u.AdsCooldownEnd = r.Now.AddSeconds(Math.Max(0, cooldown));
                return new
                {
                    result = 0, playCount = u.AdsPlayToday, leftPlayCount = r.W.AdsDailyLimit - u.AdsPlayToday, totalPlayCount = u.AdsPlayTotal,
                    cooldownExpireLeftTime = (double)Math.Max(0, cooldown), rewardItemID = id, rewardItemCount = count,
                };
            });
        }
    }
}
