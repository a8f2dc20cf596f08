using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Host;
using UnityEngine.SceneManagement;
using Xunit;

#pragma warning disable SYSLIB0011
public class StartTests
{
    static readonly DateTime Morning = new DateTime(2026, 3, 2, 10, 0, 0);

    static string SavePath(Game g) { return Path.Combine(g.Data, "savedGames.gd"); }
    static string BackupPath(Game g) { return Path.Combine(g.Data, "tsuki.carrot"); }

    static GameManager.Save Saved(string path)
    {
        using var file = File.OpenRead(path);
        // The file must hold one BinaryFormatter-serialized Save. Anything else throws and fails
        // the test.
        return (GameManager.Save)new BinaryFormatter().Deserialize(file);
    }

    static bool DialogueOpen { get { return UIController.instance.dialogueManager._dialoguePage.activeInHierarchy; } }

    /// <summary>Waits for the next dialogue, then taps Continue until it has closed; returns what was said.</summary>
    static string Talk(Game g)
    {
        string said = g.Do("wait 2.5", "show");
        // At most twelve Continue clicks, 0.3 s apart. The assert after the loop fails if the
        // dialogue is still open.
        for (int i = 0; i < 12 && DialogueOpen; i++) said += g.Do("click Continue", "wait 0.3", "show");
        Assert.False(DialogueOpen);
        return said;
    }

    [Fact]
    public void FirstStartRunsLoadingTapSkipIntoMoriThenSecondStartResumes()
    {
        // The first run's folder is kept for the second start (whose Dispose removes it).
        var game = new Game(Morning);
        Assert.Contains("LoadingText: Loading...", game.Do("wait 1", "show"));
        game.Do("tap 540 960", "wait 0.5");
        // A tap before loading finishes keeps the first scene.
        Assert.Equal(Scenes.First, SceneManager.ActiveSceneName);
        Assert.Contains("LoadingText: Tap to continue...", game.Do("wait 1.5", "show"));
        Assert.Contains("active = True", game.Do("show Intro"));
        game.Do("tap 540 960");
        Assert.Equal("OpeningCinematic", SceneManager.ActiveSceneName);

        // A 0.5 s hold fills the skip ring halfway. Once released, it drains back to 0 without
        // triggering.
        game.Do("wait 0.5", "hold SkipButton 0.5");
        Assert.Contains("m_FillAmount = 0.5", game.Do("show Fill"));
        game.Do("wait 0.5");
        Assert.Matches(@"m_FillAmount = 0\r?\n", game.Do("show Fill"));
        Assert.Contains("triggers = [0]", game.Do("show Cutscene"));

        // A 1.1 s hold completes the fill and fires both the Skip and Spark triggers.
        game.Do("hold SkipButton 1.1");
        Assert.Contains("triggers = [1] \"Skip\"", game.Do("show Cutscene"));
        Assert.Contains("triggers = [1] \"Spark\"", game.Do("show Spark"));
        game.Do("wait 1.5");
        Assert.Equal(Scenes.Main, SceneManager.ActiveSceneName);
        string screen = game.Do("wait 2", "show");
        Assert.Contains("carrots 500", screen);
        Assert.Contains("tutorial 0", screen);
        Assert.Contains("Mori: Good", screen);
        // A new game starts with the items button and menu locked.
        Assert.False(UIController.instance.itemsBtn.interactable);
        Assert.True(UIController.instance.menuLocked);
        // Values are changed and saved, so the second start can be checked for resuming them.
        Game.GM._save.carrots = 612;
        Game.GM._save.tutorialProgress = 5;
        Game.GM.SaveGame();

        // Disposed by using, which also removes the shared folder.
        using var again = new Game(Morning, game.Data);
        // A returning start reveals the tips panel after about 2 s, then reaches the main scene
        // showing the saved carrots.
        Assert.Contains("triggers = [1] \"Reveal\"", again.Do("wait 2.05", "show Tips"));
        again.Do("wait 1");
        Assert.Equal(Scenes.Main, SceneManager.ActiveSceneName);
        Assert.Contains("CoinText: 612", again.Show());
    }

    [Fact]
    public void TutorialRunsFromMoriToYorisShopAndUnlocksTheMenu()
    {
        using var game = new Game(Morning).NewGame();
        Assert.Contains("Let me show you the farm.", Talk(game));
        Assert.Contains("activity 32", game.Do("wait 0.5", "show"));
        Assert.Contains("Your first carrot is ready", Talk(game));

        game.Do("tap Carrot", "wait 1");
        // The harvest adds 50 to the starting 500.
        Assert.Equal(550, Game.GM._save.carrots);
        Assert.Contains("Now go and meet Yori", Talk(game));
        Assert.Equal(21, Game.GM._save._currentActivity);

        string welcome = Talk(game);
        Assert.Contains("Come and see my shop!", welcome);
        Assert.Contains("tutorial 1", welcome);
        string shop = Talk(game);
        Assert.Contains("page Yori's Shop", shop);
        Assert.Contains("Try the Ocean Hunter!", shop);
        // Progress 2 is already on disk while the shop is open.
        Assert.Equal(2, Saved(SavePath(game)).tutorialProgress);
        Assert.False(UIController.instance.backButton.interactable);

        game.Do("click Stall0", "wait 1");
        Assert.Contains("Ocean Hunter", game.Do("show"));
        string bought = game.Do("click Buy", "wait 1", "show");
        Assert.Contains("info popup \"Items\"", bought);
        Assert.Contains("Ocean Hunter x1", bought);
        // 550 − 250 = 300 carrots paid for the Ocean Hunter.
        Assert.Contains("carrots 250", bought);

        game.Do("click BackButton");
        // Polls up to 60 frames of 0.05 s (3 s) for progress to leave 2.
        for (int i = 0; i < 60 && Game.GM._save.tutorialProgress == 2; i++) game.Do("wait 0.05");
        Assert.Equal(3, Game.GM._save.tutorialProgress);
        Assert.Contains("Enjoy it!", Talk(game));
        Assert.Equal(5, Saved(SavePath(game)).tutorialProgress);
        Assert.True(UIController.instance.itemsBtn.interactable);
        Assert.True(UIController.instance.menuTab.interactable);
        Assert.False(UIController.instance.menuLocked);
    }

    [Fact]
    public void QuitAndStartAgainBringsTheGameBack()
    {
        // No using here: the folder must outlive this game for the restart.
        var game = Game.Returning(s =>
        {
            s.carrots = 1234;
            Game.GM._Characters[1].friendShiplevel = 40;
            s.gachaCollected = new System.Collections.Generic.List<int> { 2 };
            s.diarySaves = new System.Collections.Generic.List<DiaryPage.DiarySave>
                { new DiaryPage.DiarySave { diaryNumber = 3, dateAchieved = Morning.AddDays(-2), triggered = true } };
            s.shopSaveStates[0] = new ShopUIPage.ShopSave { shopName = "Yori's Shop", shopItems = new[] { 6, 0, 5 }, lastRolled = Morning };
        }, Morning);
        // Changed after start, so only the save on quit can carry it over.
        Game.GM._save.fertiliser = 2;
        game.Do("quit");

        using var again = new Game(Morning, game.Data);
        again.Do("wait 3");
        GameManager gm = Game.GM;
        Assert.Equal(1234, gm._save.carrots);
        Assert.Equal(2, gm._save.fertiliser);
        Assert.Equal(3, gm._save.inventoryItems.Count);
        Assert.Equal(40, gm._Characters[1].friendShiplevel);
        Assert.True(UIController.instance.gachaManager.gachaItems[2].collected);
        Assert.False(UIController.instance.gachaManager.gachaItems[1].collected);
        Assert.Equal(3, gm._save.diarySaves[0].diaryNumber);
        Assert.Equal(2, gm.daysPlayed);
        ShopUIPage yori = (ShopUIPage)ScreenReport.FindAny("Yori's Shop").GetComponent<UIPage>();
        // The stock saved with lastRolled at the current time is loaded as is, not rerolled.
        yori.InitShop();
        Assert.Equal(new[] { 6, 0, 5 }, Array.ConvertAll(yori.stallItems, s => s.itemNumber));
    }

    [Fact]
    public void SavesCopyTheLastSaveToTheBackupOnDelayPauseAndQuit()
    {
        using var game = Game.Returning(null, Morning);
        game.Do("wait 2");
        GameManager gm = Game.GM;
        gm.AddCarrots(5);
        byte[] before = File.ReadAllBytes(SavePath(game));
        // Saving is delayed: 0.9 s after the change the file is untouched, and by 1.1 s it holds
        // the new carrots.
        game.Do("wait 0.9");
        Assert.Equal(before, File.ReadAllBytes(SavePath(game)));
        game.Do("wait 0.2");
        Assert.Equal(gm._save.carrots, Saved(SavePath(game)).carrots);
        // Each save first copies the previous main file to the backup.
        Assert.Equal(before, File.ReadAllBytes(BackupPath(game)));

        gm._save.carrots = 42;
        // Pause saves at once.
        game.Do("pause");
        Assert.Equal(42, Saved(SavePath(game)).carrots);
        game.Do("resume");
        gm._save.carrots = 43;
        game.Do("quit");
        Assert.Equal(43, Saved(SavePath(game)).carrots);
        // The quit save writes 43, and the backup keeps the 42 from the pause save.
        Assert.Equal(42, Saved(BackupPath(game)).carrots);
    }

    /// <summary>
    /// Not marked serializable, so BinaryFormatter throws when a save contains it.
    /// </summary>
    class Unserializable : GameManager.InventoryItem { public Unserializable(GameManager.Item item) : base(item) { } }

    [Fact]
    public void SaveWithFewerCharactersLoadsAndAFailedSaveLeavesTheBackup()
    {
        var first = Game.Returning(s => s.carrots = 900, Morning);
        GameManager.Characters[] all = Game.GM._Characters;
        all[0].friendShiplevel = 30;
        Game.GM._Characters = new[] { all[0] };      // saved by a build with one character
        Game.GM.SaveGame(true);
        var second = new Game(Morning, first.Data);
        second.Do("wait 3");
        // Loading a save with one character keeps that character's friendship.
        Assert.Equal(30, Game.GM._Characters[0].friendShiplevel);
        Game.GM._save.inventoryItems.Add(new Unserializable(Game.GM._items[2]));
        // This save throws. The next start still loads 900 carrots and friendship 30.
        Game.GM.SaveGame();
        using var game = new Game(Morning, first.Data);
        game.Do("wait 3");
        Assert.Equal(900, Game.GM._save.carrots);
        Assert.Equal(30, Game.GM._Characters[0].friendShiplevel);
    }

    /// <summary>What a start makes of the save it finds: one mid-tutorial, a tutorial save with items, a corrupt one.</summary>
    [Theory]
    [InlineData("tutorial", 2, 1, 500, 0)]
    [InlineData("tutorial", 2, 3, 800, 5)]
    [InlineData("corrupt", 5, 3, 700, 5)]
    public void StartLoadsOldOrNewOrBackupSave(string kind, int progress, int items, int carrots, int progressAfter)
    {
        var first = new Game(Morning).NewGame();
        GameManager.Save s = Game.GM._save;
        s.tutorialProgress = progress;
        for (int i = 0; i < items; i++) s.inventoryItems.Add(new GameManager.InventoryItem(Game.GM._items[i + 2]));
        s.carrots = kind == "corrupt" ? 700 : 800;
        Game.GM.SaveGame(true);
        if (kind == "corrupt")
        {
            // The backup gets the good save, then the main file is overwritten with text.
            File.Copy(SavePath(first), BackupPath(first), true);
            File.WriteAllText(SavePath(first), "not a save");
        }

        using var game = new Game(Morning, first.Data);
        game.Do("wait 3");
        Assert.Equal(Scenes.Main, SceneManager.ActiveSceneName);
        Assert.Equal(carrots, Game.GM._save.carrots);
        Assert.Equal(progressAfter, Game.GM._save.tutorialProgress);
        Assert.Equal(progressAfter < 5, UIController.instance.menuLocked);
        // The loaded values are what the next save writes back.
        Game.GM.SaveGame();
        Assert.Equal(carrots, Saved(SavePath(game)).carrots);
    }
}
