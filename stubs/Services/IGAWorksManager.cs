// Stand-in for the project's IGAWorksManager (its wrapper around the IGAWorks analytics/offerwall SDK): no IGAWorks service here; each call is logged.
using UnityEngine;

public static class IGAWorksManager
{
    public static void IGAW_SetUserID(string userId)
    {
        Debug.Log("IGAW_SetUserID: " + userId);
    }

    public static void IGAW_SetFirst(string key)
    {
        Debug.Log("IGAW_SetFirst: " + key);
    }

    public static void IGAW_ShowPromotion(string key)
    {
        Debug.Log("IGAW_ShowPromotion: " + key);
    }

    public static void IGAW_ShowOfferwall()
    {
        Debug.Log("IGAW_ShowOfferwall");
    }

    public static void IGAW_SetBuy(string orderId, string productId, string itemName, int price)
    {
        Debug.Log(string.Format("IGAW_SetBuy: order {0}, product {1}, item {2}, price {3}", orderId, productId, itemName, price));
    }
}
