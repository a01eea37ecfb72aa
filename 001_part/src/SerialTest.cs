/*
 * Drops the cached GameData when this object is destroyed, so the next GetGameData call reloads it
 * from disk.
 */
using UnityEngine;

public class SerialTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    void OnDestroy()
    {
        GameData.Unload();
    }

    private void Save()
    {
        GameData.GetGameData().Save();
    }
}
