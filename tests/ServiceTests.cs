// Promo codes (promo server stand-in started in-process), cash shop, back key.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServiceTests
{
    // WWW's requests go through this proxy: the promo server while a code is typed, else a closed port.
    static readonly Uri closed = new Uri("http://127.0.0.1:1");
    /// <summary>
    /// One proxy instance whose Address Redeem swaps per request.
    /// </summary>
    static readonly WebProxy proxy = new WebProxy(closed);
    /// <summary>
    /// The static initializer runs StartServer once, before any test in the class.
    /// </summary>
    static readonly int port = StartServer();

    static int StartServer()
    {
        // Assigned before the server starts, so every request already goes through the proxy.
        HttpClient.DefaultProxy = proxy;
        // Binding port 0 lets the OS pick a free port. The probe is stopped so the server can bind
        // it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int free = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // Arguments are the port, then code=reward pairs. It runs as a background thread so it
        // never keeps the test process alive.
        new Thread(() => PromoServer.Program.Main(new[] { free.ToString(), "c1=carrots", "c2=carrotsbig", "c3=carrotshuge", "c4=goldenticket", "c5=Kite" })) { IsBackground = true }.Start();
        // Up to 100 connection attempts 50 ms apart (about 5 s) until the server accepts.
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", free).Dispose(); break; } catch (SocketException) { Thread.Sleep(50); }
        }
        return free;
    }

    static string Redeem(Game g, string code, bool serverUp = true)
    {
        // serverUp false routes to the closed port, so the request fails and the reply text reads
        // "error".
        proxy.Address = serverUp ? new Uri("http://127.0.0.1:" + port) : closed;
        g.Do("type Canvas/Options/PromoCode " + code);
        var text = UIController.instance.promoLoading;
        // Pumps frames until the text leaves "Loading", or 10 s of wall-clock time pass.
        for (var sw = Stopwatch.StartNew(); text.text == "Loading" && sw.ElapsedMilliseconds < 10000; Thread.Sleep(5)) g.Do("wait 0.02");
        proxy.Address = closed;
        return text.text;
    }

    [Fact]
    public void PromoCodeRedeemsOnce()
    {
        using var g = WidgetTests.Open("OptionsButton");
        // An empty code must not raise the loading screen, whose alpha stays 0.
        g.Do("type Canvas/Options/PromoCode ", "wait 0.1");
        Assert.Equal(0, UIController.instance.promoLoadingScreen.alpha);
        int carrots = Game.GM._save.carrots;
        Assert.Equal("Redeemed 1000 Carrots!", Redeem(g, "c1"));
        // The second redemption is refused, so carrots rise by 1000 only once.
        Assert.Equal("Already Redeemed :(", Redeem(g, "c1"));
        Assert.Equal(carrots + 1000, Game.GM._save.carrots);
    }

    [Theory]
    [InlineData("c2", "Redeemed 5000 Carrots!", 5000, null)]
    [InlineData("c3", "Redeemed 10000 Carrots!", 10000, null)]
    [InlineData("c4", "Redeemed Golden Ticket!", 0, "Golden Ticket")]
    [InlineData("c5", "Redeemed Kite!", 0, "Kite")]
    [InlineData("down", "error", 0, null)]
    public void PromoReplies(string code, string shown, int carrots, string item)
    {
        using var g = WidgetTests.Open("OptionsButton");
        int before = Game.GM._save.carrots, items = item == null ? 0 : Game.GM.NumberOfInventoryItem(Game.GM.GetItem(item));
        Assert.Equal(shown, Redeem(g, code, code != "down"));
        Assert.Equal(before + carrots, Game.GM._save.carrots);
        if (item != null) Assert.Equal(items + 1, Game.GM.NumberOfInventoryItem(Game.GM.GetItem(item)));
    }

    [Fact]
    public void OnlyAPaidPurchaseGivesTheReward()
    {
        using var g = WidgetTests.Open("ShopButton");
        // Without a paid answer from BillingStore, the buy leaves the starting 500 carrots.
        g.Do("click Canvas/Cash Shop/Product1/Buy");
        Assert.Equal(500, Game.GM._save.carrots);
        BillingStore.AnswerPaidForTests();
        g.Do("click Canvas/Cash Shop/Product1/Buy");
        Assert.Equal(5500, Game.GM._save.carrots);
    }

    [Fact]
    public void BackKeyCases()
    {
        using var g = WidgetTests.Open("BagButton");
        UIController ui = UIController.instance;
        g.Do("click BagSlot(Clone)", "wait 0.5");
        Assert.True(ui.itemPopup.visible);
        // Escape closes the item popup before anything else.
        g.Do("key Escape", "wait 0.5");
        Assert.False(ui.itemPopup.visible);
        g.Do("click MenuTab", "wait 1", "click ShopButton", "wait 2");
        Assert.True(ui.cashShopManager.Visible);
        g.Do("key Escape");
        // The cash shop closes at once, without a blackout fade.
        Assert.False(ui.cashShopManager.Visible || ui.blackOut);
        g.Do("click MenuTab", "wait 1", "click OptionsButton", "wait 2", "key Escape");
        // From the options page, Escape starts the blackout, and after 2 s no page is active.
        Assert.True(ui.blackOut);
        g.Do("wait 2");
        Assert.False(ui.PagesActive());
        Assert.Contains("moveTaskToBack", g.Do("key Escape"));
        // With nothing open, Escape sends the app to the background and records the away time ("g"
        // compares to the minute).
        Assert.Equal(GameManager.CurrentTime.ToString("g"), Game.GM._save._AwayTime.ToString("g"));
    }
}
