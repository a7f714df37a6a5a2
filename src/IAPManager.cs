using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// Wraps Unity IAP: registers every listed product as consumable and hands the purchase token and
/// order id to the caller's callback.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public delegate void delegate_ResultHandler(bool arg_connection);
    public delegate void delegate_ResultHandler_Purchase(bool arg_result, string arg_token, Dictionary<ClientConsts.TapjoyTrackIAP, string> arg_TrackData);

    private delegate_ResultHandler m_ResultHandler = null;
    private delegate_ResultHandler_Purchase m_ResultHandler_Purchase = null;

    private Dictionary<ClientConsts.TapjoyTrackIAP, string> TrackData;

    public Dictionary<string, Dictionary<string, string>> RestoreList = new Dictionary<string, Dictionary<string, string>>();

    private Dictionary<string, string> ProductJSON;

    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// The handler is stored even when already connected, but it is only called from the Unity IAP
    /// init callbacks.
    /// </summary>
    public void Connect(delegate_ResultHandler a_ResultHandler)
    {
        m_ResultHandler = a_ResultHandler;

        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var item in Memory.Instance.IAPID_List)
        {
            // "-" entries in the ID list are skipped and never registered.
            if (item != "-")
            {
                // Add products
                Debug.Log(item);
                builder.AddProduct(item, ProductType.Consumable);
            }
        }

        UnityPurchasing.Initialize(this, builder);
    }

    bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Only one purchase callback is kept; a second call before the first completes replaces it.
    /// </summary>
    public void Purchase(string iap_id, delegate_ResultHandler_Purchase a_ResultHandler)
    {
        m_ResultHandler_Purchase = a_ResultHandler;
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(iap_id);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                PublicManager.m_MainController.Alert("FAIL. Not purchasing product", msystem.TextLoad(3), 0);
                // Failure is reported synchronously in this case, before Purchase returns.
                m_ResultHandler_Purchase(false, null, null);
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            PublicManager.m_MainController.Alert("FAIL. Not initialized.", msystem.TextLoad(3), 0);
            m_ResultHandler_Purchase(false, null, null);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Call the external initialization handler.
        m_ResultHandler(true);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        PublicManager.m_MainController.Alert("Store Initialize Failed", msystem.TextLoad(3), 0);
        m_ResultHandler(false);
    }

    // IAP 결제 성공 후 처리
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
     
        TrackData = new Dictionary<ClientConsts.TapjoyTrackIAP, string>();
        var result = MiniJSON.Json.Deserialize(args.purchasedProduct.receipt) as Dictionary<string, object>;
        var PayLoadObj = MiniJSON.Json.Deserialize(result["Payload"].ToString()) as Dictionary<string, object>;
        var jsonObj_aos = MiniJSON.Json.Deserialize(PayLoadObj["json"].ToString()) as Dictionary<string, object>;

        TrackData.Add(ClientConsts.TapjoyTrackIAP.AOS_skuDetail, PayLoadObj["skuDetails"].ToString());
        TrackData.Add(ClientConsts.TapjoyTrackIAP.AOS_purchaseData, PayLoadObj["json"].ToString());
        TrackData.Add(ClientConsts.TapjoyTrackIAP.AOS_dataSignature, PayLoadObj["signature"].ToString());
                
        RequsetBuyStoreItem(args.purchasedProduct.transactionID, jsonObj_aos["purchaseToken"].ToString());

        return PurchaseProcessingResult.Complete;
    }
    
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        PublicManager.m_MainController.Alert("Store Purchase Failed", msystem.TextLoad(3), 0);
        m_ResultHandler_Purchase(false, null, null);
    }

    private void RequsetBuyStoreItem(string orderID, string Token)
    {
        // Token and order id are joined as "token;orderId" in one string for the caller.
        m_ResultHandler_Purchase(true, Token + ";" + orderID, TrackData);     
    }

    private void RequsetBuyStoreItem(string Recipt)
    {
        m_ResultHandler_Purchase(true, Recipt, TrackData);
    }
}
