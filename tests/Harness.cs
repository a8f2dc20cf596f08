// Test harness: drives the host's scenes through the host's own command layer (Host.Session), in a
// fresh data folder, with the device clock set where a test wants it.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Host;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly string Data;
    public Session Session;
    readonly StringBuilder output = new StringBuilder();

    /// <summary>A started host on an empty data folder, the device clock at `clock` (default: today 12:00).</summary>
    public Game(DateTime? clock = null, string data = null)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Data);
        Session = new Session(Data);
        PlayerLoop.Output = line => output.AppendLine(line);
        LocalNotification.Scheduled.Clear();
        NativeShare.Shared.Clear();
        Advertisement.Ready = true;
        Advertisement.NextResult = ShowResult.Finished;
        BillingStore.AnswerUnpaid();
        SetClock(clock ?? DateTime.Today.AddHours(12));
        Session.Start();
    }

    public static void SetClock(DateTime at) { UnbiasedTime.Offset = at - DateTime.Now; }

    public static GameManager GM { get { return GameManager.instance; } }

    /// <summary>Runs host commands; returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.Length;
        foreach (string c in commands) Session.Execute(c);
        return output.ToString(start, output.Length - start);
    }

    public string Show() { return Do("show"); }

    /// <summary>A new game: loading screen, tap, skip the cinematic, into the main scene.</summary>
    public Game NewGame()
    {
        Do("wait 2.5", "tap 540 960", "wait 0.5", "hold SkipButton 1.1", "wait 1.5");
        Assert.Equal(Scenes.Main, SceneManager.ActiveSceneName);
        return this;
    }

    /// <summary>A player past the tutorial: a new game whose save is edited, then the app started again on it.</summary>
    public static Game Returning(Action<GameManager.Save> edit = null, DateTime? clock = null)
    {
        var first = new Game(clock).NewGame();
        GameManager.Save save = GM._save;
        save.tutorialProgress = 5;
        save.helpViewed = true;
        foreach (int i in new[] { 3, 4, 6 }) save.inventoryItems.Add(new GameManager.InventoryItem(GM._items[i]));
        edit?.Invoke(save);
        GM.SaveGame(true);
        var game = new Game(clock, first.Data);
        game.Do("wait 3");
        Assert.Equal(Scenes.Main, SceneManager.ActiveSceneName);
        return game;
    }

    /// <summary>Ends the game; fails the test if game code threw in a message or coroutine (Unity only logs those).</summary>
    public void Dispose()
    {
        string errors = string.Join("\n", PlayerLoop.Errors);
        PlayerLoop.ResetAll();
        try { Directory.Delete(Data, true); } catch (IOException) { }
        Assert.True(errors.Length == 0, "game code threw:\n" + errors);
    }
}
