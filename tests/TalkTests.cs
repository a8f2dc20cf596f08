/*
 * Tests neighbour dialogue and rewarded ads in town, mostly through Kiki (character 2). Town sets
 * the clock and friendship, applies the caller's edit and travels to town. Kiki activates her
 * object under activity 21 and returns its Dialogue. PlayOut clicks through pages, answering a
 * Yes/No page with the given answer. Viable reseeds Unity's Random to collect every line
 * GetViableLine can pick for a friendship level and last-talk flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Dialogue and rewarded ads. Kiki's talks: 0 stranger, 1 acquaintance, 2 all, 3 just talked, 4 item,
// 5 trade, 6 money, 7 gift, 8 tea (activity 5), 9 ad for carrots, 10 ad for fertiliser.
public class TalkTests
{
    static Game Town(int friendship, Action<GameManager.Save> edit = null, int hour = 12)
    {
        DateTime at = DateTime.Today.AddHours(hour);
        var game = Game.Returning(s => { s._GameStartTime = at; GM._Characters[2].friendShiplevel = friendship; edit?.Invoke(s); }, at);
        game.Do("click Canvas/Travel/ToTown", "wait 3");
        return game;
    }

    /// <summary>
    /// Finds a named child under an activity's object, whether or not it is active.
    /// </summary>
    static GameObject Npc(int a, string name) => GM._activitiesList[a]._activities.transform.Find(name).gameObject;
    static Dialogue Kiki() { GameObject k = Npc(21, "Kiki"); k.SetActive(true); return k.GetComponent<Dialogue>(); }
    static GameManager GM => Game.GM;
    static DialogueManager DM => UIController.instance.dialogueManager;
    static bool PageOpen => DM._dialoguePage.activeInHierarchy;
    static int Friendship => GM._Characters[2].friendShiplevel;

    // Plays the dialogue to its end; returns the lines shown.
    static string PlayOut(Game game, string answer = "Yes")
    {
        var seen = "";
        for (int i = 0; i < 12 && PageOpen; i++)
        {
            game.Do("wait 1");
            seen += DM._dialogueText.text + "|";
            // The answer is clicked only when the Yes button shows. Otherwise the page is
            // continued.
            game.Do("click Canvas/DialoguePage/" + (DM.Yesbtn.activeSelf ? answer : "Continue"));
        }
        game.Do("wait 1");
        return seen;
    }

    [Fact]
    public void TapNeighbourOpensTypedTalkAndGainsFriendship()
    {
        using var game = Town(0);
        Kiki();
        game.Do("tap Kiki", "wait 0.1");
        // Fewer than nine characters 0.1 s after the tap shows the line is still being revealed.
        Assert.Equal("Kiki portrait-kiki heart-0 True", DM._name.text + " " + DM._characterIcon.sprite.name + " " + DM._heartSourceImage.sprite.name + " " + (DM._dialogueText.text.Length < 9));
        game.Do("click Canvas/DialoguePage/Continue", "wait 0.02");
        Assert.Equal("Kiki: Oh! A new face. I'm Kiki.", DM._dialogueText.text);
        PlayOut(game);
        game.Do("tap Kiki");
        Assert.Contains("We just talked", PlayOut(game));
        // The two talks leave friendship at 2.
        Assert.Equal(2, Friendship);
        game.Do("tap Kiki", "wait 0.5");
        // Showing an info popup while the tap is pending keeps the dialogue page closed.
        UIController.instance.info.ShowInfo("T", "x");
        game.Do("wait 0.5");
        Assert.False(PageOpen);
    }

    static string Viable(int friendship, bool lastTalk)
    {
        var kiki = Kiki();
        GM._Characters[2].friendShiplevel = friendship;
        GM._Characters[2]._lastTalk = lastTalk;
        var picked = new SortedSet<int>();
        // Sixty seeds enumerate the random picks. An index of −1 means the returned line is not in
        // _dialogues.
        for (int seed = 0; seed < 60; seed++)
        {
            UnityEngine.Random.InitState(seed);
            picked.Add(Array.IndexOf(kiki._dialogues, DM.GetViableLine(kiki)));
        }
        return string.Join(",", picked);
    }

    [Theory]
    [InlineData(0, false, "0")]
    [InlineData(1, true, "1,2,4,10")]
    [InlineData(24, true, "1,2,4,10")]
    [InlineData(25, true, "2,5,6")]
    [InlineData(50, true, "2,7,8")]
    [InlineData(75, true, "2,9")]
    [InlineData(100, true, "-1,2,9")]
    [InlineData(30, false, "3")]
    public void ViableLinesByBandAndLastTalk(int friendship, bool lastTalk, string lines)
    {
        using var game = Town(0);
        Assert.Equal(lines, Viable(friendship, lastTalk));
    }

    /// <summary>
    /// Worked cases: money (6) with 100 carrots pays them all and lifts friendship 30 → 33, while
    /// with 99 it fails. Gift (7) adds 50 carrots. Trade (5) swaps the carp for item 7. Tea (8)
    /// moves activity 21 to 5 but fails when already there.
    /// </summary>
    [Theory]
    [InlineData(1, 10, false, 21, "10 False False 21 33")]
    [InlineData(4, 1000, true, 21, "1000 False False 21 33")]
    [InlineData(4, 1000, false, 21, "1000 False False 21 30")]
    [InlineData(5, 1000, true, 21, "1000 False True 21 33")]
    [InlineData(5, 1000, false, 21, "1000 False False 21 30")]
    [InlineData(6, 100, true, 21, "0 True False 21 33")]
    [InlineData(6, 99, true, 21, "99 True False 21 30")]
    [InlineData(7, 10, false, 21, "60 False False 21 33")]
    [InlineData(8, 10, false, 21, "10 False False 5 33")]
    [InlineData(8, 10, false, 5, "10 False False 5 30")]
    public void YesSucceedsOrSaysYesButNo(int talk, int carrots, bool carp, int activity, string after)
    {
        using var game = Town(30, s => { s.carrots = carrots; if (carp) s.inventoryItems.Add(new GameManager.InventoryItem(GM._items[16])); });
        GM._save._currentActivity = activity;
        // Resets friendship to 30 and the last-talk flag before the talk starts.
        Viable(30, true);
        Kiki().InitiateConvo(talk);
        // Success is the case where friendship ends at 33, shown by "Yay".
        Assert.Contains(after.EndsWith("33") ? "Yay" : "Hmm", PlayOut(game));
        Assert.Equal(after, GM._save.carrots + " " + GM.HasInventoryItem(16) + " " + GM.HasInventoryItem(7) + " " + GM._save._currentActivity + " " + Friendship);
    }

    [Theory]
    [InlineData(9, ShowResult.Finished, 550, 0)]
    [InlineData(9, ShowResult.Skipped, 500, 0)]
    [InlineData(10, ShowResult.Finished, 500, 3)]
    public void AdRequestRewardsThenNeighbourPoofs(int talk, ShowResult result, int carrots, int fertiliser)
    {
        using var game = Town(80);
        // Sets the answer the Advertisement stub gives to the next ad.
        Advertisement.NextResult = result;
        Kiki().InitiateConvo(talk);
        // The extra 3 s wait catches the line shown after the ad closes.
        Assert.Contains(result == ShowResult.Finished ? "Yay!" : "Hmm", PlayOut(game) + game.Do("wait 3"));
        Assert.Equal(carrots + " " + fertiliser, GM._save.carrots + " " + GM._save.fertiliser);
        // After an ad talk, Kiki disappears and is recorded in savedSleep.
        Assert.False(Npc(21, "Kiki").activeSelf);
        Assert.Contains(GM._save.savedSleep, s => s.name == "Kiki");
    }

    [Fact]
    public void RacoonPoofsAfterTalk()
    {
        using var game = Town(0, null, 21);
        Npc(23, "Racoon").SetActive(true);
        game.Do("tap Racoon");
        PlayOut(game);
        Assert.False(Npc(23, "Racoon").activeSelf);
        Assert.Contains(GM._save.savedSleep, s => s.name == "Racoon");
    }

    [Fact]
    public void ShowAdCallsBackOnceAndFailsWhenNotReady()
    {
        using var game = Town(0);
        var results = new List<ShowResult>();
        AdManager.instance.StartCoroutine(AdManager.instance.ShowAd(results.Add));
        // Ready is cleared after the first coroutine has started, so only the second reports
        // Failed. Each callback fires once.
        Advertisement.Ready = false;
        AdManager.instance.StartCoroutine(AdManager.instance.ShowAd(results.Add));
        game.Do("wait 0.5");
        Assert.Equal(new[] { ShowResult.Finished, ShowResult.Failed }, results);
    }
}
