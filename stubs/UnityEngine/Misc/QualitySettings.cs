// Part of the Unity engine stand-in: QualitySettings, three levels, the highest by default.
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int _level = 2;

        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int GetQualityLevel() { return _level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index >= 0 && index < names.Length) _level = index;
        }
    }
}
