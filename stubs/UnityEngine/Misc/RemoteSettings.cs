// Part of the Unity engine stand-in: RemoteSettings. There is no remote config service: every key gives its default.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static int GetInt(string key, int defaultValue = 0) { return defaultValue; }
    }
}
