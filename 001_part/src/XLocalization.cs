/*
 * Reads the asset once, on the first Get, into a dictionary. Get returns the text for a key, or
 * the key itself when it is absent.
 */
using System.Collections.Generic;
using UnityEngine;

// Тексты из Resources/Localization.txt (строки key=value).
public static class XLocalization
{
    private static Dictionary<string, string> _texts;

    public static string Get(string key)
    {
        if (_texts == null)
        {
            _texts = new Dictionary<string, string>();
            var asset = Resources.Load<TextAsset>("Localization");
            if (asset != null)
                foreach (var line in asset.text.Split('\n'))
                {
                    int i = line.IndexOf('=');
                    // i > 0 skips lines with no '=' or with an empty key. Only the first '='
                    // splits, so a=b=c maps a to b=c, and Trim strips the '\r' of CRLF lines.
                    // Later duplicate keys overwrite earlier ones.
                    if (i > 0)
                        _texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
        }
        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }
}
