// Text effects, UI widgets, inspector tools.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using BrunoMikoski.TextJuicer;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives a running game through the Game harness and checks UI widgets: text-effect vertex
/// offsets, a paging shop scroller, scrolling backdrops and clouds, a clock animator,
/// world-anchored bars, an info popup, activity props, and inspector buttons that write
/// localisation JSON into the game's data folder. Most tests reach a page through Open and read
/// components found by scene path through At. Assertions read component state straight after
/// scripted waits, so each check relies on the preceding Do step having advanced enough frames.
/// </summary>
public class WidgetTests
{
    /// <summary>
    /// Resolves a scene path through the host's screen report; the tests find their objects through
    /// this helper.
    /// </summary>
    static GameObject At(string path) { return Host.ScreenReport.FindAny(path); }

    /// <summary>
    /// Loads a returning player whose save starts today, taps the menu tab, waits a second, taps
    /// the named button under Canvas/MenuGroup and waits two seconds so the page is open before the
    /// caller reads it; the caller disposes the returned game.
    /// </summary>
    internal static Game Open(string menuButton)
    {
        var g = Game.Returning(s => s._GameStartTime = DateTime.Today);
        g.Do("click Canvas/MenuTab", "wait 1", "click Canvas/MenuGroup/" + menuButton, "wait 2");
        return g;
    }

    /// <summary>
    /// The short wait lets a frame pass so the effect is reapplied at the new Progress; without it
    /// the returned vertex would still hold the old mesh.
    /// </summary>
    static UIVertex V(Game g, string banner, float progress, int i = 0)
    {
        var text = At("Banners/" + banner).GetComponent<JuicedText>();
        text.Progress = progress;
        g.Do("wait 0.02");
        return text.Vertices[i];
    }

    [Fact]
    public void EachEffectMovesTheCharacterVertices()
    {
        using var g = Open("ShopButton");
        // Scale and TrueScale at half progress both put the first vertex at (-25, 10), while X at
        // zero progress leaves it at (-100, 20).
        Assert.Equal(new Vector3(-25, 10, 0), V(g, "Scale", 0.5f).position);
        Assert.Equal(new Vector3(-100, 20, 0), V(g, "X", 0).position);
        Assert.Equal(new Vector3(-25, 10, 0), V(g, "TrueScale", 0.5f).position);
        // At full progress the first vertex lies on a circle of radius 100 at -0.5 radians: x =
        // 100·sin(-0.5) ≈ -47.94 and z = -100·cos(-0.5) ≈ -87.76.
        Vector3 curved = V(g, "Cylinder", 1).position;
        Assert.Equal(100 * Math.Sin(-0.5), curved.x, 3);
        Assert.Equal(-100 * Math.Cos(-0.5), curved.z, 3);
        // Index 4 is the fifth vertex; the Color effect at full progress makes it pure green.
        Assert.Equal(new Color(0, 1, 0), V(g, "Color", 1, 4).color);
        Assert.Equal(-50, V(g, "Glitch", 1).position.x);
        // X is run to full progress (x = -50), then given a new curve; x keeps the vertex array,
        // which is rewritten in place, so it still reads -50 after a wait and moves to -150 only
        // once OnValidate is pressed.
        V(g, "X", 1);
        Host.SceneKit.Set(At("Banners/X").GetComponent<BrunoMikoski.TextJuicer.Effects.XModifier>(), "curve", Host.SceneKit.Curve(0, 3, 1, 3));
        var x = At("Banners/X").GetComponent<JuicedText>().Vertices;
        g.Do("wait 0.1");
        Assert.Equal(-50, x[0].position.x);
        g.Do("button Banners/X OnValidate", "wait 0.02");
        Assert.Equal(-150, x[0].position.x);
    }

    [Fact]
    public void ShopPagesSnapClampAndFlick()
    {
        using var g = Open("ShopButton");
        var pager = At("Cash Shop/Pages").GetComponent<SnappingScrollRect>();
        float X() { return pager.content.anchoredPosition.x; }
        // Two Next clicks reach the last page, where the right button is hidden; a further
        // NextPage leaves the content at -1600, pages being 800 apart.
        g.Do("click Cash Shop/Next", "click Cash Shop/Next", "wait 1");
        Assert.False(pager.buttonRight.gameObject.activeSelf);
        pager.NextPage();
        g.Do("wait 1");
        Assert.Equal(-1600, X(), 1);
        // A rightward drag of 700 pixels snaps back one page to -800, and a short leftward flick
        // of only 100 pixels still advances to -1600.
        g.Do("drag 300 560 1000 560", "wait 1");
        Assert.Equal(-800, X(), 1);
        g.Do("drag 500 560 400 560", "wait 1");
        Assert.Equal(-1600, X(), 1);
        // Back on the first page Prev is hidden; the hand-set xSnapOffset is then replaced,
        // reading 800 after one Next.
        g.Do("click Cash Shop/Prev", "click Cash Shop/Prev", "wait 1");
        Assert.False(pager.buttonPrev.gameObject.activeSelf);
        pager.xSnapOffset = 100;
        g.Do("wait 1", "click Cash Shop/Next", "wait 1", "click BackButton", "wait 2");
        Assert.Equal(800, pager.xSnapOffset);
        // Reopening the shop resets the content to the first page.
        g.Do("click MenuTab", "wait 1", "click ShopButton", "wait 2");
        Assert.Equal(0, X(), 1);
        // With zero content size NextPage runs on a background thread, so a call that never
        // returned fails the two-second Join instead of hanging the test run.
        pager.content.sizeDelta = Vector2.zero;
        var next = new Thread(pager.NextPage) { IsBackground = true };
        next.Start();
        Assert.True(next.Join(2000));                       // empty content: the check ends
    }

    [Fact]
    public void CloudsWrap_IntroPatternScrolls()
    {
        using var g = new Game();
        g.Do("wait 1");
        // The intro pattern's UV offset equals a velocity of (0.1, -0.1) times elapsed time.
        Assert.Equal(new Vector2(0.1f, -0.1f) * Time.time, At("IntroPattern").GetComponent<ScrollingRawImage>().uvRect.position);
        g.NewGame();
        Transform clouds = At("World/Clouds").transform;
        // 31 seconds after Reset the clouds are near -15.5 with the first child at local 8; two
        // seconds later they have wrapped back near zero and the child to 0.
        g.Do("button World/Clouds Reset", "wait 31");
        Assert.Equal(-15.5f, clouds.position.x, 1);
        Assert.Equal(8, clouds.GetChild(0).localPosition.x);
        g.Do("wait 2");
        Assert.InRange(clouds.position.x, -1.1f, 0);
        Assert.Equal(0, clouds.GetChild(0).localPosition.x);
    }

    [Fact]
    public void ClockCarrotBarHelpGlowInfoPopup()
    {
        using var g = Game.Returning();
        var clock = At("TownClock").GetComponent<Animator>();
        // At 15:00 the clock animator's Hour bool is set; 30 seconds later plus 1.2 seconds of
        // play it is cleared.
        Game.SetClock(DateTime.Today.AddHours(15));
        Assert.Contains("bools = {Hour: True}", g.Do("wait 0.05", "show TownClock"));
        Game.SetClock(DateTime.Today.AddHours(15).AddSeconds(30));
        g.Do("wait 1.2");
        Assert.False(clock.GetBool("Hour"));
        var bar = At("CarrotBar").GetComponent<UIWorldItem>();
        var hint = At("CarrotBar/TapHint");
        // The carrot bar and its tap hint show only after 10.5 seconds; a tap hides the hint.
        g.Do("wait 10.5");
        Assert.True(bar.visible && hint.activeSelf);
        g.Do("tap 540 1500");
        Assert.False(hint.activeSelf);
        g.Do("click Travel/ToTown", "wait 3");
        // After travel the bar stays placed at the UI-space projection of its world position but
        // is hidden.
        Assert.Equal(UIController.instance.WorldToUISpace(bar.worldPos), bar.transform.position);
        Assert.False(bar.visible);
        var help = Game.GM.helpButton;
        // The help glow's alpha ping-pongs between 0 and 1 with the help timer.
        Assert.True(help.timer > 0 && help.glow.color.a == Mathf.PingPong(help.timer, 1));
        var info = UIController.instance.info;
        // 0.9 seconds after ShowInfo the panel is almost opaque yet not interactable; 0.3 seconds
        // more lets Close work, and 1.5 seconds finishes hiding it.
        info.ShowInfo("Items", "A fishing rod!");
        g.Do("wait 0.9");
        Assert.True(info.group.alpha > 0.9f && !info.group.interactable);
        g.Do("wait 0.3", "click Info/Close", "wait 1.5");
        Assert.False(info.Visible);
        info.ShowInfo("Items", "A fishing rod!");
        // Right after a fresh ShowInfo the harness reports the Close click as not interactable.
        Assert.Contains("not interactable", g.Do("click Info/Close"));
    }

    [Fact]
    public void ActivityWidgets_ArrowSticksSignHides()
    {
        using var g = Open("OptionsButton");
        // Types the activity number, leaves, waits for the switch and reopens options so another
        // jump can be typed.
        void Jump(int n) { g.Do("type Options/JumpToActivity " + n, "click BackButton", "wait 4", "click MenuTab", "wait 1", "click OptionsButton", "wait 2"); }
        // Seeding Unity's random generator makes the arrow position range check repeatable.
        UnityEngine.Random.InitState(7);
        Jump(4);
        var arrow = At("Arrow(Clone)").GetComponent<Arrow>();
        Assert.False(arrow.fired);
        Assert.InRange(arrow.transform.position.x, 60.4f, 60.8f);
        Assert.True(At("WelcomeSign").activeSelf);
        Jump(32);
        Assert.False(At("WelcomeSign").activeSelf);
    }

    /// <summary>
    /// Parses a file from the game's data folder and returns the named top-level property; a
    /// missing file or property throws.
    /// </summary>
    static JsonElement Json(Game g, string file, string root) { return JsonDocument.Parse(File.ReadAllText(Path.Combine(g.Data, file))).RootElement.GetProperty(root); }

    /// <summary>
    /// Returns the text of an entry's first translation.
    /// </summary>
    static string Text(JsonElement line) { return line.GetProperty("translations")[0].GetProperty("text").GetString(); }

    [Fact]
    public void InspectorToolsExportJson()
    {
        using var g = Game.Returning();
        var mori = At("Mori").GetComponent<Dialogue>();
        // IDs are assigned first, then all dialogue is exported and gacha texts pulled; the export
        // must hold unique IDs, no Mori_0_YES, and intro text matching the component.
        g.Do("button LocalisationHelper SetIDs", "button LocalisationHelper ExportAll", "button LocalisationHelper PullGachaTexts");
        var lines = Json(g, "localisation.json", "dialogue").EnumerateArray().ToList();
        var ids = lines.Select(l => l.GetProperty("ID").GetString()).ToList();
        Assert.Equal(ids.Count, ids.Distinct().Count());
        Assert.DoesNotContain("Mori_0_YES", ids);
        Assert.Equal(mori._dialogues[0].introText[0].Get(), Text(lines[ids.IndexOf("Mori_0_INTRO_0")]));
        var texts = Json(g, "gachaLocalisation.json", "texts");
        // The third gacha entry carries GACHA_1_NAME and the name of gachaItems[1].
        Assert.Equal("GACHA_1_NAME", texts[2].GetProperty("ID").GetString());
        Assert.Equal(UIController.instance.gachaManager.gachaItems[1].name, Text(texts[2]));

        var fish = At("LocalisationHelper").GetComponent<FishingScript>()._fishes[0];
        // PushPrices copies the fishing script's price onto the game manager's item of the same
        // name.
        fish.price = 7;
        g.Do("button LocalisationHelper PushPrices");
        Assert.Equal(7, Game.GM.GetItem(fish._name).price);

        // Emptying the intro lines then pressing Convert and SetIDs rebuilds them: the second line
        // returns with its old text and the ID Mori_0_INTRO_1.
        string said = mori._dialogues[0].introText[1].Get();
        mori._dialogues[0].introText = new Dialogue.DialogueLine[0];
        g.Do("button Mori Convert", "button Mori SetIDs");
        Assert.Equal(said, mori._dialogues[0].introText[1].Get());
        Assert.Equal("Mori_0_INTRO_1", mori._dialogues[0].introText[1].ID);
    }

    [Fact]
    public void TalkAfterConvertAllDialogueShowsTheConvertedLine()
    {
        using var g = new Game().NewGame();
        // After ConvertAllDialogue the tutorial's next line is shown from the converted data.
        string said = g.Do("wait 3", "button LocalisationHelper ConvertAllDialogue", "click Continue", "wait 1", "show");
        Assert.Contains("Line: Mori: Let me show you the farm.", said);
    }
}
