/*
 * A shop entry: Purchase sends its id, lowercased, to the cash shop, and Reward fires the reward
 * event set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class IAPItem : MonoBehaviour {
    public string id;
    public Text priceText;

    [HideInInspector]
    public CashShopUIPage cashShop;

    public UnityEvent reward;

    public void Purchase() {
        id = id.ToLower();
        cashShop.BuyProductID(id);
    }

    public void Reward() {
        reward.Invoke();
    }

}
