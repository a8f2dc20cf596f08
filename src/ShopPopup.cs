/*
 * Shows the item detail popup for buying from a stall, selling from the inventory, or just viewing
 * an item. Each Open coroutine loads the item, chooses which buttons appear and waits while
 * visible stays true, so a caller that yields on it resumes only after Close. Update fades the
 * panel by visible. Selling tracks a quantity from 1 up to the stack size and pays half the item
 * price for each, rounded down.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShopPopup : MonoBehaviour
{
    public bool visible;
    public CanvasGroup group;
    public Image itemIcon;
    public Text itemName;
    public Image priceBox;
    public Text price;
    public Text descriptionText;
    public GameObject _youBrokeBoy;
    public GameObject sellButton;
    public GameObject buyButton;
    private GameManager.Item currentItem;
    private int quantity;
    private int maxQuantity;
    public GameObject quantityUI;
    public Text quantityText;

	/// <summary>
	/// item is an index into GameManager's item list, as held in a stall slot's itemNumber.
	/// </summary>
	public IEnumerator OpenBuy(int item)
    {
        visible = true;
        LoadItem(GameManager.instance._items[item]);
        buyButton.gameObject.SetActive(true);
        sellButton.gameObject.SetActive(false);
        quantityUI.gameObject.SetActive(false);
        while (visible)
            yield return null;
    }

    public IEnumerator OpenDefault(int inventory)
    {
        // While a UI page is open, the inventory slot is offered for sale; otherwise the popup
        // only shows the item, with no price and no buttons.
        if (UIController.instance.PagesActive())
        {
            yield return (StartCoroutine(OpenSell(inventory)));
        }
        else
        {
            visible = true;
            LoadItem(GameManager.instance._items[GameManager.instance._save.inventoryItems[inventory].GetNum()]);
            buyButton.gameObject.SetActive(false);
            sellButton.gameObject.SetActive(false);
            quantityUI.gameObject.SetActive(false);
            // LoadItem always turns the price box on, so it is hidden again after loading.
            priceBox.gameObject.SetActive(false);
            while (visible)
                yield return null;
        }
    }

    public IEnumerator OpenSell(int inventory)
    {
        visible = true;
        quantity = 1;
        LoadItem(GameManager.instance._save.inventoryItems[inventory].GetItem(), true);
        // The quantity stepper appears only for stacks larger than one, and maxQuantity caps
        // AddQuantity.
        if (GameManager.instance._save.inventoryItems[inventory].quantity > 1)
        {
            quantityUI.gameObject.SetActive(true);
            quantityText.text = quantity.ToString();
            maxQuantity = GameManager.instance._save.inventoryItems[inventory].quantity;
        }
        else
        {
            maxQuantity = 1;
            quantityUI.gameObject.SetActive(false);
        }
        buyButton.gameObject.SetActive(false);
        // Stall items can't be sold, so both the sell button and the price are hidden for them.
        if (!GameManager.instance._save.inventoryItems[inventory].GetItem().stallItem)
        {
            sellButton.gameObject.SetActive(true);
            priceBox.gameObject.SetActive(true);
        }
        else
        {
            sellButton.gameObject.SetActive(false);
            priceBox.gameObject.SetActive(false);
        }
        while (visible)
            yield return null;
	}

	public void LoadItem(GameManager.Item _item, bool sell = false)
    {
        currentItem = _item;
        itemIcon.sprite = _item.icon;
        itemName.text = currentItem.name;
        descriptionText.text = currentItem.description;
        priceBox.gameObject.SetActive(true);
        if (sell)
        {
            // Selling pays half price by integer division, so a price of 7 shows 3.
            price.text = (currentItem.price / 2).ToString();
        }
        else
        {
            price.text = currentItem.price.ToString();
        }
    }

    public void Close()
    {
        visible = false;
        // Also clears the not-enough-carrots message so it is gone the next time the popup opens.
        _youBrokeBoy.gameObject.SetActive(false);
    }

    public void Buy()
    {
        // Without enough carrots, this shows the message and leaves the popup open with nothing
        // bought.
        if (GameManager.instance._save.carrots < currentItem.price)
        {
            _youBrokeBoy.gameObject.SetActive(true);
            return;
        }

        GameManager.instance.AddInventoryItem(currentItem);
        GameManager.instance.UseCarrots(currentItem.price);
        GameManager.instance.inventory.InventorySlotIn();

        // Buying this named item before tutorial progress 5 logs tutorial step 9, re-enables the
        // back button locked by ShopUIPage.Open and shows the item help.
        if (currentItem.name == "Ocean Hunter" && GameManager.instance._save.tutorialProgress < 5)
        {
            UnityEngine.Analytics.AnalyticsEvent.TutorialStep(9, "Tutorial");
            Debug.LogWarning("TUTORIAL_9");
            UIController.instance.backButton.interactable = true;
            UIController.instance.info.ShowInfo("Items", "You just bought a fishing rod! Tsuki will use items that you own randomly, some only at certain times of the day so be sure to check in often!");
        }
        if (currentItem.visibleItem != null)
            currentItem.visibleItem.SetActive(true);
        Close();
        UnityEngine.Analytics.AnalyticsEvent.ItemAcquired(UnityEngine.Analytics.AcquisitionType.Soft, "store", currentItem.price, currentItem.name, GameManager.instance._save.carrots);
    }

	public void Sell()
	{
		GameManager.instance.RemoveInventoryItem(currentItem, quantity);
		// The price is halved before multiplying, matching the displayed price: price 7 at
		// quantity 3 pays 3 * 3 = 9, not 10.
		GameManager.instance.AddCarrots(currentItem.price / 2 * quantity);
		GameManager.instance.inventory.InventorySlotIn();
		Close();
	}

    public void AddQuantity()
    {
        if (quantity < maxQuantity)
        {
            quantity++;
            quantityText.text = quantity.ToString();
            price.text = (currentItem.price/2 * quantity).ToString();
        }
    }

    public void SubtractQuantity()
    {
        if (quantity > 1)
        {
            quantity--;
            quantityText.text = quantity.ToString();
            price.text = (currentItem.price/2 * quantity).ToString();
        }
    }

    private void Update()
	{
        // Input is enabled or blocked at once, while alpha closes 15 * deltaTime of the remaining
        // gap each frame, so the fade eases out.
        group.interactable = group.blocksRaycasts = visible;
        if (visible)
        {
            // While the inventory is showing, the back button is hidden for as long as the popup
            // is open and shown again once it closes.
            if (GameManager.instance.inventory.Visible)
                UIController.instance.backButton.gameObject.SetActive(false);
           
            group.alpha = Mathf.Lerp(group.alpha, 1, Time.deltaTime * 15);
        }
        else
        {
            if (GameManager.instance.inventory.Visible)
                UIController.instance.backButton.gameObject.SetActive(true);
           
            group.alpha = Mathf.Lerp(group.alpha, 0, Time.deltaTime * 15);
        }
	}
}
