// Plain stand-in for the game's server: friend, friend-request and present pages (XML replies); not the real server.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace GameServer
{
    public static partial class Pages
    {
        /// <summary>
        /// A user in the request, recommendation and search lists. The client reads the children by
        /// position: 0 uuid, 1 nick, 2 avatar, 3 mandrake count, 4 illustration count, 5 comment, 6/7 badge slots.
        /// </summary>
        private static XElement UserElement(string name, User o)
        {
            return new XElement(name,
                new XElement("uuid", o.Uuid),
                new XElement("nickname", o.Nick),
                new XElement("avata", o.Avata),
                new XElement("cntmandrake", o.CntMandrake),
                new XElement("cntillust", o.CntIllust),
                new XElement("comment", o.Comment),
                new XElement("badge_slot_1", o.BadgeSlots[1]),
                new XElement("badge_slot_2", o.BadgeSlots[2]));
        }

        private static List<T> PageOf<T>(List<T> all, int page, int size)
        {
            int start = Math.Max(0, (page - 1) * size);
            List<T> part = new List<T>();
            for (int i = start; i < all.Count && i < start + size; i++)
            {
                part.Add(all[i]);
            }
            return part;
        }

        private static bool HelpOpen(World w, string owner, string helper, bool claimable)
        {
            foreach (Help help in w.Helps)
            {
                if (help.Owner == owner && help.Helper == helper && !help.Claimed && (!claimable || help.Claimable))
                {
                    return true;
                }
            }
            return false;
        }

        private static int HelpCoolingSeconds(Req r, string owner, string helper)
        {
            int left = 0;
            foreach (Help help in r.W.Helps)
            {
                if (help.Owner == owner && help.Helper == helper)
                {
                    left = Math.Max(left, (int)(help.Used.AddSeconds(r.W.HelpCooldownSeconds) - r.Now).TotalSeconds);
                }
            }
            return left;
        }

        private static void MakeFriends(User a, User b)
        {
            a.Friends.Add(b.Uuid);
            b.Friends.Add(a.Uuid);
            a.FriendRequests.Remove(b.Uuid);
            b.FriendRequests.Remove(a.Uuid);
        }

        private static bool SentToday(Req r, User from, string to)
        {
            DateTime day;
            return from.PresentSent.TryGetValue(to, out day) && r.W.SameDay(day, r.Now);
        }

        private static void SendPresent(Req r, User from, User to)
        {
            from.PresentSent[to.Uuid] = r.Now;
            int waiting;
            to.PresentsWaiting.TryGetValue(from.Uuid, out waiting);
            to.PresentsWaiting[from.Uuid] = waiting + 1;
        }

        private static void RegisterFriends()
        {
            Xml("ajax_GetFriendList_v2", r =>
            {
                User u = r.User();
                XElement root = new XElement("friendlist",
                    new XElement("friend_count", u.Friends.Count),
                    new XElement("maxfriend_count", r.W.MaxFriends));
                foreach (string uuid in u.Friends)
                {
                    User f;
                    if (!r.W.Users.TryGetValue(uuid, out f))
                    {
                        continue;
                    }
                    int waiting;
                    u.PresentsWaiting.TryGetValue(f.Uuid, out waiting);
                    root.Add(new XElement("friend",
                        new XAttribute("fuuid", f.Uuid),
                        new XAttribute("friendname", f.Nick),
                        new XAttribute("comment", f.Comment),
                        new XAttribute("friendavata", f.Avata),
                        new XAttribute("avataillust", f.AvataIllust),
                        new XAttribute("cntmandrake", f.CntMandrake),
                        new XAttribute("cntillust", f.CntIllust),
                        new XAttribute("didisendapresent", SentToday(r, u, f.Uuid) ? "1" : "0"),
                        new XAttribute("istheremypresent", waiting > 0 ? "1" : "0"),
                        new XAttribute("logintime", Math.Max(0, (int)(r.Now - f.LastLogin).TotalMinutes)),
                        new XAttribute("badge_slot_1", f.BadgeSlots[1]),
                        new XAttribute("badge_slot_2", f.BadgeSlots[2]),
                        new XAttribute("badge_slot_3", f.BadgeSlots[3]),
                        new XAttribute("is_explore_help_reward", HelpOpen(r.W, f.Uuid, u.Uuid, true) ? "1" : "0"),
                        new XAttribute("left_explore_help_second", Math.Max(0, HelpCoolingSeconds(r, u.Uuid, f.Uuid))),
                        new XAttribute("is_there_explore_reward", HelpOpen(r.W, u.Uuid, f.Uuid, false) ? "1" : "0")));
                }
                return root;
            });

            // Root children: [0] current page, [1] total, [2..] one page of requesting users.
            Xml("ajax_GetRequestedFriendList", r =>
            {
                User u = r.User();
                int page = r.I("CurrentPage");
                XElement root = new XElement("requestedfriendlist",
                    new XElement("currentpage", page),
                    new XElement("totalrequestedusers", u.FriendRequests.Count));
                foreach (string uuid in PageOf(u.FriendRequests, page, r.W.FriendPageSize))
                {
                    User o;
                    if (r.W.Users.TryGetValue(uuid, out o))
                    {
                        root.Add(UserElement("requestedusers", o));
                    }
                }
                return root;
            });

            // The whole reply's text is SUCCESS, FRIEND_FULL or FRIEND_TARGET_FULL.
            Xml("ajax_ConfirmFriendRequest", r =>
            {
                User u = r.User();
                string uuid = r.S("UUID_Friend");
                bool yes = r.S("Confirm") == "YES";
                if (!u.FriendRequests.Contains(uuid))
                {
                    throw new PageError(538, "no request from " + uuid);
                }
                User other = r.Other(uuid);
                if (!yes)
                {
                    u.FriendRequests.Remove(uuid);
                    return new XElement("result", "SUCCESS");
                }
                if (u.Friends.Count >= r.W.MaxFriends)
                {
                    return new XElement("result", "FRIEND_FULL");
                }
                if (other.Friends.Count >= r.W.MaxFriends)
                {
                    return new XElement("result", "FRIEND_TARGET_FULL");
                }
                MakeFriends(u, other);
                return new XElement("result", "SUCCESS");
            });

            // Root children: [0] the count, [1..] users who are neither friends nor already asked.
            Xml("ajax_GetRecommandedUsers", r =>
            {
                User u = r.User();
                int count = r.I("count");
                List<User> candidates = new List<User>();
                foreach (User o in r.W.Users.Values)
                {
                    if (o != u && !u.Friends.Contains(o.Uuid) && !o.FriendRequests.Contains(u.Uuid))
                    {
                        candidates.Add(o);
                    }
                }
                XElement root = new XElement("recommandedusers");
                XElement countElement = new XElement("count", 0);
                root.Add(countElement);
                int added = 0;
                while (candidates.Count > 0 && added < count)
                {
                    int pick = r.W.Next(0, candidates.Count);
                    root.Add(UserElement("recommandeduser", candidates[pick]));
                    candidates.RemoveAt(pick);
                    added++;
                }
                countElement.Value = added.ToString();
                return root;
            });

            // Root children: [0] current page, [1] total found, [2..] one page of users whose nick contains NickName.
            Xml("ajax_GetFoundedUsers", r =>
            {
                User u = r.User();
                string wanted = Unescape(r.S("NickName")).ToLowerInvariant();
                int page = r.I("CurrentPage");
                List<User> found = new List<User>();
                foreach (User o in r.W.Users.Values)
                {
                    if (o != u && o.Nick.Length > 0 && Unescape(o.Nick).ToLowerInvariant().Contains(wanted))
                    {
                        found.Add(o);
                    }
                }
                XElement root = new XElement("foundedusers",
                    new XElement("currentpage", page),
                    new XElement("totalfoundeduser", found.Count));
                foreach (User o in PageOf(found, page, r.W.FriendPageSize))
                {
                    root.Add(UserElement("recommandeduser", o));
                }
                return root;
            });

            // <error code>: 0 asked, 1 already friends or already asked, 2 own list full, 3 target's list full.
            Xml("ajax_RequestFriend", r =>
            {
                User u = r.User();
                User other = r.Other(r.S("uuid_receiver"));
                int code;
                if (other == u || u.Friends.Contains(other.Uuid) || other.FriendRequests.Contains(u.Uuid))
                {
                    code = 1;
                }
                else if (u.Friends.Count >= r.W.MaxFriends)
                {
                    code = 2;
                }
                else if (other.Friends.Count >= r.W.MaxFriends)
                {
                    code = 3;
                }
                else
                {
                    other.FriendRequests.Add(u.Uuid);
                    code = 0;
                }
                return new XElement("error", new XAttribute("code", code));
            });

            // <return value>: 0 removed, 1 not a friend.
            Xml("ajax_RemoveFriend", r =>
            {
                User u = r.User();
                string uuid = r.S("UUID_Friend");
                int value = 1;
                if (u.Friends.Remove(uuid))
                {
                    User other;
                    if (r.W.Users.TryGetValue(uuid, out other))
                    {
                        other.Friends.Remove(u.Uuid);
                    }
                    value = 0;
                }
                return new XElement("return", new XAttribute("value", value));
            });

            // One present a day to each friend; the friend takes it with RecvPresentFromFriend.
            Xml("ajax_SendAPresent", r =>
            {
                User u = r.User();
                string uuid = r.S("UUID_Friend");
                if (!u.Friends.Contains(uuid))
                {
                    throw new PageError(Err.NOT_EXIST_FRIEND, "not a friend");
                }
                if (SentToday(r, u, uuid))
                {
                    throw new PageError(543, "already sent today");
                }
                SendPresent(r, u, r.Other(uuid));
                return new XElement("result", "SUCCESS");
            });

            Xml("ajax_SendPresentsToAll", r =>
            {
                User u = r.User();
                int sent = 0;
                foreach (string uuid in u.Friends)
                {
                    User f;
                    if (!SentToday(r, u, uuid) && r.W.Users.TryGetValue(uuid, out f))
                    {
                        SendPresent(r, u, f);
                        sent++;
                    }
                }
                return new XElement("totalsent", new XAttribute("count", sent));
            });

            // One present a take (Friend_Present counts one item for it), so presents of several days wait their turn.
            Json("ajax_RecvPresentFromFriend", r =>
            {
                User u = r.User();
                string uuid = r.S("uuid_friend");
                int itemId = r.I("item_id");
                int waiting;
                if (!u.PresentsWaiting.TryGetValue(uuid, out waiting) || waiting <= 0)
                {
                    throw new PageError(Err.REWARD_SYSTEM_ALREADY_ACQUIRE, "no present");
                }
                u.PresentsWaiting[uuid] = waiting - 1;
                u.Add(u.Inventory, itemId, r.W.PresentItemCount);
                return new { result = 0, item_id = itemId, item_count = r.W.PresentItemCount };
            });

            Json("ajax_RecvPresentFromFriendAll", r =>
            {
                User u = r.User();
                int itemId = r.I("item_id");
                int count = 0;
                foreach (int waiting in u.PresentsWaiting.Values)
                {
                    count += waiting * r.W.PresentItemCount;
                }
                u.PresentsWaiting.Clear();
                u.Add(u.Inventory, itemId, count);
                return new { result = 0, item_id = itemId, item_count = count };
            });
        }
    }
}
