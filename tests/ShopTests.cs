/*
 * Tests for buying and selling in the village, city and station shops, shop restocking and the
 * shop clock, and the inventory and bag. Player starts a returning save at noon today plus an hour
 * offset, with character 1's friendship set before the caller's edit. Shop looks pages up by name,
 * and Tap turns a slot's screen point into a tap command. Money and stock are checked through the
 * shared GameManager save after each scripted step.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Shop, inventory and bag. Game.Returning gives items 3, 4, 6; a stack put first fills slot 0.
public class ShopTests
{
    static readonly DateTime Noon = DateTime.Today.AddHours(12);

    static Game Player(Action<GameManager.Save> edit = null, double hours = 0)
    {
        DateTime at = Noon.AddHours(hours);
        // Friendship is set before edit runs, so an edit can still override it.
        return Game.Returning(s => { s._GameStartTime = at; GM._Characters[1].friendShiplevel = 10; edit?.Invoke(s); }, at);
    }

    static ShopUIPage Shop(string name) => UIController.instance.pages.OfType<ShopUIPage>().First(p => p.name == name);
    static ShopPopup Popup => UIController.instance.itemPopup;
    static GameManager GM => Game.GM;
    static int Carrots => GM._save.carrots;
    static void First(GameManager.Save s, int item, int n) => s.inventoryItems.Insert(0, new GameManager.InventoryItem(GM._items[item]) { quantity = n });
    /// <summary>
    /// Invariant formatting keeps dots as decimal separators whatever the machine's culture, so the
    /// tap command parses.
    /// </summary>
    static string Tap(InventorySlot slot) { Vector2 p = Host.ScreenReport.ScreenPoint(slot.gameObject); return FormattableString.Invariant($"tap {p.x} {p.y}"); }

    [Fact]
    public void YoriOpensShopBuyThenSellFromInventory()
    {
        using var game = Player();
        game.Do("click Canvas/Travel/ToTown", "wait 3", "tap Yori", "wait 2", "click Canvas/DialoguePage/Yes", "wait 1", "click Canvas/DialoguePage/Continue", "wait 2");
        Assert.Contains("open: page Inventory, page Yori's Shop", game.Show());
        ShopUIPage shop = Shop("Yori's Shop");
        // The first stall whose button is interactable, that is, one still holding stock.
        int i = Array.FindIndex(shop.stallItems, st => st.itemButton.interactable);
        GameManager.Item item = GM._items[shop.stallItems[i].itemNumber];
        Assert.Equal(ShopUIPage.ShopLocation.VILLAGE, item.location);
        // One carrot short shows the "broke" notice and leaves the inventory at its three items.
        GM._save.carrots = item.price - 1;
        game.Do("click Canvas/Yori's Shop/Stall" + i, "wait 0.5", "click Canvas/ItemPopup/Buy");
        Assert.Equal(item.name + " " + item.price + " True 3", Popup.itemName.text + " " + Popup.price.text + " " + Popup._youBrokeBoy.activeSelf + " " + GM._save.inventoryItems.Count);
        GM._save.carrots = 1000;
        game.Do("click Canvas/ItemPopup/Buy", "wait 0.5");
        Assert.Equal(1000 - item.price, Carrots);
        Assert.True(GM.HasInventoryItem(item) && shop.stallItems[i].soldIcon.activeSelf && !Popup.visible);
        game.Do("click InventorySlot(Clone)", "wait 0.5", "click Canvas/ItemPopup/Sell", "wait 0.5");
        // Selling the first slot (item 3) pays 62 carrots and removes it.
        Assert.Equal(1000 - item.price + 62, Carrots);
        Assert.False(GM.HasInventoryItem(3));
    }

    [Theory]
    [InlineData(3.9, true)]
    [InlineData(4.0, false)]
    public void StockKeptFourHoursThenRerolledWithoutOwnedItems(double hours, bool kept)
    {
        using var game = Player(s => s.carrots = 5000);
        ShopUIPage shop = Shop("City Shop");
        shop.Open();
        int bought = shop.stallItems[0].itemNumber;
        game.Do("click Canvas/City Shop/Stall0", "wait 0.5", "click Canvas/ItemPopup/Buy", "wait 0.5");
        shop.Close();
        // The clock is set relative to the roll time saved by the first Open.
        Game.SetClock(GM._save.shopSaveStates.First(x => x.shopName == "City Shop").lastRolled.AddHours(hours));
        shop.Open();
        Assert.Equal(kept, shop.stallItems.Any(st => st.itemNumber == bought));
    }

    [Fact]
    public void RerollWithTooFewItemsLeftEmptiesSlots()
    {
        using var game = Player();
        ShopUIPage shop = Shop("Station Kiosk");
        shop.Open();
        shop.Close();
        // Owning items 27–31 leaves the kiosk too few unowned items, so the reroll fills one stall
        // (26) and leaves zeros for empty stalls.
        for (int i = 27; i < 32; i++) GM.AddInventoryItem(i);
        Game.SetClock(Noon.AddHours(5));
        shop.Open();
        Assert.Equal(new[] { 26, 0, 0 }, GM._save.shopSaveStates.First(x => x.shopName == "Station Kiosk").shopItems);
        // Giving the items back later does not refill the empty stalls.
        for (int i = 27; i < 32; i++) GM.RemoveInventoryItem(GM._items[i], 1);
        game.Do("wait 0.1");
        Assert.False(shop.stallItems[1].itemButton.interactable || shop.stallItems[2].itemButton.interactable);
    }

    /// <summary>
    /// Worked cases: item 15 with a stack of 3, Minus then five Plus clamps at 3, so 3 × 62 = 186.
    /// With no Plus it clamps at 1, giving 62. Item 17 with 2 sells 2 × 22 = 44. Item 2 shows 50
    /// but sells nothing.
    /// </summary>
    [Theory]
    [InlineData(15, 3, 5, "186", 186)]
    [InlineData(17, 2, 1, "44", 44)]
    [InlineData(15, 3, 0, "62", 62)]
    [InlineData(15, 1, 2, "62", 62)]
    [InlineData(2, 1, 0, "50", 0)]
    public void SellIsHalfPriceTimesQuantityWithinStack(int item, int stack, int plus, string shown, int gain)
    {
        using var game = Player(s => { s.carrots = 0; First(s, item, stack); });
        Shop("Yori's Shop").Open();
        game.Do("click InventorySlot(Clone)", "wait 0.5", "click Canvas/ItemPopup/Quantity/Minus");
        Assert.Equal(stack > 1, Popup.quantityUI.activeSelf);
        for (int i = 0; i < plus && stack > 1; i++) game.Do("click Canvas/ItemPopup/Quantity/Plus");
        Assert.Equal(shown, Popup.price.text);
        game.Do("click Canvas/ItemPopup/Sell", "wait 0.5");
        Assert.Equal(gain, Carrots);
        // Items left = stack − gain / half price. For example, 3 − 186 / 62 = 0.
        Assert.Equal(stack - gain / (GM._items[item].price / 2), GM.NumberOfInventoryItem(item));
        Assert.Equal(item != 2, Popup.sellButton.activeSelf);
    }

    [Fact]
    public void ShopClockShowsTimeAndRestockHour()
    {
        // 3.5 h after noon puts the clock at 15:30.
        using var game = Player(null, 3.5);
        ShopUIPage shop = Shop("Station Kiosk");
        shop.Open(); shop.Close(); shop.Open();
        game.Do("wait 0.1");
        float Angle(string hand) { return shop.transform.Find("ShopClock/" + hand).localRotation.eulerAngles.z; }
        Assert.Equal(180, Angle("MinuteHand"), 1); // 15:30, restock 19:30
        // Unity's z rotation runs counter-clockwise, so a clockwise angle a reads as 360 − a. The
        // hour hand at 15:30 is 105°, giving 255. Restock at 19:30 is 225°, giving 135. The minute
        // hand is 180 either way.
        Assert.Equal(255, Angle("HourHand"), 1);
        Assert.Equal(135, Angle("RestockHand"), 1);
    }

    [Fact]
    public void BagOpensShowsCountsAndItemReadOnlyThenCloses()
    {
        // Four of item 16 go first, so slot 0 holds the stack.
        using var game = Player(s => First(s, 16, 4));
        game.Do("click Canvas/MenuTab", "wait 1", "click Canvas/MenuGroup/BagButton", "wait 1");
        Assert.Contains("BagMenu/FishCount: 4", game.Show());
        ItemsMenu bag = UIController.instance.itemsMenu;
        // Slot 0 shows its quantity of 4. Slot 1 holds a single item, so its count is hidden.
        Assert.Equal("4 True False", bag.slots[0].quantity.text + " " + bag.slots[0].quantityDisplay.activeSelf + " " + bag.slots[1].quantityDisplay.activeSelf);
        game.Do(Tap(bag.slots[1]), "wait 0.5");
        Assert.Contains("item popup (read-only)", game.Show());
        Assert.Equal("Watering Can", Popup.itemName.text);
        // Clicking BagButton again closes the bag.
        game.Do("click Canvas/ItemPopup/Close", "wait 0.5", "click Canvas/MenuGroup/BagButton", "wait 1");
        Assert.Contains("open: nothing", game.Show());
    }

    [Theory]
    [InlineData(3, 0, 12)]
    [InlineData(12, 0, 24)]
    [InlineData(11, 2, 24)]
    public void PagesOfTwelveGrowWithItems(int items, int added, int slots)
    {
        // Adds items 7 to items + 3, raising the default three to items in all. Then 12 items fill
        // one page and open a second (24 slots), as do 11 + 2 = 13.
        using var game = Player(s => { for (int i = 7; i < items + 4; i++) s.inventoryItems.Add(new GameManager.InventoryItem(GM._items[i])); });
        for (int i = 0; i < added; i++) GM.AddInventoryItem(30 + i);
        GM.inventory.Open();
        UIController.instance.itemsMenu.ToggleItems();
        Assert.Equal(slots + " " + slots, GM.inventory.inventorySlot.Count + " " + UIController.instance.itemsMenu.slots.Count);
    }

    [Fact]
    public void DragBringsPageTwoWhoseFirstSlotSellsItemThirteen()
    {
        // Ten extra items make thirteen in all, so item 16 sits in slot 12, the first slot of page
        // two.
        using var game = Player(s => { for (int i = 7; i < 17; i++) s.inventoryItems.Add(new GameManager.InventoryItem(GM._items[i])); });
        Shop("Yori's Shop").Open();
        // A right-to-left drag across the inventory turns to page two.
        game.Do("wait 0.5", "drag 870 526 -10 526", "wait 0.5");
        game.Do(Tap(GM.inventory.inventorySlot[12]), "wait 0.5");
        Assert.Equal("Carp 15", Popup.itemName.text + " " + Popup.price.text);
        game.Do("click Canvas/ItemPopup/Sell", "wait 0.5");
        Assert.False(GM.HasInventoryItem(16));
    }
}
