/*
 * Stores the chosen quality level in PlayerPrefs. Before anything is saved, reading returns the
 * current quality level.
 */
using UnityEngine;

public static class QualitySettingsParam
{
    private const string _key = "SavedQualitySetting";

    public static int SavedQualitySetting
    {
        get { return PlayerPrefs.GetInt(_key, QualitySettings.GetQualityLevel()); }
        set { PlayerPrefs.SetInt(_key, value); }
    }
}
