/*
 * Drives the end of a battle scene. It listens for the battle finishing and for the player's
 * character being killed, limits time scale, then shows the victory or death panel, and it also
 * toggles the pause panel. On the player's death it opens a revive dialog whose success re-runs
 * the battle's win check. When the scene starts it resets that dialog's shared gold cost and
 * counters. After a command match or deathmatch it may offer to lower graphics quality, and after
 * a win it may open the rate-app dialog. Handlers are removed in OnDestroy because both event
 * sources are static members.
 */
using System.Collections.Generic;
using DZ_RPG_Engine;
using UnityEngine;

public class GameEndController : MonoBehaviour
{
    [SerializeField]
    private Transform _vctrPanelPrefub;

    [SerializeField]
    private Transform _deadPanelPrefub;

    [SerializeField]
    private Transform _pausePanelPrefub;
    private Transform _pausePanel;

    [SerializeField]
    private GameObject[] _hideOnEnd = new GameObject[0];

    public GameObject RateAppDialogPrefab;
    public GameObject ReviveDialogPrefab;

    private HumanCharacter _userChar;

    private bool _isGameEnded = false;
    private DZTimeScale.TimeScaleLimit _scaleLimit;
    /// <summary>
    /// One zero time-scale limit object, reused so Remove finds the same instance that Add
    /// registered.
    /// </summary>
    private readonly DZTimeScale.TimeScaleLimit _pauseLimit = new DZTimeScale.TimeScaleLimit(0f);

    // Use this for initialization
    void Start()
    {
        BattleGenerator.StaticBattleGenerator.OnFinish += OnFinish;

        var battleParams = BattleGenerator.StaticBattleGenerator.CurrentBattleParams;
        // Example: 300 gold for a win makes the first revive cost 150; ReviveCharacterDialog
        // doubles it after each paid revive.
        ReviveCharacterDialog.GoldCost = battleParams == null ? 0 : battleParams.ResultHandler.GoldForWin / 2;
        ReviveCharacterDialog.ShowedCount = 0;
        ReviveCharacterDialog.AdAvailible = true;
        AdapterRPGtoTPC.HumanAdapter.OnKillingHum += OnKillingHum;
    }

    private void OnKillingHum(HumanCharacter killer, HumanCharacter killed)
    {
        // Only the player's own death before the battle is over opens a revive dialog; a
        // successful revive re-checks whether the battle is already won.
        if (!_isGameEnded && killed.ControlledByPlayer)
            Instantiate(ReviveDialogPrefab).GetComponentInChildren<ReviveCharacterDialog>().OnRevived += BattleGenerator.StaticBattleGenerator.CheckWin;
    }

    public void TogglePause()
    {
        if (_isGameEnded)
            return;

        // Each call flips the state: the first creates the panel and adds the zero limit, the next
        // destroys it and removes the limit.
        if (_pausePanel == null)
        {
            _pausePanel = Instantiate(_pausePanelPrefub, transform, false);
            DZTimeScale.TimeScaleManager.Add(_pauseLimit);
        }
        else
        {
            Destroy(_pausePanel.gameObject);
            DZTimeScale.TimeScaleManager.Remove(_pauseLimit);
        }
    }

    private void OnFinish(BattleGenerator.BattleResult result)
    {
        // Set first so later deaths and pause presses are ignored.
        _isGameEnded = true;

        // A 0.3 time-scale limit that stays registered until this object is destroyed.
        _scaleLimit = new DZTimeScale.TimeScaleLimit(0.3f);

        DZTimeScale.TimeScaleManager.Add(_scaleLimit);

        if (result.IsPlayerAlive)
            Invoke("Win", 1f);
        else
            Invoke("Dead", 1f);

        // Unsubscribed so the result panel is scheduled only once.
        BattleGenerator.StaticBattleGenerator.OnFinish -= OnFinish;
    }

    private void OnDestroy()
    {
        DZTimeScale.TimeScaleManager.Remove(_scaleLimit);
        DZTimeScale.TimeScaleManager.Remove(_pauseLimit);
        BattleGenerator.StaticBattleGenerator.OnFinish -= OnFinish;
        AdapterRPGtoTPC.HumanAdapter.OnKillingHum -= OnKillingHum;
    }

    private void Win()
    {
        Instantiate(_vctrPanelPrefub, transform, false);
        foreach (var item in _hideOnEnd)
            item.SetActive(false);

        CheckTooHighQuality();

        ShowRateAppIfNeeded();
    }

    private void Dead()
    {
        Instantiate(_deadPanelPrefub, transform, false);
        foreach (var item in _hideOnEnd)
            item.SetActive(false);

        CheckTooHighQuality();
    }

    private static bool _fpsChecked = false;
    private static void CheckTooHighQuality()
    {
        // Only command-match and deathmatch results are checked, and only when quality is above
        // the lowest level and the fps watcher has data.
        if (!(BattleGenerator.StaticBattleGenerator.LastResult.StartParams is BattleGenerator.BattleSPCommandMatch ||
              BattleGenerator.StaticBattleGenerator.LastResult.StartParams is BattleGenerator.BattleSPDeathMatch))
            return;

        if (QualitySettings.GetQualityLevel() == 0 || !FpsWatcher.Availible || _fpsChecked)
            return;

        // Asks only when both the lowest per-second fps is under 18 and the average is under 22.
        if (FpsWatcher.SecondMinFps >= 18 || FpsWatcher.AverageFps >= 22)
            return;

        // Static, so the offer is made at most once while the app runs.
        _fpsChecked = true;

        MessagesManager.ShowDialog(XLocalization.Get("qualityLowerTitle"), XLocalization.Get("qualityLowerText"),
            XLocalization.Get("confirm"), XLocalization.Get("cancel"), agreed =>
            {
                if (agreed)
                {
                    // Lowers the saved level by one and applies it.
                    QualitySettingsParam.SavedQualitySetting--;
                    QualitySettings.SetQualityLevel(QualitySettingsParam.SavedQualitySetting);
                }
            }
        );

    }

    private void ShowRateAppIfNeeded()
    {
        // Never shown again once RateAppDialog has stored AppRated.
        if (PlayerPrefs.GetInt("AppRated", 0) == 1)
            return;

        // Shown only on battles whose progress equals one of two remote values, with defaults of 6
        // and 13.
        var ShowRate = GameData.GetGameData().CurrentProgress == RemoteSettings.GetInt("RateAppBattle1", 6)
                    || GameData.GetGameData().CurrentProgress == RemoteSettings.GetInt("RateAppBattle2", 13);

        if (ShowRate)
            Instantiate(RateAppDialogPrefab);
    }
}
