/*
 * Runs the whole game scene from one MonoBehaviour that every other script reaches through the
 * static instance. It loads or creates the binary save when the scene wakes, then runs a cycle of
 * checks on start and on every resume from pause. Those checks set the day or night sky from the
 * clock, roll over to a queued or randomly chosen activity once the current one has run its
 * length, and refresh items, the fertiliser and the carrot farm. Taps in the world are routed in
 * Update to harvesting, hearts, dialogue and item use. Inventory, carrots, tutorial progress and
 * the daily prize all live in the nested Save object, and nearly every change to them is written
 * to disk straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.Analytics;

/// <summary>
/// This script manage everything in the game.
/// </summary>

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Switched on only when a fresh save is made; StartTutorial then points the camera at its x
    /// position and opens the Dialogue attached to it.
    /// </summary>
    public GameObject Mori;
    public Dialogue yoriTutorialDialogue;

    /// <summary>
    /// StartTutorial3 hides every entry as soon as that tutorial step begins.
    /// </summary>
    public GameObject[] indicators;

    /// <summary>
    /// Activity number taken from the last tapped "Item" object; it is queued as the next activity
    /// when a "UseItem" object is tapped, and StartUseItem switches to it directly.
    /// </summary>
    public int itemactivitynum;

    /// <summary>
    /// Pop-up placed 0.4 units above a tapped item and driven by the "Open" and "Close" animator
    /// triggers; any world click closes it while its local scale magnitude is above 0.1.
    /// </summary>
    public UIWorldItem useItem;

    [Header("DailyPopUp")]
    public Animator _dailyPopUpAnim;
    public GameObject _dailyRewardPopUp;
    /// <summary>
    /// Both this array and _rewardbtn are indexed by _save._dailyPrizeNum in DailyPopUpCollect, so
    /// each needs a slot for every value the counter can hold when a prize is collected.
    /// </summary>
    public GameObject[] _rewardCollected;
    public UnityEngine.UI.Button[] _rewardbtn;
    public Boolean _rewardOfTheDayCollected;
    public GameObject _goldTicket;

    public TimeSpan awaySpan;
    
    [Header("Sky")]
    
    public Material nightMat;
    public Material lightMat;

    /// <summary>
    /// Night and Day use indices 0 to 3: 0 and 2 for the day sky, 1 and 3 for the night sky, so the
    /// array needs at least four sprites.
    /// </summary>
    public Sprite[] skySprites;

    public SpriteRenderer _lakeSkyRenderer;
    public SpriteRenderer[] PurpleSky;

    public SpriteRenderer[] sky;
    public GameObject _dayObject;

    [Header("Light")]

    public GameObject[] _lights;

    [Header("ShopStuff")]

    public Item[] _items;

    public GameObject FoxShopDoor;

    [Header("Carrot")]

    public GameObject _carrotpos;
    public GameObject _carrot;

    public int _tempoActivity;
    /// <summary>
    /// Holds the activity number from just before NewActivity or SetActivity replaces
    /// _save._currentActivity.
    /// </summary>
    public int prevActivity;

    public ParticleSystem _heart;
    /// <summary>
    /// Tsuki only emits hearts while this is below 5 and adds one per emission, so it caps the
    /// bursts.
    /// </summary>
    public int _heartCollected;
    
    public GameObject _dust;

    public HelpButton helpButton;

    [Header("Activities")]
    
    public ActivitiesList[] _activitiesList;
    /// <summary>
    /// Collected once in Awake; RandomAppearance rolls each entry under the hour-based seed.
    /// </summary>
    CubicleSleepTime[] sleepTimes;

    [Header("Characters")]

    public Characters[] _Characters;

    [Header("Help")]
    
    public GameObject dailyArrow;
    public DailyIndicator dailyIndicator;

    /// <summary>
    /// Backing clock read only while simulatedTime is true; Start seeds it with the device clock
    /// and NextHour moves it forward.
    /// </summary>
    private static DateTime _currentTime;
    public static bool simulatedTime;


    /// <summary>
    /// Every time rule in this class reads this property, so setting simulatedTime switches all of
    /// them to the simulated clock at once.
    /// </summary>
    public static DateTime CurrentTime {
        get {
            if (simulatedTime)
                return _currentTime;
            else
                return UnbiasedTime.Instance.Now();
        }
    }

    // Load Data
    public Save _save;

    //game time
    public float saveTimer;
    /// <summary>
    /// DelaySave sets this to one second and Update counts it down, saving when it crosses zero;
    /// each further call inside that second restarts the wait, so a burst of carrot changes costs a
    /// single save.
    /// </summary>
    public float delaySaveTimer;
    public bool dontRefreshCharacters;
    public float timeLapseTimer;
    /// <summary>
    /// When true, SetActivity shows the new activity at once through RunActivity instead of raising
    /// the blackout.
    /// </summary>
    public bool timelapseMode;
    public Cycle _cycle;

    /// <summary>
    /// Seconds since Awake, accumulated from frame deltas in Update.
    /// </summary>
    public float gameTime;

    [ReadOnly]
    public int daysPlayed;

    [Header("Buildings")]
    public CarrotFarm farm;
    public FertiliserSystem fertiliserSystem;
    public CityAnimal cityAnimals;
    public CameraManager cameraManager;
    public ItemDisplay inventory;
    public ShareManager shareManager;

    /// <summary>
    /// Assigned in Awake; GetActivityNum, GetNum and GetItem on the nested types look their arrays
    /// up through it, so they only work once Awake has run.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// The instance is set before LoadGame, because loading can convert old inventory data, and
    /// that conversion calls InventoryItem.GetNum, which reads GameManager.instance.
    /// </summary>
    void Awake() {
        instance = this;
        sleepTimes = FindObjectsOfType<CubicleSleepTime>();
        gameTime = 0;
        LoadGame(true);

        // FindGameObjectsWithTag returns only objects that are active at this point; LightsOn and
        // LightsOff toggle exactly this set afterwards.
        _lights = GameObject.FindGameObjectsWithTag("Light");
    }

    /// <summary>
    /// Runs after every Awake, so the save is loaded by now and the other singletons it calls are
    /// in place.
    /// </summary>
    void Start() {

        LocalNotification.ClearNotifications();

        // Starts the simulated clock from the device time, so a later NextHour moves forward from
        // the present.
        _currentTime = DateTime.Now;

        // Starting the counter at its cap means Tsuki emits no hearts until something lowers it
        // below 5.
        _heartCollected = 5;

        // RunChecks may roll over to a new activity and raise the blackout; RunActivity then shows
        // whatever is current, and the blackout flag is cleared after both, so a rollover at
        // launch doesn't leave it raised.
        RunChecks(false);

        RunActivity();

        UIController.instance.blackOut = false;
        UIController.instance.coinsOpened = true;
        
        UIController.instance.cashShopManager.InitializePurchasing();
        
        farm.UpdateCarrot();

        Application.targetFrameRate = 60;
    }
    
    void OnApplicationFocus(bool focus)
    {
    }
    
    /// <summary>
    /// Nothing is recorded while tutorialProgress is below 5, so leaving the app during the
    /// tutorial neither saves here nor schedules the carrot reminder.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (_save.tutorialProgress < 5)
            return;

        if (pause) {
            //if the farm is ready, save to notify.
            if (farm.Ready())
            {
                // The reminder is scheduled only when the farm reports it is ready at the moment
                // of pausing.
                NotificationManager.instance.ForgotCarrots();
            }
            
            _save._AwayTime = CurrentTime;
            
            SaveGame();

        }
        else // resuming
        {
            // Cancels the reminder that the pause branch may have scheduled, since the player is
            // back before it fires.
            LocalNotification.CancelNotification(NotificationManager.forgotCarrotsId);
            LocalNotification.ClearNotifications();
            
            // Pages are closed before the checks run, so an activity change on resume isn't hidden
            // behind an open page.
            UIController.instance.TurnOffPages(true);
            
            RunChecks();
        }
    }

    /// <summary>
    /// Refresh pass run at start, on resume and by NextHour; it does nothing while an ad is
    /// running. The sky is set first, then inventory slots and visible items, then the activity
    /// rollover, appearance rolls, item objects, fertiliser and farm, so each later step sees the
    /// updated activity.
    /// </summary>
    public void RunChecks(bool checkDiary = true)
    {
        if (AdManager.instance.AdIsRunning())
            return;

        print("running checks");
        CheckTime();
        inventory.InventorySlotIn();
        //if time to change
        CheckItems();
        // A rollover happens only once the elapsed minutes have reached the current activity's
        // length; otherwise the current activity stays.
        if (ActivityOver())
        {
            NewActivity();
        }

        RandomAppearance();

        // FindObjectsOfType returns only active objects, so only UseItem components that are
        // currently shown re-check themselves.
        UseItem[] useItems = FindObjectsOfType<UseItem>();

        foreach (var useItem1 in useItems)
        {
            useItem1.CheckItem();
        }
        
        fertiliserSystem.UpdateFertiliser();

        farm.UpdateCarrot();
    }

    /// <summary>
    /// No upper limit is applied; both currency labels are updated together and the save is
    /// debounced through DelaySave.
    /// </summary>
    public void AddCarrots(int num) {

        _save.carrots += num;
        UIController.instance._currency.text = _save.carrots.ToString();
        UIController.instance._currency2.text = _save.carrots.ToString();
        DelaySave();
    }

    /// <summary>
    /// The balance is clamped at zero: with 30 carrots, using 50 leaves 0, not -20.
    /// </summary>
    public void UseCarrots(int num) {

        _save.carrots -= num;

        if (_save.carrots <= 0)
            _save.carrots = 0;

        UIController.instance._currency.text = _save.carrots.ToString();
        UIController.instance._currency2.text = _save.carrots.ToString();
        DelaySave();
    }

    public void DelaySave() {
        delaySaveTimer = 1;
    }

    /// <summary>
    /// Copies character friendship into the save, backs up the previous file, then serialises the
    /// whole Save object over the main file with BinaryFormatter.
    /// </summary>
    public void SaveGame(bool force = false) {

        _save._AwayTime = CurrentTime;
        
         // The arrays are rebuilt on every save at the current character count, so entry i always
         // belongs to _Characters[i]; LoadGame reads them back by the same index.
         _save.friendship = new int[_Characters.Length];
        _save._virginBroke = new bool[_Characters.Length];

        for (int i = 0; i < _Characters.Length; i++) {
            _save._virginBroke[i] = _Characters[i].virginBroke;
            _save.friendship[i] = _Characters[i].friendShiplevel;
        }
        
        // The previous file is copied to the backup before being overwritten; on the forced retry
        // the copy is skipped, so the backup keeps the last good file instead of the one that just
        // failed.
        if (File.Exists(Application.persistentDataPath + "/savedGames.gd") && !force) {
            File.Copy(Application.persistentDataPath + "/savedGames.gd", Application.persistentDataPath + "/tsuki.carrot", true);
        }

        BinaryFormatter bf = new BinaryFormatter();

        // File.Create truncates any existing main file, so a failed write leaves that file
        // incomplete and the backup copied above is what LoadGame can fall back to.
        FileStream file = File.Create(Application.persistentDataPath + "/savedGames.gd");
        
        try {
            bf.Serialize(file, _save);
        }
        catch (Exception e) {
            // use other file
            AnalyticsEvent.Custom("save_fail", null);
            file.Close();
            // Retries once with force; the forced call never retries again, which stops the
            // recursion after two attempts.
            if (!force)
                SaveGame(true);
        }

        file.Close();
    }

    /// <summary>
    /// Entries with no scene object are skipped, so placeholder activities can sit in the list.
    /// </summary>
    public void SetAllActivitiesActive(bool active = true) {
        for (int i = 0; i < _activitiesList.Length; i++) {
            if (_activitiesList[i]._activities != null)
                _activitiesList[i]._activities.SetActive(active);
        }
    }
    
    /// <summary>
    /// Opens the menu and launches a toy copy of the item icon from this object's position towards
    /// the items button; when it arrives, BounceItems fires on the button.
    /// </summary>
    public Toy SpawnItem(Item _item)
    {
        UIController.instance.OpenMenu();
        
        var toy = Instantiate( UIController.instance.gachaManager.roll.toyPrefab, transform);
        toy.sr.sprite = _item.icon;
        toy.targetRectTransform = UIController.instance.itemsBtn.image.rectTransform;
        toy.transform.position = transform.position;
        toy.scale = 0.4f;
        toy.reached.AddListener(UIController.instance.BounceItems);

        return toy;
    }

    /// <summary>
    /// Fills _save from the backup file, the main file or fresh defaults. The backup is read only
    /// when loadBackup is set; the main file falls back to the backup if it can't be read, and no
    /// file at all creates a new save and starts the tutorial. startLoad adds legacy inventory
    /// conversion and the new-player check. Each successful path then restores characters, days
    /// played, gacha flags, the inventory view and the currency labels.
    /// </summary>
    public void LoadGame(bool startLoad = false, bool loadBackup = false) {

        // Backup branch, reached only through the fallback in the main-file branch below.
        if (loadBackup && File.Exists(Application.persistentDataPath + "/tsuki.carrot")) {
            print("loading backup!");
            
            BinaryFormatter bf = new BinaryFormatter();
            var file = File.Open(Application.persistentDataPath + "/tsuki.carrot", FileMode.Open);
            try
            {
                _save = (Save)bf.Deserialize(file);
            }
            catch (Exception e)
            {
                AnalyticsEvent.Custom("load_backup_fail", null);
                file.Close();
                // An unreadable backup is deleted and the main file is loaded with loadBackup
                // false, so the two fallbacks can't call each other in a loop.
                File.Delete(Application.persistentDataPath + "/tsuki.carrot");
                LoadGame(startLoad);
                return;
            }
            file.Close();
            // Restores per-character values by index for as many entries as both the characters
            // and the saved array have; the two saved arrays are written together with one length
            // by SaveGame.
            if (_save.friendship != null && _save._virginBroke != null && _save.friendship.Length > 0 && _save._virginBroke.Length > 0) {
                for (int i = 0; i < _Characters.Length && i < _save.friendship.Length; i++) {
                    _Characters[i].friendShiplevel = _save.friendship[i];
                    _Characters[i].virginBroke = _save._virginBroke[i];
                }
            }
            
            if (_save._diaryDate != null && _save._diaryDate.Count > 0)
            {
                // The stored date string is split on '/' and read as day, month and year in that
                // order; daysPlayed is the whole number of days since then, with the fraction
                // dropped.
                string[] pieces = _save._diaryDate[0].Split('/');
                DateTime firstDiaryDate = new DateTime(int.Parse(pieces[2]), int.Parse(pieces[1]), int.Parse(pieces[0]));
                daysPlayed = (int)CurrentTime.Subtract(firstDiaryDate).TotalDays; 
            }
            
            if (_save.gachaCollected != null)
            {
                for (int i = 0; i < _save.gachaCollected.Count; i++)
                {
                    // gachaCollected holds indices into the gacha manager's item array; each
                    // listed index is marked collected.
                    UIController.instance.gachaManager.gachaItems[_save.gachaCollected[i]].collected = true;
                }
            }
            else
            {
                _save.gachaCollected = new List<int>();
            }

            if (!inventory.init)
            {
                inventory.InitializeInventory();
            }
            
            UIController.instance._currency.text = _save.carrots.ToString();
            UIController.instance._currency2.text = _save.carrots.ToString();
            return;
        }
        
        // Main-file branch.
        if (File.Exists(Application.persistentDataPath + "/savedGames.gd")) {
            BinaryFormatter bf = new BinaryFormatter();
            var file = File.Open(Application.persistentDataPath + "/savedGames.gd", FileMode.Open);

            try
            {
                _save = (Save)bf.Deserialize(file);
            }
            catch (Exception e) {
                AnalyticsEvent.Custom("load_fail", null);
                // If the main file can't be read and a backup exists, loading restarts from the
                // backup; with no backup, execution carries on below with _save as it was before
                // the call.
                if (File.Exists(Application.persistentDataPath + "/tsuki.carrot")) {
                    AnalyticsEvent.Custom("load_backup", null);
                    file.Close();
                    LoadGame(startLoad, true);
                    return;
                }
            }

            file.Close();
            // Happiness is reset to 100 on every load from the main file.
            _save._happiness = 100;
            //add 2nd dY if non exist

            if (_save.diarySaves == null && _save._diaryNum != null) {
                _save.diarySaves = new List<DiaryPage.DiarySave>();
                for (int i = 0; i < _save._diaryNum.Count; i++) {
                    if (i < _save._diaryDate.Count) {
                        var pieces = _save._diaryDate[i].Split('/');

                        _save.diarySaves.Add(new DiaryPage.DiarySave() {
                            diaryNumber = _save._diaryNum[i],
                            dateAchieved = new DateTime(int.Parse(pieces[2]), int.Parse(pieces[1]), int.Parse(pieces[0])),
                            triggered = true
                        });
                    }

                }
            }
            else if (_save.diarySaves != null && _save.diarySaves.Count > 0 ) {

                daysPlayed = (int)CurrentTime.Subtract(_save.diarySaves[0].dateAchieved).TotalDays;

                for (int i = 0; i < _save.diarySaves.Count; i++) {
                    if (_save.diarySaves[i].activityNumber > 0 && _save.diarySaves[i].diaryNumber == 0) {
                        _save.diarySaves[i].diaryNumber = UIController.instance.diaryManager.GetDiaryNumFromActivity(_save.diarySaves[i].activityNumber);
                    }
                }
            }

            // On the start load, an old int inventory with more than one slot is rebuilt as named
            // items. After that, a save with fewer than three inventory items and tutorialProgress
            // below 5 is replaced by a fresh one, while three or more items force tutorialProgress
            // to 5.
            if (startLoad) {
                if (_save.inventory != null && _save.inventory.Length > 1) {
                    _save.inventoryItems = new List<InventoryItem>();

                    for (int i = 0; i < _save.inventory.Length; i++) {
                        if (_save.inventory[i] != 0) {
                            AddInventoryItem(_save.inventory[i]);
                        }
                    }
                    // A one-slot array fails the length test above, so the conversion runs only
                    // once per save.
                    _save.inventory = new int[1];
                }

                //check if belongs to new user or corrupted data
                if (_save.inventoryItems == null || _save.inventoryItems.Count < 3)
                {
                    //if under tutorial, set tut progress to 0
                    if (_save.tutorialProgress < 5)
                    {
                        //new save
                        _save = new Save
                        {
                            _CarrotStartTime = CurrentTime.AddHours(-24),
                            _GameStartTime = CurrentTime.AddHours(-48),
                            _ShopStartTime = CurrentTime,
                            _AwayTime = CurrentTime,
                            carrots = 500,
                            _NextActivity = 37,
                            ShopCurrent = new int[3],
                            _diaryNum = new List<int>(),
                            _diaryDate = new List<string>(),
                            savedMail = new Mail[5],
                            _notification = true,
                            _volumn = 0.5f,
                            _sfx = 0.5f,
                            _happiness = 100,
                            _hunger = 100,
                            //tutorial
                            inventoryItems = new List<InventoryItem>(),
                            fishVirginity = new List<int>(),
                            shopSaveStates = new List<ShopUIPage.ShopSave> {
                                new ShopUIPage.ShopSave {
                                    shopName = "Yori's Shop",
                                    shopItems = new[] {1, 5, 6},
                                    lastRolled = CurrentTime
                                },
                            }
                        };
                        
                        // Coins and menu stay locked for the tutorial; CollectCarrot unlocks the
                        // coins later.
                        UIController.instance.coinsLocked = true;
                        UIController.instance.menuLocked = true;
                        
                        Mori.SetActive(true);
                        
                        StartCoroutine(StartTutorial());
                        
                        // Writing the fresh save at once replaces the file that failed the check,
                        // so the next launch doesn't take this branch again unless the tutorial is
                        // still incomplete.
                        SaveGame();
                        
                        UIController.instance._currency.text = _save.carrots.ToString();
                        UIController.instance._currency2.text = _save.carrots.ToString();
                        
                        // Returns before the restore steps below, which read data the fresh save
                        // doesn't have yet.
                        return;
                    }
                }
                else
                {
                    //tutorial fail-safe, if reach wait what do we havde.
                    _save.tutorialProgress = 5;
                }
            }
            
            // Same index-based restore as in the backup branch.
            if (_save.friendship != null && _save._virginBroke != null) {
                for (int i = 0; i < _Characters.Length && i < _save.friendship.Length; i++) {
                    _Characters[i].friendShiplevel = _save.friendship[i];
                    _Characters[i].virginBroke = _save._virginBroke[i];
                }
            }

            if (_save._diaryDate != null && _save._diaryDate.Count > 0)
            {
                var pieces = _save._diaryDate[0].Split('/');
                DateTime firstDiaryDate = new DateTime(int.Parse(pieces[2]), int.Parse(pieces[1]), int.Parse(pieces[0]));
                daysPlayed = (int)CurrentTime.Subtract(firstDiaryDate).TotalDays; 
            }

            if (_save.gachaCollected != null)
            {
                for (int i = 0; i < _save.gachaCollected.Count; i++)
                {
                    UIController.instance.gachaManager.gachaItems[_save.gachaCollected[i]].collected = true;
                }
            }
            else
            {
                _save.gachaCollected = new List<int>();
            }

            if (!inventory.init)
            {
                inventory.InitializeInventory();
            }
            
            UIController.instance._currency.text = _save.carrots.ToString();
            UIController.instance._currency2.text = _save.carrots.ToString();
        }
        else {
            //new save
            Debug.Log("NewSave");
            // No save file exists: the same defaults as the fresh-save branch above, followed by
            // the first tutorial step and an immediate save.
            _save = new Save
            {
                _CarrotStartTime = CurrentTime.AddHours(-24),
                _GameStartTime = CurrentTime.AddHours(-48),
                _ShopStartTime = CurrentTime,
                _AwayTime = CurrentTime,
                carrots = 500,
                _NextActivity = 37,
                ShopCurrent = new int[3],
                _diaryNum = new List<int>(),
                _diaryDate = new List<string>(),
                savedMail = new Mail[5],
                _notification = true,
                _volumn = 0.5f,
                _sfx = 0.5f,
                _happiness = 100,
                _hunger = 100,
                //tutorial
                inventoryItems = new List<InventoryItem>(),
                fishVirginity = new List<int>(),
                shopSaveStates = new List<ShopUIPage.ShopSave> {
                    new ShopUIPage.ShopSave {
                        shopName = "Yori's Shop",
                        shopItems = new[] {1, 5, 6},
                        lastRolled = CurrentTime
                    },
                }
            };
            
            UIController.instance.coinsLocked = true;
            UIController.instance.menuLocked = true;
            Mori.SetActive(true);
            StartCoroutine(StartTutorial());
            
            SaveGame();
        }
        
        // The inventory view is initialised only once; its init flag stops repeated loads from
        // building it again.
        if (!inventory.init)
        {
         inventory.InitializeInventory();   
        }
        
        UIController.instance._currency.text = _save.carrots.ToString();
        UIController.instance._currency2.text = _save.carrots.ToString();
    }

    /// <summary>
    /// First tutorial step: disables menu buttons and forces the farm ready so the first harvest is
    /// available, locks the camera, then after one second focuses on Mori and after another half
    /// second opens its conversation.
    /// </summary>
    public IEnumerator StartTutorial()
    {
        print("tutorial boys!");
        
        //DISABLE menu buttons during tutorial
        UIController.instance.DisableMenuButtons();
        farm.forceReady = true;
        cameraManager.camMode = CameraManager.CamMode.Locked;
        yield return new WaitForSeconds(1);
        cameraManager.Focus(Mori.transform.position.x);
        yield return new WaitForSeconds(.5f);
        Mori.GetComponent<Dialogue>().InitiateConvo();
    }
    
    /// <summary>
    /// Started by RunActivity for activity 32; it opens the first Dialogue found under the current
    /// activity's object after the same one-second and half-second camera waits.
    /// </summary>
    public IEnumerator StartTutorial2()
    {
        Dialogue moriHouse = GetCurrentActivity()._activities.GetComponentInChildren<Dialogue>();
        
        cameraManager.camMode = CameraManager.CamMode.Locked;
        yield return new WaitForSeconds(1);
        cameraManager.Focus(moriHouse.transform.position.x);
        yield return new WaitForSeconds(.5f);
        moriHouse.InitiateConvo();
    }    
    
    /// <summary>
    /// Started by RunActivity for activity 21 while tutorialProgress is 0; setting progress to 1
    /// straight away stops a later run of activity 21 from starting it again. Conversation 0 plays
    /// by day and 1 by night.
    /// </summary>
    public IEnumerator StartTutorial3()
    {
        cameraManager.camMode = CameraManager.CamMode.Locked;
        
        _save.tutorialProgress = 1;
        
        for (int i = 0; i < indicators.Length; i++)
        {
            indicators[i].SetActive(false);
        }

        yield return new WaitForSeconds(1);

        AnalyticsEvent.TutorialStep(8, "Tutorial", null);
        Debug.LogWarning("TUTORIAL_8");
        
        if (_cycle == Cycle.Day)
            yoriTutorialDialogue.InitiateConvo(0);      //tutorial dialogue 1
        else if (_cycle == Cycle.Night)
            yoriTutorialDialogue.InitiateConvo(1);      //tutorial dialogue 2
    }

    /// <summary>
    /// Plays conversation 2 after a second and stores progress 2 on disk.
    /// </summary>
    public IEnumerator StartTutorial4()
    {
        yield return new WaitForSeconds(1);
        cameraManager.camMode = CameraManager.CamMode.Locked;
        yoriTutorialDialogue.InitiateConvo(2);
        
        _save.tutorialProgress = 2;
        
        SaveGame();
    }    
    
    /// <summary>
    /// Last tutorial step: frees the camera and sets progress to 5, which turns on pause saving,
    /// the daily prize in RunActivity and the tutorial-complete path in LoadGame.
    /// </summary>
    public IEnumerator StartTutorial5()
    {
        yield return new WaitForSeconds(1);
        
        AnalyticsEvent.TutorialStep(10, "Tutorial", null);
        Debug.LogWarning("TUTORIAL_10");

        cameraManager.camMode = CameraManager.CamMode.Free;
        yoriTutorialDialogue.InitiateConvo(3);
        
        _save.tutorialProgress = 5;
        SaveGame();
    }
    
    void Update() {
        // saveTimer climbs to one second and then stays clamped at 1.
        if (saveTimer < 1) {
            saveTimer += Time.deltaTime;
        }
        else {
            saveTimer = 1;
        }

        // Debounced save: fires once when the countdown set by DelaySave reaches zero.
        if (delaySaveTimer > 0) {
            delaySaveTimer -= Time.deltaTime;
            if (delaySaveTimer <= 0) {
                SaveGame();
                delaySaveTimer = 0f;
            }
        }

        gameTime += Time.deltaTime;

        // World taps are ignored while the UI reports itself active, so taps on menus don't reach
        // objects behind them.
        if (Input.GetMouseButtonUp(0) && !UIController.instance.UIActive()) {

            // The tap is turned into a world point and tested against 2D colliders; OverlapPoint
            // returns one collider or null.
            var rayOrigin = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            Vector2 rayOrigin2d = new Vector2(rayOrigin.x , rayOrigin.y);

            var hit = Physics2D.OverlapPoint(rayOrigin2d);
            
            // Any world tap first closes the item pop-up, and the "Item" branch below can reopen
            // it at the new spot.
            if (useItem.transform.localScale.magnitude>0.1f)
            {
                useItem.GetComponent<Animator>().SetTrigger("Close");
            }

            if (hit != null) {
                if ( hit.tag == "carrot") {
                    CollectCarrot();
                }

                if (hit.tag == "Tsuki") {
                    Tsuki();
                }

                if (hit.tag == "interactableObject") {
                    UIController.instance.dialogueManager.InitiateConvo(hit.gameObject.GetComponent<Dialogue>());
                }

                // The pop-up opens only for an item whose activity isn't already running.
                if (hit.tag == "Item" && _save._currentActivity != hit.gameObject.GetComponent<UseItem>().activityNum)
                {
                    useItem.worldPos = hit.transform.position + Vector3.up*.4f;
                    
                    useItem.GetComponent<Animator>().SetTrigger("Open");
                    itemactivitynum = hit.gameObject.GetComponent<UseItem>().activityNum;
                }

                // Queues the chosen activity and moves the current activity's start 8 hours back,
                // adding 480 minutes to its elapsed time: a 120-minute activity started 10 minutes
                // ago then reads 490 minutes, so the next ActivityOver check rolls over to the
                // queued one.
                if (hit.tag == "UseItem") {
                    _save._NextActivity = itemactivitynum;
                    _save._activityStartTime = _save._activityStartTime.AddHours(-8);
                    Destroy(hit.gameObject);
                    SaveGame();
                    UIController.instance.blackOut = true;
                }

                // Fertiliser is used only while the stored amount is above zero.
                if (hit.tag == "fertiliser" && _save.fertiliser > 0) {
                    fertiliserSystem.UseFertiliser();
                }
            }
        }
    }

    // Night and Day checks //
    
    public void Night() {
        // Switches the scene to night: tints the shared material, swaps sky sprites, moves the fox
        // shop door to its night position, turns the tagged lights on and hides the day-only
        // object. Day reverses each step.
        _cycle = Cycle.Night;// night sky
        
        nightMat.color = new Color(.49f, .545f, 0.596f); // altered it to make images appear butter.
        
        foreach (var spriteRenderer in sky)
        {
            spriteRenderer.sprite = skySprites[1];
        }
        
        foreach (var purple in PurpleSky)
        {
            purple.sprite = skySprites[3];
        }
        
        _lakeSkyRenderer.sprite = skySprites[1];
        
        // The door toggles between two fixed positions; Day puts back the other one.
        FoxShopDoor.transform.position = new Vector3(-22.19f, -3.391f, 0.01f);

        LightsOn();
        _dayObject.SetActive(false);
    }

    public void Day() {
        // Mirror of Night, using the day sprites 0 and 2, lights off and the day object shown.
        _cycle = Cycle.Day;

        nightMat.color = Color.white; // altered it to make images appear butter.
        
        foreach (var spriteRenderer in sky)
        {
            spriteRenderer.sprite = skySprites[0];
        }
        
        foreach (var purple in PurpleSky)
        {
            purple.sprite = skySprites[2];
        }
        
        _lakeSkyRenderer.sprite = skySprites[2];
        
        FoxShopDoor.transform.position = new Vector3(-21.871f, -3.391f, 0.01f);

        LightsOff();
        _dayObject.SetActive(true);
    }
    
    /// <summary>
    /// Same elapsed-minutes test as ActivityOver, but the result is stored in _save.Free instead of
    /// being returned.
    /// </summary>
    public void CountDown() {

        TimeSpan elapsedtime = CurrentTime.Subtract(_save._activityStartTime); 
        if (elapsedtime.TotalMinutes >= _activitiesList[_save._currentActivity]._activitiesTime) {
            _save.Free = true;
        }
        else
            _save.Free = false;
    }
    
    /// <summary>
    /// Compares minutes since the activity started with the activity's length: a 120-minute
    /// activity gives false at 90 minutes and true from 120 on. _save._currentActivity must be a
    /// valid index into _activitiesList.
    /// </summary>
    public bool ActivityOver() {
        TimeSpan elapsedtime = CurrentTime.Subtract(_save._activityStartTime); 
        if (elapsedtime.TotalMinutes >= _activitiesList[_save._currentActivity]._activitiesTime) {
            return true;
        }
        return false;
    }

    // Activities //

    public void NewActivity() {
        // Picks the next activity. Outside MushroomVillage, once the travel hours set in
        // RunActivity have passed, activity 198 is queued; when activity 199 ends, the location
        // returns to MushroomVillage. A queued activity is then used, otherwise a random one.
        prevActivity = _save._currentActivity;

        TalkedWith();
        
        //if not at mushroom, if currently not in train, and at least travelled 1 hrs
        if (_save._location != Location.MushroomVillage && _save._currentActivity != 198 && _save._currentActivity != 199)
        {
            // Travel time is compared in whole hours against _save._travelTime, so 54 means 54
            // hours after _travelStartTime.
            if (CurrentTime.Subtract(_save._travelStartTime).TotalHours >= _save._travelTime)
            {
                _save._NextActivity = 198;
            }
        }
        else if (_save._currentActivity == 199)
        {
            _save._location = Location.MushroomVillage;
        }

        // A queued activity always wins over a random pick; NextActivity clears the queue
        // afterwards.
        if (_save._NextActivity != 0) {
            NextActivity(_save._NextActivity);
        }
        else {
            RandomActivity();
        }
        
        // The current hour number is sent as the screen name of the analytics event.
        AnalyticsEvent.ScreenVisit(CurrentTime.TimeOfDay.Hours.ToString(), null);
    }

    /// <summary>
    /// Tries activities in shuffled order and starts the first that passes CheckRequirement; if
    /// none passes, the current activity and its start time stay unchanged, so the next check finds
    /// it over again.
    /// </summary>
    public void RandomActivity() {

        ActivitiesList[] temp = new ActivitiesList[_activitiesList.Length]; //creates a temporary array since we can''t actually edit the activities List.
        // The list is copied first, so the shuffle reorders only the copy and activity numbers
        // stay equal to their index in _activitiesList.
        _activitiesList.CopyTo(temp, 0);
        temp.Shuffle();
        
        for (int i = 0; i < temp.Length; i++)
        {
            if (CheckRequirement(
                temp[i]))
            {
                SetActivity(temp[i].GetActivityNum());
                return;
            }
        }
    }

    /// <summary>
    /// A negative number is clamped to 0, the queue is cleared so the next rollover is random
    /// unless something queues again, and the cleared queue is saved.
    /// </summary>
    public void NextActivity(int nextActivity) {
        if (nextActivity < 0) {
            SetActivity(0);
        }
        else {
            SetActivity(nextActivity);
        }
        _save._NextActivity = 0;
        SaveGame();
    }

    /// <summary>
    /// Makes activityNum current (negative becomes 0), restarts its timer, uses up one of its
    /// required item when that item is usable, and saves.
    /// </summary>
    public void SetActivity(int activityNum) {
        prevActivity = _save._currentActivity;
        // The camera is released before the switch, so a locked tutorial camera doesn't carry over
        // into the next activity.
        cameraManager.FreeCam();

        if (activityNum < 0) {
            _save._currentActivity = 0;
        }
        else {
            _save._currentActivity = activityNum;
        }

        // Restarting the clock here is what ActivityOver and CountDown measure from.
        _save._activityStartTime = CurrentTime;
        
        //Old fashion remove item
        if (_items[GetCurrentActivity().requiredItem].usableItem) {
            // One unit of a usable required item is consumed each time the activity is set; an
            // activity with requiredItem 0 checks _items[0] the same way.
            RemoveInventoryItem( _items[_activitiesList[_save._currentActivity].requiredItem], 1);
        }

        SaveGame();

        // With timelapse on, the new scene appears at once; otherwise only the blackout flag is
        // raised.
        if (timelapseMode) {
            RunActivity();
        }
        else {
            UIController.instance.blackOut = true;
        }
    }

    /// <summary>
    /// A false argument sets dontRefreshCharacters before switching; true leaves the flag as it
    /// was. One-argument calls resolve to the overload above, not this one.
    /// </summary>
    public void SetActivity(int activityNum, bool refreshChars = true) {
        if (refreshChars == false) {
            dontRefreshCharacters = true;
        }
        SetActivity(activityNum);
    }

    /// <summary>
    /// Takes the activity number as text; int.Parse throws if the text isn't a whole number.
    /// </summary>
    public void SetActivity(string activityNum) {
        SetActivity(int.Parse(activityNum));
    }

    /// <summary>
    /// Shows the current activity by hiding all activity objects and enabling its own, runs the
    /// diary check, applies the travel and tutorial hooks tied to particular activity numbers, then
    /// refreshes camera, animals, fertiliser, items and appearance.
    /// </summary>
    public void RunActivity() {
        SetAllActivitiesActive(false);
        GetCurrentActivity()._activities.SetActive(true);
        
        //check diary
        UIController.instance.diaryManager.CheckDiary(_save._currentActivity);

        // Activity 98 starts a trip: activity 99 is queued, the travel length is drawn from 54 to
        // 71 hours (the integer Random.Range excludes its upper bound), the clock starts, and the
        // location becomes City.
        if (_save._currentActivity == 98) {

            //go straight to farm
            _save._NextActivity = 99;
            _save._travelTime = UnityEngine.Random.Range(54, 72);
            _save._travelStartTime = CurrentTime;
            _save._location = Location.City;
            NotificationManager.instance.FarmCountdown();
        }
        else if (_save._currentActivity == 198)
        {
            // Activity 198 queues 199, and NewActivity switches the location back when 199 ends.
            _save._NextActivity = 199;
        }
        else if (_save._currentActivity == 32)
        {
            StartCoroutine(StartTutorial2());
        }
        else if (_save._currentActivity == 21 && _save.tutorialProgress == 0)
        {
            StartCoroutine(StartTutorial3());
        }
        
        cameraManager.FindTsuki();

        cityAnimals.ResetAnimalPositions();

        fertiliserSystem.UpdateFertiliser();

        UseItem[] useItems = FindObjectsOfType<UseItem>();

        foreach (var useItem1 in useItems)
        {
            useItem1.CheckItem();
        }
        
        RandomAppearance();
        
        
        // The daily prize and diary pop-ups wait until the tutorial is complete.
        if (_save.tutorialProgress >= 5)
        {
            DailyPrize();
        }
        
    }

    /// <summary>
    /// Seeds Unity's random generator from the clock so the rolls below match for everyone within
    /// the same clock hour: year times 1000000, month times 10000, day times 100, plus hour, keeps
    /// each field in its own digits. The generator is reseeded afterwards.
    /// </summary>
    public void  RandomAppearance()
    {
        
        UnityEngine.Random.InitState(	CurrentTime.Year * 1000000 +
                          	CurrentTime.Month * 10000 +
                          	CurrentTime.Day * 100 +
                          	CurrentTime.Hour );
        
        //sleep
        for (int i = 0; i < sleepTimes.Length; i++)
        {
            // Each sleep timer rolls under the hourly seed, so the result stays the same when the
            // checks rerun within that hour.
            sleepTimes[i].Roll();   
        }
        
        // City animals are spawned only once; later calls leave them where they are.
        if (!cityAnimals.spawned)
        {
            cityAnimals.SpawnAnimals();
        }
        
        // Reseeding from a new GUID's hash keeps later random calls, such as the shuffle in
        // RandomActivity, from repeating the hourly sequence.
        UnityEngine.Random.InitState(System.Guid.NewGuid().GetHashCode());
    }

    /// <summary>
    /// Sets _lastTalk on every character, whoever was actually talked to.
    /// </summary>
    public void TalkedWith() {
        for (int i = 0; i < _Characters.Length; i++) {
            _Characters[i]._lastTalk = true;
        }
    }

    /// <summary>
    /// The activity number is also its index in _activitiesList.
    /// </summary>
    public ActivitiesList GetCurrentActivity() {
        return _activitiesList[_save._currentActivity];
    }

    /// <summary>
    /// Returns true only when every rule passes, and on success it also writes the activity's
    /// number into _save._currentActivity before the caller sets it again.
    /// </summary>
    public bool CheckRequirement(ActivitiesList activity) {

        // The activity's main location must equal the current save location.
        if (activity.mainLocation != _save._location)
        {
            return false;
        }
        
        // Needs a scene object, the required item (item 0 always counts as owned) and at least the
        // required carrots.
        if (activity._activities != null && HasInventoryItem(activity.requiredItem) && _save.carrots >= activity.requiredCarrots) {

            // A positive maximum is an exclusive upper limit: with a maximum of 1000, 999 carrots
            // pass and 1000 fail; 0 turns the limit off.
            if (activity.maximumCarrots > 0)
            {
                if (_save.carrots >= activity.maximumCarrots)
                {
                    return false;
                }
            }
            
            bool timpassed = false;

            // Passing any one timing is enough; an empty timings array never passes.
            for (int i = 0; i < activity.timings.Length; i++)
            {
                if (activity.timings[i].Check())
                {
                    timpassed = true;
                    break;
                }
            }

            if (timpassed)
            {
                if (CheckFriendship(activity))
                {
                    _save._currentActivity = activity.GetActivityNum();
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    public void StartUseItem() {
        SetActivity(itemactivitynum, false);
    }

    /// <summary>
    /// Fails if any listed character's friendship level is below the level the activity needs;
    /// names that match no character are ignored, and an empty list passes.
    /// </summary>
    public bool CheckFriendship(ActivitiesList activity) {
        for (int i = 0; i < activity._friendships.Length; i++) {
            for (int h = 0; h < _Characters.Length; h++) {
                if (activity._friendships[i].name == _Characters[h].name && _Characters[h].friendShiplevel < activity._friendships[i].friendship) {
                    return false;
                }
            }
        }
        return true;
    }

    // Item //
    public Item GetItem(string name) {
        // Linear search by name that returns the first match and throws when no item has that
        // name.
        for (int i = 0; i < _items.Length; i++) {
            if (_items[i].name == name) {
                return _items[i];
            }
        }

        throw new System.Exception("no such item:" + name);
    }

    /// <summary>
    /// Adds one of the named item, either raising the existing entry's quantity or adding a new
    /// entry with quantity 1, then saves.
    /// </summary>
    public void AddInventoryItem(string name) {
        
        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].name == name) {
                _save.inventoryItems[i].quantity++;
                SaveGame();
                return;
            }
        }
        
        _save.inventoryItems.Add(new InventoryItem(GetItem(name)));
        
        SaveGame();
    }

    /// <summary>
    /// Same as the name overload, but matches by item number and builds a new entry from
    /// _items[Num].
    /// </summary>
    public void AddInventoryItem(int Num) {

        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].GetNum() == Num) {
                _save.inventoryItems[i].quantity++;
                SaveGame();
                return;
            }
        }
        
        _save.inventoryItems.Add(new InventoryItem(_items[Num]));
        SaveGame();
    }
    
    /// <summary>
    /// Only the path that raises an existing quantity refreshes the inventory slots here; a new
    /// entry is only saved.
    /// </summary>
    public void AddInventoryItem(Item item) {

        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].name == item.name) {
                _save.inventoryItems[i].quantity++;
                inventory.InventorySlotIn();
                SaveGame();
                return;
            }
        }
        
        _save.inventoryItems.Add(new InventoryItem(item));
        SaveGame();
    }

    /// <summary>
    /// Lowers the matching entry by one and removes it at zero; an entry already at zero or below
    /// is left alone, but the save still runs.
    /// </summary>
    public void RemoveInventoryItem(int itemNum) {
        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].GetNum() == itemNum) {

                if (_save.inventoryItems[i].quantity > 0) {
                    _save.inventoryItems[i].quantity--;
                    if (_save.inventoryItems[i].quantity <= 0)
                    {
                        _save.inventoryItems.RemoveAt(i);
                    }
                }
                
                SaveGame();
                return;
            }
        }
    }
    
    /// <summary>
    /// Lowers by numRemove and drops the entry once it reaches zero or less: removing 3 from 2
    /// gives -1 and the entry is removed. Calls with one argument resolve to the overload above.
    /// </summary>
    public void RemoveInventoryItem(int itemNum , int numRemove = 1) {
        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].GetNum() == itemNum) {

                if (_save.inventoryItems[i].quantity > 0) {
                    _save.inventoryItems[i].quantity -=numRemove;
                    if (_save.inventoryItems[i].quantity <= 0)
                    {
                        _save.inventoryItems.RemoveAt(i);
                        
                    }
                }
                
                SaveGame();
                return;
            }
        }
    }
    
    /// <summary>
    /// Matches by name and refreshes the inventory slots whenever a matching entry is found, even
    /// if nothing was removed.
    /// </summary>
    public void RemoveInventoryItem(Item item, int numRemove = 1) {
        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].name == item.name) {

                if (_save.inventoryItems[i].quantity > 0) {
                    _save.inventoryItems[i].quantity -=numRemove;
                    if (_save.inventoryItems[i].quantity <= 0)
                    {
                        _save.inventoryItems.RemoveAt(i);
                        
                    }
                }
               inventory.InventorySlotIn();
                SaveGame();
                return;
            }
        }
    }
    
    /// <summary>
    /// Owned means an entry with this name is in the list; entries are removed at zero, so any
    /// entry found counts.
    /// </summary>
    public bool HasInventoryItem(Item item)
    {
        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].name == item.name) {
                return true;
            }
        }
        return false;
    }

    public bool HasInventoryItem(int itemNum) {

        // Item number 0 always counts as owned, which is how activities and CheckItems treat "no
        // item needed".
        if (itemNum == 0) {
            return true;
        }
        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].GetNum() == itemNum) {
                return true;
            }
        }
        return false;
    }

    public int NumberOfInventoryItem(Item item) {

        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].name == item.name) {
                return _save.inventoryItems[i].quantity;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Looks up the name of _items[itemNumber] and returns that entry's quantity, or 0 when it
    /// isn't held.
    /// </summary>
    public int NumberOfInventoryItem(int itemNumber) {

        for (int i = 0; i < _save.inventoryItems.Count; i++) {
            if (_save.inventoryItems[i].name == _items[itemNumber].name) {
                return _save.inventoryItems[i].quantity;
            }
        }
        return 0;
    }

    /// <summary>
    /// Consumes one unit of the current activity's required item when that item is usable, the same
    /// rule SetActivity applies.
    /// </summary>
    public void UseItem() {
        if (_items[_activitiesList[_save._currentActivity].requiredItem].usableItem) {
            RemoveInventoryItem( _items[_activitiesList[_save._currentActivity].requiredItem], 1);
        }
    }

    /// <summary>
    /// Acts only on the tagged lights found in Awake.
    /// </summary>
    public void LightsOff() {
        for (int i = 0; i < _lights.Length; i++) {
            _lights[i].SetActive(false);
        }
    }

    public void LightsOn() {
        for (int i = 0; i < _lights.Length; i++) {
            _lights[i].SetActive(true);
        }
    }
    
    /// <summary>
    /// Until help has been viewed, the help page opens instead of any prize. Otherwise the calendar
    /// days since the last collection decide between the prize chest and the newest diary entry.
    /// </summary>
    public void DailyPrize()
    {
        if (_save.helpViewed == false)
        {
            UIController.instance.helpPage.Open();
            return;
        }
        
        
        // _GameStartTime holds the time of the last prize collection, set by DailyPopUpCollect.
        // Casting OLE Automation dates of midnight values to int gives whole day numbers, so their
        // difference counts calendar days.
        int lastPrizeDate = (int)_save._GameStartTime.Date.ToOADate();
        int today = (int)CurrentTime.Date.ToOADate();
        int dateDifference = today - lastPrizeDate;


        // Two or more days pass gives the chest at any hour; one day gives it only from 8:00, so
        // collecting at 22:00 means the next chest appears at 8:00 the next morning; the same day
        // shows the diary.
        if (dateDifference > 1)
        {
            //show chest
            DailyPrizePopUp();
        }
            else if (dateDifference == 1)
            {
                //if its more than 8
                if (CurrentTime.TimeOfDay.Hours >= 8)
                {
                    //show chest
                    DailyPrizePopUp();
                }
                else
                {
                    //show diary
                    UIController.instance.diaryManager.ShowNewDiaryEntry();
                }
            }
            else
            {
            //show diary
            UIController.instance.diaryManager.ShowNewDiaryEntry();
            }
    }
    
    /// <summary>
    /// Shows the prize pop-up, wraps the prize index to 0 once it passes 6 so it cycles through
    /// seven slots, and presets the indicator to that slot.
    /// </summary>
    public void DailyPrizePopUp()
    {
        _dailyRewardPopUp.SetActive(true);
        _dailyPopUpAnim.SetBool("DailyPopIndisplay", true);
       
        if (_save._dailyPrizeNum > 6)
        {
            _save._dailyPrizeNum =0;
        }

        dailyIndicator.Preset(_save._dailyPrizeNum);
    }
    
    /// <summary>
    /// Pays the current day's prize, greys out and disables its button, marks it collected, moves
    /// the prize index on and saves.
    /// </summary>
    public void DailyPopUpCollect()
    {
        var spawns = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Stamping the collection time here is what stops DailyPrize from offering the chest again
        // the same day.
        _save._GameStartTime = CurrentTime;
        UIController.instance._menuCountDown = 0;
        
        _rewardOfTheDayCollected = true;
       
       _rewardbtn[_save._dailyPrizeNum].image.color = new Vector4(.5f, .5f, .5f, .5f);
        _rewardbtn[_save._dailyPrizeNum].enabled = false;
       _rewardCollected[_save._dailyPrizeNum].SetActive(true);
       // Spawns ten carrots per prize step at the tap position: index 0 gives 10, index 6 gives
       // 70.
       for (int i = 0; i < (_save._dailyPrizeNum+1) * 10; i++)
       {
           GameObject carrot = Instantiate(_carrot, new Vector3(spawns.x, spawns.y, spawns.z + 5),
               transform.rotation);

           carrot.transform.SetParent(_carrotpos.transform);
       }

       //increase the dailyprize index
       if (_save._dailyPrizeNum <=8)
       {
        
           // The index can reach 7 here; DailyPrizePopUp wraps it to 0 the next time the pop-up
           // opens.
           _save._dailyPrizeNum++;   
       }
       else if (_save._dailyPrizeNum == 9)
       {
        
        _save._dailyPrizeNum = 0;   
       }
       
       NotificationManager.instance.DailyNotif();
       
       SaveGame();
    }
    
    /// <summary>
    /// Harvests the farm: unlocks the coins, spawns 25 carrots plus 10 per fertilised star just
    /// below the farm (3 stars give 55), restarts the growing timer, records a diary entry for a
    /// full-size harvest, resets the fertiliser and saves.
    /// </summary>
    public void CollectCarrot() {
        UIController.instance.coinsLocked = false;
        UIController.instance.coinsOpened = true;
        farm.forceReady = false;

        //calculates how much collected.
        int carrotToSpawn = 25 + (_save.carrotFertilised * 10);

        //spawns
        SpawnCarrots(carrotToSpawn, new Vector3(farm.transform.position.x, farm.transform.position.y - 1, -1));

        // During the tutorial activity 32, the next harvest timer starts 115 minutes in the past
        // (-125 + 10), so the next harvest needs that much less waiting.
        if (GetCurrentActivity().GetActivityNum() == 32) {
            AnalyticsEvent.TutorialStep(7, "Tutorial", null);
            Debug.LogWarning("TUTORIAL_7");
            GetCurrentActivity()._activities.GetComponentInChildren<Dialogue>().InitiateConvo(1);
            //make the next planting happen faster
            _save._CarrotStartTime = CurrentTime.AddMinutes(-125 + 10);
        } else {
            _save._CarrotStartTime = CurrentTime;
        }

        
        // Only a carrot at the maximum star count records diary entry 51 and shows it.
        if (farm.carrotSize == FertiliserSystem.maxStars)
        {
            UIController.instance.diaryManager.SaveDiary(51);
            UIController.instance.diaryManager.ShowNewDiaryEntry();
        }


        // Farm size and fertilised count are cleared together, so the next harvest pays the base
        // 25 unless fertiliser is used again.
        farm.carrotSize = _save.carrotFertilised = 0;
        farm.UpdateCarrot();
        
        NotificationManager.instance.FarmCountdown();

        SaveGame();
    }

    /// <summary>
    /// Pays 25 carrots from the mail button, restarts the farm timer and reschedules the farm
    /// notification, like a harvest without fertiliser.
    /// </summary>
    public void CollectMail() {
        print("collected mail");
        SpawnCarrots(25, new Vector3(UIController.instance.mailBtn.transform.position.x, UIController.instance.mailBtn.transform.position.y, -1));
        _save._CarrotStartTime = CurrentTime;
        farm.UpdateCarrot();
        
        NotificationManager.instance.FarmCountdown();
        SaveGame();
    }

    /// <summary>
    /// Every spawned carrot is parented under _carrotpos.
    /// </summary>
    public void SpawnCarrots(int numSpawn, Vector3 pos) {
        for (int i = 0; i < numSpawn; i++) {
            GameObject carrot = Instantiate(_carrot, pos, Quaternion.identity);
            carrot.transform.SetParent(_carrotpos.transform);
        }
    }

    /// <summary>
    /// Emits 4 or 5 heart particles at the tap point (the integer Random.Range excludes 6) while
    /// the counter is below 5.
    /// </summary>
    public void Tsuki() {
        var spawns = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (_heartCollected < 5) {
            _heart.transform.position = new Vector3(spawns.x, spawns.y, spawns.z + 5);
            _heart.Emit(UnityEngine.Random.Range(4, 6));
            _heartCollected++;
        }
    }

    /// <summary>
    /// On quit, the forgot-carrots reminder is scheduled only when the farm is ready; no save is
    /// made here.
    /// </summary>
    void OnApplicationQuit() {
        
        //if the farm is ready, save to notify.
        if (farm.Ready())
        {
            NotificationManager.instance.ForgotCarrots();
        }
    }
    
    /// <summary>
    /// Night passes -1, which SetActivity clamps to activity 0; day uses activity 1. Both skip the
    /// character refresh.
    /// </summary>
    public void ToHome()
    {
        switch (_cycle)
        {
            case Cycle.Day:
            {
                SetActivity(1, false);
                break;
            }
            case Cycle.Night:
            {
                SetActivity(-1, false);
                break;
            }
        }
    }
    
    public void ToTown()
    {
        switch (_cycle)
        {
            case Cycle.Day:
            {
                SetActivity(21, false);
                break;
            }
            case Cycle.Night:
            {
                SetActivity(23, false);
                break;
            }
        }
    }
    
    /// <summary>
    /// Both cycles lead to the same activity; the switch keeps the same form as the other travel
    /// methods.
    /// </summary>
    public void ToCity()
    {
        switch (_cycle)
        {
            case Cycle.Day:
            {
                SetActivity(123, false);
                break;
            }
            case Cycle.Night:
            {
                SetActivity(123, false);
                break;
            }
        }
    }    
    
    public void ToMall()
    {
        switch (_cycle)
        {
            case Cycle.Day:
            {
                SetActivity(131, false);
                break;
            }
            case Cycle.Night:
            {
                SetActivity(131, false);
                break;
            }
        }
    }    
    
    /// <summary>
    /// The hotel activity depends on the balance: 1000 carrots or more picks the higher-priced one,
    /// so 999 by day gives 101 and 1000 gives 108.
    /// </summary>
    public void ToHotel()
    {
        switch (_cycle)
        {
            case Cycle.Day:
            {
                if (_save.carrots >= 1000)
                {
                    SetActivity(108, false);
                }
                else
                {
                    SetActivity(101, false);    
                }
                
                break;
            }
            case Cycle.Night:
            {
                if (_save.carrots >= 1000)
                {
                    SetActivity(106, false);
                }
                else
                {
                    SetActivity(100, false);    
                }
                break;
            }
        }
    }
    
    public void ToTrain()
    {
        SetActivity(97, false);
    }

    /// <summary>
    /// Shows each item's scene object while the item is held and hides it otherwise, using the
    /// index in _items as the item number; index 0 always counts as held.
    /// </summary>
    public void CheckItems()
    {
        for (int i = 0; i < _items.Length; i++)
        {
            if (HasInventoryItem(i))
            {
                if (_items[i].visibleItem)
                {
                    _items[i].visibleItem.SetActive(true);   
                }
                
            }
            else
            {
                if (_items[i].visibleItem)
                {
                    _items[i].visibleItem.SetActive(false);   
                }
                
            }
        }
    }

    /// <summary>
    /// Night runs from 19:00 up to 6:59 and day from 7:00 up to 18:59, judged by the hour alone.
    /// </summary>
    public void CheckTime()
    {
        //check the time and change sky.
        if (CurrentTime.TimeOfDay.Hours >= 19 || CurrentTime.TimeOfDay.Hours < 7)
        {
            Night();
        }
        else
        {
            Day();
        }

        if (_save.diarySaves != null && _save.diarySaves.Count > 0)
        {
            // Days played is recounted from the first diary entry on every check, so it follows
            // the clock without a reload.
            daysPlayed = (int)CurrentTime.Subtract(_save.diarySaves[0].dateAchieved).TotalDays; 
        }
    }


    /// <summary>
    /// Saves, switches every CurrentTime reader to the simulated clock and moves it 25 hours ahead
    /// before rerunning the checks; later calls keep adding 25 hours.
    /// </summary>
    public void NextHour()
    {
        SaveGame();
        
        simulatedTime = true;
        _currentTime = _currentTime.AddHours(25);
        print(CurrentTime);
        
        RunChecks();
    }

    /// <summary>
    /// Per-character state; name is what activity friendship requirements match on, and level and
    /// flag are saved by array index.
    /// </summary>
    [System.Serializable]
    public class Characters {
        public string name;
        public bool _lastTalk;
        public int friendShiplevel;
        public bool virginBroke;
        public Dialogue.Dialogues bffLine;
    }

    /// <summary>
    /// One entry per activity, whose index is its activity number; _activitiesTime is the length in
    /// minutes that ActivityOver compares against.
    /// </summary>
    [System.Serializable]
    public class ActivitiesList {
        public string activityName;
        public GameObject _activities;
        public int _activitiesTime;
        [HideInInspector]
        public int startHour, endHour, startHour2, endHour2;
        /// <summary>
        /// CheckRequirement passes an activity when any one of these timings passes.
        /// </summary>
        public CubicleSleepTime.Timing[] timings;
        
        public SubLocation location;
        public Location mainLocation;

        /// <summary>
        /// Index into _items, where 0 means no item is needed.
        /// </summary>
        public int requiredItem;
        public int requiredCarrots;

        //maximum carrot
        public int maximumCarrots;

        [System.Serializable]
        public struct Friendships {
            public string name;
            public int friendship;
        }

        public Friendships[] _friendships;

        /// <summary>
        /// Finds the index of the first activity with this name through GameManager.instance and
        /// throws if none has it, so names need to be unique for numbers to round-trip.
        /// </summary>
        public int GetActivityNum() {
            for (int i = 0; i < GameManager.instance._activitiesList.Length; i++) {
                if (GameManager.instance._activitiesList[i].activityName == activityName) {
                    return i;
                }
            }

            throw new System.Exception("activity not in array");
        }
    }

    public enum Cycle {
        Day,
        Night
    }

    public enum Location {
        MushroomVillage,
        City
    }

    /// <summary>
    /// Whole save state, written and read as one object graph by BinaryFormatter, so every type it
    /// holds must stay marked Serializable.
    /// </summary>
    [System.Serializable]
    public class Save {
        public int _dailyPrizeNum;
        public bool _collectCarrot;
        public string _firstDiaryDate;
        public string _SecondDiaryDate;
        public DateTime _CarrotStartTime;
        public DateTime _ShopStartTime; //last update to shop
        public DateTime _GameStartTime;
        public DateTime _activityStartTime;
        public DateTime _AwayTime; //last logoff
        public Location _location;
        /// <summary>
        /// Starts true and is rewritten by CountDown from the elapsed-time test.
        /// </summary>
        public bool Free = true;
        public int _currentActivity;
        public int _NextActivity;
        public bool[] _itemsbought;
        public int[] ShopCurrent; //store items
        public int[] inventory; //store inventory
        public int carrots;
        public List<int> _diaryNum; //store diary
        public List<string> _diaryDate; //store diary date
        public Mail[] savedMail;
        public int[] friendship;
        public bool[] _virginBroke;
        public bool _notification;
        public float _volumn;
        public float _sfx;
        public int _happiness;
        public int _hunger;
        public DateTime _travelStartTime;
        public int _travelTime;
        public List<CubicleSleepTime.SleepSave> savedSleep;
        public bool reviewed;
        public bool helpViewed;
        public List<InventoryItem> inventoryItems;
        public List<int> gachaCollected;
        public LocalisationHelper.Language language;
        public int fertiliser;
        public List<int> fishVirginity;
        public int tutorialProgress;
        public List<ShopUIPage.ShopSave> shopSaveStates;
        public List<DiaryPage.DiarySave> diarySaves;
        public int carrotFertilised;
        public bool trainstationOpened;
    }
    
    /// <summary>
    /// Shop and inventory item definition; its index in _items is the item number used across the
    /// inventory methods.
    /// </summary>
    [System.Serializable]
    public class Item {
        public string name;
        /// <summary>
        /// FormerlySerializedAs keeps values saved in the scene under the older field names.
        /// </summary>
        [FormerlySerializedAs("ItemDetails")]
        public string description;
        public Sprite icon;
        public int price;
        [FormerlySerializedAs("inStal")]
        public bool inStall;
        public bool stallItem;
        public bool bought;
        public GameObject visibleItem;
        [FormerlySerializedAs("UseableItem")]
        public bool usableItem;
        public ShopUIPage.ShopLocation location;

        /// <summary>
        /// Index lookup by name; when no item matches, the names "Sardine" and "Small Fish" map to
        /// index 16, and any other name throws.
        /// </summary>
        public int GetNum() {
            for (int i = 0; i < GameManager.instance._items.Length; i++) {
                if (GameManager.instance._items[i].name == name) {
                    return i;
                }
            }

            if (name == "Sardine" || name == "Small Fish") {
                return 16;
            }

            throw new System.Exception("item not found");
        }
    }

    [System.Serializable]
    public class InventoryItem {
        public string name;
        public int quantity;

        /// <summary>
        /// A new entry always starts with quantity 1, which the Add methods rely on when an item
        /// isn't held yet.
        /// </summary>
        public InventoryItem(Item _item) {
            name = _item.name;
            quantity = 1;
        }
        
        /// <summary>
        /// Returns the item definition with this entry's name, with the same index-16 fallback for
        /// the two fish names, and throws otherwise.
        /// </summary>
        public Item GetItem() {
            
            for (int i = 0; i < GameManager.instance._items.Length; i++) {
                if (GameManager.instance._items[i].name == name) {
                    return GameManager.instance._items[i];
                }
            }

            if (name == "Sardine" || name == "Small Fish") {
                return GameManager.instance._items[16];
            }

            throw new System.Exception("item not found:"+name);
        }

        public int GetNum() {
            for (int i = 0; i < GameManager.instance._items.Length; i++) {
                if (GameManager.instance._items[i].name == name) {
                    return i;
                }
            }

            if (name == "Sardine" || name == "Small Fish") {
                return 16;
            }

            throw new System.Exception("item not found");
        }
    }

    [System.Serializable]
    public struct Mail {
        public int MailNum;
        public int MailType;
    }
    
    public enum SubLocation {
    None,
    /// <summary>
    /// 1
    /// </summary>
    MushroomVillage_Home,
    /// <summary>
    /// 2
    /// </summary>
    MushroomVillage_Garden,
    /// <summary>
    /// 3
    /// </summary>
    MushroomVillage_Lake,
    /// <summary>
    /// 4
    /// </summary>
    MushroomVillage_TownHub,
    /// <summary>
    /// 5
    /// </summary>
    MushroomVillage_TrainStation,
    /// <summary>
    /// 6
    /// </summary>
    MushroomVillage_Kyudo,
    /// <summary>
    /// 7
    /// </summary>
    MushroomVillage_TrainIn,
    /// <summary>
    /// 8
    /// </summary>
    MushroomVillage_TrainOut,
    /// <summary>
    /// 9
    /// </summary>
    GreatCity_CityHub,
    /// <summary>
    /// 10
    /// </summary>
    GreatCity_CubicleHotel,
    /// <summary>
    /// 11
    /// </summary>
    GreatCity_Mall,
    /// <summary>
    /// 12
    /// </summary>
    GreatCity_GrandHotel,
    /// <summary>
    /// 13
    /// </summary>
    GreatCity_TrainStation,
    /// <summary>
    /// 14
    /// </summary>
    GreatCity_TrainOut
}
}
