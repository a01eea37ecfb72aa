// Stand-in for the local notification service (NotifyController, NotificationType): a scheduled
// notification is recorded and logged, never shown.
using System.Collections.Generic;
using UnityEngine;

public enum NotificationType { adsInApp }

public static class NotifyController
{
    public static readonly List<KeyValuePair<NotificationType, int>> Scheduled = new List<KeyValuePair<NotificationType, int>>();

    public static void SetNotificationStatic(NotificationType type, int seconds)
    {
        Scheduled.Add(new KeyValuePair<NotificationType, int>(type, seconds));
        Debug.Log("Notification " + type + " scheduled in " + seconds + " s");
    }
}
