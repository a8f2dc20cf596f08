using System;
using UnityEngine;

/// <summary>
/// Schedules the game's local notifications on the device. Nothing is scheduled while the player
/// has notifications turned off.
/// </summary>
public class NotificationManager : MonoBehaviour {
    public static NotificationManager instance;

    public const int farmId = 1;
    public const int dailyId = 2;
    // GameManager cancels this one when the app comes back.
    public const int forgotCarrotsId = 666;

    // Minutes a carrot takes to grow (CarrotFarm.Ready).
    public int growMinutes = 120;
    // How long after leaving the player is reminded of grown carrots.
    public int forgotCarrotsHours = 4;
    // The daily chest opens from this hour on the next day (GameManager.DailyPrize).
    public int dailyHour = 8;

    void Awake() {
        instance = this;
    }

    private bool NotificationsOn() {
        return GameManager.instance._save._notification;
    }

    /// <summary>
    /// The "carrots are ready" notice for when the carrot now growing is grown, replacing an
    /// earlier one.
    /// </summary>
    public void FarmCountdown() {
        if (!NotificationsOn())
            return;

        // Sending an id again replaces the earlier notice; a carrot that is already grown needs
        // none.
        DateTime readyTime = GameManager.instance._save._CarrotStartTime.AddMinutes(growMinutes);
        if (readyTime <= GameManager.CurrentTime) {
            LocalNotification.CancelNotification(farmId);
            return;
        }

        LocalNotification.SendNotification(farmId, readyTime, "Carrots are ready!", "Your carrot has grown. Come and pull it up!");
    }

    /// <summary>
    /// A reminder, sent when the player leaves, that grown carrots are waiting.
    /// </summary>
    public void ForgotCarrots() {
        if (!NotificationsOn())
            return;

        LocalNotification.SendNotification(forgotCarrotsId, GameManager.CurrentTime.AddHours(forgotCarrotsHours), "Forgot your carrots?", "Your grown carrots are still waiting at the farm.");
    }

    /// <summary>
    /// The next daily prize: 8:00 the next day.
    /// </summary>
    public void DailyNotif() {
        if (!NotificationsOn())
            return;

        DateTime prizeTime = GameManager.CurrentTime.Date.AddDays(1).AddHours(dailyHour);
        LocalNotification.SendNotification(dailyId, prizeTime, "Daily prize", "A new daily prize is waiting for you!");
    }
}
