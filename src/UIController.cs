/*
 * Drives the game's screen-space UI each frame: a fade to black that starts the next activity, a
 * menu and a coin panel that grow and slide along animation curves, opening and closing of pages,
 * tap-to-dismiss popups and promo code redemption. Awake publishes the component as a static
 * instance, which pages and world items use to reach it. OpenDelay and CloseAll set blackOut and
 * then wait. Update fades the screen until it is nearly opaque, calls GameManager's RunActivity
 * and clears blackOut, and only then is the page opened or every page closed. MenuLogic and
 * CoinsLogic feed progress values through bounceCurve to get sizes, spacing and positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

public class UIController : MonoBehaviour
{
    public Animator GoldenTicket;
    public Text _currency;
    public Text _currency2;
    public HelpPage helpPage;
    public Image _screen;
    public float _menuCountDown;
    public CanvasGroup promoLoadingScreen;
    public Text promoLoading;
    //Popups
    public GameObject NewFishCaught;
    public Image _rarityIcon;
    public Sprite[] rarity;
    public Image fishIcon;
    public Text fishName;
    //Transition
    public bool blackOut;
    /// <summary>
    /// Added to the menu's open height and top padding, and subtracted from the coin panel's shown
    /// y position.
    /// </summary>
    public float UIOffsetY;
    //Menu
    public bool coinsLocked;
    /// <summary>
    /// When set, MenuLogic collapses the menu to zero height and skips the open and close animation
    /// and the button bounces. OpenMenu clears it.
    /// </summary>
    public bool menuLocked;
    public bool menuOpened;
    public Image menuBacking;
    public Image menuNotification;
    public VerticalLayoutGroup menuGroup;
    public Button menuTab;
    /// <summary>
    /// Open progress from 0 to 1, moved at two units per second. It is passed through bounceCurve,
    /// so the layout can overshoot.
    /// </summary>
    public float menuProgress;
    public AnimationCurve bounceCurve;
    public AnimationCurve xBounceCurve;
    public AnimationCurve yBounceCurve;
    public bool coinsOpened;
    /// <summary>
    /// Runs from 0 to 2. The first unit slides the panel down and the second slides coinsText in
    /// from the right.
    /// </summary>
    public float coinsProgress;
    public RectTransform coinsTransform;
    public Image coinsIcon;
    public Text coinsText;
    /// <summary>
    /// Pop timer for the coin icon. Setting it to 0 replays the pop, which runs until the value
    /// passes 1; itemsBounce and gachaBounce work the same way.
    /// </summary>
    public float coinsBounce;

    public Button coinsBtn;
    public Button optionsBtn;
    public Text optionsText;
    public Button diaryBtn;
    public Text diaryText;
    public Button itemsBtn;
    public Text itemsText;
    public float itemsBounce;
    public ItemsMenu itemsMenu;
    public Button gachaBtn;
    public Text gachaText;
    public float gachaBounce;
    public Button mailBtn;
    /// <summary>
    /// Every page that gets closed, scanned for notifications and checked for visibility.
    /// </summary>
    public UIPage[] pages;
    public Canvas uiCanvas;
    public InputField jumpToActivity;
    public Button backButton;
    public ShopPopup itemPopup;
    public GachaponManager gachaManager;
    public DialogueManager dialogueManager;
    public DiaryPage diaryManager;
    public CashShopUIPage cashShopManager;
    public InfoPopup info;
    public static UIController instance;

    private void Awake()
    {
        // Set in Awake so other components can use it from their Start methods.
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Closes every page at once, with no fade, and hides the back button.
        TurnOffPages(true);
        gachaManager.SetupGachaItems();
    }

    public float GetUIWidth()
    {
        // The canvas rect size in canvas units, not screen pixels.
        return uiCanvas.transform.GetComponent<RectTransform>().rect.width;        
    }

    public float GetUIHeight()
    {
        return uiCanvas.transform.GetComponent<RectTransform>().rect.height;
    }

    public void OpenPageDelay(UIPage pageToOpen)
    {
        StartCoroutine(OpenDelay(pageToOpen));
    }

    IEnumerator OpenDelay(UIPage pageToOpen)
    {
        // Resumes only after Update has faded to black and run the activity, so the page opens
        // behind a dark screen that then fades away.
        blackOut = true;

        while(blackOut)
        {
            yield return null;
        }

        backButton.gameObject.SetActive(true);
        pageToOpen.Open();
    }

    public void TurnOffPages(bool instant = false)
    {
        // Instant closes every page now; otherwise the close waits for a full blackout first.
        if (instant)
        {
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].Close();
            }

            backButton.gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine(CloseAll());
        }
    }

    /// <summary>
    /// Shows the menu badge if any page is notified or the mail button is active in the hierarchy,
    /// and hides it otherwise.
    /// </summary>
    public void NotifsActive()
    {
        // Hidden first, so the badge clears when nothing needs attention.
        menuNotification.gameObject.SetActive(false);

        for (int i = 0; i < pages.Length; i++)
        {
            if (pages[i].notified) {
                menuNotification.gameObject.SetActive(true);
                break;
            } 
        }
        
        if(mailBtn.gameObject.activeInHierarchy)
        {
            menuNotification.gameObject.SetActive(true);
        }
    }

    public IEnumerator CloseAll()
    {
        blackOut = true;

        while (blackOut)
        {
            yield return null;
        }

        TurnOffPages(true);
    }

    /// <summary>
    /// Disables buttons on the menu
    /// </summary>
    public void DisableMenuButtons()
    {
        // The chained assignment gives all six controls, including the menu tab, the same value.
        gachaBtn.interactable = coinsBtn.interactable = diaryBtn.interactable = itemsBtn.interactable = optionsBtn.interactable = menuTab.interactable = false;
    }

    /// <summary>
    /// Enables buttons on the menu
    /// </summary>
    public void EnableMenuButtons()
    {
        gachaBtn.interactable = coinsBtn.interactable = diaryBtn.interactable = itemsBtn.interactable = optionsBtn.interactable = menuTab.interactable = true;
    }

    public void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Any click or tap brings the coin panel out.
            Display();
        }

        // Both run every frame before the fade logic, so their animations keep going during a
        // blackout.
        MenuLogic();
        CoinsLogic();

        //Scene switcher screen
        if (blackOut)
        {
            // The overlay takes clicks while it darkens.
            _screen.raycastTarget = true;

            // Each frame covers a share of the remaining distance, about 8% at 60 fps (5 × 1/60).
            // Alpha slows near the top, so the 0.99 threshold is what ends the fade.
            _screen.color = Color.Lerp(_screen.color, Color.black, Time.deltaTime * 5f);

            // RunActivity runs once per blackout because blackOut is cleared in the same frame.
            if (_screen.color.a >= 0.99f)
            {
                _screen.raycastTarget = false;
                GameManager.instance.RunActivity();
                blackOut = false;
            }
        }
        else
        {
            _screen.color = Color.Lerp(_screen.color, Color.clear, Time.deltaTime * 5f);
        }

        //Close out of the UI
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Order of precedence: the item popup first, then the first visible page, then sending
            // the app to the background.
            if (itemPopup.visible)
            {
                itemPopup.Close();
            }
            else
            {

                bool pagesClosed = false;

                for (int i = 0; i < pages.Length; i++)
                {
                    if (pages[i].Visible)
                    {
                        //Check if its the cash shop and close that up
                        if (pages[i] is CashShopUIPage)
                        {
                            // The cash shop page closes directly, with no fade, and other pages
                            // stay as they are.
                            pages[i].Close();
                            pagesClosed = true;
                            break;
                        }
                        else
                        {
                            // Any other page starts a fade, runs the activity and then closes
                            // every page.
                            TurnOffPages();
                            pagesClosed = true;
                            break;
                        }
                    }
                }

                if (!pagesClosed)
                {
                    //Send the app to the background
                    AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    // Asks the current Android activity to move its task to the back instead of
                    // quitting.
                    AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                    currentActivity.Call<bool>("moveTaskToBack", true);
                }

            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (GameManager.instance._goldTicket.activeInHierarchy)
            {
                GoldenTicket.SetBool("GoldenTixExit", true);
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (NewFishCaught.activeInHierarchy)
            {
                NewFishCaught.GetComponent<Animator>().SetBool("Done", true);
            }
        }

        if(Input.GetMouseButtonDown(0))
        {
            // A click dismisses the daily popup only after the reward has been collected. The flag
            // is reset so this happens once.
            if (GameManager.instance._rewardOfTheDayCollected)
            {
                if (GameManager.instance._dailyRewardPopUp.activeInHierarchy)
                {
                    GameManager.instance._dailyPopUpAnim.SetBool("DailyPopIndisplay", false);
                    GameManager.instance._rewardOfTheDayCollected = false;
                }
            }
        }
    }

    public void MenuLogic()
    {
        // Counts the active children of the menu group; each one adds 176 units to the open
        // height.
        int pages = 0;

        for (int i = 0; i < menuGroup.transform.childCount; i++)
        {
            if(menuGroup.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                pages++;
            }
        }

        //Menu opening
        if (menuLocked)
        {
            // While locked, the menu has zero height and its entries are stacked by negative
            // spacing.
            menuBacking.rectTransform.sizeDelta = new Vector2(menuBacking.rectTransform.sizeDelta.x, 0);

            //MenuUI pages
            menuGroup.spacing = -160;
            menuGroup.padding.top = 0;
            return;
		}
		else
		{
            if (menuOpened)
            {
                // Progress is clamped to 1 one frame after it passes 1.
                if (menuProgress < 1)
                {
                    menuProgress += Time.deltaTime * 2;
                }
                else
                {
                    menuProgress = 1;
                }

                // With 3 active entries and UIOffsetY 0, the height goes from 160 closed to 180 +
                // 528 = 708 open. LerpUnclamped lets curve values above 1 overshoot into a bounce.
                menuBacking.rectTransform.sizeDelta = Vector2.LerpUnclamped(new Vector2(menuBacking.rectTransform.sizeDelta.x, 160f),
                    new Vector2(menuBacking.rectTransform.sizeDelta.x, 180 + (176 * pages) + UIOffsetY), bounceCurve.Evaluate(menuProgress));

                //MenuUI pages
                menuGroup.spacing = Mathf.LerpUnclamped(-160, 16, bounceCurve.Evaluate(menuProgress));
                // Mathf.Lerp clamps, so the top padding never passes 180 + UIOffsetY even when the
                // curve overshoots.
                menuGroup.padding.top = Mathf.FloorToInt(Mathf.Lerp(0, 180 + UIOffsetY, bounceCurve.Evaluate(menuProgress)));

                // The scale bounce is applied only while opening; closing leaves the last scale in
                // place.
                menuGroup.transform.localScale = BounceScale(menuProgress, true);
            }
            else
            {
                // Closing the menu marks the items menu as closed on every frame.
                itemsMenu.itemsOpened = false;

                if (menuProgress > 0)
                {
                    menuProgress -= Time.deltaTime * 2;
                }
                else
                {
                    menuProgress = 0;
                }

				menuBacking.rectTransform.sizeDelta = Vector2.LerpUnclamped(new Vector2(menuBacking.rectTransform.sizeDelta.x, 160f),
                    new Vector2(menuBacking.rectTransform.sizeDelta.x, 180 + (176 * pages) + UIOffsetY), bounceCurve.Evaluate(menuProgress));

                //MenuUI pages
                menuGroup.spacing = Mathf.LerpUnclamped(-160, 16, bounceCurve.Evaluate(menuProgress));
                menuGroup.padding.top = Mathf.FloorToInt(Mathf.Lerp(0, 180 + UIOffsetY, bounceCurve.Evaluate(menuProgress)));
            }

            // The items and gacha buttons pop at four units per second, so each pop lasts about a
            // quarter second.
            if (itemsBounce < 1f)
            {
                itemsBounce += Time.deltaTime * 4;
                itemsBtn.transform.localScale = BounceScale(itemsBounce);
            }

            if (gachaBounce < 1f)
            {
                gachaBounce += Time.deltaTime * 4;
                gachaBtn.transform.localScale = BounceScale(gachaBounce);
            }
		}
    }

    public void ToggleMenu(bool close = false)
    {
        if (close)
        {
            menuOpened = false;
        }
        else
        {
            menuOpened = !menuOpened;
        }
    }

    public void OpenMenu()
    {
        menuOpened = true;
        menuLocked = false;
    }
    
    public void CoinsLogic()
    {
        if (coinsLocked)
        {
            coinsTransform.anchoredPosition = Vector2.LerpUnclamped(new Vector2(-8, 142),
                new Vector2(-8, -15 - UIOffsetY), bounceCurve.Evaluate(coinsProgress));
        }
        else
        {
            if (coinsOpened)
            {
                // Progress stops moving once it reaches 2 but is not clamped here, so it can end
                // slightly above 2.
                if (coinsProgress < 2)
                {
                    coinsProgress += Time.deltaTime * 2;
                }

                coinsTransform.anchoredPosition = Vector2.LerpUnclamped(new Vector2(-8, 142),
                    new Vector2(-8, -15 - UIOffsetY), bounceCurve.Evaluate(coinsProgress));

                if (coinsProgress > 1)
                {
                    // At coinsProgress 1.5 the text slides by bounceCurve(0.5) of the way from x
                    // 300 toward 0.
                    float ratioTime = coinsProgress - 1;

                    coinsText.rectTransform.anchoredPosition = Vector2.LerpUnclamped(Vector2.right * 300f, Vector2.zero, bounceCurve.Evaluate(ratioTime));
                }

            }
            else
            {
                // Out-of-range values are snapped back only on the next frame, so the curve
                // briefly sees values just below 0.
                if (coinsProgress > 2)
                {
                    coinsProgress = 2;
                }
                else if (coinsProgress < 0f) 
                {
                    coinsProgress = 0;
                }
                else
				{
                    coinsProgress -= Time.deltaTime * 2;
                }

                coinsTransform.anchoredPosition = Vector2.LerpUnclamped(new Vector2(-8f, 142f),
                    new Vector2(-8f, -15f - UIOffsetY), bounceCurve.Evaluate(coinsProgress));

                if (coinsProgress > 1f)
                {
                    float ratioTime = coinsProgress - 1f;

                    coinsText.rectTransform.anchoredPosition = Vector2.LerpUnclamped(Vector2.right * 300f, Vector2.zero, bounceCurve.Evaluate(ratioTime));
                }
            }

            if (coinsBounce < 1f)
            {
                // Three units per second, so the coin pop takes about a third of a second.
                coinsBounce += Time.deltaTime * 3;
                coinsIcon.transform.localScale = BounceScale(coinsBounce);
            }
        }
    }

    public void CoinBounce()
    {
        coinsBounce = 0f;
    }

    public void Display()
    {
        _menuCountDown = 0f;
        coinsOpened = true;
    }

    public bool UIActive()
    {
        if (PagesActive())
        {
            return true;
        }

        // The gacha roll counts as active once its group alpha is above 0.1, so it also counts
        // while it fades.
        if (GameManager.instance._dailyRewardPopUp.activeInHierarchy || dialogueManager._dialoguePage.activeInHierarchy ||
            gachaManager.roll.group.alpha > 0.1f || itemPopup.visible || NewFishCaught.activeInHierarchy)
        {
            return true;
        }

        return false;
    }

    public bool PagesActive()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            if (pages[i].Visible)
            {
                return true;
            }
        }

        return false;
    }

    public void CheckPromo(string promocode)
    {
        // One local code sets fertiliser to 3 with no request. Every other code is URL-escaped and
        // sent to the redemption web service.
        if(string.IsNullOrEmpty(promocode) || promocode == string.Empty)
        {
            return;
        }

        if(promocode == "manure")
        {
            GameManager.instance._save.fertiliser = 3;
        }
        else
        {
            string url = "http://dreamlo.com/pc/YOUR_DREAMLO_KEY/redeem/" + System.Uri.EscapeDataString(promocode);
            StartCoroutine(CheckingPromo(url));
        }
    }

    /// <summary>
    /// Shows a blocking loading overlay and waits for the reply. The reply is split on pipes: the
    /// first field must be OK and the second names the reward. The overlay hides after one second.
    /// </summary>
    IEnumerator CheckingPromo(string url)
    {
        promoLoadingScreen.blocksRaycasts = promoLoadingScreen.interactable = true;
        promoLoadingScreen.alpha = 1;
        promoLoading.text = "Loading";

        WWW www = new WWW(url);
        yield return www;

        if(www.error != string.Empty && www.error != null)
        {
            promoLoading.text = "error";
            Debug.Log(www.error);
        }
        else
        {
            var reply = www.text;
            // A reply of "OK|carrotsbig" splits into "OK" and "carrotsbig", which grants 5000
            // carrots.
            var replyString = reply.Split('|');

            if (replyString[0] == "OK")
            {
                // An OK reply with no reward name leaves "Loading" showing until the overlay
                // hides.
                if(replyString.Length < 2 || replyString[1] == string.Empty)
                {

                }
                else if(replyString[1] == "carrots")
                {
                    promoLoading.text = "Redeemed 1000 Carrots!";
                    GameManager.instance.AddCarrots(1000);
                }
                else if (replyString[1] == "carrotsbig")
                {
                    promoLoading.text = "Redeemed 5000 Carrots!";
                    GameManager.instance.AddCarrots(5000);
                }
                else if (replyString[1] == "carrotshuge")
                {
                    promoLoading.text = "Redeemed 10000 Carrots!";
                    GameManager.instance.AddCarrots(10000);
                }
                else if (replyString[1] == "goldenticket")
                {
                    promoLoading.text = "Redeemed Golden Ticket!";
                    GameManager.instance.AddInventoryItem(40);
                }
                else
                {
                    print(replyString[1]);
                    promoLoading.text = "Redeemed " + replyString[1] + "!";
                    // Unlisted reward names are passed to AddInventoryItem as strings, while the
                    // golden ticket passes the number 40.
                    GameManager.instance.AddInventoryItem(replyString[1]);
                }

            }
            else
            {
                // Any reply whose first field is not OK is reported as already redeemed.
                promoLoading.text = "Already Redeemed :(";
            }
        }

        // Leaves the result on screen for a second, then resets the text for the next attempt.
        yield return new WaitForSeconds(1f);

        promoLoadingScreen.blocksRaycasts = promoLoadingScreen.interactable = false;
        promoLoadingScreen.alpha = 0;
        promoLoading.text = "Loading";
    }

    /// <summary>
    /// Projects a world point to the screen through the main camera, maps it into the canvas rect
    /// using the canvas camera, and returns it as a world position that can be set on a transform.
    /// </summary>
    public Vector3 WorldToUISpace(Vector3 worldPos)
    {
        // World to screen space
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);

        // Convert from screen to UI space
        Vector2 movePos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiCanvas.transform as RectTransform,
            screenPos, uiCanvas.worldCamera, out movePos);

        return uiCanvas.transform.TransformPoint(movePos);
}

    public void BounceGacha()
    {
        gachaBounce = 0f;
    }

    public void BounceItems()
	{
        itemsBounce = 0;
	}

    /// <summary>
    /// With yBounce the x curve drives x and the y curve drives y. Without it the curves are
    /// swapped, so buttons squash on the other axis from the menu group.
    /// </summary>
    public Vector3 BounceScale(float bounceTime, bool yBounce = false)
	{
		if (yBounce)
		{
            return new Vector3(xBounceCurve.Evaluate(bounceTime), yBounceCurve.Evaluate(bounceTime), 1);
		}

        return new Vector3(yBounceCurve.Evaluate(bounceTime), xBounceCurve.Evaluate(bounceTime), 1);
	}
}
