// Stand-in for the in-app purchase shop (billing service): the shop object raises OnStartManager when
// it opens and OnEndManager when it closes; nothing is ever bought (every purchase answers unpaid).
using System;
using UnityEngine;

public class InAppsManager : MonoBehaviour
{
    public static event Action OnStartManager;
    public static event Action OnEndManager;

    public static int difficitGold;
    public static bool showDificitGoldMessage;

    private void Start()
    {
        if (showDificitGoldMessage) Debug.Log("InApps: not enough gold, " + difficitGold + " more needed");
        showDificitGoldMessage = false;
        OnStartManager?.Invoke();
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        OnEndManager?.Invoke();
    }
}
