/*
 * Drives the game through the Game harness with scripted commands such as "click", "tap", "wait"
 * and "show", always starting from a returning player's save edited in Game.Returning's callback
 * and a fixed clock. Most tests read the "open:" line of the rendered screen to learn which popup
 * or page is on top. They then compare inventory, carrot and save values before and after an
 * action. The behaviour covered is when the daily chest or a diary popup is offered, what each
 * chest step pays, how diary entries are saved and listed, and how sharing a diary entry or gacha
 * toy goes through NativeShare and pays carrots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Daily prize and help, diary, share, gacha items and toys.
public class RewardTests
{
    /// <summary>
    /// Fixed clock that every test offsets by whole days or hours, so chest and diary timing does
    /// not depend on the real date.
    /// </summary>
    static readonly DateTime Noon = new DateTime(2026, 3, 5, 12, 0, 0);

    /// <summary>
    /// The "open:" line names whatever popup or page is on top. First throws if the screen has no
    /// such line, which fails the test.
    /// </summary>
    static string OpenLine(string screen) { return screen.Split('\n').First(l => l.StartsWith("open:")); }

    /// <summary>
    /// Sums every Lucky Clover stack, so the count is right whether a reward adds a new stack or
    /// grows an existing one.
    /// </summary>
    static int Count37() { return Game.GM._save.inventoryItems.Where(i => i.name == "Lucky Clover").Sum(i => i.quantity); }

    /// <summary>
    /// Jumps to an activity through the options menu's JumpToActivity field. The one-second waits
    /// let each menu step finish before the next click.
    /// </summary>
    static void GoTo(Game game, int activity)
    {
        game.Do("click MenuTab", "wait 1", "click OptionsButton", "wait 1", "type JumpToActivity " + activity, "wait 1");
    }

    [Fact]
    public void HelpThenChestGivesTheDaysItemAndAdvances()
    {
        // Help unviewed and a start three days back, so both the help page and the chest are due
        // at once and help must come first.
        using var game = Game.Returning(s => { s.helpViewed = false; s._GameStartTime = Noon.AddDays(-3); }, Noon);
        Assert.Contains("help page", OpenLine(game.Show()));
        // A tap half a second in leaves the help page up. Only the tap after another 0.7 s closes
        // it and brings the chest.
        game.Do("tap 540 960", "wait 0.5");
        Assert.Contains("help page", OpenLine(game.Show()));
        Assert.Contains("daily prize", OpenLine(game.Do("wait 0.7", "tap 540 960", "wait 0.5", "show")));
        Assert.True(Game.GM._save.helpViewed);
        int items = Count37();
        game.Do("click Canvas/DailyPrize/Open", "wait 1");
        // With the track at index 0, the first chest adds exactly one clover and moves the index
        // to 1.
        Assert.Equal(items + 1, Count37());
        Assert.Equal(1, Game.GM._save._dailyPrizeNum);
        Assert.Equal(Game.GM.dailyIndicator.ownedColor, Game.GM.dailyIndicator.nodes[0].outerCircle.color);
        // Trim drops the trailing line ending, so the whole line can be compared.
        Assert.Equal("open: nothing", OpenLine(game.Do("wait 1", "show")).Trim());
    }

    [Fact]
    public void DailyToyFliesToTheBagWhichBounces()
    {
        // A start two days back makes the chest due, so clicking Open spawns the flying Toy.
        using var game = Game.Returning(s => s._GameStartTime = Noon.AddDays(-2), Noon);
        game.Do("click Canvas/DailyPrize/Open", "wait 0.5");
        Toy toy = UnityEngine.Object.FindObjectOfType<Toy>();
        Assert.NotNull(toy);
        // Polls up to 100 frames of 0.02 s (2 s in total). Unity's bool conversion on an Object
        // turns false once it is destroyed, which ends the loop early.
        for (int i = 0; i < 100 && toy; i++) game.Do("wait 0.02");
        Assert.False(toy);
        // A value below 1 shows the bag's bounce was triggered when the toy arrived.
        Assert.True(UIController.instance.itemsBounce < 1f);
    }

    // The chest comes back from the second calendar day, and from 8:00 only on the very next day.
    [Theory]
    [InlineData(0, 23, false)]
    [InlineData(1, 7, false)]
    [InlineData(1, 8, true)]
    [InlineData(2, 7, true)]
    public void ChestOrDiaryByDayAndHour(int days, int hour, bool chest)
    {
        // The claim is at 10:00 on the fixed day. The diary entry dated the same moment is what
        // can open when the chest is not due.
        DateTime claimed = Noon.Date.AddHours(10);
        // Worked case: days 1 and hour 7 gives 07:00 next day, so the diary opens. Hour 8 on that
        // day brings the chest, and on day 2 even 07:00 does.
        DateTime now = Noon.Date.AddDays(days).AddHours(hour);
        using var game = Game.Returning(s =>
        {
            s._GameStartTime = claimed;
            s.diarySaves = new List<DiaryPage.DiarySave> { new DiaryPage.DiarySave { diaryNumber = 5, activityNumber = 97, dateAchieved = claimed } };
        }, now);
        string open = OpenLine(game.Show());
        // Together with the next assert, exactly one of chest and diary popup must be open.
        Assert.Equal(chest, open.Contains("daily prize"));
        Assert.Equal(!chest, open.Contains("diary popup"));
    }

    // Day 7 gives three items and carrots and wraps the track to day 1; other days give one item or 50 carrots.
    [Theory]
    [InlineData(0, 1, 1, 0)]
    [InlineData(5, 6, 0, 100)]
    [InlineData(6, 0, 3, 100)]
    [InlineData(9, 1, 1, 0)]
    public void ChestRewardAndIndexWrap(int start, int next, int items, int carrots)
    {
        // start is the stored track index. Worked cases: 6 wraps to 0 and pays three items, and 9
        // (past the track) behaves like index 0, paying one item and moving to 1.
        using var game = Game.Returning(s => { s._GameStartTime = Noon.AddDays(-2); s._dailyPrizeNum = start; }, Noon);
        int before = Count37(), money = Game.GM._save.carrots;
        // Three seconds lets the reward animation finish before the save is read.
        game.Do("click Canvas/DailyPrize/Open", "wait 3");
        Assert.Equal(next, Game.GM._save._dailyPrizeNum);
        Assert.Equal(before + items, Count37());
        Assert.Equal(money + carrots, Game.GM._save.carrots);
        // Claiming moves the start time to today's date, which is what keeps the chest from
        // returning until a later day.
        Assert.Equal(Noon.Date, Game.GM._save._GameStartTime.Date);
    }

    [Fact]
    public void PresetKeyAndRewardButton()
    {
        using var game = Game.Returning(s => { s._GameStartTime = Noon.AddDays(-2); s._dailyPrizeNum = 2; }, Noon);
        // The Alpha3 key presets the indicator to day 3 without claiming anything.
        game.Do("key Alpha3");
        Assert.Equal(3, Game.GM.dailyIndicator.numDaily);
        int money = Game.GM._save.carrots;
        game.Do("click Canvas/DailyPrize/Reward3", "wait 3");
        // Reward3 pays 2 × 30 = 60 carrots and sets the track index to 3.
        Assert.Equal(money + 2 * 30, Game.GM._save.carrots);
        Assert.Equal(3, Game.GM._save._dailyPrizeNum);
        // One tap dismisses the reward screen and leaves nothing open.
        Assert.Equal("open: nothing", OpenLine(game.Do("tap 540 960", "wait 1", "show")).Trim());
    }

    /// <summary>
    /// usDateFormat false gives day/month/year, true gives month/day/year, for the same saved day.
    /// </summary>
    [Theory]
    [InlineData(false, "5/3/2026")]
    [InlineData(true, "3/5/2026")]
    public void ActivitySavesDiaryOnceAndListsIt(bool us, string date)
    {
        // The start equals the clock, so no chest is due and the activity jump goes straight to
        // the diary popup.
        using var game = Game.Returning(s => s._GameStartTime = Noon, Noon);
        int saved = Game.GM._save.diarySaves.Count;
        GoTo(game, 1);
        string screen = game.Show();
        Assert.Contains("diary popup", OpenLine(screen));
        Assert.Contains("DiaryPopUp/Title: A lazy day", screen);
        Assert.Contains("Calendar/Day: 5", screen);
        Assert.Contains("Calendar/Month: Mar", screen);
        Assert.True(UIController.instance.diaryManager.notification.activeSelf);
        // Leaving to activity 21 and coming back must not save diary 0 a second time.
        GoTo(game, 21);
        GoTo(game, 1);
        Assert.Single(Game.GM._save.diarySaves, d => d.diaryNumber == 0);
        Assert.False(UIController.instance.diaryManager.CheckDiary(1));
        // Set before the list is opened, so the notes it builds use this format.
        UIController.instance.diaryManager.usDateFormat = us;
        screen = game.Do("click Canvas/DiaryPopUp/Close", "wait 1", "click MenuTab", "wait 1", "click DiaryButton", "wait 1", "show");
        Assert.Contains("Canvas/Diary/Count: " + (Game.GM._save.diarySaves.Count + 2) + "/54", screen);
        Assert.Contains("DiaryNote(Clone)/Title: Town stroll", screen);
        Assert.Contains("DiaryNote(Clone)/Date: " + date, screen);
        Assert.False(UIController.instance.diaryManager.notification.activeSelf);
        // The list's first child is expected to be the newest note.
        Transform top = UIController.instance.diaryManager._list.transform.GetChild(0);
        Assert.Equal("Town stroll", top.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
        // Two entries are saved in all: the activity's and the night-at-home one.
        Assert.Equal(saved + 2, Game.GM._save.diarySaves.Count);
    }

    // Home at night (activity 0) has its own entry, saved even when other entries exist.
    [Fact]
    public void NightAtHomeEntrySavedAfterOthers()
    {
        using var game = Game.Returning(s => s._GameStartTime = Noon, Noon);
        GoTo(game, 1);
        // One jump to activity 1 is enough for diary 8 to be saved alongside the activity's entry.
        Assert.True(UIController.instance.diaryManager.CheckDiary(0));
        Assert.Contains(Game.GM._save.diarySaves, d => d.diaryNumber == 8);
    }

    [Fact]
    public void ShareDiaryPaysFiveCarrotsOnce()
    {
        using var game = Game.Returning(s => s._GameStartTime = Noon, Noon);
        GoTo(game, 1);
        // Share writes a screenshot into the game's data folder and hands it to NativeShare.
        game.Do("click Canvas/DiaryPopUp/Share", "wait 0.5");
        // Single fails unless exactly one share was made.
        var shared = NativeShare.Shared.Single();
        string png = Path.Combine(game.Data, "share.png");
        Assert.Equal(new[] { png }, shared.files);
        Assert.Equal("New Diary Entry!", shared.subject);
        Assert.StartsWith("A lazy day", shared.text);
        int money = Game.GM._save.carrots;
        // Pausing and resuming stands for returning from the share sheet. That return pays 5 × 2 =
        // 10 carrots.
        game.Do("pause", "resume", "wait 3");
        Assert.Equal(money + 5 * 2, Game.GM._save.carrots);
        // A second return pays nothing, so the reward is once per share.
        game.Do("pause", "resume", "wait 3");
        Assert.Equal(money + 5 * 2, Game.GM._save.carrots);
    }

    [Fact]
    public void GachaItemsTranslatedCollectedAndShared()
    {
        // Item 2 is marked collected through the save. Item 0 stays uncollected.
        using var game = Game.Returning(s => { s._GameStartTime = Noon; s.gachaCollected = new List<int> { 2 }; }, Noon);
        var items = UIController.instance.gachaManager.gachaItems;
        Assert.Equal("Owl Figure", items[2].name);
        Assert.True(items[2].collected);
        Assert.False(items[0].collected);
        game.Do("click MenuTab", "wait 1", "click GachaButton", "wait 1", "click Canvas/Gacha/Share0", "wait 0.5");
        // Share0 belongs to an uncollected item, so clicking it shares nothing.
        Assert.Empty(NativeShare.Shared);
        game.Do("click Canvas/Gacha/Share2", "wait 0.5");
        Assert.Equal("New Toy!", NativeShare.Shared.Single().subject);
        Assert.StartsWith("A little owl figure", NativeShare.Shared.Single().text);
        Assert.True(File.Exists(Path.Combine(game.Data, "share.png")));
    }
}
