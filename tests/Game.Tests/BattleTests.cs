using System.Collections.Generic;
using System.Linq;
using AdapterRPGtoTPC;
using BattleGenerator;
using DZTimeScale;
using DZ_RPG_Engine;
using GameToBattlesAdapter;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BattleTests : GameTest
    {
        readonly List<Transform> _registered = new List<Transform>();

        public BattleTests()
        {
            Analytics.Events.Clear();
            Application.OpenedURLs.Clear();
            SceneManager.LoadScene("Arena");
        }

        public override void Dispose()
        {
            foreach (var t in _registered) RPGGOTransformsManager.Remove(t);
            base.Dispose();
            StaticBattleGenerator.Finish(new BattleResult(null, false, 0));
        }

        HumanCharacter Human(int fraction, bool player = false)
        {
            var go = new GameObject("human");
            var h = new HumanCharacter(Vector3.zero, Quaternion.identity, 0, 10, 10) { FractionMask = fraction, ControlledByPlayer = player };
            RPGGOTransformsManager.Add(go.transform, h);
            _registered.Add(go.transform);
            return h;
        }

        static BattleStartParams Start(BattleStartParams p, int progress, int gold = 100, int difficulty = 1)
        {
            p.ResultHandler = new BattleResultHandler { GameProgress = progress, GoldForWin = gold, Difficulty = difficulty };
            StaticBattleGenerator.StartBattle(p);
            return p;
        }

        static GameObject Hud()
        {
            new GameObject("fps").AddComponent<FpsWatcher>();
            var hud = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/BattleHUD"));
            Engine.Step();
            return hud;
        }

        static void Kill(HumanCharacter killer, HumanCharacter killed)
        {
            killed.CurrentHealth = 0;
            HumanAdapter.OnKillingHum(killer, killed);
        }

        static void Tap(string path, bool up = false)
        {
            var go = GameObject.Find(path.Split('/')[0]).transform.Find(path.Substring(path.IndexOf('/') + 1)).gameObject;
            if (up) ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerUpHandler);
            else ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        }

        static bool Sent(string name) { return Analytics.Events.Any(e => e.Key == name); }

        [Fact]
        public void LastEnemyDeathWinsTheStoryBattle()
        {
            GameData.GetGameData().CurrentProgress = 5;
            var player = Human(1, true);
            var ally = Human(1);
            var enemies = new[] { Human(2), Human(2) };
            Start(new BattleSPCommandMatch(), 6);
            var hud = Hud();

            Kill(player, enemies[0]);
            Assert.Equal(1f, Time.timeScale);
            Kill(ally, enemies[1]);
            Assert.Equal(0.3f, Time.timeScale);
            Assert.Equal(1, StaticBattleGenerator.LastResult.FragsCount);
            Engine.Run(3.2f);
            Assert.Null(GameObject.Find("VictoryPanel(Clone)"));
            Engine.Run(0.2f);
            Assert.Same(hud.transform, GameObject.Find("VictoryPanel(Clone)").transform.parent);
            Assert.False(hud.transform.Find("Controls").gameObject.activeSelf);
            Assert.False(hud.transform.Find("PauseBtn").gameObject.activeSelf);
            Assert.NotNull(Object.FindObjectOfType<RateAppDialog>());
            Assert.Null(Object.FindObjectOfType<MessagesManager>());
            GameData.Unload();
            Assert.Equal(100, GameData.GetGameData().CurrentGold);
            Assert.Equal(6, GameData.GetGameData().CurrentProgress);
            Engine.Step();
            Assert.True(Sent("Rating_Open_Story_6"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LowFpsOffersLowerQualityOnce()
        {
            Start(new BattleSPDeathMatch(), 0);
            Hud();
            Engine.Run(6, 1 / 16f);
            StaticBattleGenerator.Finish(new BattleResult(StaticBattleGenerator.CurrentBattleParams, false, 0));
            Engine.Run(4, 1 / 16f);
            Assert.NotNull(GameObject.Find("DefeatPanel(Clone)"));
            Tap("MessageDialog(Clone)/ConfirmButton");
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal(1, QualitySettingsParam.SavedQualitySetting);

            Engine.Reset();
            Start(new BattleSPDeathMatch(), 0);
            Hud();
            Engine.Run(6, 1 / 16f);
            StaticBattleGenerator.Finish(new BattleResult(StaticBattleGenerator.CurrentBattleParams, true, 0));
            Engine.Run(4, 1 / 16f);
            Assert.NotNull(GameObject.Find("VictoryPanel(Clone)"));
            Assert.Null(Object.FindObjectOfType<MessagesManager>());
            QualitySettings.SetQualityLevel(2);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PlayerDeathOpensTheReviveDialog()
        {
            var player = Human(1, true);
            var enemy = Human(2);
            Start(new BattleSPCommandMatch(), 1);
            Hud();
            GameData.GetGameData().CurrentGold = 20;

            Kill(enemy, player);
            Engine.Step();
            Assert.NotNull(Object.FindObjectOfType<ReviveCharacterDialog>());
            Assert.True(Sent("Death_Window_Open_1"));
            Assert.True(GameObject.Find("ReviveDialog(Clone)").transform.Find("Dialog/ForAdsBtn").gameObject.activeSelf);
            Assert.Equal("50", GameObject.Find("ReviveDialog(Clone)").transform.Find("Dialog/ForGoldBtn/Cost").GetComponent<UnityEngine.UI.Text>().text);

            Tap("ReviveDialog(Clone)/Dialog/ForGoldBtn");
            Engine.Run(10);
            Assert.Equal(30, InAppsManager.difficitGold);
            Assert.NotNull(Object.FindObjectOfType<InAppsManager>());
            Assert.NotNull(Object.FindObjectOfType<ReviveCharacterDialog>());
            Tap("InAppShop(Clone)/CloseBtn");
            Engine.Run(6);
            Assert.NotNull(Object.FindObjectOfType<ReviveCharacterDialog>());
            Engine.Run(1.5f);
            Assert.Null(Object.FindObjectOfType<ReviveCharacterDialog>());
            Assert.False(StaticBattleGenerator.LastResult.IsPlayerAlive);
            Engine.Run(3.4f);
            Assert.NotNull(GameObject.Find("DefeatPanel(Clone)"));
            Assert.Equal(20, GameData.GetGameData().CurrentGold);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RejectingTheReviveLosesTheBattle()
        {
            var player = Human(1, true);
            Human(2);
            Start(new BattleSPCommandMatch(), 3);
            Hud();
            Kill(null, player);
            Engine.Step();
            Tap("ReviveDialog(Clone)/Dialog/RejectBtn");
            Assert.True(Sent("Death_Window_Close_1"));
            Assert.False(StaticBattleGenerator.LastResult.IsPlayerAlive);
            Engine.Run(3.4f);
            Assert.NotNull(GameObject.Find("DefeatPanel(Clone)"));
            Assert.Null(Object.FindObjectOfType<ReviveCharacterDialog>());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PauseMenuLeavesTheStoryBattle()
        {
            Start(new BattleSPCommandMatch(), 4);
            GameData.GetGameData().CurrentProgress = 3;
            Hud();
            Tap("BattleHUD(Clone)/PauseBtn");
            Assert.NotNull(GameObject.Find("PausePanel(Clone)"));
            Tap("PausePanel(Clone)/Buttons/BackBtn");
            Engine.Step();
            Assert.Null(GameObject.Find("PausePanel(Clone)"));
            Tap("BattleHUD(Clone)/PauseBtn");
            Tap("PausePanel(Clone)/Buttons/MenuBtn", true);
            Assert.True(Sent("Menu_Story_4"));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LeavingADeathmatchLosesTheBet()
        {
            Start(new BattleSPDeathMatch(), 0, 100, 2);
            DeathMatchSettings.CurrentBet = 50;
            GameData.GetGameData().CurrentGold = 30;
            Hud();
            Tap("BattleHUD(Clone)/PauseBtn");
            var pause = GameObject.Find("PausePanel(Clone)").transform;
            Tap("PausePanel(Clone)/Buttons/MenuBtn", true);
            Assert.False(pause.Find("Buttons").gameObject.activeSelf);
            Assert.True(pause.Find("ConfirmPanel").gameObject.activeSelf);
            Assert.Equal("Arena", SceneManager.GetActiveScene().name);
            Tap("PausePanel(Clone)/ConfirmPanel/ConfirmBtn");
            Assert.True(Sent("Menu_DM_medium"));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            GameData.Unload();
            Assert.Equal(0, GameData.GetGameData().CurrentGold);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RateDialogPreviewsRatesAndCloses()
        {
            GameData.GetGameData().CurrentProgress = 13;
            var prefab = Resources.Load<GameObject>("Prefabs/UI/RateAppDialog");
            var dialog = Object.Instantiate(prefab);
            Engine.Step();
            Assert.True(Sent("Rating_Open_Story_13"));
            var stars = dialog.transform.Find("Dialog/Stars");
            ExecuteEvents.Execute(stars.GetChild(2).gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            var active = Resources.Load<Sprite>("Sprites/StarActive");
            Assert.Equal(new[] { true, true, true, false, false }, stars.Cast<Transform>().Select(s => s.GetComponent<UnityEngine.UI.Image>().sprite == active));
            Tap("RateAppDialog(Clone)/Dialog/Stars/Star4");
            Engine.Step();
            Assert.True(dialog == null);
            Assert.True(Sent("Rating_Story_13_Mark_4"));
            Assert.Contains("market://details?id=com.lornemex.GWF", Application.OpenedURLs);
            Assert.Equal(1, PlayerPrefs.GetInt("AppRated"));

            dialog = Object.Instantiate(prefab);
            Tap("RateAppDialog(Clone)/Dialog/CloseBtn");
            Engine.Step();
            Assert.True(dialog == null);
            Assert.True(Sent("Rating_Close_Story_13"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LowestTimeScaleLimitRules()
        {
            TimeScaleLimit a = new TimeScaleLimit(0.5f), b = new TimeScaleLimit(0.3f), c = new TimeScaleLimit(2f);
            TimeScaleManager.Add(a);
            TimeScaleManager.Add(c);
            TimeScaleManager.Add(b);
            TimeScaleManager.Add(null);
            Assert.Equal(0.3f, Time.timeScale);
            TimeScaleManager.Remove(b);
            TimeScaleManager.Remove(null);
            Assert.Equal(0.5f, Time.timeScale);
            TimeScaleManager.Remove(a);
            Assert.Equal(1f, Time.timeScale);
            TimeScaleManager.Remove(c);
        }

        [Fact]
        public void FpsWatcherMeasuresUnscaledFrames()
        {
            new GameObject("fps").AddComponent<FpsWatcher>();
            Time.timeScale = 0.3f;
            Engine.Run(2, 1 / 64f);
            Engine.Run(1, 1 / 8f);
            Engine.Run(1.5f, 1 / 64f);
            Assert.False(FpsWatcher.Availible);
            Engine.Run(0.5f, 1 / 64f);
            Assert.True(FpsWatcher.Availible);
            Assert.Equal(8f, FpsWatcher.SecondMinFps, 3);
            Assert.Equal(264 / 5f, FpsWatcher.AverageFps, 3);
        }

        [Fact]
        public void ResultGivesGoldAndProgressOnlyForAWin()
        {
            var data = GameData.GetGameData();
            data.CurrentProgress = 4;
            var story = Start(new BattleSPCommandMatch(), 5, 100);
            StaticBattleGenerator.Finish(new BattleResult(story, false, 3));
            Assert.Equal(0, data.CurrentGold);
            Assert.Equal(4, data.CurrentProgress);
            var replay = Start(new BattleSPCommandMatch(), 2, 40);
            StaticBattleGenerator.Finish(new BattleResult(replay, true, 1));
            var dm = Start(new BattleSPDeathMatch(), 0, 60);
            StaticBattleGenerator.Finish(new BattleResult(dm, true, 1));
            GameData.Unload();
            Assert.Equal(100, GameData.GetGameData().CurrentGold);
            Assert.Equal(4, GameData.GetGameData().CurrentProgress);
        }
    }
}
