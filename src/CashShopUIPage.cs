using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The cash shop page. Each IAPItem under it is a product of the app store; a product's reward is
/// given only when the store answers that it was paid for.
/// </summary>
public class CashShopUIPage : UIPage {
    private IAPItem[] products = new IAPItem[0];

    /// <summary>
    /// Hands every product under the page (shown or not) this page, and starts the store with
    /// their ids.
    /// </summary>
    public void InitializePurchasing() {
        products = GetComponentsInChildren<IAPItem>(true);

        List<string> ids = new List<string>();
        for (int i = 0; i < products.Length; i++) {
            products[i].cashShop = this;
            ids.Add(products[i].id.ToLower());
        }

        BillingStore.Initialize(ids);
    }

    public void BuyProductID(string productId) {
        IAPItem product = null;
        for (int i = 0; i < products.Length; i++) {
            if (products[i].id.ToLower() == productId.ToLower()) {
                product = products[i];
                break;
            }
        }

        string reason;
        PurchaseResult result = BillingStore.Purchase(productId.ToLower(), out reason);

        if (result == PurchaseResult.Paid) {
            Debug.Log("Purchase complete: " + productId);
            product.Reward();
        } else {
            Debug.Log("Purchase of " + productId + " not completed (" + result + "): " + reason);
        }
    }
}
