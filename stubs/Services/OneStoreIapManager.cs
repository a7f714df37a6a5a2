// Stand-in for the project's OneStoreIapManager (its wrapper around ONE store in-app payment): no ONE store here; every payment answers failure, unpaid.
using UnityEngine;

public class OneStoreIapManager : MonoBehaviour
{
    public delegate void delegate_PaymentResult(bool result, string orderId, string signData);

    public void RequestPaymenet(string productId, string productName, delegate_PaymentResult onComplete)
    {
        Debug.Log("OneStore RequestPaymenet " + productId + " (" + productName + "): no ONE store here, not paid");
        onComplete(false, string.Empty, string.Empty);
    }
}
