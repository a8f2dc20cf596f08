/*
 * Runs a shop page whose stall slots hold items for this shop's location that the player doesn't
 * own yet. Opening the page calls InitShop. It reuses the saved stock if that was rolled under
 * four hours ago; otherwise it shuffles the eligible items into the slots and saves them. Saved
 * stock lives in the save's shopSaveStates list, keyed by this object's transform name. A slot's
 * itemNumber indexes GameManager's item list, and Load and BuyItem treat 0 as an empty slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopUIPage : UIPage
{
	/// <summary>
	/// One stall slot: its button, sold marker and price tag, plus the item index it shows.
	/// </summary>
	[Serializable]
	public class StallItem
	{
		public Button itemButton;
		public GameObject soldIcon;
		public Text priceTag;
		public int itemNumber;
		public bool loaded;

		public void LoadItem(GameManager.Item itemToLoad)
		{
			itemButton.image.color = Color.white;
			itemButton.image.sprite = itemToLoad.icon;
			priceTag.text = itemToLoad.price.ToString();
			itemNumber = itemToLoad.GetNum();
			loaded = true;
			Check();
		}

		public void Empty()
		{
			itemButton.image.color = Color.clear;
			itemButton.interactable = false;
			priceTag.text = "0";
			itemNumber = 0;
			loaded = false;
		}

		public void Check()
		{
			// Owned items show as sold and can't be pressed; FixedUpdate repeats this so a slot
			// switches to sold right after a purchase.
			if (GameManager.instance.HasInventoryItem(itemNumber))
			{
				itemButton.interactable = false;
				soldIcon.gameObject.SetActive(true);
			}
			else
			{
				itemButton.interactable = true;
				soldIcon.gameObject.SetActive(false);
			}
		}
	}

	public enum ShopLocation
	{
		NONE,
		VILLAGE,
		CITY,
		TRAINSTATION,
	}

	[Serializable]
	public struct ShopSave
	{
		public string shopName;
		public int[] shopItems;
		public DateTime lastRolled;

		/// <summary>
		/// Copies each slot's item index in slot order and stamps the current time as the roll
		/// time.
		/// </summary>
		public ShopSave(ShopUIPage page)
		{
			shopName = page.transform.name;
			shopItems = new int[page.stallItems.Length];
			for (int i = 0; i < shopItems.Length; i++)
			{
				shopItems[i] = page.stallItems[i].itemNumber;
			}
			lastRolled = GameManager.CurrentTime;
		}
	}

	public StallItem[] stallItems;
	public ShopLocation shopLocation;

	public override void Open()
	{
		base.Open();
		GameManager.instance.inventory.Open();
		InitShop();
		// Tutorial progress 1 starts the next tutorial part and locks the back button, which
		// ShopPopup.Buy unlocks on the tutorial purchase.
		if (GameManager.instance._save.tutorialProgress == 1)
		{
			GameManager.instance.StartCoroutine(GameManager.instance.StartTutorial4());
            UIController.instance.backButton.interactable = false;
        }
	}

	public override void Close()
	{
		base.Close();
		GameManager.instance.inventory.Close();
        // Leaving the shop at progress 2 starts the next tutorial part, moves progress to 3 and
        // saves.
        if (GameManager.instance._save.tutorialProgress == 2)
        {
            GameManager.instance.StartCoroutine(GameManager.instance.StartTutorial5());
            GameManager.instance._save.tutorialProgress = 3;
            GameManager.instance.DelaySave();
        }
	}

	public void BuyItem(int i)
	{
		if (stallItems[i].itemNumber > 0)
			StartCoroutine(UIController.instance.itemPopup.OpenBuy(stallItems[i].itemNumber));
	}



	public void InitShop ()
	{
		if (!GetSave())
		{
			List<int> itemNums = new List<int>();
			for (int i = 0; i < GameManager.instance._items.Length; i++)
			{
				// Candidates are items for this location that the player doesn't own; if there are
				// fewer candidates than slots, the remaining slots are emptied.
				if (GameManager.instance._items[i].location == shopLocation && !GameManager.instance.HasInventoryItem(i))
				{
					itemNums.Add(i);
				}
			}
			
			itemNums.Shuffle();

			int index = 0;
			for (int i = 0; i < stallItems.Length; i++)
			{
				if (itemNums.Count > index)
				{
					stallItems[i].LoadItem(GameManager.instance._items[itemNums[index]]);
					index++;
				}
				else
					stallItems[i].Empty();
			}
			Save();
		}
	}

	public bool GetSave ()
	{
		if (GameManager.instance._save.shopSaveStates != null)
		{
			for (int i = 0; i < GameManager.instance._save.shopSaveStates.Count; i++)
			{
				if (GameManager.instance._save.shopSaveStates[i].shopName == transform.name)
				{
					TimeSpan timePast = GameManager.CurrentTime.Subtract(GameManager.instance._save.shopSaveStates[i].lastRolled);
					print("Shop time: " + timePast.TotalHours);

					// Example: stock rolled at 09:00 and reopened at 12:59 gives 3.98 hours, so it
					// is reused; at 13:00 it is rerolled.
					if (timePast.TotalHours < 4)
					{
						Load(GameManager.instance._save.shopSaveStates[i]);
						return true;
					}
					else
					{
						return false;
					}
				}
			}
		}
		return false;
	}

	public void Load (ShopSave _shopSave)
	{
		// Reads shopItems by slot index, so the saved array needs at least as many entries as
		// stallItems.
		for (int i = 0; i < stallItems.Length; i++)
		{
			if (_shopSave.shopItems[i] > 0)
			{
				stallItems[i].LoadItem(GameManager.instance._items[_shopSave.shopItems[i]]);
			}
			else
			{
				stallItems[i].Empty();
			}
		}
	}

	public void Save ()
	{
		ShopSave _shopSave = new ShopSave(this);
		// Replaces the entry with this shop's name if there is one, otherwise appends it, creating
		// the list when there is none.
		if (GameManager.instance._save.shopSaveStates != null)
		{
			for (int i = 0; i < GameManager.instance._save.shopSaveStates.Count; i++)
			{
				if (GameManager.instance._save.shopSaveStates[i].shopName == transform.name)
				{
					GameManager.instance._save.shopSaveStates[i] = _shopSave;
					return;
				}
			}
		}
		else
		{
			GameManager.instance._save.shopSaveStates = new List<ShopSave>();
		}
		GameManager.instance._save.shopSaveStates.Add(_shopSave);
	}

	void FixedUpdate()
	{
		for (int i = 0; i < stallItems.Length; i++)
		{
			if (stallItems[i].loaded)
				stallItems[i].Check();
		}
	}
}
