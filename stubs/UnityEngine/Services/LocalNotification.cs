// Stand-in for the device's local-notification plug-in: keeps the scheduled notifications (id, time, title,
// text) in a readable list and prints each call. Scheduling an id again replaces the earlier one;
// CancelNotification drops an id; ClearNotifications clears the notifications already shown (those whose
// time has come on the device clock), as the plug-in clears the notification tray.
using System;
using System.Collections.Generic;

public static class LocalNotification
{
    public class Notification
    {
        public int id;
        public DateTime time;
        public string title;
        public string text;

        public override string ToString() => "#" + id + " at " + time.ToString("yyyy-MM-dd HH:mm") + " \"" + title + "\": " + text;
    }

    public static readonly List<Notification> Scheduled = new List<Notification>();

    public static void SendNotification(int id, DateTime time, string title, string text)
    {
        Scheduled.RemoveAll(n => n.id == id);
        var notification = new Notification { id = id, time = time, title = title, text = text };
        Scheduled.Add(notification);
        UnityEngine.PlayerLoop.Log("[Notification] scheduled " + notification);
    }

    public static void CancelNotification(int id)
    {
        int removed = Scheduled.RemoveAll(n => n.id == id);
        UnityEngine.PlayerLoop.Log("[Notification] cancel #" + id + (removed > 0 ? "" : " (none scheduled)"));
    }

    public static void ClearNotifications()
    {
        DateTime now = UnbiasedTime.Instance.Now();
        int removed = Scheduled.RemoveAll(n => n.time <= now);
        UnityEngine.PlayerLoop.Log("[Notification] clear shown notifications (" + removed + " cleared)");
    }
}
