/*
 * Passes a named custom event and its parameter dictionary straight to Unity Analytics.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class MediatorUnityAnalytics
{
    public static void SendEvent(string name, Dictionary<string, object> data)
    {
        Analytics.CustomEvent(name, data);
    }
}
