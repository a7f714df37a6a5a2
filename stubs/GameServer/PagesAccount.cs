// Plain stand-in for the game's server: account, profile, settings and event pages; not the real server.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace GameServer
{
    public static partial class Pages
    {
        private static string Unescape(string text)
        {
            try
            {
                return Uri.UnescapeDataString((text ?? "").Replace('+', ' '));
            }
            catch (Exception)
            {
                return text ?? "";
            }
        }

        private static bool NickTaken(World w, string nick, User except)
        {
            string plain = Unescape(nick);
            foreach (User other in w.Users.Values)
            {
                if (other != except && other.Nick.Length > 0 && Unescape(other.Nick) == plain)
                {
                    return true;
                }
            }
            return false;
        }

        private static object AccountReply(User u)
        {
            return new { result = 0, uuid = u.Uuid, user_key = u.UserKey, sv_key = u.SvKey, accountType = u.AccountType, accountID = u.AccountId, nick = u.Nick };
        }

        private static object CoolTimeRows(Req r, User u)
        {
            List<object> rows = new List<object>();
            foreach (KeyValuePair<int, CoolTime> pair in u.CoolTimes)
            {
                rows.Add(new { id = pair.Key, item_id = pair.Value.ItemId, endtime_scalar_origin = pair.Value.Length, resttime_scalar = RestSeconds(r, pair.Value) });
            }
            return rows;
        }

        private static int RestSeconds(Req r, CoolTime coolTime)
        {
            return Math.Max(0, (int)Math.Ceiling((coolTime.End - r.Now).TotalSeconds));
        }

        private static List<long> Chunks(HashSet<int> ids)
        {
            List<long> chunks = new List<long> { 0 };
            foreach (int id in ids)
            {
                while (chunks.Count <= (id - 1) / 60) chunks.Add(0);
                chunks[(id - 1) / 60] |= 1L << ((id - 1) % 60);
            }
            return chunks;
        }

        private static void RegisterAccount()
        {
            // ---- the pages of title_gamestart (the account, the login and the saved state), then start-up's account check and clock ----

            Json("ajax_CreateAccount_v2", r =>
            {
                int type = r.I("type", 0);
                string id = type == 0 ? "" : r.S("id", null) ?? r.S("fb_email"); // titl_nickname sends fb_email/fb_token
                if (type != 0 && r.W.FindByAccount(type, id) != null)
                {
                    throw new PageError(Err.IsExistAccountFromID, "id taken");
                }
                string nick = r.S("nick", "");
                if (nick.Length > 0 && NickTaken(r.W, nick, null))
                {
                    throw new PageError(Err.Duplicated_Nick_Name, "nick taken");
                }
                User u = r.W.NewUser(type, id);
                u.Nick = nick;
                u.Avata = r.S("avata", u.Avata);
                u.Password = r.S("Password", "");
                u.Question = r.S("Question", "");
                u.Answer = r.S("Answer", "");
                u.FacebookToken = r.S("token", null) ?? r.S("fb_token", "");
                return AccountReply(u);
            });

            Json("ajax_Login_v2", r =>
            {
                int type = r.I("type");
                string id = r.S("id");
                User u = r.W.FindByAccount(type, id);
                if (u == null || type == 0)
                {
                    throw new PageError(Err.NotExistAccountFromID, "no account " + id);
                }
                if (type == 2 && u.Password != r.S("Password"))
                {
                    throw new PageError(Err.WrongPassword, "wrong password");
                }
                if (type == 1)
                {
                    u.FacebookToken = r.S("token");
                }
                u.LastLogin = r.Now;
                return AccountReply(u);
            });

            Json("ajax_GetUserState_v2", r =>
            {
                User u = r.User();
                u.LastLogin = r.Now;
                List<object> inventory = new List<object>();
                foreach (KeyValuePair<int, int> pair in u.Inventory)
                {
                    inventory.Add(new { item_id = pair.Key, item_count = pair.Value });
                }
                List<object> materials = new List<object>();
                foreach (KeyValuePair<int, int> pair in u.Materials)
                {
                    materials.Add(new { material_id = pair.Key, material_count = pair.Value });
                }
                List<object> mandrakes = new List<object>();
                foreach (KeyValuePair<int, int> pair in u.Mandrakes)
                {
                    mandrakes.Add(new { mandrake_type = pair.Key / 100000, mandrake_id = pair.Key % 100000, count = pair.Value });
                }
                List<object> explored = new List<object>();
                foreach (KeyValuePair<int, int> pair in u.ExploredCount)
                {
                    explored.Add(new { explore_id = pair.Key, count = pair.Value });
                }
                List<object> treasure = new List<object>();
                foreach (KeyValuePair<int, int[]> pair in u.TreasureSlots)
                {
                    treasure.Add(new { slot_idx = pair.Key, mandrake_type = pair.Value[0], mandrake_id = pair.Value[1], is_complete = u.TreasureDone.Contains(pair.Key) });
                }
                int adsToday = r.W.SameDay(u.AdsDay, r.Now) ? u.AdsPlayToday : 0;
                return new
                {
                    result = 0, inventory = inventory, materials = materials, mandrakes = mandrakes, explored = explored, treasure = treasure,
                    playCount = adsToday, leftPlayCount = r.W.AdsDailyLimit - adsToday, totalPlayCount = u.AdsPlayTotal,
                    cooldownExpireLeftTime = Math.Max(0, (u.AdsCooldownEnd - r.Now).TotalSeconds),
                };
            });

            // The badge inventory and the completed collect quests, one bit per id (id 1 = bit 0), 60 ids per chunk:
            // the shape of BadgeInventoryListResponse and CompleteCollectQuestList (ShopInfo.cs).
            Json("ajax_GetBadgeInventoryList", r => new { result = 0, badgeInventoryList = Chunks(r.User().Badges) });
            Json("ajax_GetCompleteCollectQuestList", r => new { result = 0, completeChunkList = Chunks(r.User().CollectQuestsDone) });

            // ---- pages the client calls ----

            Json("ajax_GetAccountInfo_v2", r =>
            {
                User u = r.User();
                return new { result = 0, accountType = u.AccountType, accountID = u.AccountId };
            });

            Json("ajax_GetServerTime", r => new { result = 0, server_datetime = r.Now });

            // Turns the sender's account into an own-id (type 2) or Facebook (type 1) account. An id held by
            // another account answers 500, the one code the client gives its own message.
            NoneData("ajax_RegistAccount", r =>
            {
                User u = r.User();
                int type = r.I("type");
                string id = r.S("id");
                User holder = r.W.FindByAccount(type, id);
                if (holder != null && holder != u)
                {
                    throw new PageError(Err.NotExistAccountFromID, "id taken");
                }
                if (type == 2)
                {
                    u.Password = r.S("Password");
                    u.Question = r.S("Question");
                    u.Answer = r.S("Answer");
                }
                else if (type == 1)
                {
                    u.FacebookToken = r.S("token");
                }
                else
                {
                    throw new PageError(Err.Invalid_InputParammeter, "bad type");
                }
                u.AccountType = type;
                u.AccountId = id;
                return Ok();
            });

            NoneData("ajax_CheckValidate", r =>
            {
                string uuid = r.S("uuid");
                User u;
                if (!r.W.Users.TryGetValue(uuid, out u) || u.UserKey != r.S("user_key"))
                {
                    throw new PageError(Err.Invalid_UUID, "invalid user");
                }
                return Ok();
            });

            // The question is kept as sent (URL-escaped); Account_ResetPass and Menu_ChangePass show result_text as it comes.
            Json("ajax_GetQuestion", r =>
            {
                User u = r.W.FindByAccount(r.I("type"), r.S("id"));
                return u == null ? new { is_success = false, result_text = "" } : new { is_success = true, result_text = Unescape(u.Question) };
            });

            Json("ajax_IsItCorrectAnswer", r =>
            {
                User u = r.W.FindByAccount(r.I("type"), r.S("id"));
                bool right = u != null && u.Answer.Length > 0 && u.Answer == r.S("Answer");
                return new { is_success = right, result_text = right ? u.Uuid : "" };
            });

            Json("ajax_ChangePassword", r =>
            {
                User u = r.W.FindByAccount(r.I("type"), r.S("id"));
                if (u == null || u.Uuid != r.S("uuid"))
                {
                    return new { is_success = false, result_text = "" };
                }
                u.Password = r.S("Password");
                return new { is_success = true, result_text = "" };
            });

            Json("ajax_IsExistNick", r => new { result = NickTaken(r.W, r.S("nick"), null) ? Err.Duplicated_Nick_Name : 0 });

            Json("ajax_ChangeNick", r =>
            {
                User u = r.User();
                string nick = r.S("nick");
                int useStar = r.I("use_star");
                if (Unescape(nick) == Unescape(u.Nick))
                {
                    throw new PageError(Err.SAME_NICK, "same nick");
                }
                if (NickTaken(r.W, nick, u))
                {
                    throw new PageError(Err.Duplicated_Nick_Name, "nick taken");
                }
                Pay(u, 0, useStar);
                u.Nick = nick;
                return new { result = 0, nick = u.Nick, use_star = useStar };
            });

            Xml("ajax_GetUserProperties_v2", r =>
            {
                User u = r.User();
                u.LastLogin = r.Now;
                u.CntMandrake = r.S("cnt_Mandrake", u.CntMandrake);
                u.CntIllust = r.S("cnt_Illust", u.CntIllust);
                u.Comment = r.S("Comment", u.Comment);
                u.Avata = r.S("Avata", u.Avata);
                u.AvataIllust = r.S("AvataIllust", u.AvataIllust);
                return new XElement("userproperties",
                    new XElement("nickname", u.Nick),
                    new XElement("comment", u.Comment),
                    new XElement("avata", u.Avata),
                    new XElement("avataillust", u.AvataIllust),
                    new XElement("cntmandrake", u.CntMandrake),
                    new XElement("cntillust", u.CntIllust),
                    new XElement("badge_slot_1", u.BadgeSlots[1]),
                    new XElement("badge_slot_2", u.BadgeSlots[2]),
                    new XElement("badge_slot_3", u.BadgeSlots[3]));
            });

            Xml("ajax_SetOption", r =>
            {
                User u = r.User();
                u.PushEnabled = r.S("Push") == "Enable";
                return new XElement("result", new XAttribute("push", u.PushEnabled ? "Enable" : "Disable"), "SUCCESS");
            });

            Json("ajax_DeleteAccount", r =>
            {
                User u = r.User();
                r.W.Users.Remove(u.Uuid);
                foreach (User other in r.W.Users.Values)
                {
                    other.Friends.Remove(u.Uuid);
                    other.FriendRequests.Remove(u.Uuid);
                    other.PresentsWaiting.Remove(u.Uuid);
                }
                return new { result = 0 };
            });

            Json("ajax_AcquireCouponReward", r =>
            {
                User u = r.User();
                string serial = r.S("coupon_serial").Trim().ToUpperInvariant();
                Reward reward;
                if (!r.W.Coupons.TryGetValue(serial, out reward))
                {
                    throw new PageError(Err.COUPON_INVALID, "no coupon");
                }
                DateTime expiry;
                if (r.W.CouponExpiry.TryGetValue(serial, out expiry) && expiry < r.Now)
                {
                    throw new PageError(Err.COUPON_ALREADY_EXPIRED, "expired");
                }
                if (!u.CouponsUsed.Add(serial))
                {
                    throw new PageError(Err.COUPON_ALREADY_USED, "used");
                }
                SendMail(u, r.Now, reward.Type, reward.Id, reward.Count, "Coupon", serial);
                return new { result = 0 };
            });

            // Only the running events: EventManager takes every listed event as enabled now.
            Json("ajax_GetEventEnableList", r =>
            {
                r.User();
                List<object> list = new List<object>();
                foreach (GameEvent e in r.W.Events)
                {
                    if (e.Start <= r.Now && e.End > r.Now)
                    {
                        list.Add(new
                        {
                            e.event_key,
                            e.event_type,
                            e.excute_id,
                            e.is_repeat,
                            e.name,
                            left_enable_start_time = Math.Max(0, (int)(e.Start - r.Now).TotalSeconds),
                            left_enable_end_time = (int)(e.End - r.Now).TotalSeconds,
                        });
                    }
                }
                return new { result = 0, event_state_list = list };
            });

            Json("ajax_UpdateRecommendState", r =>
            {
                User u = r.User();
                if (u.RecommendSerial == null)
                {
                    u.RecommendSerial = r.W.NewKey(8);
                }
                return new { result = 0, recommend_public_serial = u.RecommendSerial, recommended_count = u.RecommendedCount };
            });

            Json("ajax_GetRecommendRewardInfoList", r =>
            {
                r.User();
                List<object> list = new List<object>();
                for (int i = 0; i < r.W.RecommendRewards.Count; i++)
                {
                    Reward reward = r.W.RecommendRewards[i];
                    list.Add(new { recommended_count = i + 1, reward_item_type = reward.Type, reward_item_id = reward.Id, reward_item_count = reward.Count });
                }
                return new { result = 0, reward_info_list = list };
            });

            Json("ajax_RegisterRecommendTarget", r =>
            {
                User u = r.User();
                string serial = r.S("target_user_public_serial").ToUpperInvariant();
                if (u.RecommendedTarget != null)
                {
                    throw new PageError(Err.RECOMMEND_FAIELD_REGISTER_TARGET_ALREADY_RECOMMENDED, "already");
                }
                User target = null;
                foreach (User other in r.W.Users.Values)
                {
                    if (other != u && other.RecommendSerial == serial)
                    {
                        target = other;
                    }
                }
                if (target == null)
                {
                    throw new PageError(Err.RECOMMAND_FAIELD_REGISTER_TARGET_NOT_EXISTS, "no target");
                }
                u.RecommendedTarget = target.Uuid;
                target.RecommendedCount++;
                if (target.RecommendedCount <= r.W.RecommendRewards.Count)
                {
                    Reward reward = r.W.RecommendRewards[target.RecommendedCount - 1];
                    SendMail(target, r.Now, reward.Type, reward.Id, reward.Count, "Recommend", "");
                }
                return new { result = 0 };
            });
        }
    }
}
