/*
 * Shows a carrot growing over two hours of GameManager.CurrentTime since the saved
 * _CarrotStartTime, with a countdown label and fertiliser stars. UpdateCarrot loads that start
 * time and the star count from the save, and LateUpdate then re-evaluates the growth stage and
 * timer every frame. UpdateCarrot has to run first: until it does, carrotLastFarmed is DateTime's
 * default, the elapsed time is huge and the carrot counts as grown. Collection is only passed on
 * while the collider is on, which CheckCarrot enables at 120 minutes or when forceReady is set.
 */
using BrunoMikoski.TextJuicer;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CarrotFarm : MonoBehaviour {

    public DateTime carrotLastFarmed;

    public SpriteRenderer bigCarrot;
    public BoxCollider2D carrotColl;
    public Sprite[] carrotSprites;
    public UIWorldItem carrotUIBar;

    public Image[] stars;
    public CanvasGroup starsGroup;
    public JuicedText carrotTimer;

    public bool timerShown = false;

    public int carrotSize = 0;

    public ParticleSystem farmGrowParticles, starParticles;
    public Color starColor, starIdleColor;

    public bool forceReady;

    public void UpdateCarrot() {
        // Turned off first; CheckCarrot turns it back on only for a grown or forced carrot.
        carrotColl.enabled = false;

        carrotLastFarmed = GameManager.instance._save._CarrotStartTime;
        TimeSpan timeSpan = GameManager.CurrentTime.Subtract(carrotLastFarmed);

        // Runs before carrotSize is raised below, so a new star count shows in the sprite and
        // scale only from the next LateUpdate.
        CheckCarrot(timeSpan);

        // Raised to the saved fertiliser count, but not lowered by this method.
        if(carrotSize < GameManager.instance._save.carrotFertilised)
        {
            carrotSize = GameManager.instance._save.carrotFertilised;
        }

        // Lights the first carrotSize stars; for example, with size 2 and three stars, stars 0 and
        // 1 get starColor and star 2 gets the idle color.
        for (int i = 0; i < stars.Length; i++)
        {
            if(i < carrotSize)
            {
                stars[i].color = starColor;
            }
            else
            {
                stars[i].color = starIdleColor;
            }
        }
    }

    public void CollectCarrot() {
        if (carrotColl.enabled) {
            GameManager.instance.CollectCarrot();
        }
    }

    public bool Ready()
    {
        TimeSpan timeSpan = GameManager.CurrentTime.Subtract(carrotLastFarmed);

        if (timeSpan.TotalMinutes >= 120 || forceReady)
        {
            return true;
        }
        return false;
    }

    private void CheckCarrot(TimeSpan timeSpan)
    {
        if (forceReady)
        {
            bigCarrot.enabled = true;
            bigCarrot.sprite = carrotSprites[3];
            carrotUIBar.worldPos = new Vector3(carrotUIBar.worldPos.x, -0.5f, carrotUIBar.worldPos.z);
            carrotColl.enabled = true;
        }
        else
        {
            bool particles = false;
            int carrotSprite = 0;

            // Stages by elapsed minutes: hidden up to 5, then up to 30, up to 60 and under 120,
            // then grown. With full fertiliser stars the sprite index is one higher, so
            // carrotSprites needs five entries.
            if (timeSpan.TotalMinutes <= 5)
            {
                bigCarrot.enabled = false;
                carrotUIBar.worldPos = new Vector3(carrotUIBar.worldPos.x, -3.53f, carrotUIBar.worldPos.z);
            }
            else if (timeSpan.TotalMinutes <= 30)
            {
                // Particles fire only when the carrot first appears or its sprite changes, so
                // growth bursts happen at stage changes rather than every frame.
                if (!bigCarrot.enabled)
                    particles = true;

                bigCarrot.enabled = true;
                if (carrotSize == FertiliserSystem.maxStars)
                {
                    bigCarrot.sprite = carrotSprites[1];
                }
                else
                {
                    bigCarrot.sprite = carrotSprites[0];
                }
                carrotUIBar.worldPos = new Vector3(carrotUIBar.worldPos.x, -3.15f, carrotUIBar.worldPos.z);
            }
            else if (timeSpan.TotalMinutes <= 60)
            {

                if (carrotSize == FertiliserSystem.maxStars)
                {
                    carrotSprite = 2;
                }
                else
                {
                    carrotSprite = 1;
                }

                if (!bigCarrot.enabled || bigCarrot.sprite != carrotSprites[carrotSprite])
                    particles = true;

                bigCarrot.enabled = true;
                bigCarrot.sprite = carrotSprites[carrotSprite];
                carrotUIBar.worldPos = new Vector3(carrotUIBar.worldPos.x, -2.45f, carrotUIBar.worldPos.z);
            }
            else if (timeSpan.TotalMinutes < 120)
            {
                if (carrotSize == FertiliserSystem.maxStars)
                {
                    carrotSprite = 3;
                }
                else
                {
                    carrotSprite = 2;
                }

                if (!bigCarrot.enabled || bigCarrot.sprite != carrotSprites[carrotSprite])
                    particles = true;

                bigCarrot.enabled = true;
                bigCarrot.sprite = carrotSprites[carrotSprite];
                carrotUIBar.worldPos = new Vector3(carrotUIBar.worldPos.x, -2f, carrotUIBar.worldPos.z);
            }
            else
            {

                if (carrotSize == FertiliserSystem.maxStars)
                {
                    carrotSprite = 4;
                }
                else
                {
                    carrotSprite = 3;
                }

                if (!bigCarrot.enabled || bigCarrot.sprite != carrotSprites[carrotSprite])
                    particles = true;

                bigCarrot.enabled = true;
                bigCarrot.sprite = carrotSprites[carrotSprite];
                carrotUIBar.worldPos = new Vector3(carrotUIBar.worldPos.x, -0.5f, carrotUIBar.worldPos.z);
                carrotColl.enabled = true;

                // Outside MushroomVillage, a grown carrot also adds item 32 to the inventory, but
                // only while that item is not already held.
                if (GameManager.instance._save._location != GameManager.Location.MushroomVillage) {
                    if (!GameManager.instance.HasInventoryItem(32)) {
                        GameManager.instance.AddInventoryItem(32);
                    }
                }
            }

            // Each star adds 10% to the size: three stars give scale 1.3.
            bigCarrot.transform.localScale = Vector3.one + (Vector3.one * 0.1f) * carrotSize;

            if (particles) {
                farmGrowParticles.Play();
            }
        }
    }

    private void LateUpdate () {
        TimeSpan timeSpan = GameManager.CurrentTime.Subtract(carrotLastFarmed);

        CheckCarrot(timeSpan);

        string _time = string.Empty;
        // Minutes left, counted by taking whole elapsed minutes from 119. Example: 70m 12s elapsed
        // gives 49, and TimeSpan.Seconds 12 gives "49m 48s"; 30.4 minutes gives 89, shown as "1h
        // 29m".
        int _totalMins = 119 - (int)timeSpan.TotalMinutes;

        if(carrotSize == 0)
        {
            starsGroup.alpha = 0;
        }

        if (Ready()){
            _time = "Ready!";
        } else if (_totalMins > 60) {
            _time = $"1h {_totalMins - 60}m";
        } else if (_totalMins > 0) {
            _time = $"{_totalMins}m {60 - timeSpan.Seconds}s";
        } else {
            _time = $"{60 - timeSpan.Seconds}s";
        }

        carrotTimer.TextComponent.text = _time;
    }
}
