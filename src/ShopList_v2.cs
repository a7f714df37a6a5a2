using System.Collections.Generic;

/// <summary>
/// Has the same shop entry shape as ShopList, but its entries add product_id and drop idx, and the
/// list itself carries a market_type next to its version.
/// </summary>
public class ShopList_v2
{
    public class ShopInfo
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

    public string m_Version;

    public int market_type;

    public List<ShopInfo> shopInfos;
}
