// The main game scene, built in code as the scene file would hold it: the UI canvas (menus, pages,
// shops, popups), the village and the city (activities, neighbours, the farm, the sky), and the
// data the scripts index by number (items, activities, diary entries, sounds, animals). Buttons and
// UnityEvents are wired to the methods the inspector would name. Art, sounds and texts are
// placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using BrunoMikoski.TextJuicer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.SceneKit;
using SubLocation = GameManager.SubLocation;
using ShopLocation = ShopUIPage.ShopLocation;
using Line = Dialogue.DialogueLine;
using Type_ = Dialogue.Dialogues.DialogueTypes;
using Band = Dialogue.Dialogues.FriendsCatergory;

namespace Host
{
    /// <summary>
    /// Builds the whole scene in one pass from code. The builder methods share the fields below and
    /// fill them as they go, so each builder relies on the ones BuildAll has already called.
    /// </summary>
    public class MainScene
    {
        /// <summary>
        /// Both are created at the start of BuildAll, before any builder runs. Nearly every builder
        /// binds buttons and events to their methods, and converting a method group such as
        /// gm.ToHome on a null reference throws NullReferenceException.
        /// </summary>
        GameManager gm;
        UIController ui;
        /// <summary>
        /// The canvas is the parent of every screen-space object; world is the parent of the
        /// village, the city and the activity roots.
        /// </summary>
        Transform canvas, world;
        /// <summary>
        /// Activity roots keyed by activity number. Activity() fills it while BuildActivities runs;
        /// BuildActivities and BuildCharacters then index it directly. An activity never passed to
        /// Set has no key, so indexing it throws KeyNotFoundException.
        /// </summary>
        readonly Dictionary<int, GameObject> activityObjects = new Dictionary<int, GameObject>();
        /// <summary>
        /// One entry is added for each NPC made through Npc(). BuildAll copies the list into
        /// gm._Characters only after BuildCharacters.
        /// </summary>
        readonly List<GameManager.Characters> characters = new List<GameManager.Characters>();
        /// <summary>
        /// Every page made by Page&lt;T&gt;, in creation order. It is copied to ui.pages after
        /// building, and BuildCharacters searches it by GameObject name to find the three shops.
        /// </summary>
        readonly List<UIPage> pages = new List<UIPage>();

        /// <summary>
        /// Each call uses a fresh instance, so the three collections start empty. A second call
        /// would build a second full set of objects beside the first.
        /// </summary>
        public static void Build() { new MainScene().BuildAll(); }

        /// <summary>
        /// The order carries dependencies. ui and gm exist before BuildUI binds their methods.
        /// BuildWorld fills gm._items before BuildActivities gives item 2 its visible object.
        /// BuildActivities fills activityObjects before BuildCharacters parents NPCs under them.
        /// BuildUI creates the shop pages BuildCharacters looks up, and sets ui.gachaManager, which
        /// BuildTools reads.
        /// </summary>
        void BuildAll()
        {
            // Root objects with no parent, each holding only its manager component.
            Make("AdManager", null, typeof(AdManager));
            Make("NotificationManager", null, typeof(NotificationManager));
            canvas = Scenes.Canvas();
            ui = Make("UIController").AddComponent<UIController>();
            world = Make("World").transform;
            Camera cam = Scenes.MainCamera();
            // The main camera gets the CameraManager. Handing it to gm just below is what lets
            // BuildWorld reach it later and fill its borders.
            var cameraManager = cam.gameObject.AddComponent<CameraManager>();
            cameraManager.thisCam = cam;
            gm = Make("GameManager").AddComponent<GameManager>();
            gm.cameraManager = cameraManager;
            BuildUI();
            BuildWorld(cam);
            BuildActivities();
            BuildCharacters();
            // ToArray takes a snapshot, so anything added to characters or pages after these lines
            // would not reach gm or ui.
            gm._Characters = characters.ToArray();
            ui.pages = pages.ToArray();
            BuildTools();
            FinishScene();
        }

        // ---------------------------------------------------------------- data

        static readonly string[] ItemNames =
        {
            "Nothing", "Ocean Hunter", "Garden Gnome", "Watering Can", "Kite", "Kyudo Bow", "Straw Hat", "Tea Set",
            "Picnic Basket", "Lantern", "Flower Seeds", "Umbrella", "Scarf", "Book of Tales", "Bell", "Teapot",
            "Carp", "Trout", "Catfish", "Pebble", "City Map", "Sunglasses", "Camera", "Headphones", "Skateboard",
            "Backpack", "Train Snack", "Postcard", "Travel Pillow", "Bento", "Keyring", "Poster", "City Carrot",
            "Rubber Duck", "Yo-yo", "Compass", "Marbles", "Lucky Clover", "Paper Crane", "Snow Globe", "Golden Ticket",
            "Origami Set", "Whistle", "Sticker", "Harmonica"
        };

        /// <summary>
        /// Builds one item per ItemNames entry, 45 in all. The array index is the item number used
        /// elsewhere: 16 is the carp counted in the bag and asked for by Kiki, and 40 is the item
        /// activity 98 requires. The price formula is 50 + 25 × (i mod 12), with item 0 free. For
        /// example, item 13 costs 75, item 12 costs 50 and item 11 costs 325.
        /// </summary>
        GameManager.Item[] Items()
        {
            var items = new GameManager.Item[ItemNames.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // && binds tighter than ||, so NONE goes to item 0, to items 16 to 19, and to
                // items 32 and up. The rest are sold in the village (1 to 15), the city (20 to 25)
                // or the train station (26 to 31). For example, i = 20 fails all three NONE tests
                // and is not below 16, but it is below 26, so it is a CITY item.
                ShopLocation location = i == 0 || i >= 16 && i <= 19 || i >= 32 ? ShopLocation.NONE
                    : i < 16 ? ShopLocation.VILLAGE : i < 26 ? ShopLocation.CITY : ShopLocation.TRAINSTATION;
                // Only item 2 is a stall item and only item 8 a usable item. Descriptions come
                // from the lowercased name; item 4, for example, reads "A kite.".
                items[i] = new GameManager.Item
                {
                    name = ItemNames[i], description = "A " + ItemNames[i].ToLower() + ".", icon = Sprite("item-" + i),
                    price = i == 0 ? 0 : 50 + 25 * (i % 12), location = location,
                    stallItem = i == 2, usableItem = i == 8,
                };
            }
            // These overwrite the formula after the loop. Without them item 1 would cost 75, and
            // items 16, 17 and 18 would cost 150, 175 and 200.
            items[1].price = 300;
            items[16].price = 30;
            items[17].price = 45;
            items[18].price = 60;
            return items;
        }

        /// <summary>
        /// Reads its arguments as start and end hour pairs, so Hours(0, 7, 19, 24) gives two
        /// timings, 0 to 7 and 19 to 24. Integer division drops an unpaired last value, and an
        /// empty array gives no timings at all.
        /// </summary>
        static CubicleSleepTime.Timing[] Hours(params int[] startEnd)
        {
            var t = new CubicleSleepTime.Timing[startEnd.Length / 2];
            for (int i = 0; i < t.Length; i++) t[i] = new CubicleSleepTime.Timing { StartHour = startEnd[2 * i], EndHour = startEnd[2 * i + 1] };
            return t;
        }

        // Sub-locations and where each is in the world (x centre).
        static readonly Dictionary<SubLocation, (float min, float max)> Places = new Dictionary<SubLocation, (float, float)>
        {
            { SubLocation.MushroomVillage_Home, (-8, 12) },
            { SubLocation.MushroomVillage_Garden, (14, 28) },
            { SubLocation.MushroomVillage_Lake, (30, 46) },
            { SubLocation.MushroomVillage_TownHub, (-34, -12) },
            { SubLocation.MushroomVillage_TrainStation, (-60, -40) },
            { SubLocation.MushroomVillage_Kyudo, (50, 64) },
            { SubLocation.MushroomVillage_TrainIn, (-80, -66) },
            { SubLocation.MushroomVillage_TrainOut, (-80, -66) },
            { SubLocation.GreatCity_CityHub, (-165, -137) },
            { SubLocation.GreatCity_CubicleHotel, (-110, -98) },
            { SubLocation.GreatCity_Mall, (-224, -209) },
            { SubLocation.GreatCity_GrandHotel, (-130, -118) },
            { SubLocation.GreatCity_TrainStation, (-212, -194) },
            { SubLocation.GreatCity_TrainOut, (-250, -236) },
        };

        /// <summary>
        /// Returns the midpoint of a place's range. The lake (30, 46) gives 38 and the Kyudo range
        /// (50, 64) gives 57. A sub-location missing from Places throws KeyNotFoundException.
        /// </summary>
        static float Centre(SubLocation l) { return (Places[l].min + Places[l].max) / 2f; }

        // ---------------------------------------------------------------- UI

        void BuildUI()
        {
            // The canvas's Canvas component and the bounce curves are handed to ui before any menu
            // object is made.
            ui.uiCanvas = canvas.GetComponent<Canvas>();
            ui.bounceCurve = Curve(0, 0, 0.6f, 1.1f, 1, 1);
            ui.xBounceCurve = Curve(0, 1, 0.3f, 1.2f, 0.6f, 0.9f, 1, 1);
            ui.yBounceCurve = Curve(0, 1, 0.3f, 0.8f, 0.6f, 1.1f, 1, 1);
            // One chained assignment sets all three bounce values to 1.
            ui.itemsBounce = ui.gachaBounce = ui.coinsBounce = 1;

            // Travel and debug bar
            GameObject travel = UI("Travel", canvas, 0, -880, 1080, 120);
            // places and travelActions are parallel arrays: entry i both names a button and picks
            // the gm method it calls. Adding a place means adding to both arrays in the same
            // position.
            string[] places = { "Home", "Town", "City", "Mall", "Hotel", "Train" };
            UnityAction[] travelActions = { gm.ToHome, gm.ToTown, gm.ToCity, gm.ToMall, gm.ToHotel, gm.ToTrain };
            // The buttons step 180 apart from x = -450, so the six land at -450 through 450. That
            // leaves 10 units between the 170-wide buttons inside the 1080-wide bar.
            for (int i = 0; i < places.Length; i++) Button("To" + places[i], travel.transform, -450 + 180 * i, 0, travelActions[i], places[i], 170, 100);

            // Coins
            GameObject coins = UI("Coins", canvas, 380, 880, 300, 100);
            // The cast throws if the coins object's transform is not a RectTransform.
            ui.coinsTransform = (RectTransform)coins.transform;
            ui.coinsIcon = Picture("CoinIcon", coins.transform, -100, 0, 80, 80);
            ui.coinsText = Label("CoinText", coins.transform, 50, 0, "", 200, 80);
            // The currency field and coinsText are the same Text component, so a write through
            // either one changes the same label.
            ui._currency = ui.coinsText;
            ui._currency2 = Label("Currency2", canvas, 380, 800, "", 200, 60);

            // Menu
            ui.menuTab = Button("MenuTab", canvas, -460, 880, () => ui.ToggleMenu(), "Menu", 140, 100);
            ui.menuBacking = Picture("MenuBacking", canvas, -460, 700, 160, 160);
            // Parented to the tab, so its (60, 40) offset keeps the dot on the tab's upper right
            // wherever the tab sits.
            ui.menuNotification = Picture("MenuNotification", ui.menuTab.transform, 60, 40, 30, 30);
            // The menu buttons below are all placed at (0, 0). The VerticalLayoutGroup on this
            // object stacks them in the order they are created.
            ui.menuGroup = UI("MenuGroup", canvas, -460, 820, 160, 800, typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
            Transform menu = ui.menuGroup.transform;

            // The four pages are built before the menu buttons because each button binds the
            // OpenDelay of its own page instance. BuildDiary and BuildGacha also register their
            // pages through Page<T>.
            UIPage options = Page<UIPage>("Options");
            CashShopUIPage cash = Page<CashShopUIPage>("Cash Shop");
            DiaryPage diary = BuildDiary();
            GachaponManager gacha = BuildGacha();
            ui.optionsBtn = Button("OptionsButton", menu, 0, 0, options.OpenDelay, "Options", 150, 150);
            ui.optionsText = ui.optionsBtn.GetComponentInChildren<Text>();
            ui.diaryBtn = Button("DiaryButton", menu, 0, 0, diary.OpenDelay, "Diary", 150, 150);
            ui.diaryText = ui.diaryBtn.GetComponentInChildren<Text>();
            // Created with no click action. BuildBag later adds ItemsMenu.ToggleItems to this
            // button, so BuildBag has to run after it.
            ui.itemsBtn = Button("BagButton", menu, 0, 0, null, "Bag", 150, 150);
            ui.itemsText = ui.itemsBtn.GetComponentInChildren<Text>();
            // The GachaponManager is added to the Gacha page's own object, so the page's UIPage is
            // fetched from it.
            ui.gachaBtn = Button("GachaButton", menu, 0, 0, gacha.GetComponent<UIPage>().OpenDelay, "Toys", 150, 150);
            ui.gachaText = ui.gachaBtn.GetComponentInChildren<Text>();
            // BuildCashShop later adds the pager's FirstPage call to this same button.
            ui.coinsBtn = Button("ShopButton", menu, 0, 0, cash.OpenDelay, "Shop", 150, 150);
            ui.mailBtn = Button("MailButton", canvas, -300, 880, gm.CollectMail, "Mail", 120, 100);
            // The mail button starts hidden.
            ui.mailBtn.gameObject.SetActive(false);
            ui.backButton = Button("BackButton", canvas, -460, -760, () => ui.TurnOffPages(), "Back", 140, 100);

            // BuildCashShop and BuildBag both reach back into buttons created above (ui.coinsBtn
            // and ui.itemsBtn). BuildShops must come before BuildCharacters, which searches for
            // the shop pages.
            BuildOptions(options);
            BuildCashShop(cash);
            BuildInventory();
            BuildBag();
            BuildShops();
            BuildItemPopup();
            BuildDialogue();
            BuildDaily();
            BuildPopups();

            // Black-out screen over everything
            ui._screen = Picture("BlackOut", canvas, 0, 0, Screen.width, Screen.height);
            ui._screen.color = Color.clear;
            // A second full-screen cover with alpha 0 and no raycast blocking or interaction, so
            // taps pass through it until those values change.
            GameObject promo = UI("PromoLoading", canvas, 0, 0, Screen.width, Screen.height, typeof(CanvasGroup));
            ui.promoLoadingScreen = promo.GetComponent<CanvasGroup>();
            ui.promoLoadingScreen.alpha = 0;
            ui.promoLoadingScreen.blocksRaycasts = ui.promoLoadingScreen.interactable = false;
            ui.promoLoading = Label("PromoText", promo.transform, 0, 0, "Loading");
            ui.promoLoading.enabled = true;
        }

        /// <summary>
        /// Makes a 1080-wide panel on the canvas whose Image is a raycast target, so taps on the
        /// page do not reach what lies beneath it. The title sits 70 units below the panel's top
        /// edge, at 680 for the default height of 1500. The page joins pages, and its GameObject
        /// takes the given name, which the shop lookups rely on.
        /// </summary>
        T Page<T>(string name, float y = 100, float h = 1500) where T : UIPage
        {
            GameObject page = UI(name, canvas, 0, y, 1080, h, typeof(Image), typeof(T));
            page.GetComponent<Image>().raycastTarget = true;
            Label("Title", page.transform, 0, h / 2 - 70, name);
            var p = page.GetComponent<T>();
            pages.Add(p);
            return p;
        }

        void BuildOptions(UIPage options)
        {
            GameObject promo = UI("PromoCode", options.transform, 0, 300, 600, 100, typeof(Image), typeof(InputField));
            // When editing ends, the promo field calls ui's CheckPromo, registered by method name.
            promo.GetComponent<InputField>().onEndEdit.AddPersistentCall(ui, "CheckPromo");
            ui.jumpToActivity = UI("JumpToActivity", options.transform, 0, 100, 600, 100, typeof(Image), typeof(InputField)).GetComponent<InputField>();
            // Ending an edit here calls gm.SetActivity, the same method the tutorial dialogues
            // call with 32 and 21.
            ui.jumpToActivity.onEndEdit.AddPersistentCall(gm, "SetActivity");
            Button("NextHour", options.transform, 0, -100, gm.NextHour, "Next hour", 300, 100);
        }

        /// <summary>
        /// Builds three products from parallel data by index i: an id, a y position of 400 - 250i
        /// (400, 150, -100), a price label and a reward.
        /// </summary>
        void BuildCashShop(CashShopUIPage cash)
        {
            ui.cashShopManager = cash;
            string[] ids = { "CARROTS_SMALL", "Carrots_Big", "fertiliser_pack" };
            for (int i = 0; i < ids.Length; i++)
            {
                GameObject product = UI("Product" + i, cash.transform, 0, 400 - 250 * i, 800, 200, typeof(IAPItem));
                var item = product.GetComponent<IAPItem>();
                item.id = ids[i];
                // The label is "$" followed by the double 0.99 + 2i, for example 0.99 for the
                // first product.
                item.priceText = Label("Price", product.transform, 200, 0, "$" + (0.99 + 2 * i));
                Button("Buy", product.transform, -200, 0, item.Purchase, "Buy " + ids[i].ToLower());
                item.reward = new UnityEvent();
                // The first two products grant 1000 and 5000 carrots through a persistent call.
                // The third adds 3 fertiliser to the save and refreshes its display through a
                // closure, which can only be added as a runtime listener.
                if (i < 2) item.reward.AddPersistentCall(gm, "AddCarrots", i == 0 ? 1000 : 5000);
                else item.reward.AddListener(() => { gm._save.fertiliser += 3; gm.fertiliserSystem.UpdateFertiliser(); });
            }
            // The pager sits under the products, and its Image is a raycast target so it takes
            // drags.
            var pager = UI("Pages", cash.transform, 0, -500, 800, 200, typeof(Image), typeof(SnappingScrollRect)).GetComponent<SnappingScrollRect>();
            pager.autoSnapOffset = true;
            pager.GetComponent<Image>().raycastTarget = true;
            // The Shop menu button also sends the pager back to its first page.
            ui.coinsBtn.onClick.AddPersistentCall(pager, "FirstPage");
            // The content is 2400 wide, room for three 800-wide offers at x = -800, 0 and 800.
            // xSnapOffset 800 matches one offer's width.
            pager.content = (RectTransform)UI("Content", pager.transform, 0, 0, 2400, 200).transform;
            pager.xSnapOffset = 800;
            for (int i = 0; i < 3; i++) UI("Offer" + i, pager.content, -800 + 800 * i, 0, 800, 200);
            pager.buttonPrev = Button("Prev", cash.transform, -450, -500, pager.PrevPage, "<", 80, 100);
            pager.buttonRight = Button("Next", cash.transform, 450, -500, pager.NextPage, ">", 80, 100);

            // Juiced banners, one text effect each
            GameObject banners = UI("Banners", cash.transform, 0, 620, 1080, 100);
            // Each row pairs a TextJuicer modifier type with one field name and its value. Fields
            // are named as strings, so the compiler does not check them.
            var effects = new (Type type, string field, object value)[]
            {
                (typeof(BrunoMikoski.TextJuicer.Effects.ColorModifier), "colors", new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) }),
                (typeof(BrunoMikoski.TextJuicer.Effects.CylinderModifier), "radius", 100f),
                (typeof(BrunoMikoski.TextJuicer.Effects.GlitchModifier), "forceCurve", Curve(0, 1, 1, 0)),
                (typeof(BrunoMikoski.TextJuicer.Effects.ScaleModifier), "curve", Curve(0, 0, 1, 1)),
                (typeof(BrunoMikoski.TextJuicer.Effects.TrueScaleModifier), "curve", Curve(0, 0, 1, 1)),
                (typeof(BrunoMikoski.TextJuicer.Effects.XModifier), "curve", Curve(0, 2, 1, 1)),
            };
            foreach (var (type, field, value) in effects)
            {
                // Each banner is named after its type with "Modifier" removed, so ColorModifier
                // becomes "Color". All six are placed at (0, 0), so they overlap in the strip.
                Text banner = Label(type.Name.Replace("Modifier", ""), banners.transform, 0, 0, "Sale!", 200, 60);
                banner.gameObject.AddComponent<JuicedText>();
                Set(banner.gameObject.AddComponent(type), field, value);
            }
            // Finds the ColorModifier banner by that derived name and gives it a curve as well. If
            // the type or the naming rule changes, Find returns null and this line throws.
            Set(banners.transform.Find("Color").GetComponent<BrunoMikoski.TextJuicer.Effects.ColorModifier>(), "curve", Curve(0, 0, 1, 1));
        }

        /// <summary>
        /// Builds the parentless slot prefab used by both the inventory and the bag. A click calls
        /// the slot's Open, the icon fills most of the 200-unit slot, and a quantity badge sits at
        /// its lower right.
        /// </summary>
        InventorySlot SlotPrefab(string name)
        {
            GameObject slot = UI(name, null, 0, 0, 200, 200, typeof(Image), typeof(Button), typeof(InventorySlot)).AsPrefab();
            var s = slot.GetComponent<InventorySlot>();
            slot.GetComponent<Button>().onClick.AddPersistentCall(s, "Open");
            slot.GetComponent<Image>().raycastTarget = false; // taps go to the icon, so an emptied slot takes none
            s.item = Picture("Icon", slot.transform, 0, 10, 150, 150, true);
            s.quantityDisplay = UI("Quantity", slot.transform, 70, -70, 60, 60);
            s.quantity = Label("Count", s.quantityDisplay.transform, 0, 0, "", 60, 60);
            return s;
        }

        /// <summary>A w x h rect whose GridLayoutGroup lays its children in `rows` rows of cells
        /// (w - 2 margin) / columns wide, row by row; children past rows x columns go on to the right.</summary>
        GameObject Grid(string name, Transform parent, float w, float h, int columns, int rows, int margin = 0)
        {
            var grid = UI(name, parent, 0, 0, w, h, typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
            grid.padding = new RectOffset(margin, margin, 0, 0);
            // For example, the inventory page grid (1080 × 700, 4 columns, 3 rows, margin 100)
            // gets cells (1080 - 200) / 4 = 220 wide and 700 / 3 ≈ 233 high.
            grid.cellSize = new Vector2((w - 2 * margin) / columns, h / rows);
            grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            grid.constraintCount = rows;
            return grid.gameObject;
        }

        void BuildInventory()
        {
            // The inventory page is registered through Page<T> and handed to gm.
            ItemDisplay inventory = Page<ItemDisplay>("Inventory");
            gm.inventory = inventory;
            inventory.inventorySlotPrefab = SlotPrefab("InventorySlot").gameObject;
            inventory.inventoryPagePrefab = Grid("InventoryGrid", null, 1080, 700, 4, 3, 100).AsPrefab(); // 3 rows of 4, clear of the arrows
            inventory.inventoryTransform = UI("Scroll", inventory.transform, 0, -300, 1080, 700, typeof(Image), typeof(ScrollRect)).GetComponent<ScrollRect>();
            inventory.inventoryTransform.content = (RectTransform)Grid("Content", inventory.inventoryTransform.transform, 1080, 700, 1, 1).transform; // pages side by side
            // The left and right arrow buttons are created with no click action here.
            inventory.buttonLeft = Button("Left", inventory.transform, -480, -300, null, "<", 80, 100);
            inventory.buttonRight = Button("Right", inventory.transform, 480, -300, null, ">", 80, 100);
            inventory.allowSell = true;
        }

        void BuildBag()
        {
            // The bag is a plain canvas child rather than a Page, so it is not in pages and the
            // Back button's page list does not include it.
            GameObject bag = Make("Bag", canvas, typeof(ItemsMenu));
            var menu = bag.GetComponent<ItemsMenu>();
            ui.itemsMenu = menu;
            menu.itemsMenu = Picture("BagMenu", canvas, 0, 0, 250, 250, true);
            menu.itemsScroll = UI("BagScroll", menu.itemsMenu.transform, 0, 0, 990, 800, typeof(Image), typeof(ScrollRect)).GetComponent<ScrollRect>();
            menu.itemsScroll.content = (RectTransform)Grid("Content", menu.itemsScroll.transform, 990, 800, 1, 1).transform;
            // The bag page prefab is 990 × 800 with 4 columns and 3 rows, which gives cells 247.5
            // wide and about 266.7 high.
            menu.itemsPage = Grid("BagPage", null, 990, 800, 4, 3).AsPrefab();
            menu.itemSlotPrefab = SlotPrefab("BagSlot").gameObject;
            menu.openBag = Sprite("bag-open");
            menu.closedBag = Sprite("bag-closed");
            // This completes the Bag menu button that BuildUI created without an action.
            ui.itemsBtn.onClick.AddPersistentCall(menu, "ToggleItems");
            var fishCount = Label("FishCount", menu.itemsMenu.transform, 400, 350, "", 120, 60).gameObject.AddComponent<ItemNumberDisplay>();
            fishCount.textComponent = fishCount.GetComponent<Text>();
            // The counter tracks item 16, the carp, with gray set as its zero colour and white as
            // its normal colour.
            fishCount.itemNumber = 16;
            fishCount.zeroColor = Color.gray;
            fishCount.normalColor = Color.white;
        }

        /// <summary>
        /// These names become the GameObject names that BuildCharacters searches for with First.
        /// Renaming a shop here makes that lookup throw InvalidOperationException.
        /// </summary>
        void BuildShops()
        {
            Shop("Yori's Shop", ShopLocation.VILLAGE);
            Shop("City Shop", ShopLocation.CITY);
            Shop("Station Kiosk", ShopLocation.TRAINSTATION);
        }

        /// <summary>
        /// Each shop page has three stall buttons at x = -300, 0 and 300. A stall's click calls
        /// BuyItem with the stall's index as a stored argument, so no lambda captures the loop
        /// variable.
        /// </summary>
        ShopUIPage Shop(string name, ShopLocation location)
        {
            ShopUIPage shop = Page<ShopUIPage>(name, 500, 700); // above the inventory's slots, so both take taps
            shop.shopLocation = location;
            // The array size and the loop bound are both 3 and must stay equal.
            shop.stallItems = new ShopUIPage.StallItem[3];
            for (int i = 0; i < 3; i++)
            {
                var stall = new ShopUIPage.StallItem();
                stall.itemButton = Button("Stall" + i, shop.transform, -300 + 300 * i, 0, null, null, 250, 250);
                stall.itemButton.onClick.AddPersistentCall(shop, "BuyItem", i);
                stall.soldIcon = Label("Sold", stall.itemButton.transform, 0, 80, "SOLD", 200, 60).gameObject;
                stall.priceTag = Label("Price", stall.itemButton.transform, 0, -100, "0", 200, 60);
                shop.stallItems[i] = stall;
            }
            // The clock below the stalls gets a reference back to its shop and three hands.
            GameObject clock = UI("ShopClock", shop.transform, 0, -250, 200, 200, typeof(ShopClock));
            var c = clock.GetComponent<ShopClock>();
            c.shop = shop;
            c.minuteHand = Picture("MinuteHand", clock.transform, 0, 0, 10, 90);
            c.hourHand = Picture("HourHand", clock.transform, 0, 0, 10, 60);
            c.shopHand = Picture("RestockHand", clock.transform, 0, 0, 10, 70);
            return shop;
        }

        void BuildItemPopup()
        {
            // The popup stays active and is hidden by its CanvasGroup alpha of 0.
            GameObject popup = UI("ItemPopup", canvas, 0, 0, 900, 1000, typeof(Image), typeof(CanvasGroup), typeof(ShopPopup));
            var p = popup.GetComponent<ShopPopup>();
            ui.itemPopup = p;
            p.group = popup.GetComponent<CanvasGroup>();
            p.group.alpha = 0;
            p.itemIcon = Picture("Icon", popup.transform, 0, 300, 200, 200);
            p.itemName = Label("Name", popup.transform, 0, 150, "");
            p.descriptionText = Label("Description", popup.transform, 0, 50, "", 800, 100);
            p.priceBox = Picture("PriceBox", popup.transform, 0, -80, 300, 80);
            p.price = Label("Price", p.priceBox.transform, 0, 0, "", 300, 80);
            // The not-enough-carrots message starts hidden.
            p._youBrokeBoy = Label("Broke", popup.transform, 0, -180, "You don't have enough carrots!", 800, 60).gameObject;
            p._youBrokeBoy.SetActive(false);
            // The Buy and Sell buttons share the same position, (0, -300).
            p.buyButton = Button("Buy", popup.transform, 0, -300, p.Buy, "Buy").gameObject;
            p.sellButton = Button("Sell", popup.transform, 0, -300, p.Sell, "Sell").gameObject;
            p.quantityUI = UI("Quantity", popup.transform, 0, -420, 400, 100);
            // The quantity label starts at "1", between the minus and plus buttons.
            p.quantityText = Label("Count", p.quantityUI.transform, 0, 0, "1", 100, 100);
            Button("Minus", p.quantityUI.transform, -150, 0, p.SubtractQuantity, "-", 100, 100);
            Button("Plus", p.quantityUI.transform, 150, 0, p.AddQuantity, "+", 100, 100);
            Button("Close", popup.transform, 400, 450, p.Close, "X", 80, 80);
        }

        void BuildDialogue()
        {
            // The manager and the page it drives are separate objects, both on the canvas.
            GameObject manager = Make("DialogueManager", canvas, typeof(DialogueManager));
            var d = manager.GetComponent<DialogueManager>();
            ui.dialogueManager = d;
            GameObject page = UI("DialoguePage", canvas, 0, -600, 1080, 600, typeof(Image), typeof(Animator));
            page.GetComponent<Image>().raycastTarget = true;
            d._dialoguePage = page;
            d._animator = page.GetComponent<Animator>();
            // A clip event on "IsOpen" at 0.25 deactivates the page, so the dialogue page is
            // turned off through its animation.
            d._animator.AddClipEvent("IsOpen", false, 0.25f, () => page.SetActive(false));
            d._characterIcon = Picture("Portrait", page.transform, -400, 200, 200, 200);
            d._name = Label("Name", page.transform, -100, 250, "");
            d._dialogueText = Label("Line", page.transform, 0, 50, "", 1000, 250);
            d._heartIcon = UI("Heart", page.transform, 400, 250, 100, 100);
            d._heartSourceImage = Picture("HeartImage", d._heartIcon.transform, 0, 0);
            // Six heart sprites for the friendship icon.
            d._heartSprites = Sprites("heart-", 6);
            d._itemIcon = Picture("RequestedItem", page.transform, 400, 50, 120, 120);
            d.Yesbtn = Button("Yes", page.transform, -250, -200, d.RespondedYes, "").gameObject;
            d.Nobtn = Button("No", page.transform, 250, -200, d.RespondedNo, "").gameObject;
            // The full-page Continue button is moved to the first sibling, so it draws behind the
            // other children. The Yes and No buttons on top take their taps first; taps anywhere
            // else advance the dialogue.
            d.Contbtn = Button("Continue", page.transform, 0, 0, d.DisplayNextSentence, null, 1080, 600).gameObject;
            d.Contbtn.transform.SetAsFirstSibling();
            d.Smoke = UI("Smoke", page.transform, 0, 0, 10, 10);
            // The sentence queue exists, empty, before any dialogue starts.
            d.sentences = new Queue<string>();
            // The page starts inactive.
            page.SetActive(false);
        }

        void BuildDaily()
        {
            GameObject popup = UI("DailyPrize", canvas, 0, 0, 1000, 1200, typeof(Image), typeof(Animator));
            popup.GetComponent<Image>().raycastTarget = true;
            gm._dailyRewardPopUp = popup;
            gm._dailyPopUpAnim = popup.GetComponent<Animator>();
            // The popup deactivates itself through a clip event at 0.3 on "DailyPopIndisplay".
            gm._dailyPopUpAnim.AddClipEvent("DailyPopIndisplay", false, 0.3f, () => popup.SetActive(false));
            var indicator = UI("Track", popup.transform, 0, 0, 900, 200, typeof(DailyIndicator)).GetComponent<DailyIndicator>();
            gm.dailyIndicator = indicator;
            indicator.dailySlider = UI("Slider", indicator.transform, 0, 0, 900, 40, typeof(Slider)).GetComponent<Slider>();
            // The track slider runs from -1 to 6.
            indicator.dailySlider.minValue = -1;
            indicator.dailySlider.maxValue = 6;
            indicator.sparkObject = UI("Spark", indicator.transform, 0, 0, 100, 100, typeof(Animator)).GetComponent<Animator>();
            indicator.ownedColor = new Color(1f, 0.75f, 0.2f);
            // Nodes, reward buttons and collected markers are all seven long and are filled by the
            // same index in one loop.
            indicator.nodes = new DailyIndicator.Node[7];
            gm._rewardbtn = new Button[7];
            gm._rewardCollected = new GameObject[7];
            for (int i = 0; i < 7; i++)
            {
                // Node x is -420 + 140i, so day 1 sits at -420 and day 7 at 420. Each day's reward
                // button below uses the same x.
                Image circle = Picture("Day" + (i + 1), indicator.transform, -420 + 140 * i, 0, 100, 100);
                indicator.nodes[i] = new DailyIndicator.Node
                {
                    outerCircle = circle, tick = Picture("Tick", circle.transform, 0, 0, 50, 50),
                    dayTab = Picture("Tab", circle.transform, 0, -80, 100, 40), dayText = Label("DayText", circle.transform, 0, -80, "Day " + (i + 1), 100, 40)
                };
                // All seven reward buttons call the same DailyPopUpCollect.
                gm._rewardbtn[i] = Button("Reward" + (i + 1), popup.transform, -420 + 140 * i, -300, gm.DailyPopUpCollect, null, 120, 120);
                gm._rewardCollected[i] = Label("Collected", gm._rewardbtn[i].transform, 0, 0, "OK", 100, 60).gameObject;
                gm._rewardCollected[i].SetActive(false);
            }
            indicator.dailyButton = Button("Open", popup.transform, 0, 300, indicator.PlayAnim, "Open the chest", 400, 120);
            gm.dailyArrow = Picture("DailyArrow", popup.transform, 0, 420, 80, 80).gameObject;
            // The daily popup starts inactive.
            popup.SetActive(false);
        }

        void BuildPopups()
        {
            // The help cover starts with alpha 0, not interactable and not blocking raycasts, so
            // it neither shows nor takes taps until opened.
            GameObject help = UI("Help", canvas, 0, 0, Screen.width, Screen.height, typeof(CanvasGroup), typeof(HelpPage));
            var page = help.GetComponent<HelpPage>();
            page.group = help.GetComponent<CanvasGroup>();
            page.group.alpha = 0;
            page.group.interactable = page.group.blocksRaycasts = false;
            page.popup = Picture("HelpCard", help.transform, 0, 0, 900, 1200, true);
            Label("HelpText", page.popup.transform, 0, 0, "Tsuki lives her own life: check in often!", 800, 200);
            ui.helpPage = page;
            // The help button sits on the canvas at the upper right. Its click opens the help
            // page, and it starts with glowing set.
            gm.helpButton = UI("HelpButton", canvas, 460, 760, 100, 100, typeof(Image), typeof(Button), typeof(HelpButton)).GetComponent<HelpButton>();
            gm.helpButton.icon = gm.helpButton.GetComponent<Image>();
            gm.helpButton.glow = Picture("Glow", gm.helpButton.transform, 0, 0, 120, 120);
            gm.helpButton.glowing = true;
            gm.helpButton.GetComponent<Button>().onClick.AddPersistentCall(page, "Open");

            // Info is made through Page<T>, so it is also in pages. Its CanvasGroup is added
            // afterwards, starts non-interactable, and the page begins inactive.
            InfoPopup info = Page<InfoPopup>("Info");
            info.group = info.gameObject.AddComponent<CanvasGroup>();
            info.group.interactable = false;
            info.titleText = Label("InfoTitle", info.transform, 0, 300, "");
            info.descText = Label("InfoText", info.transform, 0, 0, "", 900, 400);
            Button("Close", info.transform, 0, -400, info.Close, "OK");
            ui.info = info;
            info.gameObject.SetActive(false);

            GameObject fish = UI("NewFishCaught", canvas, 0, 0, 800, 800, typeof(Animator), typeof(SetInactive));
            ui.NewFishCaught = fish;
            // The "Done" clip turns the fish popup off through its SetInactive component.
            fish.GetComponent<Animator>().AddClipEvent("Done", true, 0.3f, fish.GetComponent<SetInactive>().SetAactiveFalse);
            ui._rarityIcon = Picture("Rarity", fish.transform, 0, 200);
            // Three rarity sprites.
            ui.rarity = Sprites("rarity-", 3);
            ui.fishIcon = Picture("Fish", fish.transform, 0, 0, 300, 300);
            ui.fishName = Label("FishName", fish.transform, 0, -250, "");
            fish.SetActive(false);

            GameObject ticket = UI("GoldenTicket", canvas, 0, 0, 800, 500, typeof(Animator), typeof(SetInactive));
            // The same ticket object is reached through gm and, through its Animator, through ui.
            gm._goldTicket = ticket;
            ui.GoldenTicket = ticket.GetComponent<Animator>();
            ui.GoldenTicket.AddClipEvent("GoldenTixExit", true, 0.3f, ticket.GetComponent<SetInactive>().SetAactiveFalse);
            ticket.SetActive(false);
        }

        DiaryPage BuildDiary()
        {
            // The diary page is registered through Page<T>, and its count label sits at the upper
            // right.
            DiaryPage diary = Page<DiaryPage>("Diary");
            ui.diaryManager = diary;
            diary._diaryList = Label("Count", diary.transform, 400, 680, "", 200, 60);
            diary._list = UI("List", diary.transform, 0, -100, 1000, 1200, typeof(VerticalLayoutGroup));
            // A parentless template for one diary line with title, description, photo and date
            // children. None of the children is stored in a field here.
            GameObject note = UI("DiaryNote", null, 0, 0, 1000, 200).AsPrefab();
            Label("Title", note.transform, -100, 60, "");
            Label("Description", note.transform, -100, 0, "", 700, 60);
            Picture("Photo", note.transform, 400, 0, 150, 150);
            Label("Date", note.transform, -100, -60, "");
            diary._note = note;
            // Created under the UI controller's transform, then moved to the canvas with
            // worldPositionStays false, so its local position and size values carry over
            // unchanged.
            diary.notification = Picture("DiaryNotification", ui.transform, 0, 0, 30, 30).gameObject;
            diary.notification.transform.SetParent(canvas, false);
            diary.notification.SetActive(false);

            GameObject popup = UI("DiaryPopUp", canvas, 0, 0, 900, 1100, typeof(Image));
            popup.GetComponent<Image>().raycastTarget = true;
            diary.DiaryPopUp = popup;
            // The popup's animator sits on an always-active holder: an inactive object's animator plays no clip.
            diary.DiaryPopUpController = UI("DiaryPopUpAnimator", canvas, 0, 0, 10, 10, typeof(Animator)).GetComponent<Animator>();
            // "PopIn" shows the popup at 0, and "PopOut" hides it at 0.3. The Close button below
            // triggers "PopOut".
            diary.DiaryPopUpController.AddClipEvent("PopIn", null, 0f, () => popup.SetActive(true));
            diary.DiaryPopUpController.AddClipEvent("PopOut", null, 0.3f, () => popup.SetActive(false));
            diary.PopUpIcon = Picture("Photo", popup.transform, 0, 250, 500, 400);
            diary.newDiaryTitle = Label("Title", popup.transform, 0, 0, "");
            diary.newDiaryDescription = Label("Description", popup.transform, 0, -100, "", 800, 150);
            diary.shareButton = Button("Share", popup.transform, -200, -400, diary.Share, "Share");
            Button("Close", popup.transform, 200, -400, () => diary.DiaryPopUpController.SetTrigger("PopOut"), "Close");
            var calendar = UI("Calendar", popup.transform, 350, 450, 150, 150, typeof(CalenderUpdate)).GetComponent<CalenderUpdate>();
            calendar._day = Label("Day", calendar.transform, 0, 20, "", 150, 80);
            calendar._month = Label("Month", calendar.transform, 0, -50, "", 150, 60);
            // Twelve month abbreviations for the calendar.
            calendar._months = new[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            popup.SetActive(false);

            // Entries: 34 closes the tutorial, 51 is the five-star carrot; the rest follow activities.
            var entries = new DiaryPage.Diary[52];
            // Every entry first gets default texts and activity 140 + i, so entry 10 points at
            // 150. The named table below then overwrites the activity and title, but not the name
            // or description, of eleven entries.
            for (int i = 0; i < entries.Length; i++)
                entries[i] = new DiaryPage.Diary { name = "Entry " + i, _title = "Diary " + i, _description = "Tsuki wrote page " + i + ".", _photo = Sprite("diary-" + i), activityNumber = 140 + i };
            (int diaryNum, int activity, string title)[] named =
            {
                (0, 1, "A lazy day"), (1, 21, "Town stroll"), (2, 123, "The big city"), (3, 3, "Gone fishing"), (4, 4, "Bullseye"),
                (5, 97, "All aboard"), (6, 131, "Shopping spree"), (7, 108, "Grand hotel"), (8, 0, "Sweet dreams"), (34, 32, "First harvest"), (51, -1, "Five-star carrot"),
            };
            // Each tuple overwrites the entry at its diaryNum, so if an index appeared twice, the
            // later tuple would win.
            foreach (var n in named)
            {
                entries[n.diaryNum].activityNumber = n.activity;
                entries[n.diaryNum]._title = n.title;
            }
            diary._diary = entries;
            return diary;
        }

        GachaponManager BuildGacha()
        {
            UIPage page = Page<UIPage>("Gacha");
            GachaponManager gacha = page.gameObject.AddComponent<GachaponManager>();
            ui.gachaManager = gacha;
            string[] toys = { "Bunny Figure", "Fox Figure", "Owl Figure", "Frog Figure", "Cat Figure", "Bear Figure" };
            // The six toys are added to the list in order, so a toy's list index matches its
            // button's index.
            gacha.gachaItems = new GachaponManager.GachaList();
            for (int i = 0; i < toys.Length; i++)
            {
                var item = new GachaponManager.GachaItem { name = "toy" + i, description = "toy description " + i, art = Sprite("gacha-" + i) };
                item.gachaName = new StringT { ID = "GACHA_" + i + "_NAME", translations = new[] { new Dialogue.DialogueTranslation { text = toys[i] } } };
                item.gachaDescription = new StringT { ID = "GACHA_" + i + "_DESCRIPTION", translations = new[] { new Dialogue.DialogueTranslation { text = "A little " + toys[i].ToLower() + " from the capsule machine." } } };
                gacha.gachaItems.Add(item);
                // This copy is needed. A for loop has a single variable shared by every iteration,
                // so a lambda capturing i would read 6 after the loop and index past the six toys.
                int index = i;
                // Share buttons are placed at x = -375 + 150i, from -375 to 375.
                Button("Share" + i, page.transform, -375 + 150 * i, 0, () =>
                {
                    // Only a collected toy is shared, and the share coroutine runs on gm.
                    if (gacha.gachaItems[index].collected) gm.StartCoroutine(gm.shareManager.ShareGacha(gacha.gachaItems[index]));
                }, toys[i], 140, 140);
            }
            GameObject roll = UI("Roll", page.transform, 0, -400, 600, 300, typeof(CanvasGroup), typeof(GachaRoll));
            gacha.roll = roll.GetComponent<GachaRoll>();
            gacha.roll.group = roll.GetComponent<CanvasGroup>();
            // The roll starts hidden through its CanvasGroup alpha of 0.
            gacha.roll.group.alpha = 0;
            GameObject toy = Make("Toy", null, typeof(SpriteRenderer), typeof(Toy)).AsPrefab();
            gacha.roll.toyPrefab = toy.GetComponent<Toy>();
            gacha.roll.toyPrefab.sr = toy.GetComponent<SpriteRenderer>();
            // The toy prefab gets its own sprite renderer and a speed of 1.
            gacha.roll.toyPrefab.speed = 1;
            return gacha;
        }

        // ---------------------------------------------------------------- world

        void BuildWorld(Camera cam)
        {
            // Items are built here because BuildActivities later sets the visible object of item
            // 2.
            gm._items = Items();
            CameraManager cameraManager = gm.cameraManager;
            // One border per Places entry, with min and max copied as they are. The loop below
            // then pins the two train places.
            cameraManager.borders = Places.Select(p => new CameraManager.LocationBorders { subLocation = p.Key, minX = p.Value.min, maxX = p.Value.max }).ToArray();
            // Inside a train the camera is pinned at the carriage's centre.
            for (int i = 0; i < cameraManager.borders.Length; i++) if (cameraManager.borders[i].subLocation.ToString().EndsWith("TrainIn") || cameraManager.borders[i].subLocation.ToString().EndsWith("TrainOut")) { cameraManager.borders[i].fixedPosition = true; cameraManager.borders[i].minX = Centre(cameraManager.borders[i].subLocation); }

            // Sky and lights
            gm.skySprites = new[] { Sprite("sky-day"), Sprite("sky-night"), Sprite("purple-day"), Sprite("purple-night") };
            // Two sky renderers: the village sky at x 0 and the city sky at x -160.
            gm.sky = new[] { World("SkyVillage", world, 0, 5, typeof(SpriteRenderer)), World("SkyCity", world, -160, 5, typeof(SpriteRenderer)) }.Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
            gm.PurpleSky = new[] { World("PurpleSkyEast", world, 20, 4, typeof(SpriteRenderer)), World("PurpleSkyWest", world, -20, 4, typeof(SpriteRenderer)) }.Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
            // The lake sky is placed at x 38, the lake's centre.
            gm._lakeSkyRenderer = World("LakeSky", world, 38, -4, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            gm.nightMat = new Material { name = "night" };
            gm.lightMat = new Material { name = "light" };
            gm._dayObject = World("DayBirds", world, 0, 3);
            // Four street lights, at x -20, 0, 40 and -150, all tagged "Light".
            foreach (float x in new[] { -20f, 0f, 40f, -150f }) World("StreetLight", world, x, -2).tag = "Light";
            gm.FoxShopDoor = World("FoxShopDoor", world, -21.871f, -3.391f, typeof(SpriteRenderer));

            var clouds = World("Clouds", world, 0, 4, typeof(ScrollingBG)).GetComponent<ScrollingBG>();
            clouds.offset = 8;
            clouds.speed = -0.5f;
            // The cloud scroller gets three cloud children.
            clouds.childObjects = Enumerable.Range(0, 3).Select(i => World("Cloud" + i, clouds.transform, 0, 0, typeof(SpriteRenderer)).transform).ToArray();
            var clock = World("TownClock", world, -24, 1, typeof(Animator), typeof(ClockScript));
            // The town clock's "Hour" clip calls ClockScript.SetFalse at 1.
            clock.GetComponent<Animator>().AddClipEvent("Hour", true, 1f, clock.GetComponent<ClockScript>().SetFalse);

            // Carrots: the pouch follows the camera, under the coin counter
            gm._carrotpos = World("CarrotPouch", cam.transform, 2.3f, 4.3f);
            // Parenting to the camera keeps the pouch in view as the camera moves. A local z of 10
            // sets it 10 units along the camera's forward axis.
            gm._carrotpos.transform.localPosition = new Vector3(2.3f, 4.3f, 10);
            // The pouch is tagged "carrotPos".
            gm._carrotpos.tag = "carrotPos";
            gm._carrot = Make("FlyingCarrot", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CarrotMovement)).AsPrefab();
            gm._heart = World("Hearts", world, 0, 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            // The dust prefab's DestroyThis time is set to 0.5.
            GameObject dust = Make("Dust", null, typeof(SpriteRenderer), typeof(DestroyThis)).AsPrefab();
            dust.GetComponent<DestroyThis>().destroyTime = 0.5f;
            gm._dust = dust;

            // The farm is built here, after gm and the camera exist, so that it can hand its parts
            // to gm.
            BuildFarm();

            // City animals
            var animals = Make("CityAnimals", world, typeof(CityAnimal)).GetComponent<CityAnimal>();
            gm.cityAnimals = animals;
            string[] kinds = { "Pigeon", "Dog", "Cat", "Mouse", "Hedgehog", "Duck", "Squirrel", "Badger", "Deer" };
            // Nine animal prefabs with speed 1 + 0.1 × index, from 1.0 for the pigeon to about 1.8
            // for the deer.
            animals._animals = kinds.Select((k, i) =>
            {
                GameObject a = Make(k, null, typeof(SpriteRenderer), typeof(AnimalMoving)).AsPrefab();
                a.GetComponent<AnimalMoving>().speed = 1f + 0.1f * i;
                return a;
            }).ToArray();

            // Use bubble over a world item
            GameObject bubble = UI("UseBubble", canvas, 0, 0, 200, 120, typeof(UIWorldItem), typeof(Animator));
            // The bubble starts at scale zero. Its "Open" and "Close" clips set it to one and back
            // to zero at 0.2.
            bubble.transform.localScale = Vector3.zero;
            gm.useItem = bubble.GetComponent<UIWorldItem>();
            var bubbleAnim = bubble.GetComponent<Animator>();
            bubbleAnim.AddClipEvent("Open", null, 0.2f, () => bubble.transform.localScale = Vector3.one);
            bubbleAnim.AddClipEvent("Close", null, 0.2f, () => bubble.transform.localScale = Vector3.zero);
            // The bubble's only button calls gm.StartUseItem.
            Button("Use", bubble.transform, 0, 0, gm.StartUseItem, "Use", 200, 120);

            // Audio
            GameObject audio = Make("Audio", null, typeof(AudioSource), typeof(AudioManager));
            var music = audio.GetComponent<AudioManager>();
            music._MusicSource = audio.GetComponent<AudioSource>();
            string[] tracks = { "village-theme", "cubicle-hotel", "city-hub", "city-theme", "lake", "sfx-pop", "night", "train", "grand-hotel" };
            // One sound per track title, each at volume 1 and pitch 1.
            music._sounds = tracks.Select(t => new AudioManager.Sound { title = t, clip = new AudioClip { name = t }, volume = 1, pitch = 1 }).ToArray();
            // The menu tab also calls the audio manager's SfxPlay, in addition to toggling the
            // menu.
            ui.menuTab.onClick.AddPersistentCall(music, "SfxPlay");

            // Share card
            GameObject share = Make("ShareManager", null, typeof(ShareManager));
            var sm = share.GetComponent<ShareManager>();
            gm.shareManager = sm;
            // The share camera is disabled, and the target is a 64 × 64 RenderTexture with a
            // 24-bit depth buffer.
            sm.shareCam = Make("ShareCamera", null, typeof(Camera)).GetComponent<Camera>();
            sm.shareCam.enabled = false;
            sm.shareTex = new RenderTexture(64, 64, 24) { name = "share-card" };
            GameObject shareCanvas = UI("ShareCanvas", null, 0, 0, 64, 64, typeof(Canvas));
            sm.shareCanvas = shareCanvas.GetComponent<Canvas>();
            sm.gachaShare = UI("GachaCard", shareCanvas.transform, 0, 0, 64, 64);
            sm.gachaImage = Picture("Art", sm.gachaShare.transform, 0, 0);
            sm.gachaText = Label("Name", sm.gachaShare.transform, 0, 0);
            sm.gachaDescText = Label("Description", sm.gachaShare.transform, 0, 0);
            sm.diaryShare = UI("DiaryCard", shareCanvas.transform, 0, 0, 64, 64);
            sm.diaryImage = Picture("Photo", sm.diaryShare.transform, 0, 0);
            sm.diaryTitle = Label("Title", sm.diaryShare.transform, 0, 0);
            sm.diaryDesc = Label("Description", sm.diaryShare.transform, 0, 0);
            // The share canvas, with its gacha and diary cards, starts inactive.
            shareCanvas.SetActive(false);
        }

        void BuildFarm()
        {
            // The farm object carries the farm, its animator and the fertilise steps, and sits at
            // (4, -3).
            GameObject farmObject = World("Farm", world, 4, -3, typeof(CarrotFarm), typeof(Animator), typeof(TsukiFertilise));
            var farm = farmObject.GetComponent<CarrotFarm>();
            gm.farm = farm;
            GameObject bigCarrot = World("Carrot", farmObject.transform, 0, 0.5f, typeof(SpriteRenderer), typeof(BoxCollider2D));
            // The big carrot is tagged "carrot" and gets a 1.2 × 1.5 collider.
            bigCarrot.tag = "carrot";
            farm.bigCarrot = bigCarrot.GetComponent<SpriteRenderer>();
            farm.carrotColl = bigCarrot.GetComponent<BoxCollider2D>();
            farm.carrotColl.size = new Vector2(1.2f, 1.5f);
            // Five growth-stage sprites.
            farm.carrotSprites = Sprites("carrot-stage-", 5);
            farm.farmGrowParticles = World("GrowParticles", farmObject.transform, 0, 0, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            farm.starParticles = World("StarParticles", farmObject.transform, 0, 1, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            farm.starColor = new Color(1f, 0.85f, 0.1f);
            farm.starIdleColor = new Color(0.4f, 0.4f, 0.4f);

            GameObject bar = UI("CarrotBar", canvas, 0, 0, 300, 120, typeof(UIWorldItem), typeof(CanvasGroup), typeof(TimedWorldItemEvent));
            farm.carrotUIBar = bar.GetComponent<UIWorldItem>();
            // The bar follows world position (4, -3.53), which is the farm's x and 0.53 below it.
            farm.carrotUIBar.worldPos = new Vector3(4, -3.53f, 0);
            GameObject timer = UI("Timer", bar.transform, 0, 30, 300, 60, typeof(Text), typeof(JuicedText), typeof(BrunoMikoski.TextJuicer.Effects.YModifier));
            timer.GetComponent<Text>().raycastTarget = false;
            farm.carrotTimer = timer.GetComponent<JuicedText>();
            farm.starsGroup = UI("Stars", bar.transform, 0, -30, 300, 40, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            // One star per FertiliserSystem.maxStars, placed at x = -100 + 50i.
            farm.stars = Enumerable.Range(0, FertiliserSystem.maxStars).Select(i => Picture("Star" + i, farm.starsGroup.transform, -100 + 50 * i, 0, 40, 40)).ToArray();
            GameObject hint = Picture("TapHint", bar.transform, 0, 90, 60, 60).gameObject;
            hint.SetActive(false);
            // After an eventTime of 10, the timed event activates the tap hint; the reset event
            // deactivates it again.
            var timed = bar.GetComponent<TimedWorldItemEvent>();
            timed.worldItem = farm.carrotUIBar;
            timed.eventTime = 10;
            timed.timedEvent = new UnityEvent();
            timed.timedEvent.AddPersistentCall(hint, "SetActive", true);
            timed.resetEvent = new UnityEvent();
            timed.resetEvent.AddPersistentCall(hint, "SetActive", false);

            // Fertiliser: the bag beside the farm, and the farm's fertilise clip
            GameObject system = Make("FertiliserSystem", world, typeof(FertiliserSystem));
            var fertiliser = system.GetComponent<FertiliserSystem>();
            gm.fertiliserSystem = fertiliser;
            // The fertiliser bag sits just right of the farm, at x 4.6, and is tagged
            // "fertiliser".
            fertiliser.bag = World("FertiliserBag", world, 4.6f, -3.2f, typeof(SpriteRenderer), typeof(BoxCollider2D));
            fertiliser.bag.tag = "fertiliser";
            fertiliser.count = Label("FertiliserCount", canvas, 300, -500, "0", 100, 60);
            // The farm's animator doubles as the fertiliser system's animator.
            Animator anim = farmObject.GetComponent<Animator>();
            fertiliser.tsukiAnimator = anim;
            var fertilise = farmObject.GetComponent<TsukiFertilise>();
            // On the "Fertilise" clip, the camera focuses on the carrot at 0.3. The fertilising
            // and showing the stars (alpha 1) are both scheduled at 1.5.
            anim.AddClipEvent("Fertilise", null, 0.3f, fertilise.FocusOnCarrot);
            anim.AddClipEvent("Fertilise", null, 1.5f, fertilise.Fertilise);
            anim.AddClipEvent("Fertilise", null, 1.5f, () => farm.starsGroup.alpha = 1);
        }

        // ---------------------------------------------------------------- activities

        GameObject Activity(int n, SubLocation place, float offset = 0)
        {
            // Each activity root sits at its place's centre plus the offset, at y 0, with a tagged
            // Tsuki child 3 units below it. Assigning to the dictionary replaces any earlier root
            // with the same number.
            GameObject a = World("Activity" + n, world, Centre(place) + offset, 0);
            GameObject tsuki = World("Tsuki", a.transform, 0, -3, typeof(SpriteRenderer), typeof(BoxCollider2D));
            tsuki.tag = "Tsuki";
            activityObjects[n] = a;
            return a;
        }

        void BuildActivities()
        {
            // All 200 slots first get a default entry (60 minutes, at home) with no activity
            // object. The local Set below, which hides SceneKit's Set inside this method, replaces
            // only the numbers it is given.
            var list = new GameManager.ActivitiesList[200];
            for (int i = 0; i < list.Length; i++)
                list[i] = new GameManager.ActivitiesList { activityName = "Activity " + i, _activitiesTime = 60, location = SubLocation.MushroomVillage_Home };
            void Set(int n, string name, SubLocation place, GameManager.Location main, int minutes, int[] hours, int item = 0, int minCarrots = 0, int maxCarrots = 0)
            {
                // The whole entry is replaced, so anything set on an entry before its Set call
                // would be lost.
                list[n] = new GameManager.ActivitiesList
                {
                    activityName = name, _activities = Activity(n, place), _activitiesTime = minutes, timings = Hours(hours), location = place,
                    mainLocation = main, requiredItem = item, requiredCarrots = minCarrots, maximumCarrots = maxCarrots,
                };
            }
            // Shorthands for the two main locations.
            var V = GameManager.Location.MushroomVillage;
            var C = GameManager.Location.City;
            // The hour pairs {0, 7, 19, 24} make two night spans, 0 to 7 and 19 to 24.
            Set(0, "Sleeping at home", SubLocation.MushroomVillage_Home, V, 120, new[] { 0, 7, 19, 24 });
            Set(1, "Relaxing at home", SubLocation.MushroomVillage_Home, V, 60, new[] { 7, 19 });
            Set(2, "Watering the garden", SubLocation.MushroomVillage_Garden, V, 60, new[] { 7, 12 });
            // Fishing requires item 1 (Ocean Hunter), archery item 5 (Kyudo Bow), the picnic item
            // 8 (Picnic Basket), and the train to the city item 40 (Golden Ticket).
            Set(3, "Fishing at the lake", SubLocation.MushroomVillage_Lake, V, 90, new[] { 6, 18 }, 1);
            Set(4, "Archery practice", SubLocation.MushroomVillage_Kyudo, V, 60, new[] { 8, 17 }, 5);
            Set(5, "Tea with Kiki", SubLocation.MushroomVillage_TownHub, V, 60, new[] { 14, 18 });
            // Tea with Kiki gets a friendship entry for Kiki worth 25.
            list[5]._friendships = new[] { new GameManager.ActivitiesList.Friendships { name = "Kiki", friendship = 25 } };
            Set(6, "Picnic", SubLocation.MushroomVillage_Garden, V, 60, new[] { 11, 15 }, 8);
            Set(21, "Strolling in town", SubLocation.MushroomVillage_TownHub, V, 60, new[] { 7, 19 });
            Set(23, "Town at night", SubLocation.MushroomVillage_TownHub, V, 60, new[] { 19, 23 });
            // An empty hour array gives no timings.
            Set(32, "Tutorial farm", SubLocation.MushroomVillage_Home, V, 60, new int[0]);
            Set(37, "Waking up", SubLocation.MushroomVillage_Home, V, 30, new int[0]);
            Set(97, "Waiting for the train", SubLocation.MushroomVillage_TrainStation, V, 30, new int[0]);
            Set(98, "Train to the city", SubLocation.MushroomVillage_TrainOut, V, 30, new[] { 7, 19 }, 40);
            Set(99, "Arriving in the city", SubLocation.GreatCity_TrainStation, C, 30, new int[0]);
            // The cubicle hotel passes 1000 as maxCarrots, while the grand hotel passes 1000 as
            // minCarrots, so the same number lands in maximumCarrots for one and requiredCarrots
            // for the other.
            Set(100, "Cubicle hotel night", SubLocation.GreatCity_CubicleHotel, C, 120, new[] { 0, 7, 19, 24 }, 0, 0, 1000);
            Set(101, "Cubicle hotel day", SubLocation.GreatCity_CubicleHotel, C, 60, new[] { 7, 19 }, 0, 0, 1000);
            Set(106, "Grand hotel night", SubLocation.GreatCity_GrandHotel, C, 120, new[] { 0, 7, 19, 24 }, 0, 1000);
            Set(108, "Grand hotel day", SubLocation.GreatCity_GrandHotel, C, 60, new[] { 7, 19 }, 0, 1000);
            Set(123, "City hub", SubLocation.GreatCity_CityHub, C, 60, new[] { 7, 22 });
            Set(131, "Mall", SubLocation.GreatCity_Mall, C, 60, new[] { 10, 20 });
            Set(198, "Train home", SubLocation.GreatCity_TrainOut, C, 30, new int[0]);
            Set(199, "Back in the village", SubLocation.MushroomVillage_TrainIn, V, 30, new int[0]);
            gm._activitiesList = list;

            // Things that belong to an activity
            World("Zzz", activityObjects[0].transform, 0.3f, -2, typeof(SpriteRenderer), typeof(lerpUp));
            var bow = World("Bow", activityObjects[4].transform, 0, -3, typeof(Animator), typeof(SummonArrow));
            var summon = bow.GetComponent<SummonArrow>();
            // The Kyudo centre is 57, so arrows are summoned at x 58, y -2.5.
            summon.x = Centre(SubLocation.MushroomVillage_Kyudo) + 1;
            summon.y = -2.5f;
            GameObject arrow = Make("Arrow", null, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Arrow)).AsPrefab();
            // The arrow prefab's Arrow gets its Rigidbody2D, and its collider is 0.2 × 0.2.
            arrow.GetComponent<Arrow>().rgbd = arrow.GetComponent<Rigidbody2D>();
            arrow.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
            summon.arrow = arrow;
            bow.GetComponent<Animator>().AddClipEvent(null, null, 1f, summon.SummonArrows);
            // The target sits at local x 4 in activity 4's root at 57, which is world x 61, with a
            // tall 0.5 × 3 collider.
            World("Target", activityObjects[4].transform, 4, -2.5f, typeof(SpriteRenderer), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 3f);
            World("WelcomeSign", world, -3, -3, typeof(SpriteRenderer), typeof(SetInactiveOnFocus));

            // World items that offer an activity (the fishing spot, the picnic blanket)
            foreach (var (name, activity, place) in new[] { ("FishingSpot", 3, SubLocation.MushroomVillage_Home), ("PicnicBlanket", 6, SubLocation.MushroomVillage_Home) })
            {
                // Both spots take the home place, whose centre is 2. The fishing spot lands at 2 -
                // 2 = 0 and the picnic blanket at 2 + 8 = 10.
                GameObject spot = World(name, world, Centre(place) + (activity == 3 ? -2 : 8), -3, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(UseItem));
                spot.tag = "Item";
                // Tagged "Item", each spot's UseItem carries the activity it offers: 3 for
                // fishing, 6 for the picnic.
                spot.GetComponent<UseItem>().activityNum = activity;
            }
            // Item 2, the one stall item, gets the gnome as its visible world object.
            gm._items[2].visibleItem = World("GardenGnome", world, 1, -3.5f, typeof(SpriteRenderer));
        }

        // ---------------------------------------------------------------- characters

        static Line L(string text, UnityAction onLine = null)
        {
            // A line with one translation and an empty event. A callback, when given, is added as
            // a runtime listener.
            var line = new Line { translations = new[] { new Dialogue.DialogueTranslation { text = text } }, dialogueEvent = new UnityEvent() };
            if (onLine != null) line.dialogueEvent.AddListener(onLine);
            return line;
        }

        /// <summary>
        /// A line with zero translations, used where a yes or no answer is absent.
        /// </summary>
        static Line None() { return new Line { translations = new Dialogue.DialogueTranslation[0], dialogueEvent = new UnityEvent() }; }

        static Dialogue.Dialogues Talk(Type_ type, Band band, string[] intro, string yes = null, string no = null)
        {
            // Every dialogue carries its text twice, as Line objects and as plain strings. A null
            // yes or no becomes None() and "". All of them share the same fixed responses.
            return new Dialogue.Dialogues
            {
                _dialogueTypes = type, _friendsCatergory = band, introText = intro.Select(t => L(t)).ToArray(),
                yes = yes == null ? None() : L(yes), no = no == null ? None() : L(no),
                yesResponse = new[] { L("Yay!") }, noResponse = new[] { L("Oh, alright.") }, yesButNoResponse = new[] { L("Hmm, you don't have what it takes.") },
                endDialogueEvent = new UnityEvent(), endDialogueYesEvent = new UnityEvent(), endDialogueNoEvent = new UnityEvent(), endDialogueYesButNoEvent = new UnityEvent(),
                _sentencesFront = intro, yesDialogue = yes ?? "", NoDialogue = no ?? "", _yesSentencesBack = new[] { "Yay!" }, _noSentencesBack = new[] { "Oh, alright." }, _yesbutNoSentencesBack = new[] { "Hmm, you don't have what it takes." },
            };
        }

        Dialogue Npc(string name, Transform parent, float x, bool sleeps, params Dialogue.Dialogues[] talks)
        {
            // NPCs stand 3 units below their parent's origin and are tagged "interactableObject".
            // The portrait sprite name comes from the lowercased name, so "Mori" uses
            // "portrait-mori".
            GameObject npc = World(name, parent, x, -3, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Dialogue));
            npc.tag = "interactableObject";
            var d = npc.GetComponent<Dialogue>();
            d._Name = name;
            d._characterSprite = Sprite("portrait-" + name.ToLower());
            d._dialogues = talks;
            if (sleeps)
            {
                // Sleepers start awake from 7 to 22, with activity 5, a 60-minute retry and no
                // modifiers. Kiki, the racoon and the clerk replace parts of this after Npc
                // returns.
                var sleep = npc.AddComponent<CubicleSleepTime>();
                sleep.timings = Hours(7, 22);
                sleep.activity = new[] { 5 };
                sleep.limitedTime = true;
                sleep.retryMinutes = 60;
                sleep.modifiers = new SleepTimeModifier[0];
            }
            // A character entry with a best-friend line is added for each NPC. Mori at the farm is
            // made without Npc, so he has no entry of his own.
            characters.Add(new GameManager.Characters { name = name, _lastTalk = true, bffLine = Talk(Type_.casual, Band.BestFriendForever, new[] { name + ": You are my best friend forever!" }) });
            return d;
        }

        void BuildCharacters()
        {
            // Mori starts the tutorial at home, then teaches the farm (activity 32).
            var moriFirst = Talk(Type_.nonrollable, Band.Stranger, new[] { "Mori: Good morning, Tsuki! Welcome to the village.", "Mori: Let me show you the farm." });
            // Ending Mori's first dialogue moves the game to activity 32, the tutorial farm, where
            // the second Mori waits.
            moriFirst.endDialogueEvent.AddPersistentCall(gm, "SetActivity", 32);
            Dialogue mori = Npc("Mori", activityObjects[37].transform, 2, false, moriFirst);
            gm.Mori = mori.gameObject;
            var farmTalk = Talk(Type_.nonrollable, Band.Stranger, new[] { "Mori: Your first carrot is ready. Tap it!" });
            var harvested = Talk(Type_.nonrollable, Band.All, new[] { "Mori: Well done! Now go and meet Yori in town." });
            // Finishing the harvest talk moves the game to activity 21, where Yori stands.
            harvested.endDialogueEvent.AddPersistentCall(gm, "SetActivity", 21);
            // The farm Mori has only a Dialogue component, with no sprite, collider or tag.
            var moriFarm = World("MoriAtFarm", activityObjects[32].transform, 2, -3, typeof(Dialogue)).GetComponent<Dialogue>();
            moriFarm._Name = "Mori";
            moriFarm._dialogues = new[] { farmTalk, harvested };

            // Yori: the tutorial lines (0 day, 1 night, 2 in the shop, 3 after it), and her shop.
            ShopUIPage yoriShop = pages.OfType<ShopUIPage>().First(p => p.name == "Yori's Shop");
            // Yori's opening lines, by day and by night, both end by opening her shop page.
            var welcomeDay = Talk(Type_.nonrollable, Band.All, new[] { "Yori: Hello! You must be Tsuki. Come and see my shop!" });
            var welcomeNight = Talk(Type_.nonrollable, Band.All, new[] { "Yori: Out so late? Come in, my shop is still open." });
            welcomeDay.endDialogueEvent.AddPersistentCall(yoriShop, "OpenDelay");
            welcomeNight.endDialogueEvent.AddPersistentCall(yoriShop, "OpenDelay");
            var inShop = Talk(Type_.nonrollable, Band.All, new[] { "Yori: Every rabbit needs a fishing rod. Try the Ocean Hunter!" });
            var done = Talk(Type_.nonrollable, Band.All, new[] { "Yori: Enjoy it! Come back any time." });
            // The last tutorial line turns the menu buttons on and then opens the menu.
            done.endDialogueEvent.AddPersistentCall(ui, "EnableMenuButtons");
            done.endDialogueEvent.AddPersistentCall(ui, "OpenMenu");
            var shopTalk = Talk(Type_.casual, Band.All, new[] { "Yori: Want to see what's in stock?" }, "Yes please", "Not now");
            // Only a yes answer opens the shop.
            shopTalk.endDialogueYesEvent.AddPersistentCall(yoriShop, "OpenDelay");
            var yoriStranger = Talk(Type_.casual, Band.Stranger, new[] { "Yori: Welcome to my shop!" });
            foreach (var t in new[] { welcomeDay, welcomeNight, inShop, done }) t._friendsCatergory = Band.BestFriendForever; // by number only, never rolled
            var yoriAgain = Talk(Type_.nonrollable, Band.All, new[] { "Yori: Back so soon?" });
            // The order of these arguments is the numbering the comment above describes.
            // Reordering them changes which talk each number selects.
            Dialogue yori = Npc("Yori", activityObjects[21].transform, -2, false, welcomeDay, welcomeNight, inShop, done, shopTalk, yoriStranger, yoriAgain);
            gm.yoriTutorialDialogue = yori;

            // Kiki: a neighbour with every kind of talk.
            var ask = Talk(Type_.itemRequest, Band.Acquaintance, new[] { "Kiki: Could you spare a carp?" }, "Here you go", "Sorry");
            // Kiki's requests use item 16 (Carp); the trade rewards item 7 (Tea Set).
            ask.itemNumber = 16;
            var trade = Talk(Type_.tradeRequest, Band.Friend, new[] { "Kiki: I'll swap my tea set for a carp." }, "Deal", "No thanks");
            trade.itemNumber = 16;
            trade.itemNumberReward = 7;
            var money = Talk(Type_.moneyRequest, Band.Friend, new[] { "Kiki: Lend me 100 carrots?" }, "Sure", "No");
            money.carrotAmount = 100;
            var gift = Talk(Type_.moneyRequest, Band.GoodFriend, new[] { "Kiki: Here, take some carrots from my garden." }, "Thank you", "Keep them");
            gift.carrotAmount = 50;
            // The gift is a money request with 50 carrots and _invert set.
            gift._invert = true;
            var tea = Talk(Type_.activityRequest, Band.GoodFriend, new[] { "Kiki: Shall we have tea?" }, "Let's!", "Later");
            // Accepting tea starts activity 5, "Tea with Kiki".
            tea.nextActivityNum = 5;
            var ad = Talk(Type_.adsRequest, Band.BestFriend, new[] { "Kiki: Watch my show? I'll share my carrots." }, "Watch", "Skip");
            ad.carrotAmount = 50;
            var adFertiliser = Talk(Type_.adsRequest, Band.Acquaintance, new[] { "Kiki: Watch my show? I'll give you fertiliser." }, "Watch", "Skip");
            adFertiliser.fillFertiliser = true;
            Dialogue kiki = Npc("Kiki", activityObjects[21].transform, 2, true,
                Talk(Type_.casual, Band.Stranger, new[] { "Kiki: Oh! A new face. I'm Kiki." }),
                Talk(Type_.casual, Band.Acquaintance, new[] { "Kiki: Nice weather, isn't it?" }, "It is!", "Not really"),
                Talk(Type_.casual, Band.All, new[] { "Kiki: I love this town.", "Kiki: See you around!" }),
                Talk(Type_.nonrollable, Band.All, new[] { "Kiki: We just talked, silly!" }),
                ask, trade, money, gift, tea, ad, adFertiliser);
            // A day 1, month 5 modifier replaces Kiki's empty modifier list.
            var festival = kiki.gameObject.AddComponent<SpecificDayModifier>();
            festival.day = 1;
            festival.month = 5;
            kiki.GetComponent<CubicleSleepTime>().modifiers = new SleepTimeModifier[] { festival };

            // The racoon at night: scared off after a talk.
            var racoon = Npc("Racoon", activityObjects[23].transform, 2, true,
                Talk(Type_.casual, Band.Stranger, new[] { "Racoon: Eek! A rabbit!" }),
                Talk(Type_.casual, Band.All, new[] { "Racoon: Don't tell anyone you saw me." }));
            // The racoon's waking hours become 19 to 24 and 0 to 5, replacing the 7 to 22 default.
            racoon.GetComponent<CubicleSleepTime>().timings = Hours(19, 24, 0, 5);
            // A days-played modifier of 1 replaces the racoon's modifier list.
            var days = racoon.gameObject.AddComponent<DaysPlayedModifier>();
            days.daysPlayed = 1;
            racoon.GetComponent<CubicleSleepTime>().modifiers = new SleepTimeModifier[] { days };

            // A city clerk who opens the city shop, and the station kiosk keeper.
            ShopUIPage cityShop = pages.OfType<ShopUIPage>().First(p => p.name == "City Shop");
            var clerk = Talk(Type_.casual, Band.All, new[] { "Clerk: Looking for something?" }, "Show me", "Just looking");
            // Only a yes to the clerk opens the city shop page.
            clerk.endDialogueYesEvent.AddPersistentCall(cityShop, "OpenDelay");
            Dialogue clerkNpc = Npc("Clerk", activityObjects[131].transform, -2, true, Talk(Type_.casual, Band.Stranger, new[] { "Clerk: Welcome to the mall!" }), clerk,
                Talk(Type_.nonrollable, Band.All, new[] { "Clerk: Anything else?" }));
            // The clerk's item modifier is given an empty list of required items.
            var itemModifier = clerkNpc.gameObject.AddComponent<ItemSleepModifier>();
            itemModifier.itemsRequired = new int[0];
            clerkNpc.GetComponent<CubicleSleepTime>().modifiers = new SleepTimeModifier[] { itemModifier };
            // The kiosk keeper does not sleep, and a yes opens the station kiosk page.
            ShopUIPage kiosk = pages.OfType<ShopUIPage>().First(p => p.name == "Station Kiosk");
            var kioskTalk = Talk(Type_.casual, Band.All, new[] { "Keeper: Snacks for the trip?" }, "Yes", "No");
            kioskTalk.endDialogueYesEvent.AddPersistentCall(kiosk, "OpenDelay");
            Npc("Keeper", activityObjects[97].transform, 2, false, Talk(Type_.casual, Band.Stranger, new[] { "Keeper: Tickets, please!" }), kioskTalk,
                Talk(Type_.nonrollable, Band.All, new[] { "Keeper: Mind the gap!" }));
        }

        // ---------------------------------------------------------------- inspector tools

        void BuildTools()
        {
            // The localisation helper and the fishing script share one object and are linked to
            // each other. The helper also gets gm, the gacha manager and six gacha sprites.
            GameObject tools = Make("LocalisationHelper", null, typeof(LocalisationHelper), typeof(FishingScript));
            var helper = tools.GetComponent<LocalisationHelper>();
            var fishing = tools.GetComponent<FishingScript>();
            helper.fishing = fishing;
            helper.gameManager = gm;
            helper.gachaManager = ui.gachaManager;
            helper.gachaSprites = Sprites("gacha-", 6);
            helper.sleepTimes = new CubicleSleepTime[0];
            // The fish are items 16, 17 and 18, named from ItemNames with price 10 × item number:
            // 160, 170 and 180.
            fishing._fishes = new[] { 16, 17, 18 }.Select(i => new FishingScript.Fish { _name = ItemNames[i], price = 10 * i }).ToArray();
        }
    }
}
