/*
 * A pop-out bag menu that lists the inventory in 3x4 slot pages. Start builds the pages and fills
 * the slots, and ToggleItems flips the open flag and refreshes them. Update moves
 * itemsMenuProgress between 0 and 1 over half a second in each direction, sizes the panel through
 * the shared bounce curve, and swaps the bag button sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemsMenu : MonoBehaviour {

    public Image itemsMenu;
    public ScrollRect itemsScroll;
    public GameObject itemsPage, itemSlotPrefab;
    public bool itemsOpened;
    public float itemsMenuProgress;
    public List<InventorySlot> slots;
    public int totalPages;

    public Sprite openBag, closedBag;

    public void Start() {
        slots = new List<InventorySlot>();

        // The page count follows floor(count/12)+1, so 25 items give 2 here and then 3 pages, or
        // 36 slots.
        totalPages = Mathf.FloorToInt(GameManager.instance._save.inventoryItems.Count / 12f);

        for(int i = 0; i <= totalPages; i++) {
            CreatePage(i);
        }

        InventorySlotIn();
    }

    public void CreatePage(int i) {
        GameObject g = Instantiate(itemsPage, itemsScroll.content);
        for(int y = 0; y < 3; y++) {
            for(int x = 0; x < 4; x++) {
                slots.Add(Instantiate(itemSlotPrefab, g.transform).GetComponent<InventorySlot>());
                slots[slots.Count - 1].position = slots.Count - 1;
            }
        }
    }

    public void InventorySlotIn() {
        // Adds one page per recursive call until the slots cover every item, then loads the filled
        // slots and empties the rest.
        if(slots.Count < GameManager.instance._save.inventoryItems.Count) {
            totalPages++;
            CreatePage(totalPages);
            InventorySlotIn();
        } else {
            for(int i = 0; i < slots.Count; i++) {
                if(i < GameManager.instance._save.inventoryItems.Count) {
                    slots[i].LoadInventory(GameManager.instance._save.inventoryItems[i]);
                } else {
                    slots[i].Empty();
                }
            }
        }
    }

    public void ToggleItems() {
        itemsOpened = !itemsOpened;
        InventorySlotIn();
    }

    void Update() {
        if(itemsOpened) {
            UIController.instance.itemsBtn.image.sprite = openBag;
            itemsMenu.gameObject.SetActive(true);
            if(itemsMenuProgress < 1f) {
                itemsMenuProgress += Time.deltaTime * 2f;
            } else {
                itemsMenuProgress = 1;
            }
        } else {
            // The panel is deactivated only after progress reaches zero, so the shrink plays out
            // first.
            if(itemsMenuProgress > 0f) {
                itemsMenuProgress -= Time.deltaTime * 2f;
            } else {
                itemsMenuProgress = 0;
                itemsMenu.gameObject.SetActive(false);
                // While itemsBounce is below 1, the button keeps the open bag sprite even though
                // the menu is closed.
                if(UIController.instance.itemsBounce < 1f) {
                    UIController.instance.itemsBtn.image.sprite = openBag;
                } else {
                    UIController.instance.itemsBtn.image.sprite = closedBag;
                }
            }
        }
        // Size goes from 250x250 at curve value 0 to 990x800 at 1; LerpUnclamped lets curve values
        // outside 0..1 push it past either end.
        itemsMenu.rectTransform.sizeDelta = Vector2.LerpUnclamped(Vector2.one * 250 * 1, new Vector2(990, 800), UIController.instance.bounceCurve.Evaluate(itemsMenuProgress));
    }
}
