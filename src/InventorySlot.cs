/*
 * One inventory grid cell. LoadInventory shows an item's icon and a count badge for stacks above
 * one, Empty hides both, and Open asks the item popup to open for this slot's position index.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : MonoBehaviour {
    public int position;
    public Image item;
    public Text quantity;
    public GameObject quantityDisplay;

    public void LoadInventory(GameManager.InventoryItem itemInSlot) {
        item.sprite = itemInSlot.GetItem().icon;
        item.enabled = true;
        // A single item shows no number at all.
        if(itemInSlot.quantity > 1) {
            quantity.text = itemInSlot.quantity.ToString();
            quantityDisplay.gameObject.SetActive(true);
        } else {
            quantityDisplay.gameObject.SetActive(false);
        }
    }

    public void Empty() {
        item.enabled = false;
        quantityDisplay.gameObject.SetActive(false);
    }

    public void Open() {
        StartCoroutine(UIController.instance.itemPopup.OpenDefault(position));
    }

}
