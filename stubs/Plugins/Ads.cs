// Stand-in for the advertising service (AdsManager, PrilaVo.AdvertisingManager.UnityPlacementIDs):
// the internet is on, a rewarded video is always ready, and showing one gives its reward at once.
using System;
using UnityEngine;

namespace PrilaVo.AdvertisingManager
{
    public enum UnityPlacementIDs { rewardedVideo, recoveryAfterDeath }
}

public class AdsManager
{
    public static AdsManager Instance { get; } = new AdsManager();

    public static bool IsInternetConection()
    {
        return true;
    }

    public bool IsReadyRewardedVideo(PrilaVo.AdvertisingManager.UnityPlacementIDs placement)
    {
        return true;
    }

    public void ShowRewardedVideo(Action onRewarded, PrilaVo.AdvertisingManager.UnityPlacementIDs placement)
    {
        Debug.Log("Ads: rewarded video shown (" + placement + ")");
        onRewarded?.Invoke();
    }
}
