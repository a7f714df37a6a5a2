// Plain stand-in for the game's server: currency, illustrations, inventory, shop, badges and material pages; not the real server.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    public static partial class Pages
    {
        /// <summary>"SEED#ITEM_f1_f2..": field i is "1" when illustration i is owned.</summary>
        private static string IllustString(World w, User u)
        {
            int slots = w.IllustSlots;
            foreach (int id in u.Illusts)
            {
                slots = Math.Max(slots, id);
            }
            StringBuilder text = new StringBuilder("SEED#ITEM");
            for (int i = 1; i <= slots; i++)
            {
                text.Append(u.Illusts.Contains(i) ? "_1" : "_0");
            }
            return text.ToString();
        }

        private static void RegisterItems()
        {
            Json("ajax_GetCurrency", r =>
            {
                User u = r.User();
                return new { result = 0, money = u.Money, star = u.Star, heart = u.Heart };
            });

            Json("ajax_GetIllust", r => new { result = 0, illust = IllustString(r.W, r.User()) });

            Json("ajax_GetInventoryValue", r =>
            {
                User u = r.User();
                int itemId = r.I("item_id");
                return new { result = 0, item_id = itemId, item_count = u.Get(u.Inventory, itemId) };
            });

            // Seeds, garden backgrounds, pots and skins are all illustrations bought once.
            Json("ajax_BuyIllust", r =>
            {
                User u = r.User();
                CheckCurrent(r, u, "current_money", "current_star");
                int illustId = r.I("illust_id");
                int money = r.I("money");
                int star = r.I("star");
                if (u.Illusts.Contains(illustId))
                {
                    throw new PageError(Err.NEED_SYNC_ILLUST, "owned");
                }
                Pay(u, money, star);
                u.Illusts.Add(illustId);
                return new { result = 0, illust_id = illustId, money = money, star = star };
            });

            Json("ajax_GetShopInfo_v2", r =>
            {
                if (r.W.FindByKey(r.S("UserKey")) == null)
                {
                    throw new PageError(Err.NotExistAccountFromUUID, "no account");
                }
                List<ShopItem> shown = new List<ShopItem>();
                foreach (ShopItem item in r.W.Shop)
                {
                    if (item.show != 0)
                    {
                        shown.Add(item);
                    }
                }
                return new { result = 0, m_Version = r.W.ShopVersion, market_type = r.I("market_type"), shopInfos = shown };
            });

            // The item is found by IAPID. price_type 0 is paid in the store (the receipt is taken as it
            // comes); other price types are user-data slots paid here. The merchandise is get_value of
            // get_type (a user-data slot, or the watering can's item id).
            Json("ajax_Purchase_v3", r =>
            {
                User u = r.W.FindByKey(r.S("UserKey"));
                if (u == null || u.Uuid != r.S("UUID"))
                {
                    throw new PageError(Err.Invalid_UUID, "invalid user");
                }
                if (r.S("ShopVersion") != r.W.ShopVersion)
                {
                    throw new PageError(Err.NEED_SYNC_SHOP, "shop version");
                }
                string iapId = r.S("IAPID");
                ShopItem item = r.W.Shop.Find(s => s.iap_id == iapId);
                if (item == null)
                {
                    throw new PageError(Err.NEED_SYNC_SHOP, "no item " + iapId);
                }
                if (r.I("Money") != u.Money || r.I("Star") != u.Star || r.I("Heart") != u.Heart)
                {
                    throw new PageError(Err.NEED_SYNC_CURRENCY, "currency differs");
                }
                if (item.price_type == 0)
                {
                    if (r.S("ReceiptToken", "").Length == 0)
                    {
                        throw new PageError(Err.Invalid_InputParammeter, "no receipt");
                    }
                }
                else
                {
                    if (Holding(u, 1, item.price_type) < item.price_value)
                    {
                        throw new PageError(Err.NEED_SYNC_CURRENCY, "not enough");
                    }
                    AddUserData(u, item.price_type, -item.price_value);
                }
                if (item.get_type == r.W.WateringCanItemId)
                {
                    u.Add(u.Inventory, item.get_type, item.get_value);
                }
                else
                {
                    AddUserData(u, item.get_type, item.get_value);
                }
                return new
                {
                    m_Result = 0,
                    m_PaymentType = item.price_type,
                    m_PaymentAmount = item.price_type == 0 ? 0 : item.price_value,
                    m_MerchandiseType = item.get_type,
                    m_MerchandiseAmount = item.get_value,
                };
            });

            Json("ajax_BuyBadge", r =>
            {
                User u = r.User();
                int badgeId = r.I("badge_id");
                int useMoney = r.I("use_money");
                int useStar = r.I("use_star");
                if (u.Badges.Contains(badgeId))
                {
                    throw new PageError(Err.BADGE_ALREADY_EXIST, "owned");
                }
                if (r.I("current_money") != u.Money || r.I("current_star") != u.Star)
                {
                    throw new PageError(Err.NEED_SYNC_CURRENCY, "currency differs");
                }
                if (useMoney < 0 || useStar < 0 || u.Money < useMoney || u.Star < useStar)
                {
                    throw new PageError(Err.BADGE_NOT_ENOUGH_MONEY, "not enough");
                }
                Pay(u, useMoney, useStar);
                u.Badges.Add(badgeId);
                return new { result = 0, badgeId = badgeId, useMoney = useMoney, useStar = useStar };
            });

            // Puts an owned badge (slot 1), emoticon (2) or pet (3) in its slot; badge 0 empties it.
            Json("ajax_ChangeBadge", r =>
            {
                User u = r.User();
                int badgeId = r.I("badge_id");
                int slot = r.I("badge_slot_number");
                if (slot < 1 || slot > 3)
                {
                    throw new PageError(Err.Invalid_InputParammeter, "bad slot");
                }
                if (badgeId != 0 && !u.Badges.Contains(badgeId))
                {
                    throw new PageError(Err.BADGE_NOT_EXIST, "not owned");
                }
                u.BadgeSlots[slot] = badgeId;
                return new { result = 0, badgeSlotNumber = slot, badgeId = badgeId };
            });

            // The free gacha: only when cool-time 4 is over; it then runs for endtime seconds.
            Json("ajax_GainMaterialForCooltime", r =>
            {
                User u = r.User();
                int id = r.I("material_id");
                int count = r.I("material_count");
                int endtime = r.I("endtime");
                CoolTime c = CoolTimeOf(u, 4);
                if (r.W.IsUsed(c))
                {
                    throw new PageError(Err.NEED_SYNC_COOLTIME, "cool-time running");
                }
                u.Add(u.Materials, id, Math.Max(0, count));
                SetCoolTime(r, u, 4, c != null ? c.ItemId : 0, endtime);
                return new { result = 0, material_id = id, material_count = count, endtime = endtime };
            });

            Json("ajax_AcquireMaterialForCurrency", r =>
            {
                User u = r.User();
                CheckCurrent(r, u, "current_money", "current_star");
                int id = r.I("material_id");
                int count = r.I("material_count");
                int money = r.I("money");
                int star = r.I("star");
                Pay(u, money, star);
                u.Add(u.Materials, id, Math.Max(0, count));
                return new { result = 0, material_id = id, material_count = count, money = money, star = star };
            });

            Json("ajax_AcquireMaterialForItem", r =>
            {
                User u = r.User();
                int itemId = r.I("item_id");
                int itemCount = r.I("item_count");
                int id = r.I("material_id");
                int count = r.I("material_count");
                if (r.I("current_item_count") != u.Get(u.Inventory, itemId) || itemCount < 0 || u.Get(u.Inventory, itemId) < itemCount)
                {
                    throw new PageError(Err.NEED_SYNC_INVENTORY, "inventory differs");
                }
                u.Add(u.Inventory, itemId, -itemCount);
                u.Add(u.Materials, id, Math.Max(0, count));
                return new { result = 0, material_id = id, material_count = count, item_id = itemId, item_count = itemCount };
            });

            Json("ajax_AcquireMaterialForMaterial", r =>
            {
                User u = r.User();
                CheckCurrent(r, u, "current_money", "current_star");
                int useId = r.I("use_material_id");
                int useCount = r.I("use_material_count");
                int id = r.I("material_id");
                int count = r.I("material_count");
                int money = r.I("money");
                int star = r.I("star");
                if (r.I("current_use_material_count") != u.Get(u.Materials, useId))
                {
                    throw new PageError(Err.NEED_SYNC_MATERIAL, "material differs");
                }
                if (u.Money < money || u.Star < star)
                {
                    throw new PageError(Err.NEED_SYNC_CURRENCY, "not enough");
                }
                TakeMaterial(u, useId, useCount);
                Pay(u, money, star);
                u.Add(u.Materials, id, Math.Max(0, count));
                return new { result = 0, use_material_id = useId, use_material_count = useCount, material_id = id, material_count = count, money = money, star = star };
            });

            Json("ajax_SellMaterial", r =>
            {
                User u = r.User();
                int id = r.I("use_material_id");
                int count = r.I("use_material_count");
                int money = r.I("money");
                if (r.I("current_use_material_count") != u.Get(u.Materials, id))
                {
                    throw new PageError(Err.NEED_SYNC_MATERIAL, "material differs");
                }
                TakeMaterial(u, id, count);
                u.Money += Math.Max(0, money);
                return new { result = 0, material_id = id, material_count = count, money = money };
            });

            // Up to three materials (id 0 = unused slot) and a price make one composite mandrake.
            Json("ajax_CompositeMandrake", r =>
            {
                User u = r.User();
                CheckCurrent(r, u, "current_money", "current_star");
                int[] ids = new int[4];
                int[] counts = new int[4];
                for (int n = 1; n <= 3; n++)
                {
                    ids[n] = r.I("use" + n + "_material_id");
                    counts[n] = r.I("use" + n + "_material_count");
                    if (ids[n] > 0 && (r.I("current_use" + n + "_material_count") != u.Get(u.Materials, ids[n]) || u.Get(u.Materials, ids[n]) < counts[n]))
                    {
                        throw new PageError(Err.NEED_SYNC_MATERIAL, "material differs");
                    }
                }
                int money = r.I("money");
                int star = r.I("star");
                int compositeId = r.I("mandrake_composite_id");
                Pay(u, money, star);
                for (int n = 1; n <= 3; n++)
                {
                    if (ids[n] > 0)
                    {
                        TakeMaterial(u, ids[n], counts[n]);
                    }
                }
                u.Add(u.Mandrakes, User.MandrakeKey(2, compositeId), 1);
                return new
                {
                    result = 0, mandrake_composite_id = compositeId, money = money, star = star,
                    use1_material_id = ids[1], use1_material_count = counts[1],
                    use2_material_id = ids[2], use2_material_count = counts[2],
                    use3_material_id = ids[3], use3_material_count = counts[3],
                };
            });
        }
    }
}
