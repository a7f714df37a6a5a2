// Plain stand-in for the game's server: its in-memory state (accounts and per-user data); not the real server.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class CoolTime
    {
        public int ItemId;
        /// <summary>Length in seconds as set (endtime_scalar_origin).</summary>
        public int Length;
        public DateTime End;
    }

    public class Flower
    {
        public long PodKey;
        public int PodId;
        public int MandrakeId;
        public int Rare;
        public int SeedType;
        /// <summary>Growing time in seconds, shortened by watering (endtime_scalar).</summary>
        public int Length;
        /// <summary>Growing time as planted (endtime_scalar_origin).</summary>
        public int OriginLength;
        public DateTime Start;
    }

    public class Mail
    {
        public long Idx;
        public int ItemType;
        public int ItemId;
        public int ItemCount;
        public bool Received;
        public DateTime Sent;
        public string Title;
        public string Message;
    }

    public class Explore
    {
        public int ExploreId;
        public DateTime End;
        public int RewardType;
        public int RewardId;
        public int RewardCount;
        public bool Unlimited;
        public List<string> Helpers = new List<string>();
    }

    /// <summary>A helper's claim for having helped Owner's exploration.</summary>
    public class Help
    {
        public string Owner;
        public string Helper;
        public DateTime Used;
        public bool Claimable;
        public bool Claimed;
    }

    public class ShopItem
    {
        public int id;
        public string icon;
        public string description;
        public int get_type;
        public int get_value;
        public int price_type;
        public int price_value;
        public string iap_id;
        public string product_id;
        public int dc;
        public int show_new;
        public int price_ios;
        public int price_android;
        public int show;
    }

    public class Reward
    {
        public int Type;
        public int Id;
        public int Count;

        public Reward(int type, int id, int count)
        {
            Type = type;
            Id = id;
            Count = count;
        }
    }

    public class GameEvent
    {
        public int event_key;
        public short event_type;
        public int excute_id;
        public bool is_repeat;
        public string name;
        public DateTime Start;
        public DateTime End;
    }

    public class User
    {
        public string Uuid;
        public string UserKey;
        public string SvKey;
        /// <summary>0 guest, 1 Facebook, 2 own id.</summary>
        public int AccountType;
        public string AccountId = "";
        public string Password = "";
        public string Question = "";
        public string Answer = "";
        public string FacebookToken = "";
        public bool PushEnabled = true;
        public DateTime LastLogin;

        // Public profile; nick and comment are kept URL-escaped, as the client sends and reads them.
        public string Nick = "";
        public string Comment = "";
        public string Avata = "0";
        public string AvataIllust = "0";
        public string CntMandrake = "0";
        public string CntIllust = "0";
        public int[] BadgeSlots = new int[4];
        public HashSet<int> Badges = new HashSet<int>();

        // Slots of "USER#DATA": 1 money, 2 star, 8 heart.
        public int Money;
        public int Star;
        public int Heart;
        public Dictionary<int, int> Inventory = new Dictionary<int, int>();
        public Dictionary<int, int> Materials = new Dictionary<int, int>();
        /// <summary>Key: mandrake type (0 normal, 1 rare, 2 composite) * 100000 + id.</summary>
        public Dictionary<int, int> Mandrakes = new Dictionary<int, int>();
        public HashSet<int> Illusts = new HashSet<int>();
        public Dictionary<int, CoolTime> CoolTimes = new Dictionary<int, CoolTime>();
        public SortedDictionary<int, Flower> Flowers = new SortedDictionary<int, Flower>();

        public HashSet<string> Friends = new HashSet<string>();
        /// <summary>Uuids that asked to become this user's friend, oldest first.</summary>
        public List<string> FriendRequests = new List<string>();
        /// <summary>Friend uuid -> day this user last sent them a present.</summary>
        public Dictionary<string, DateTime> PresentSent = new Dictionary<string, DateTime>();
        /// <summary>Friend uuid -> presents from them not yet taken.</summary>
        public Dictionary<string, int> PresentsWaiting = new Dictionary<string, int>();

        public List<Mail> Mails = new List<Mail>();
        public long NextMailIdx = 1;

        public int NextLoginRewardDay = 1;
        public DateTime LastLoginRewardDay = DateTime.MinValue;

        public Explore Running;
        public Dictionary<int, int> ExploredCount = new Dictionary<int, int>();
        public Dictionary<int, int[]> TreasureSlots = new Dictionary<int, int[]>();
        public HashSet<int> TreasureDone = new HashSet<int>();

        public HashSet<int> CollectQuestsDone = new HashSet<int>();
        public HashSet<string> CouponsUsed = new HashSet<string>();

        public DateTime AdsDay = DateTime.MinValue;
        public int AdsPlayToday;
        public int AdsPlayTotal;
        public DateTime AdsCooldownEnd = DateTime.MinValue;

        public string RecommendSerial;
        public int RecommendedCount;
        public string RecommendedTarget;

        public int Get(Dictionary<int, int> table, int id)
        {
            int value;
            return table.TryGetValue(id, out value) ? value : 0;
        }

        public void Add(Dictionary<int, int> table, int id, int delta)
        {
            table[id] = Get(table, id) + delta;
        }

        public static int MandrakeKey(int type, int id)
        {
            return type * 100000 + id;
        }
    }

    /// <summary>
    /// Everything the server keeps. Pages run one at a time under a lock on this object.
    /// The tables below are the server's own settings; tests and the start may change them before use.
    /// </summary>
    public class World
    {
        public Dictionary<string, User> Users = new Dictionary<string, User>();
        public List<Help> Helps = new List<Help>();
        public long NextPodKey = 1000;
        private readonly Random random = new Random();

        /// <summary>Flowers per garden; must be at least db_setting use_flower_count.</summary>
        public int FlowerSlots = 20;
        /// <summary>Fields in the "SEED#ITEM" illustration string (grows to the highest owned id).</summary>
        public int IllustSlots = 300;
        public int StartMoney = 1000;
        public int StartStar = 10;
        public int StartHeart = 0;
        public int StartWateringCans = 3;
        public int WateringCanItemId = 140;
        /// <summary>A new garden: every flower slot starts with this mandrake, grown after this many seconds.</summary>
        public int StartFlowerMandrakeId = 1;
        public int StartFlowerSeconds = 60;
        /// <summary>Cool-times of a new account: id -> item id (all ready at once): the sprinkler and the two ladybugs.
        /// The pots (ids 5..9) are planted by the tutorial.</summary>
        public Dictionary<int, int> StartCoolTimes = new Dictionary<int, int> { { 1, 1 }, { 10, 1 }, { 11, 1 } };
        public int MaxFriends = 50;
        public int FriendPageSize = 5;
        public int MailPageSize = 10;
        public int HelpCooldownSeconds = 3600;
        public int HelpRewardMoney = 100;
        public int AdsDailyLimit = 5;
        public int PresentItemCount = 1;

        public string ShopVersion = "1";
        public List<ShopItem> Shop = new List<ShopItem>
        {
            new ShopItem { id = 1, icon = "icon_star", description = "Star x10", get_type = 2, get_value = 10, price_type = 0, price_value = 1200, iap_id = "star_10", product_id = "star_10", price_ios = 120, price_android = 1200, show = 1 },
            new ShopItem { id = 2, icon = "icon_star", description = "Star x60", get_type = 2, get_value = 60, price_type = 0, price_value = 6000, iap_id = "star_60", product_id = "star_60", price_ios = 600, price_android = 6000, show = 1 },
            new ShopItem { id = 3, icon = "icon_money", description = "Coin x1000", get_type = 1, get_value = 1000, price_type = 2, price_value = 5, iap_id = "money_1000", product_id = "-", price_ios = 5, price_android = 5, show = 1 },
            new ShopItem { id = 4, icon = "icon_water", description = "Watering can x5", get_type = 140, get_value = 5, price_type = 2, price_value = 3, iap_id = "water_5", product_id = "-", price_ios = 3, price_android = 3, show = 1 },
        };
        public List<Reward> LoginRewards = new List<Reward>
        {
            new Reward(1, 1, 100), new Reward(1, 1, 200), new Reward(2, 140, 1), new Reward(1, 1, 300),
            new Reward(1, 2, 1), new Reward(2, 140, 2), new Reward(1, 2, 3),
        };
        /// <summary>Coupon serial -> reward sent by mail; expiry per serial.</summary>
        public Dictionary<string, Reward> Coupons = new Dictionary<string, Reward> { { "WELCOME", new Reward(1, 2, 5) } };
        public Dictionary<string, DateTime> CouponExpiry = new Dictionary<string, DateTime>();
        public List<Reward> RecommendRewards = new List<Reward> { new Reward(1, 2, 5) };
        public List<GameEvent> Events = new List<GameEvent>();

        public DateTime Now { get { return DateTime.Now; } }

        public string NewKey(int length)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            char[] text = new char[length];
            for (int i = 0; i < length; i++)
            {
                text[i] = chars[random.Next(chars.Length)];
            }
            return new string(text);
        }

        public int Next(int min, int max)
        {
            return random.Next(min, max);
        }

        public User NewUser(int accountType, string accountId)
        {
            User user = new User();
            user.Uuid = Guid.NewGuid().ToString("N");
            user.UserKey = Guid.NewGuid().ToString("N");
            user.SvKey = NewKey(10);
            user.AccountType = accountType;
            user.AccountId = accountId ?? "";
            user.LastLogin = Now;
            user.Money = StartMoney;
            user.Star = StartStar;
            user.Heart = StartHeart;
            user.Inventory[WateringCanItemId] = StartWateringCans;
            for (int pod = 1; pod <= FlowerSlots; pod++)
            {
                Flower flower = new Flower();
                flower.PodKey = NextPodKey++;
                flower.PodId = pod;
                flower.MandrakeId = StartFlowerMandrakeId;
                flower.Length = StartFlowerSeconds;
                flower.OriginLength = StartFlowerSeconds;
                flower.Start = Now;
                user.Flowers[pod] = flower;
            }
            foreach (KeyValuePair<int, int> pair in StartCoolTimes)
            {
                user.CoolTimes[pair.Key] = new CoolTime { ItemId = pair.Value, Length = 0, End = Now };
            }
            Users[user.Uuid] = user;
            return user;
        }

        public User FindByKey(string userKey)
        {
            foreach (User user in Users.Values)
            {
                if (user.UserKey == userKey)
                {
                    return user;
                }
            }
            return null;
        }

        public User FindByAccount(int accountType, string accountId)
        {
            foreach (User user in Users.Values)
            {
                if (user.AccountType == accountType && user.AccountId == accountId)
                {
                    return user;
                }
            }
            return null;
        }

        public Flower FindFlower(User user, long podKey)
        {
            foreach (Flower flower in user.Flowers.Values)
            {
                if (flower.PodKey == podKey)
                {
                    return flower;
                }
            }
            return null;
        }

        public bool IsUsed(CoolTime coolTime)
        {
            return coolTime != null && coolTime.End > Now.AddSeconds(1);
        }

        public bool SameDay(DateTime a, DateTime b)
        {
            return a.Date == b.Date;
        }
    }
}
