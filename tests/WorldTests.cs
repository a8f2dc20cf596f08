// Activities and travel, day and night, who is out, city animals, camera, music.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the world simulation through the game harness: which activity runs and where travel
/// leads, activity requirements, the day and night cycle, which characters appear, city animals'
/// walking bounds, camera clamping and panning, and music per place. Player loads a returning save
/// at a set clock hour, optionally edited before load, and many tests move the clock with "clock
/// +Nh" then pause and resume so the game re-evaluates time. Requirement and appearance checks call
/// game-manager and character methods directly after changing the save or clock, so those results
/// need no waiting frames.
/// </summary>
public class WorldTests
{
    /// <summary>
    /// Every time falls on the same day; only hour and minute vary.
    /// </summary>
    static DateTime At(int hour, int minute = 0) { return new DateTime(2026, 3, 10, hour, minute, 0); }

    // Past the tutorial, today's chest collected.
    static Game Player(int hour = 10, Action<GameManager.Save> edit = null)
    {
        // The edit runs after the start time is set, so it can override any save field; the clock
        // is set to the same hour.
        return Game.Returning(s => { s._GameStartTime = At(hour); edit?.Invoke(s); }, At(hour));
    }

    static GameObject Obj(string path) { return Host.ScreenReport.FindAny(path); }
    static float CamX { get { return Camera.main.transform.position.x; } }

    [Fact]
    public void ActivityEndsTravelButtonsCityTripAndUseItem()
    {
        using var game = Player(10, s => s.carrots = 999);
        // Two hours passing ends the current activity; the next must be 1, 2 or 21, only its
        // objects are active, and the camera centres on its Tsuki.
        game.Do("clock +2h", "pause", "resume", "wait 2");
        var gm = Game.GM;
        int now = gm._save._currentActivity;
        Assert.True(new[] { 1, 2, 21 }.Contains(now), "picked " + now);
        Assert.Single(gm._activitiesList, a => a._activities != null && a._activities.activeSelf);
        Assert.Equal(Obj("Activity" + now + "/Tsuki").transform.position.x, CamX, 1);

        // The fishing spot shows only with the Ocean Hunter; its bubble starts fishing.
        game.Do("click Canvas/Travel/ToHome", "wait 2");
        Assert.DoesNotContain("FishingSpot", game.Show());
        // RunChecks re-evaluates the world after item 1 is added; the drag brings the spot into
        // view and tapping it opens the use bubble at full scale.
        gm.AddInventoryItem(1);
        gm.RunChecks();
        game.Do("drag 200 960 900 960", "wait 1", "tap FishingSpot", "wait 1");
        Assert.Equal(Vector3.one, Obj("UseBubble").transform.localScale);
        game.Do("click Canvas/UseBubble/Use", "wait 2");
        // Using it starts activity 3.
        Assert.Equal(3, gm._save._currentActivity);
        game.Do("click Canvas/Travel/ToHotel", "wait 2");
        // With 999 carrots the hotel is activity 101 and with 1000 it is 108, matching the
        // requirement rows below.
        Assert.Equal(101, gm._save._currentActivity);
        gm._save.carrots = 1000;
        game.Do("click Canvas/Travel/ToHotel", "wait 2");
        Assert.Equal(108, gm._save._currentActivity);

        // Jumping to activity 98 sets the location to City with a travel time between 54 and 71.
        game.Do("click MenuTab", "wait 1", "click OptionsButton", "wait 2", "type JumpToActivity 98", "wait 2");
        Assert.Equal(GameManager.Location.City, gm._save._location);
        Assert.InRange(gm._save._travelTime, 54, 71);
        // Each clock step advances the trip: 98 becomes 99 after an hour, 198 after 72 hours, 199
        // an hour later, and one more hour lands in the village.
        game.Do("clock +1h", "pause", "resume", "wait 2");
        Assert.Equal(99, gm._save._currentActivity);
        game.Do("clock +72h", "pause", "resume", "wait 2");
        Assert.Equal(198, gm._save._currentActivity);
        game.Do("clock +1h", "pause", "resume", "wait 2");
        Assert.Equal(199, gm._save._currentActivity);
        game.Do("clock +1h", "pause", "resume", "wait 2");
        Assert.Equal(GameManager.Location.MushroomVillage, gm._save._location);

    }

    /// <summary>
    /// Each row loads a player at the given hour and carrot count and asks CheckRequirement about
    /// one activity; rows for 101 and 108 also place the save in the City.
    /// </summary>
    [Theory]
    [InlineData(1, 7, true)]      // window start is inclusive
    [InlineData(1, 19, false)]    // window end is exclusive
    [InlineData(0, 6, true)]
    [InlineData(50, 10, false)]   // a name-only activity has no objects
    [InlineData(123, 10, false)]  // a city activity from the village
    [InlineData(3, 10, false)]    // needs the Ocean Hunter
    [InlineData(5, 15, false)]    // needs Kiki's friendship 25
    [InlineData(108, 10, false, 999)]
    [InlineData(108, 10, true, 1000)]
    [InlineData(101, 10, true, 999)]
    [InlineData(101, 10, false, 1000)] // maximum is exclusive
    public void ActivityRequirements(int activity, int hour, bool expected, int carrots = 500)
    {
        using var game = Player(hour, s => { s.carrots = carrots; if (activity == 101 || activity == 108) s._location = GameManager.Location.City; });
        Assert.Equal(expected, Game.GM.CheckRequirement(Game.GM._activitiesList[activity]));
    }

    [Fact]
    public void ItemAndFriendshipUnlock()
    {
        // Item 1 and Kiki's friendship at 25 unlock activities 3 and 5, the same cases refused in
        // ActivityRequirements at the same hour.
        using var game = Player(15);
        var gm = Game.GM;
        gm.AddInventoryItem(1);
        gm._Characters.First(c => c.name == "Kiki").friendShiplevel = 25;
        Assert.True(gm.CheckRequirement(gm._activitiesList[3]));
        Assert.True(gm.CheckRequirement(gm._activitiesList[5]));
    }

    [Fact]
    public void DayAndNight()
    {
        // At noon the day set shows; at 21:00 birds hide, the street light shows, purple skies
        // swap to night, the lake sky takes the plain night sprite and the fox shop door shifts
        // from -21.871 to -22.19.
        using var game = Player(12);
        var gm = Game.GM;
        Assert.Contains("| Day | sky sky-day", game.Show());
        Assert.True(Obj("DayBirds").activeSelf);
        Assert.False(Obj("StreetLight").activeSelf);
        Assert.Equal("purple-day", gm.PurpleSky[0].sprite.name);
        Assert.Equal("purple-day", gm._lakeSkyRenderer.sprite.name);
        Assert.Equal(-21.871f, gm.FoxShopDoor.transform.position.x, 3);
        game.Do("clock +9h", "pause", "resume", "wait 2");
        Assert.Contains("| Night | sky sky-night", game.Show());
        Assert.False(Obj("DayBirds").activeSelf);
        Assert.True(Obj("StreetLight").activeSelf);
        Assert.Equal("purple-night", gm.PurpleSky[0].sprite.name);
        Assert.Equal("sky-night", gm._lakeSkyRenderer.sprite.name);
        Assert.Equal(-22.19f, gm.FoxShopDoor.transform.position.x, 3);
    }

    /// <summary>
    /// Night runs from 19:00 until just before 7:00; the rows test both sides of each boundary to
    /// the minute.
    /// </summary>
    [Theory]
    [InlineData(6, 59, GameManager.Cycle.Night)]
    [InlineData(7, 0, GameManager.Cycle.Day)]
    [InlineData(18, 59, GameManager.Cycle.Day)]
    [InlineData(19, 0, GameManager.Cycle.Night)]
    public void NightHours(int hour, int minute, GameManager.Cycle cycle)
    {
        using var game = Player();
        // CheckTime is called directly after setting the clock, so the cycle updates without
        // waiting for frames.
        Game.SetClock(At(hour, minute));
        Game.GM.CheckTime();
        Assert.Equal(cycle, Game.GM._cycle);
    }

    /// <summary>
    /// Fetches the component that decides whether the named character is out.
    /// </summary>
    static CubicleSleepTime Npc(string name) { return Obj(name).GetComponent<CubicleSleepTime>(); }

    [Fact]
    public void WhoIsOut()
    {
        // During the tutorial Kiki stays hidden even at 10:00.
        using (var tutorial = new Game(At(10)).NewGame())
            Assert.False(Obj("Kiki").activeSelf);
        using var game = Player(10);
        game.Do("click Canvas/Travel/ToTown", "wait 2");
        Assert.True(Obj("Kiki").activeInHierarchy);
        var kiki = Npc("Kiki");
        Game.GM._save._currentActivity = 5;   // excluded
        // Roll hides Kiki while activity 5 is current; activity 21 is set before the cooldown
        // checks.
        kiki.Roll();
        Assert.False(kiki.gameObject.activeSelf);
        Game.GM._save._currentActivity = 21;

        // The cooldown after a talk: hidden for retryMinutes, back once more have passed.
        kiki.SaveActivity();
        // After SaveActivity at 10:00, Kiki is still hidden at 11:00 and back at 11:01.
        Game.SetClock(At(11));
        kiki.Roll();
        Assert.False(kiki.gameObject.activeSelf);
        Game.SetClock(At(11, 1));
        kiki.Roll();
        Assert.True(kiki.gameObject.activeSelf);
        // At 22:00, inside the night hours, Kiki is hidden again.
        Game.SetClock(At(22));
        kiki.Roll();
        Assert.False(kiki.gameObject.activeSelf);
    }

    [Fact]
    public void SleepTimeModifiers()
    {
        using var game = Player(21);
        var gm = Game.GM;
        var racoon = Npc("Racoon");
        // At 21:00 the racoon appears only once at least one day has been played.
        gm.daysPlayed = 0;
        racoon.Roll();
        Assert.False(racoon.gameObject.activeSelf);
        gm.daysPlayed = 1;
        racoon.Roll();
        Assert.True(racoon.gameObject.activeSelf);

        // At noon the clerk's ItemSleepModifier requires item 20; Roll shows the clerk only once
        // it is in the inventory.
        Game.SetClock(At(12));
        var clerk = Npc("Clerk");
        clerk.GetComponent<ItemSleepModifier>().itemsRequired = new[] { 20 };
        clerk.Roll();
        Assert.False(clerk.gameObject.activeSelf);
        gm.AddInventoryItem(20);
        clerk.Roll();
        Assert.True(clerk.gameObject.activeSelf);
    }

    [Fact]
    public void SameHourSameRoll()
    {
        using var game = Player(10);
        var kiki = Npc("Kiki");
        // At 50 percent each hour from 7 to 18 is rolled at minute 5 and minute 55; both rolls
        // must agree, so the outcome is fixed per hour, and over twelve hours both outcomes must
        // occur.
        kiki.percentage = 50;
        var seen = new bool[12];
        for (int h = 7; h < 19; h++)
        {
            Game.SetClock(At(h, 5));
            Game.GM.RandomAppearance();
            seen[h - 7] = kiki.gameObject.activeSelf;
            Game.SetClock(At(h, 55));
            Game.GM.RandomAppearance();
            Assert.Equal(seen[h - 7], kiki.gameObject.activeSelf);
        }
        Assert.Contains(true, seen);
        Assert.Contains(false, seen);
    }

    [Fact]
    public void CityAnimals()
    {
        using var game = Player(10);
        game.Do("click Canvas/Travel/ToCity", "wait 2");
        var animals = Game.GM.cityAnimals.spawnedAnimals;
        // Eight distinct animals spawn in the city.
        Assert.Equal(8, animals.Select(a => a.name).Distinct().Count());
        // An animal may stand one frame's step (under 0.05) past a bound before it turns.
        const float step = 0.05f;
        foreach (var a in animals)
        {
            // In the city every animal walks at y -4.328 between x -162 and -139.813.
            Assert.Equal(-4.328f, a.transform.position.y, 3);
            Assert.InRange(a.transform.position.x, -162f - step, -139.813f + step);
        }
        // After moving to the mall the same animals walk between -221 and -212 on one of two rows.
        game.Do("click Canvas/Travel/ToMall", "wait 2");
        foreach (var a in animals)
        {
            Assert.InRange(a.transform.position.x, -221f - step, -212f + step);
            Assert.Contains(Math.Round(a.transform.position.y, 3), new[] { -2.252, -4.192 });
        }
        // At a bound the animal turns and rests 5-11 s before walking on.
        var walker = animals[0].GetComponent<AnimalMoving>();
        int dir = walker.direction;
        // Placed on the mall's east bound -212, the walker turns within 0.1 seconds and sets a
        // rest of 5 to 11 seconds; 4.5 seconds later it has not moved, the shortest rest being 5.
        walker.transform.position = new Vector3(-212f, walker.transform.position.y, 0);
        game.Do("wait 0.1");
        float x = walker.transform.position.x;
        Assert.InRange(walker._entryTime, 5, 11);
        Assert.NotEqual(dir, walker.direction);
        game.Do("wait 4.5");
        Assert.Equal(x, walker.transform.position.x);
    }

    [Fact]
    public void CameraPansStopsAtBordersAndUnderPages()
    {
        using var game = Player(10);
        game.Do("click Canvas/Travel/ToTown", "wait 2", "click Canvas/DiaryPopUp/Close", "wait 1");
        float start = CamX;
        // A leftward drag moves the camera right.
        game.Do("drag 700 960 500 960", "wait 1");
        Assert.True(CamX > start);
        // Two long rightward drags push past the west border, and the camera stops 2.8125 inside
        // -34.
        game.Do("drag 100 960 1000 960", "drag 100 960 1000 960", "wait 1");
        Assert.Equal(-34 + 2.8125f, CamX, 2);      // stopped at the town's west border
        game.Do("drag 1000 960 600 960", "tap MenuTab", "tap MenuTab");
        float glide = CamX;
        game.Do("wait 1");
        Assert.Equal(glide, CamX);                  // a touch on the UI ends the glide
        game.Do("click MenuTab", "wait 1", "click OptionsButton", "wait 2");
        float open = CamX;
        game.Do("drag 1000 960 100 960", "wait 1");
        Assert.Equal(open, CamX);                   // no panning under a page
        game.Do("type JumpToActivity 98", "wait 2", "click BackButton", "wait 2", "drag 1000 960 100 960", "wait 1");
        Assert.Equal(-73f, CamX, 2);                // the train is a fixed area
        // In timelapse mode no clamping happens: x 0, outside the town's border, stays 0 after a
        // second.
        Game.GM.timelapseMode = true;
        Camera.main.transform.position = new Vector3(0, 0, -10);
        game.Do("wait 1");
        Assert.Equal(0f, CamX);
    }

    /// <summary>
    /// BorderCheck clamps x into [min + 2.8125, max − 2.8125] and returns true only when it moved
    /// the camera: -40 becomes -31.1875, -20 stays and returns false, 0 becomes -14.8125. With true
    /// as the third argument it moves the camera to the minimum, -50, and returns true.
    /// </summary>
    [Theory]
    [InlineData(-40f, -34f + 2.8125f)]
    [InlineData(-20f, -20f)]
    [InlineData(0f, -12f - 2.8125f)]
    public void BorderClamp(float x, float expected)
    {
        using var game = Player(10);
        var cam = Game.GM.cameraManager;
        cam.transform.position = new Vector3(x, 0, -10);
        Assert.Equal(x != expected, cam.BorderCheck(-34, -12));
        Assert.Equal(expected, CamX, 3);
        Assert.True(cam.BorderCheck(-50, 99, true));
        Assert.Equal(-50f, CamX);
    }

    /// <summary>
    /// A save loaded mid-activity picks the track for that activity and location; activity 98 plays
    /// the train track though the location is the village.
    /// </summary>
    [Theory]
    [InlineData(1, GameManager.Location.MushroomVillage, "village-theme")]
    [InlineData(101, GameManager.Location.City, "cubicle-hotel")]
    [InlineData(123, GameManager.Location.City, "city-hub")]
    [InlineData(131, GameManager.Location.City, "city-theme")]
    [InlineData(98, GameManager.Location.MushroomVillage, "train")]
    [InlineData(199, GameManager.Location.City, "city-theme")]
    [InlineData(108, GameManager.Location.City, "grand-hotel")]
    public void TrackFollowsPlace(int activity, GameManager.Location main, string track)
    {
        using var game = Player(10, s => { s._currentActivity = activity; s._location = main; s._activityStartTime = At(10); });
        Assert.Equal(track, AudioManager.instance._MusicSource.clip.name);
    }

    [Fact]
    public void MusicAndSound()
    {
        using var game = Player(10);
        var music = AudioManager.instance._MusicSource;
        Assert.Equal("village-theme", music.clip.name);
        // The save's volume applies on travel, but the track stays until pause and resume, which
        // logs the city hub track.
        Game.GM._save._volumn = 0.2f;
        game.Do("click Canvas/Travel/ToCity", "wait 2");
        Assert.Equal(0.2f, music.volume);
        Assert.Equal("village-theme", music.clip.name);
        Assert.Contains("[audio] playing city-hub", game.Do("pause", "resume", "wait 0.1"));
        // oneShots is cleared so only the MenuTab tap counts: a single pop at the camera position
        // with the save's sfx volume.
        AudioSource.oneShots.Clear();
        game.Do("click MenuTab");
        var shot = Assert.Single(AudioSource.oneShots);
        Assert.Equal("sfx-pop", shot.clip.name);
        Assert.Equal(Camera.main.transform.position, shot.position);
        Assert.Equal(Game.GM._save._sfx, shot.volume);
    }
}
