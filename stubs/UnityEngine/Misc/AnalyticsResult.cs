// Part of the Unity engine stand-in: AnalyticsResult.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0,
    }
}
