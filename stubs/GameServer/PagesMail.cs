// Plain stand-in for the game's server: mail, daily login reward and collection reward pages; not the real server.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Pages
    {
        private static void RegisterMail()
        {
            Json("ajax_GetMailCount_v2", r =>
            {
                User u = r.User();
                int waiting = 0;
                foreach (Mail m in u.Mails)
                {
                    if (!m.Received && m.ItemType != 0)
                    {
                        waiting++;
                    }
                }
                return new { result = 0, count = u.Mails.Count, item_not_recv_count = waiting };
            });

            // Newest first, MailPageSize a page; delta_time is the mail's age in minutes.
            Json("ajax_GetMailList_v2", r =>
            {
                User u = r.User();
                int page = r.I("page");
                List<Mail> newest = new List<Mail>(u.Mails);
                newest.Reverse();
                List<object> mails = new List<object>();
                foreach (Mail m in PageOf(newest, page, r.W.MailPageSize))
                {
                    mails.Add(new
                    {
                        idx = m.Idx, item_id = m.ItemId, item_type = m.ItemType, item_count = m.ItemCount, is_item_recv = m.Received,
                        delta_time = Math.Max(0, (int)(r.Now - m.Sent).TotalMinutes), mail_title = m.Title, message = m.Message,
                    });
                }
                return new { result = 0, mails = mails };
            });

            // Gives the mail's own attachment (the reward fields sent by the client are not trusted).
            Json("ajax_RecvMail", r =>
            {
                User u = r.User();
                long idx = r.L("mail_key");
                Mail mail = u.Mails.Find(m => m.Idx == idx);
                if (mail == null)
                {
                    throw new PageError(624, "no mail " + idx);
                }
                if (mail.Received)
                {
                    throw new PageError(623, "already received");
                }
                Grant(u, mail.ItemType, mail.ItemId, mail.ItemCount);
                mail.Received = true;
                return new { result = 0, reward_item_type = mail.ItemType, reward_item_id = mail.ItemId, reward_item_count = mail.ItemCount };
            });

            // One reward a calendar day, the days of LoginRewards in turn.
            Json("ajax_GetLoginRewardState", r =>
            {
                User u = r.User();
                int left = r.W.SameDay(u.LastLoginRewardDay, r.Now) ? (int)(r.Now.Date.AddDays(1) - r.Now).TotalSeconds + 1 : 0;
                return new { result = 0, leftNextLoginRewardSecond = left, nextLoginRewardDay = u.NextLoginRewardDay };
            });

            Json("ajax_GetLoginRewardInfoList", r =>
            {
                r.User();
                List<object> list = new List<object>();
                for (int i = 0; i < r.W.LoginRewards.Count; i++)
                {
                    Reward reward = r.W.LoginRewards[i];
                    list.Add(new { loginDay = i + 1, itemID = reward.Id, itemType = reward.Type, itemCount = reward.Count });
                }
                return new { result = 0, loginRewardList = list };
            });

            Json("ajax_AcquireLoginReward", r =>
            {
                User u = r.User();
                int day = r.I("rewardLoginDay");
                int type = r.I("rewardItemType");
                int id = r.I("rewardItemID");
                int count = r.I("rewardItemCount");
                if (r.W.SameDay(u.LastLoginRewardDay, r.Now))
                {
                    throw new PageError(Err.REWARD_SYSTEM_ALREADY_ACQUIRE, "taken today");
                }
                if (day != u.NextLoginRewardDay || day < 1 || day > r.W.LoginRewards.Count)
                {
                    throw new PageError(Err.NEED_SYNC_LOGINREWARD_DAY, "day differs");
                }
                Reward reward = r.W.LoginRewards[day - 1];
                if (reward.Type != type || reward.Id != id || reward.Count != count)
                {
                    throw new PageError(Err.NEED_SYNC_LOGINREWARD_ITEM, "reward differs");
                }
                Grant(u, type, id, count);
                u.LastLoginRewardDay = r.Now.Date;
                u.NextLoginRewardDay = day % r.W.LoginRewards.Count + 1;
                return new { result = 0, rewardLoginDay = day, rewardItemType = type, rewardItemID = id, rewardItemCount = count };
            });

            // Paid once, when the player holds every condition (item type, id, count; type 0 = none).
            Json("ajax_CompleteCollectQuest", r =>
            {
                User u = r.User();
                int questId = r.I("collect_quest_id");
                if (u.CollectQuestsDone.Contains(questId))
                {
                    throw new PageError(Err.COLLECTQUEST_ALREADY_COMPLETE, "done");
                }
                for (int n = 1; n <= 3; n++)
                {
                    int type = r.I("condition_" + n + "_type");
                    if (type != 0 && Holding(u, type, r.I("condition_" + n + "_id")) < r.I("condition_" + n + "_count"))
                    {
                        throw new PageError(Err.COLLECTQUEST_NOT_ENOUGH_CONDITION, "condition " + n);
                    }
                }
                int rewardType = r.I("reward_item_type");
                int rewardId = r.I("reward_item_id");
                int rewardCount = r.I("reward_item_count");
                Grant(u, rewardType, rewardId, rewardCount);
                u.CollectQuestsDone.Add(questId);
                return new { result = 0, collectQuestID = questId, rewardItemType = rewardType, rewardItemID = rewardId, rewardItemCount = rewardCount };
            });
        }
    }
}
