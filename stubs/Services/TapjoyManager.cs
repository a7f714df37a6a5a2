// Stand-in for the project's TapjoyManager (its wrapper around the Tapjoy SDK): no Tapjoy service here; each call is logged.
using System.Collections.Generic;
using UnityEngine;

public static class TapjoyManager
{
    public static void Tapjoy_SetUserID(string userId)
    {
        Debug.Log("Tapjoy_SetUserID: " + userId);
    }

    public static void Tapjoy_ShowPlacement(string placement)
    {
        Debug.Log("Tapjoy_ShowPlacement: " + placement);
    }

    public static void Tapjoy_TrackIAP(string productId, int price)
    {
        Debug.Log(string.Format("Tapjoy_TrackIAP: product {0}, price {1}", productId, price));
    }

    public static void Tapjoy_TrackIAP(Dictionary<ClientConsts.TapjoyTrackIAP, string> androidReceipt)
    {
        Debug.Log("Tapjoy_TrackIAP: Android receipt");
    }
}
