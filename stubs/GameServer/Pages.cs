// Plain stand-in for the game's server: page table, request reading and reply writing; not the real server.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text.Json;
using System.Xml.Linq;

namespace GameServer
{
    /// <summary>An answer with a GlobalConsts.ErrorNumber code instead of the page's normal reply.</summary>
    public class PageError : Exception
    {
        public readonly int Code;

        public PageError(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    /// <summary>The codes of GlobalConsts.ErrorNumber that the server answers with.</summary>
    public static class Err
    {
        public const int Success = 0;
        public const int UnkownFailed = 2;
        public const int Invalid_UUID = 201;
        public const int Invalid_InputParammeter = 202;
        public const int NotExistAccountFromID = 500;
        public const int IsExistAccountFromID = 501;
        public const int NotExistAccountFromUUID = 502;
        public const int WrongPassword = 504;
        public const int NEED_SYNC_CURRENCY = 511;
        public const int NEED_SNYC_FLOWERS = 512;
        public const int NEED_SYNC_INVENTORY = 515;
        public const int NEED_SYNC_ILLUST = 517;
        public const int NEED_SYNC_SHOP = 520;
        public const int SAME_NICK = 532;
        public const int FRIEND_FULL = 533;
        public const int FRIEND_TARGET_FULL = 534;
        public const int NEED_SYNC_MATERIAL = 535;
        public const int NEED_SYNC_COOLTIME = 537;
        public const int NOT_EXIST_FRIEND = 542;
        public const int Duplicated_Nick_Name = 545;
        public const int InvalidExplorationID = 546;
        public const int ExistRunningExplore = 547;
        public const int NotExistRunningExpore = 548;
        public const int CannotHelpedExploreFriend = 549;
        public const int CannotSuccessExplore = 550;
        public const int INVALID_REWARD_ITEM = 553;
        public const int INVALID_EVENT_INFO = 558;
        public const int REWARD_SYSTEM_ALREADY_ACQUIRE = 561;
        public const int TREASURE_HUNT_FAILED_COMPLETE = 563;
        public const int NEED_SYNC_LOGINREWARD_ITEM = 565;
        public const int NEED_SYNC_LOGINREWARD_DAY = 566;
        public const int COUPON_INVALID = 601;
        public const int COUPON_ALREADY_EXPIRED = 603;
        public const int COUPON_ALREADY_USED = 605;
        public const int RECOMMAND_FAIELD_REGISTER_TARGET_NOT_EXISTS = 612;
        public const int RECOMMEND_FAIELD_REGISTER_TARGET_ALREADY_RECOMMENDED = 613;
        public const int COLLECTQUEST_NOT_ENOUGH_CONDITION = 632;
        public const int COLLECTQUEST_ALREADY_COMPLETE = 633;
        public const int UNITY_ADS_NOT_EXPIRE_COOLDOWN = 641;
        public const int UNITY_ADS_NOT_ENOUGH_DAILY_PLAY_COUNT = 642;
        public const int NEED_SYNC_UNITY_ADS = 643;
        public const int BADGE_NOT_ENOUGH_MONEY = 644;
        public const int BADGE_ALREADY_EXIST = 645;
        public const int BADGE_NOT_EXIST = 646;
    }

    /// <summary>One request: the form fields and the world they act on.</summary>
    public class Req
    {
        public readonly World W;
        private readonly NameValueCollection form;

        public Req(World world, NameValueCollection form)
        {
            W = world;
            this.form = form;
        }

        public DateTime Now { get { return W.Now; } }

        public bool Has(string key)
        {
            return form[key] != null;
        }

        /// <summary>A field that must be sent; missing gives Invalid_InputParammeter.</summary>
        public string S(string key)
        {
            string value = form[key];
            if (value == null)
            {
                throw new PageError(Err.Invalid_InputParammeter, "missing " + key);
            }
            return value;
        }

        public string S(string key, string fallback)
        {
            return form[key] ?? fallback;
        }

        public int I(string key)
        {
            long value = L(key);
            if (value < int.MinValue || value > int.MaxValue)
            {
                throw new PageError(Err.Invalid_InputParammeter, "bad " + key);
            }
            return (int)value;
        }

        public int I(string key, int fallback)
        {
            return Has(key) ? I(key) : fallback;
        }

        public long L(string key)
        {
            string text = S(key);
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new PageError(Err.Invalid_InputParammeter, "bad " + key);
            }
            return (long)value;
        }

        private static readonly string[] uuidNames = { "uuid", "UUID", "UUID_Player", "uuid_sender", "SenderUUID" };
        private static readonly string[] keyNames = { "user_key", "UserKey" };

        /// <summary>
        /// The sender, named by its uuid (under any of the names the pages use) and its user key.
        /// Unknown uuid: NotExistAccountFromUUID; wrong key: Invalid_UUID.
        /// </summary>
        public User User()
        {
            string uuid = First(uuidNames);
            string key = First(keyNames);
            if (uuid == null || key == null)
            {
                throw new PageError(Err.Invalid_InputParammeter, "missing uuid or user_key");
            }
            User user;
            if (!W.Users.TryGetValue(uuid, out user))
            {
                throw new PageError(Err.NotExistAccountFromUUID, "no account " + uuid);
            }
            if (user.UserKey != key)
            {
                throw new PageError(Err.Invalid_UUID, "wrong user key");
            }
            return user;
        }

        private string First(string[] names)
        {
            foreach (string name in names)
            {
                if (form[name] != null)
                {
                    return form[name];
                }
            }
            return null;
        }

        public User Other(string uuid)
        {
            User user;
            if (!W.Users.TryGetValue(uuid, out user))
            {
                throw new PageError(Err.NOT_EXIST_FRIEND, "no account " + uuid);
            }
            return user;
        }
    }

    public static partial class Pages
    {
        public class Reply
        {
            public string ContentType;
            public string Body;
        }

        private delegate object Handler(Req r);

        private enum Kind { Json, Xml, NoneData }

        private class Page
        {
            public Kind Kind;
            public Handler Run;
        }

        private static readonly Dictionary<string, Page> table = new Dictionary<string, Page>(StringComparer.OrdinalIgnoreCase);

        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

        private static void Json(string name, Handler run)
        {
            table[name] = new Page { Kind = Kind.Json, Run = run };
        }

        private static void Xml(string name, Handler run)
        {
            table[name] = new Page { Kind = Kind.Xml, Run = run };
        }

        private static void NoneData(string name, Handler run)
        {
            table[name] = new Page { Kind = Kind.NoneData, Run = run };
        }

        static Pages()
        {
            RegisterAccount();
            RegisterGarden();
            RegisterItems();
            RegisterExplore();
            RegisterFriends();
            RegisterMail();
        }

        /// <summary>null when the page is unknown.</summary>
        public static Reply Answer(World world, string name, NameValueCollection form)
        {
            Page page;
            if (!table.TryGetValue(name, out page))
            {
                return null;
            }

            object body;
            lock (world)
            {
                try
                {
                    body = page.Run(new Req(world, form));
                }
                catch (PageError e)
                {
                    body = ErrorBody(page.Kind, e.Code, e.Message);
                }
            }

            if (page.Kind == Kind.Xml)
            {
                XElement root = (XElement)body;
                return new Reply { ContentType = "text/xml; charset=utf-8", Body = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root.ToString(SaveOptions.DisableFormatting) };
            }
            return new Reply { ContentType = "application/json; charset=utf-8", Body = JsonSerializer.Serialize(body, jsonOptions) };
        }

        /// <summary>
        /// JSON pages carry the code in every spelling their reply classes read ("result", "m_Result",
        /// "is_success" false); XML pages answer &lt;error code=".."/&gt;.
        /// </summary>
        private static object ErrorBody(Kind kind, int code, string message)
        {
            if (kind == Kind.Xml)
            {
                return new XElement("error", new XAttribute("code", code), new XAttribute("message", message));
            }
            if (kind == Kind.NoneData)
            {
                return new { result = code, message = message };
            }
            return new { result = code, m_Result = code, is_success = false, result_text = message };
        }

        private static object Ok()
        {
            return new { result = 0, message = "" };
        }

        // ---- shared rules ----

        /// <summary>Checks the balances the client believes it has, where it sends them.</summary>
        private static void CheckCurrent(Req r, User u, string moneyKey, string starKey)
        {
            if ((moneyKey != null && r.Has(moneyKey) && r.I(moneyKey) != u.Money) || (starKey != null && r.Has(starKey) && r.I(starKey) != u.Star))
            {
                throw new PageError(Err.NEED_SYNC_CURRENCY, "currency differs");
            }
        }

        /// <summary>Takes money and stars, or fails with NEED_SYNC_CURRENCY leaving both untouched.</summary>
        private static void Pay(User u, int money, int star)
        {
            if (money < 0 || star < 0 || u.Money < money || u.Star < star)
            {
                throw new PageError(Err.NEED_SYNC_CURRENCY, "not enough currency");
            }
            u.Money -= money;
            u.Star -= star;
        }

        private static void AddUserData(User u, int slot, int count)
        {
            switch (slot)
            {
                case 1: u.Money += count; break;
                case 2: u.Star += count; break;
                case 8: u.Heart += count; break;
                default: throw new PageError(Err.INVALID_REWARD_ITEM, "no user data slot " + slot);
            }
        }

        /// <summary>
        /// Gives an item by the client's item types: 1 user data, 2 inventory, 3/4/5 mandrake
        /// (normal/rare/composite), 6 material, 8 badge, 9 illustration.
        /// </summary>
        private static void Grant(User u, int type, int id, int count)
        {
            switch (type)
            {
                case 0: break;
                case 1: AddUserData(u, id, count); break;
                case 2: u.Add(u.Inventory, id, count); break;
                case 3: u.Add(u.Mandrakes, User.MandrakeKey(0, id), count); break;
                case 4: u.Add(u.Mandrakes, User.MandrakeKey(1, id), count); break;
                case 5: u.Add(u.Mandrakes, User.MandrakeKey(2, id), count); break;
                case 6: u.Add(u.Materials, id, count); break;
                case 8: u.Badges.Add(id); break;
                case 9: u.Illusts.Add(id); break;
                default: throw new PageError(Err.INVALID_REWARD_ITEM, "no item type " + type);
            }
        }

        /// <summary>How many of an item the user holds, by the same item types.</summary>
        private static int Holding(User u, int type, int id)
        {
            switch (type)
            {
                case 1: return id == 1 ? u.Money : id == 2 ? u.Star : id == 8 ? u.Heart : 0;
                case 2: return u.Get(u.Inventory, id);
                case 3: return u.Get(u.Mandrakes, User.MandrakeKey(0, id));
                case 4: return u.Get(u.Mandrakes, User.MandrakeKey(1, id));
                case 5: return u.Get(u.Mandrakes, User.MandrakeKey(2, id));
                case 6: return u.Get(u.Materials, id);
                case 8: return u.Badges.Contains(id) ? 1 : 0;
                case 9: return u.Illusts.Contains(id) ? 1 : 0;
                default: return 0;
            }
        }

        private static void TakeMaterial(User u, int id, int count)
        {
            if (count < 0 || u.Get(u.Materials, id) < count)
            {
                throw new PageError(Err.NEED_SYNC_MATERIAL, "not enough material " + id);
            }
            u.Add(u.Materials, id, -count);
        }

        private static void SendMail(User u, DateTime now, int type, int id, int count, string title, string message)
        {
            u.Mails.Add(new Mail { Idx = u.NextMailIdx++, ItemType = type, ItemId = id, ItemCount = count, Sent = now, Title = title, Message = message });
        }
    }
}
