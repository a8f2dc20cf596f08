/*
 * Tests the carrot farm, the fertiliser bag and scheduled notifications end to end through the
 * Game harness. Each test builds a returning player whose save is edited before the app restarts
 * with the clock at Noon. It then drives the game with host commands such as tap, wait, click and
 * pause, and checks the save, the printed screen and live scene objects. Farm sets the carrot's
 * planting time as an offset from that clock, Flying counts carrots in the air, and Note looks up
 * a scheduled notification by id.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Carrot farm, fertiliser, notifications.
public class FarmTests
{
    /// <summary>
    /// The device clock every test here starts on; carrot planting times are offsets back from it,
    /// so a carrot's age in minutes is exact.
    /// </summary>
    static readonly DateTime Noon = new DateTime(2026, 3, 10, 12, 0, 0);

    // A returning player whose carrot was planted `minutes` ago; the daily chest already taken today.
    static Game Farm(double minutes, Action<GameManager.Save> edit = null)
    {
        // The caller's edit runs after these defaults, so it can override the carrot or game start
        // time before the save is written and the app restarts on it.
        return Game.Returning(s =>
        {
            s._CarrotStartTime = Noon.AddMinutes(-minutes);
            s._GameStartTime = Noon;
            edit?.Invoke(s);
        }, Noon);
    }

    /// <summary>
    /// Counts live CarrotMovement objects; the harvest test expects 25 just after a tap and none
    /// once they have all landed.
    /// </summary>
    static int Flying() { return UnityEngine.Object.FindObjectsOfType<CarrotMovement>().Length; }

    /// <summary>
    /// SingleOrDefault gives null when nothing has that id and throws if two do, so a duplicated
    /// schedule also fails the test.
    /// </summary>
    static LocalNotification.Notification Note(int id) { return LocalNotification.Scheduled.SingleOrDefault(n => n.id == id); }

    [Fact]
    public void GrownCarrotHarvestFliesToThePouch()
    {
        // 121 minutes puts the carrot one minute past the 120 at which it counts as grown.
        using var game = Farm(121);
        Assert.Contains("Canvas/CarrotBar/Timer: Ready!", game.Show());
        Assert.Contains("Carrot [carrot]", game.Show());
        int before = Game.GM._save.carrots;

        // The short wait lets the harvest spawn its carrots; each must have a non-kinematic
        // Rigidbody2D so that physics moves it.
        game.Do("tap Carrot", "wait 0.1");
        Assert.Equal(25, Flying());
        Assert.All(UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Where(r => r.GetComponent<CarrotMovement>()), r => Assert.False(r.isKinematic));

        // Four seconds is long enough for every carrot to land: 25 carrots add 50, so each is
        // worth 2, and the timer restarts near 1h 59m.
        string screen = game.Do("wait 4", "show");
        Assert.Equal(0, Flying());
        Assert.Equal(before + 50, Game.GM._save.carrots);
        Assert.Contains("CoinText: " + (before + 50), screen);
        Assert.Contains("Timer: 1h 59m", screen);
        // The harvest restarts the carrot at the current clock, so the farm notification moves to
        // that new start plus 120 minutes.
        Assert.True((GameManager.CurrentTime - Game.GM._save._CarrotStartTime).TotalMinutes < 1);
        Assert.Equal(Game.GM._save._CarrotStartTime.AddMinutes(120), Note(NotificationManager.farmId).time);
    }

    // Stages: hidden to 5 min, then sprite 0 / 1 / 2, grown (sprite 3, tappable) from 120; five stars use the next sprite.
    [Theory]
    [InlineData(4.5, 0, -1, -3.53f)]
    [InlineData(5.5, 0, 0, -3.15f)]
    [InlineData(29.5, 0, 0, -3.15f)]
    [InlineData(30.5, 0, 1, -2.45f)]
    [InlineData(59.5, 0, 1, -2.45f)]
    [InlineData(60.5, 0, 2, -2f)]
    [InlineData(119.5, 0, 2, -2f)]
    [InlineData(120.5, 0, 3, -0.5f)]
    [InlineData(60.5, 5, 3, -2f)]
    [InlineData(120.5, 5, 4, -0.5f)]
    public void CarrotGrowsByStageAndOnlyAGrownOneCanBePicked(double minutes, int stars, int sprite, float barY)
    {
        // carrotFertilised holds the star count; each star adds 0.1 to the carrot's scale and the
        // gain is 2 × (25 + 10 per star), e.g. 50 with no stars, 150 with five.
        using var game = Farm(minutes, s => s.carrotFertilised = stars);
        CarrotFarm farm = Game.GM.farm;
        Assert.Equal(sprite >= 0, farm.bigCarrot.enabled);
        if (sprite >= 0) Assert.Equal("carrot-stage-" + sprite, farm.bigCarrot.sprite.name);
        // With five stars at 60.5 minutes the sprite is already stage 3, but the bar keeps the
        // stage-2 height of -2.
        Assert.Equal(barY, farm.carrotUIBar.worldPos.y, 3);
        Assert.Equal(1 + 0.1f * stars, farm.bigCarrot.transform.localScale.x, 3);

        bool grown = minutes >= 120;
        int before = Game.GM._save.carrots;
        game.Do("tap Carrot", "wait 4");
        // Tapping an ungrown carrot changes nothing; a harvest clears the stars, and only a
        // five-star harvest adds diary entry 51.
        Assert.Equal(grown ? before + 2 * (25 + 10 * stars) : before, Game.GM._save.carrots);
        Assert.Equal(grown ? 0 : stars, Game.GM._save.carrotFertilised);
        Assert.Equal(grown && stars == 5, Game.GM._save.diarySaves.Any(d => d.diaryNumber == 51));
    }

    [Theory]
    [InlineData(30.5, "1h 29m")]
    [InlineData(107 + 20 / 60.0, "12m 40s")]
    [InlineData(119.5, "30s")]
    [InlineData(200, "Ready!")]
    public void TimerCountsDownToReady(double minutes, string text)
    {
        // At 30.5 minutes, 89.5 of the 120 remain and show truncated as 1h 29m; at 107m 20s, 12m
        // 40s remain; under a minute, only seconds show.
        using var game = Farm(minutes);
        Assert.Equal(text, Game.GM.farm.carrotTimer.TextComponent.text);
    }

    [Fact]
    public void OutsideTheVillageAGrownCarrotGivesItem32Once()
    {
        // The player left for the City at Noon, so the carrot is grown while away from the
        // village; quantities are summed over every stack, so a second grant would show as 2.
        using var game = Farm(121, s => { s._location = GameManager.Location.City; s._travelStartTime = Noon; s._travelTime = 60; });
        game.Do("wait 1");
        Assert.Equal(1, Game.GM._save.inventoryItems.Where(i => i.name == Game.GM._items[32].name).Sum(i => i.quantity));
    }

    [Fact]
    public void ManureFertilisesTheCarrot()
    {
        using var game = Farm(10);
        Assert.DoesNotContain("FertiliserBag", game.Show());
        // The bag only appears after the manure promo code is entered through the options menu and
        // the menu is closed with Escape.
        game.Do("click Canvas/MenuTab", "wait 1", "click Canvas/MenuGroup/OptionsButton", "wait 1", "type PromoCode manure", "key Escape", "wait 1");
        Assert.Contains("FertiliserBag [fertiliser]", game.Show());
        Assert.Contains("FertiliserCount: 3", game.Show());

        // Half a second in, the camera is following the carrot; once the rest of the animation has
        // run, tracking stops and one fertiliser has become one star.
        game.Do("tap FertiliserBag", "wait 0.5");
        Assert.Same(Game.GM.farm.bigCarrot.transform, Game.GM.cameraManager.trackedT);
        string screen = game.Do("wait 1.5", "show");
        CarrotFarm farm = Game.GM.farm;
        Assert.Contains("fertiliser 2 | stars 1", screen);
        Assert.Contains("FertiliserCount: 2", screen);
        Assert.Equal(farm.starColor, farm.stars[0].color);
        Assert.Equal(farm.starIdleColor, farm.stars[1].color);
        Assert.Equal(1f, farm.starsGroup.alpha);
        Assert.Equal(1.1f, farm.bigCarrot.transform.localScale.x, 3);
        Assert.Null(Game.GM.cameraManager.trackedT);
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(2, 5)]
    public void BagDoesNothingWithNoFertiliserOrFiveStars(int fertiliser, int stars)
    {
        // The bag is active only with fertiliser; it is tapped by the screen point of its world
        // position, so the hidden-bag case is covered too.
        using var game = Farm(10, s => { s.fertiliser = fertiliser; s.carrotFertilised = stars; });
        Assert.Equal(fertiliser > 0, Game.GM.fertiliserSystem.bag.activeSelf);
        Vector2 bag = Camera.main.WorldToScreenPoint(Game.GM.fertiliserSystem.bag.transform.position);
        game.Do($"tap {bag.x} {bag.y}", "wait 2");
        Assert.Equal(fertiliser, Game.GM._save.fertiliser);
        Assert.Equal(stars, Game.GM._save.carrotFertilised);
        Assert.Empty(Game.GM.farm.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void NotificationsFollowPauseHarvestAndDailyPrize()
    {
        // Planted three hours before Noon, the carrot is already grown; taking the first daily
        // reward schedules the daily reminder for 08:00 the next morning.
        using var game = Game.Returning(s => s._CarrotStartTime = Noon.AddHours(-3), Noon);
        game.Do("click Canvas/DailyPrize/Reward1");
        Assert.Equal(Noon.Date.AddDays(1).AddHours(8), Note(NotificationManager.dailyId).time);

        game.Do("pause");
        Assert.NotNull(Note(666));
        game.Do("resume");
        Assert.Null(Note(666));

        game.Do("tap 540 1800", "wait 1", "tap Carrot", "wait 1");
        Assert.Equal(Game.GM._save._CarrotStartTime.AddMinutes(120), Note(NotificationManager.farmId).time);
    }

    [Fact]
    public void NothingIsScheduledWithNotificationsOff()
    {
        // With _notification off, the same steps still harvest the carrot (its start moves past
        // Noon), yet nothing at all is scheduled.
        using var game = Game.Returning(s => { s._CarrotStartTime = Noon.AddHours(-3); s._notification = false; }, Noon);
        game.Do("click Canvas/DailyPrize/Reward1", "pause", "resume", "tap 540 1800", "wait 1", "tap Carrot", "wait 1");
        Assert.True(Game.GM._save._CarrotStartTime > Noon);
        Assert.Empty(LocalNotification.Scheduled);
    }
}
