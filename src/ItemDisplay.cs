/*
 * A paged inventory view made of 3x4 slot pages under the scroll content. Each slot's position
 * equals its index in inventorySlot, which lines up with the index in the save's inventoryItems.
 * InitializeInventory builds the first pages, and Open refills the slots and marks the items menu
 * closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemDisplay : UIPage {
    public GameObject inventorySlotPrefab;
    public GameObject inventoryPagePrefab;
    public ScrollRect inventoryTransform;
    public List<InventorySlot> inventorySlot;
    public Button buttonLeft, buttonRight;
    public int currentPage, totalPages;
    public bool allowSell;
    public bool init;

    public void InitializeInventory() {
        inventorySlot = new List<InventorySlot>();

        // This is the floor of count/12, and the loop below builds totalPages+1 pages: 13 items
        // give 1 and two pages (24 slots), and so do 12 items.
        totalPages = Mathf.FloorToInt(GameManager.instance._save.inventoryItems.Count / 12f);

        // With fewer than 12 items, a single page is built and its slots stay unfilled until Open
        // calls InventorySlotIn.
        if(totalPages == 0) {
            CreatePage(0);
            totalPages = 1;
        } else {
            for(int i = 0; i <= totalPages; i++) {
                CreatePage(i);
            }
            InventorySlotIn();
        }
        init = true;
    }

    public void CreatePage(int i) {
        GameObject g = Instantiate(inventoryPagePrefab, inventoryTransform.content);
        ((RectTransform)g.transform).sizeDelta = new Vector2(UIController.instance.GetUIWidth(), ((RectTransform)g.transform).sizeDelta.y);
        for(int y = 0; y < 3; y++) {
            for(int x = 0; x < 4; x++) {
                inventorySlot.Add(Instantiate(inventorySlotPrefab, g.transform).GetComponent<InventorySlot>());
                inventorySlot[inventorySlot.Count - 1].position = inventorySlot.Count - 1;
            }
        }
    }

    public override void Open() {
        base.Open();
        InventorySlotIn();
        UIController.instance.itemsMenu.itemsOpened = false;
    }

    public void InventorySlotIn() {
        // Each recursive call adds one page of 12 slots until the slots cover every item; then
        // filled slots load their item and the rest are emptied.
        if(inventorySlot.Count < GameManager.instance._save.inventoryItems.Count) {
            totalPages++;
            CreatePage(totalPages);
            InventorySlotIn();
        } else {
            for(int i = 0; i < inventorySlot.Count; i++) {
                if(i < GameManager.instance._save.inventoryItems.Count) {
                    inventorySlot[i].LoadInventory(GameManager.instance._save.inventoryItems[i]);
                } else {
                    inventorySlot[i].Empty();
                }
            }
        }
    }

}
