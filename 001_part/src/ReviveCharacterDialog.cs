/*
 * Death dialog that lets the player revive for gold or a rewarded ad. If the player declines, or a
 * six-second countdown runs out, it finishes the battle as a loss. GoldCost, ShowedCount and
 * AdAvailible are static, so they carry across dialogs within one battle, and GameEndController
 * resets them when the scene starts. Reviving restores health and endurance; Update then waits for
 * the stand-up action to exist before starting it, raising OnRevived and destroying the dialog.
 * The countdown pauses while the in-app purchase manager is open, and when that manager closes the
 * cost display is refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using DZ_RPG_Engine;
using System;

using UnityEngine;
using UnityEngine.UI;

using TPC_Controller;

using BattleGenerator;

public class ReviveCharacterDialog : MonoBehaviour
{
    public Action OnRevived;

    public static int GoldCost;
    public static int ShowedCount = 0; 
    public static bool AdAvailible = false;

    public GameObject InAppManagerPrefab;
    public Text TimerText;
    public Button ForAdsButton;
    public Text GoldCostText;

    /// <summary>
    /// Set by DoRevive; Update polls it each frame.
    /// </summary>
    private bool _tryStanding = false;
    private int _secondsLeft = 6;
    private bool _timerEnabled = true;

    private void Start()
    {
        InAppsManager.OnStartManager += OnStartManager;
        InAppsManager.OnEndManager += OnEndInappManager;
        ShowedCount++;

        var eventName = "Death_Window_Open_" + (GameData.GetGameData().CurrentProgress + 1);
        MediatorUnityAnalytics.SendEvent(eventName, AnalyticEventOnBtnUp.dictionryForAnalityc);

        // Called here once to set the cost text and its dimming before any purchase window opens.
        OnEndInappManager();

        // The ad button appears only if no ad revive was used this battle, the network is up and a
        // rewarded video is ready.
        bool showForAds = AdAvailible && AdsManager.IsInternetConection()
                                      && AdsManager.Instance.IsReadyRewardedVideo(PrilaVo.AdvertisingManager.UnityPlacementIDs.rewardedVideo);
        ForAdsButton.gameObject.SetActive(showForAds);

        if (TimerText != null)
        {
            StartCoroutine(CountdownCoroutine());
        }
    }

    private void OnStartManager()
    {
        _timerEnabled = false;
    }

    private void OnEndInappManager()
    {
        _timerEnabled = true;

        GoldCostText.text = GoldCost.ToString();

        bool enoughim = GameData.GetGameData().CurrentGold >= GoldCost;
        // Dims the cost badge to half alpha when the player can't afford it.
        GoldCostText.GetComponentInParent<Image>().color = new Color(1, 1, 1, enoughim ? 1f : 0.5f);
    }

    private void Update()
    {
        if (_tryStanding && TPCStaticActionListner.TPCHuman.Actions.Moving.RagdollToStand != null)
        {
            TPCStaticActionListner.TPCHuman.Actions.Moving.RagdollToStand.StartAction(null);

            OnRevived?.Invoke();

            Destroy(transform.parent.gameObject);
        }
    }

    System.Collections.IEnumerator CountdownCoroutine()
    {
        // Counts 6 down to 0 in real time, so time-scale limits don't slow it. A tick is skipped
        // while the purchase manager is open, and Close runs once the count drops below zero.
        while (_secondsLeft >= 0)
        {
            TimerText.text = string.Format("00:{0:00}", _secondsLeft);
            yield return new WaitForSecondsRealtime(1);
            if (_timerEnabled)
                _secondsLeft--;
        }
        Close();
    }

    public void ForAd()
    {
        var eventName = "Death_Window_Ads_" + (GameData.GetGameData().CurrentProgress + 1) + "_" + ShowedCount;
        MediatorUnityAnalytics.SendEvent(eventName, AnalyticEventOnBtnUp.dictionryForAnalityc);

        AdsManager.Instance.ShowRewardedVideo(DoRevive, PrilaVo.AdvertisingManager.UnityPlacementIDs.recoveryAfterDeath);
        // An ad revive is allowed only once per battle.
        AdAvailible = false;

        StopAllCoroutines();
    }

    public void ForGold()
    {
        bool enoughim = GameData.GetGameData().CurrentGold >= GoldCost;

        if (!enoughim)
        {
            // When gold is short, the shortfall goes to the purchase manager, which is opened; the
            // countdown stays paused until it closes.
            InAppsManager.difficitGold = GoldCost - GameData.GetGameData().CurrentGold;
            InAppsManager.showDificitGoldMessage = true;
            Instantiate(InAppManagerPrefab);
        }
        else
        {
            // Logs the cost as a percentage of win gold: 150 of 300 gives 50.
            var eventName = "Death_Window_" + (GameData.GetGameData().CurrentProgress + 1) + "_Gold_" + ((100 * GoldCost) / StaticBattleGenerator.CurrentBattleParams.ResultHandler.GoldForWin);
            MediatorUnityAnalytics.SendEvent(eventName, AnalyticEventOnBtnUp.dictionryForAnalityc);

            GameData.GetGameData().CurrentGold -= GoldCost;
            GameData.GetGameData().Save();

            // Each paid revive doubles the next price: 150, 300, 600.
            GoldCost *= 2;

            DoRevive();
            StopAllCoroutines();
        }
    }

    public void OnRejected()
    {
        var eventName = "Death_Window_Close_" + (GameData.GetGameData().CurrentProgress + 1);
        MediatorUnityAnalytics.SendEvent(eventName, AnalyticEventOnBtnUp.dictionryForAnalityc);

        Close();
    }

    private void Close()
    {
        // Ends the battle as a loss with the current frag count.
        StaticBattleGenerator.Finish(new BattleResult(StaticBattleGenerator.CurrentBattleParams, false, StaticBattleGenerator.CurrentFragsCount));

        Destroy(transform.parent.gameObject);
    }

    private void DoRevive()
    {
        var human = AdapterRPGtoTPC.RPGGOTransformsManager.GetRPGGO(TPCStaticActionListner.TPCHuman.ObjTransform) as HumanCharacter;
        human.CurrentHealth = human.MaxHealth;
        human.CurrentEndurence = human.MaxEndurence;

        _tryStanding = true;

        TPCStaticActionListner.TPCHuman.ObjTransform.GetComponent<AdapterRPGtoTPC.HumanAdapter>().UndeadDelay = 5f;
    }

    private void OnDestroy()
    {
        // The manager events are static, so handlers are removed to avoid calls into a destroyed
        // dialog.
        InAppsManager.OnStartManager -= OnStartManager;
        InAppsManager.OnEndManager -= OnEndInappManager;
    }
}
