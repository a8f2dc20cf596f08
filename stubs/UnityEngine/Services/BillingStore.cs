// Stand-in for the app store's billing service (Unity IAP): it knows the products it was started
// with and answers every purchase unpaid, as a device with no store account would. Only a test may
// make it answer paid (AnswerPaidForTests); nothing in the game or the host calls that.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum PurchaseResult
    {
        Paid,
        Unpaid,
        Failed
    }

    public static class BillingStore
    {
        private static readonly List<string> products = new List<string>();
        private static bool answerPaid;

        public static bool IsInitialized { get; private set; }

        public static void Initialize(IEnumerable<string> productIds)
        {
            products.Clear();
            products.AddRange(productIds);
            IsInitialized = true;
            Debug.Log("Billing store: started with products " + string.Join(", ", products));
        }

        public static PurchaseResult Purchase(string productId, out string reason)
        {
            PurchaseResult result;
            if (!IsInitialized)
            {
                result = PurchaseResult.Failed;
                reason = "the store is not initialized";
            }
            else if (!products.Contains(productId))
            {
                result = PurchaseResult.Failed;
                reason = "the store has no product " + productId;
            }
            else if (answerPaid)
            {
                result = PurchaseResult.Paid;
                reason = "paid";
            }
            else
            {
                result = PurchaseResult.Unpaid;
                reason = "the payment was not made (no store account on this device)";
            }

            Debug.Log("Billing store: purchase " + productId + " -> " + result);
            return result;
        }

        // For tests only: from now on purchases of known products answer paid.
        public static void AnswerPaidForTests()
        {
            answerPaid = true;
        }

        // Back to the normal answer: unpaid.
        public static void AnswerUnpaid()
        {
            answerPaid = false;
        }
    }
}
