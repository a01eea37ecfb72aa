/*
 * Tests battles in the Arena scene end to end. Characters are registered with
 * RPGGOTransformsManager, a battle is started through StaticBattleGenerator with a
 * BattleResultHandler, and the BattleHUD prefab is spawned. The tests then press its buttons by
 * sending pointer events to objects found by path while advancing time. Assertions read the
 * windows that appear, Time.timeScale, the analytics events sent, and the gold and progress that
 * GetGameData gives after GameData.Unload. The constructor and Dispose reset static state between
 * tests: analytics events, opened URLs, the scene, registered characters and the current battle. A
 * few tests check TimeScaleManager, FpsWatcher and the result payout without a HUD.
 */
using System.Linq;
using AdapterRPGtoTPC;
using BattleGenerator;
using DZTimeScale;
using TPC_Controller;
using UnityStandardAssets.CrossPlatformInput;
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
        public BattleTests()
        {
            // Analytics.Events and Application.OpenedURLs are static, so they are emptied before
            // each test, and every test then starts in a freshly loaded Arena.
            Analytics.Events.Clear();
            Application.OpenedURLs.Clear();
            SceneManager.LoadScene("Arena");
        }

        public override void Dispose()
        {
            // The errors are copied before base.Dispose and asserted only after all cleanup, so a
            // test with errors still unregisters its characters and finishes its battle.
            var errors = Engine.Errors.ToArray();
            base.Dispose();
            foreach (var rpg in RPGGOTransformsManager.GetAllRPG()) RPGGOTransformsManager.Remove(RPGGOTransformsManager.GetTransform(rpg));
            // Finishing with a null-params loss and 0 frags closes whatever battle the test left
            // running.
            StaticBattleGenerator.Finish(new BattleResult(null, false, 0));
            Assert.Empty(errors);
        }

        /// <summary>
        /// Registers a character against a bare object's transform, without a spawn point. fraction
        /// becomes its FractionMask, and player marks it as controlled by the player.
        /// </summary>
        static HumanCharacter Human(int fraction, bool player = false)
        {
            var go = new GameObject("human");
            var h = new HumanCharacter(Vector3.zero, Quaternion.identity, 0, 10, 10) { FractionMask = fraction, ControlledByPlayer = player };
            RPGGOTransformsManager.Add(go.transform, h);
            return h;
        }

        /// <summary>
        /// Attaches the result handler before the battle starts. It carries the progress the battle
        /// stands for, the gold a win pays (100 unless given) and the difficulty. p is returned so
        /// a test can hand it to BattleResult.
        /// </summary>
        static BattleStartParams Start(BattleStartParams p, int progress, int gold = 100, int difficulty = 1)
        {
            p.ResultHandler = new BattleResultHandler { GameProgress = progress, GoldForWin = gold, Difficulty = difficulty };
            StaticBattleGenerator.StartBattle(p);
            return p;
        }

        /// <summary>
        /// Creates an FpsWatcher, instantiates the BattleHUD prefab and steps one frame, so the new
        /// objects' scripts have started before the test taps anything.
        /// </summary>
        static GameObject Hud()
        {
            new GameObject("fps").AddComponent<FpsWatcher>();
            var hud = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/BattleHUD"));
            Engine.Step();
            return hud;
        }

        static void Kill(HumanCharacter killer, HumanCharacter killed)
        {
            // Health is set to 0 before the kill is reported. killer may be null, as in the death
            // tests.
            killed.CurrentHealth = 0;
            HumanAdapter.OnKillingHum(killer, killed);
        }

        /// <summary>
        /// Instantiated prefabs are named with a (Clone) suffix, so Find("VictoryPanel") looks up
        /// VictoryPanel(Clone).
        /// </summary>
        static GameObject Find(string name) { return GameObject.Find(name + "(Clone)"); }

        static void Tap(string path, bool up = false)
        {
            // Splits only at the first slash: "ReviveDialog/Dialog/ForGoldBtn" finds
            // ReviveDialog(Clone), then its child path Dialog/ForGoldBtn.
            var p = path.Split('/', 2);
            var go = Find(p[0]).transform.Find(p[1]).gameObject;
            // With up set, a pointer-up event is sent instead of a click; the pause menu button is
            // pressed this way.
            if (up) ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerUpHandler);
            else ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Returns true once any analytics event with this key was sent; its parameters are not
        /// checked.
        /// </summary>
        static bool Sent(string name) { return Analytics.Events.Any(e => e.Key == name); }

        [Fact]
        public void LastEnemyDeathWinsTheStoryBattle()
        {
            // The player and the ally are fraction 1 and the two enemies fraction 2. The battle is
            // worth progress 6 while the saved progress is 5.
            GameData.GetGameData().CurrentProgress = 5;
            var player = Human(1, true);
            var ally = Human(1);
            var enemies = new[] { Human(2), Human(2) };
            Start(new BattleSPCommandMatch(), 6);
            var hud = Hud();

            Kill(player, enemies[0]);
            // The first kill leaves time at normal speed, and the last enemy's death slows it to
            // 0.3.
            Assert.Equal(1f, Time.timeScale);
            Kill(ally, enemies[1]);
            Assert.Equal(0.3f, Time.timeScale);
            // Two kills, one by the player and one by the ally, give a FragsCount of 1.
            Assert.Equal(1, StaticBattleGenerator.LastResult.FragsCount);
            // The victory panel must appear between 3.2 and 3.4 seconds after the last kill, under
            // the HUD, with the Controls hidden and a rate dialog opened.
            Engine.Run(3.2f);
            Assert.Null(Find("VictoryPanel"));
            Engine.Run(0.2f);
            Assert.Same(hud.transform, Find("VictoryPanel").transform.parent);
            Assert.False(hud.transform.Find("Controls").gameObject.activeSelf);
            Assert.NotNull(Object.FindObjectOfType<RateAppDialog>());
            GameData.Unload();
            // The win paid Start's default 100 gold and raised the saved progress from 5 to 6.
            Assert.Equal(100, GameData.GetGameData().CurrentGold);
            Assert.Equal(6, GameData.GetGameData().CurrentProgress);
        }

        /// <summary>
        /// Two rounds at 16 frames per second (1/16 s steps), first lost and then won. Only the
        /// lost round shows the MessagesManager dialog, and confirming it leaves quality level 1
        /// set and saved.
        /// </summary>
        [Fact]
        public void LowFpsOffersLowerQualityOnce()
        {
            foreach (var won in new[] { false, true })
            {
                // Engine.Reset separates the rounds, and each round starts its own deathmatch and
                // HUD.
                Engine.Reset();
                Start(new BattleSPDeathMatch(), 0);
                Hud();
                Engine.Run(6, 1 / 16f);
                StaticBattleGenerator.Finish(new BattleResult(StaticBattleGenerator.CurrentBattleParams, won, 0));
                Engine.Run(4, 1 / 16f);
                Assert.NotNull(Find(won ? "VictoryPanel" : "DefeatPanel"));
                Assert.Equal(!won, Object.FindObjectOfType<MessagesManager>() != null);
                if (!won) Tap("MessageDialog/ConfirmButton");
            }
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal(1, QualitySettingsParam.SavedQualitySetting);
            // Quality settings are shared, so the level is put back to 2 at the end.
            QualitySettings.SetQualityLevel(2);
        }

        /// <summary>
        /// The player dies with no killer. Rejecting the revive sends the close event, records the
        /// player as dead and shows the defeat panel 3.4 s later.
        /// </summary>
        [Fact]
        public void RejectingTheReviveLosesTheBattle()
        {
            var player = Human(1, true);
            Human(2);
            Start(new BattleSPCommandMatch(), 3);
            Hud();
            Kill(null, player);
            Engine.Step();
            Tap("ReviveDialog/Dialog/RejectBtn");
            Assert.True(Sent("Death_Window_Close_1"));
            Assert.False(StaticBattleGenerator.LastResult.IsPlayerAlive);
            Engine.Run(3.4f);
            Assert.NotNull(Find("DefeatPanel"));
        }

        /// <summary>
        /// The player comes from a PlayerSpawnPoint and has 70 gold. Each death runs 6 s, drops the
        /// hero to 1 health and lets the enemy 1.2 units away strike. The first revive costs 50 and
        /// raises the price to 100. The second uses the ad, after which the ad button is hidden.
        /// The third, 80 gold short, opens the shop; once the shop is closed, the dialog stays 6 s
        /// more, is gone 1.5 s later, and the battle is lost.
        /// </summary>
        [Fact]
        public void SpawnedPlayerRevivesForGoldThenForAnAdThenTheCountdownLoses()
        {
            // The input axes are shared static state, so both are set to 0 first.
            CrossPlatformInputManager.SetAxis("Vertical", 0);
            CrossPlatformInputManager.SetAxis("Horizontal", 0);
            Start(new BattleSPCommandMatch(), 1);
            GameData.GetGameData().CurrentGold = 70;
            new GameObject("player").AddComponent<PlayerSpawnPoint>();
            Hud();
            var hero = GameData.GetGameData().MainCharacter;
            var p = Place(TPCStaticActionListner.TPCHuman.ObjTransform, 0, 0);
            var e = Enemy(1.2f);
            System.Func<GameObject> die = () =>
            {
                Engine.Run(6);
                hero.CurrentHealth = 1;
                e.Actions.Attacks.AnyAttack.StartAction(null);
                Engine.Run(0.6f);
                return Find("ReviveDialog");
            };

            die();
            Tap("ReviveDialog/Dialog/ForGoldBtn");
            Assert.True(Sent("Death_Window_1_Gold_50"));
            Assert.Equal(100, ReviveCharacterDialog.GoldCost);
            Engine.Run(1.1f);
            Assert.Null(Find("ReviveDialog"));
            Assert.True(p.Data.AnimatorTPC.enabled);
            GameData.Unload();
            // 70 gold less 50 for the revive leaves 20.
            Assert.Equal(20, GameData.GetGameData().CurrentGold);

            Assert.True(die().transform.Find("Dialog/ForAdsBtn").gameObject.activeSelf);
            Tap("ReviveDialog/Dialog/ForAdsBtn");
            Assert.True(Sent("Death_Window_Ads_1_2"));
            Engine.Run(1.1f);
            Assert.True(p.Data.AnimatorTPC.enabled);

            Assert.False(die().transform.Find("Dialog/ForAdsBtn").gameObject.activeSelf);
            Tap("ReviveDialog/Dialog/ForGoldBtn");
            Engine.Run(10);
            // 20 gold against the 100 price leaves 80 missing.
            Assert.Equal(80, InAppsManager.difficitGold);
            Tap("InAppShop/CloseBtn");
            Engine.Run(6);
            Assert.NotNull(Find("ReviveDialog"));
            Engine.Run(1.5f);
            Assert.Null(Find("ReviveDialog"));
            Assert.False(StaticBattleGenerator.LastResult.IsPlayerAlive);
            Engine.Run(3.4f);
            Assert.NotNull(Find("DefeatPanel"));
            Assert.False(p.Data.AnimatorTPC.enabled);
        }

        [Fact]
        public void PlayerRevivedAfterTheLastEnemyFellWins()
        {
            // The player's revive dialog is still up when the last enemy dies, so no victory shows
            // until the ad revive. The win then pays the 80 gold passed to Start.
            Start(new BattleSPCommandMatch(), 2, 80);
            Hud();
            var enemy = Hc(fraction: 2);
            var (_, e) = Duel(enemy, 1.2f);
            Engine.Run(1);
            GameData.GetGameData().MainCharacter.CurrentHealth = 1;
            e.Actions.Attacks.AnyAttack.StartAction(null);
            Engine.Run(0.6f);
            Kill(null, enemy);
            Engine.Run(2);
            Assert.Null(Find("VictoryPanel"));
            Tap("ReviveDialog/Dialog/ForAdsBtn");
            Engine.Run(1.1f);
            Assert.True(StaticBattleGenerator.LastResult.IsPlayerAlive);
            Engine.Run(3.4f);
            Assert.NotNull(Find("VictoryPanel"));
            GameData.Unload();
            Assert.Equal(80, GameData.GetGameData().CurrentGold);
        }

        [Fact]
        public void PauseHoldsTimeAndItsMenuLeavesAStoryBattleOrConfirmsLosingTheDeathmatchBet()
        {
            // A story battle worth progress 4, with saved progress 3. Pause freezes Time.time and
            // Back closes the panel at normal speed. Menu, pressed by pointer-up, sends
            // Menu_Story_4, using the battle's 4 rather than the saved 3, and loads MainMenu at
            // time scale 1.
            Start(new BattleSPCommandMatch(), 4);
            GameData.GetGameData().CurrentProgress = 3;
            Hud();
            Tap("BattleHUD/PauseBtn");
            var paused = Time.time;
            Engine.Run(0.5f);
            Assert.Equal(paused, Time.time);
            Tap("PausePanel/Buttons/BackBtn");
            Engine.Step();
            Assert.Null(Find("PausePanel"));
            Assert.Equal(1f, Time.timeScale);
            Tap("BattleHUD/PauseBtn");
            Tap("PausePanel/Buttons/MenuBtn", true);
            Assert.True(Sent("Menu_Story_4"));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Engine.Step();
            Assert.Equal(1f, Time.timeScale);

            SceneManager.LoadScene("Arena");
            Engine.Step();
            // A deathmatch at difficulty 2, sent as medium, with a 50 bet against 30 gold. Menu
            // asks for confirmation first, and confirming leaves 0 gold.
            Start(new BattleSPDeathMatch(), 0, 100, 2);
            DeathMatchSettings.CurrentBet = 50;
            GameData.GetGameData().CurrentGold = 30;
            Hud();
            Tap("BattleHUD/PauseBtn");
            var pause = Find("PausePanel").transform;
            Tap("PausePanel/Buttons/MenuBtn", true);
            Assert.False(pause.Find("Buttons").gameObject.activeSelf);
            Assert.True(pause.Find("ConfirmPanel").gameObject.activeSelf);
            Tap("PausePanel/ConfirmPanel/ConfirmBtn");
            Assert.True(Sent("Menu_DM_medium"));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            GameData.Unload();
            Assert.Equal(0, GameData.GetGameData().CurrentGold);
        }

        [Fact]
        public void RateDialogPreviewsRatesAndCloses()
        {
            // Pressing down on the third star previews three active stars. Tapping Star4 sends
            // mark 4, opens the store page, sets AppRated to 1 and closes the dialog within one
            // step. A second dialog closed with its button sends the close event.
            GameData.GetGameData().CurrentProgress = 13;
            var prefab = Resources.Load<GameObject>("Prefabs/UI/RateAppDialog");
            var dialog = Object.Instantiate(prefab);
            Engine.Step();
            Assert.True(Sent("Rating_Open_Story_13"));
            var stars = dialog.transform.Find("Dialog/Stars");
            ExecuteEvents.Execute(stars.GetChild(2).gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            Assert.Equal(new[] { "StarActive", "StarActive", "StarActive", "StarInactive", "StarInactive" }, stars.Cast<Transform>().Select(s => s.GetComponent<UnityEngine.UI.Image>().sprite.name));
            Tap("RateAppDialog/Dialog/Stars/Star4");
            Engine.Step();
            Assert.True(dialog == null);
            Assert.True(Sent("Rating_Story_13_Mark_4"));
            Assert.Contains("market://details?id=com.lornemex.GWF", Application.OpenedURLs);
            Assert.Equal(1, PlayerPrefs.GetInt("AppRated"));

            dialog = Object.Instantiate(prefab);
            Tap("RateAppDialog/Dialog/CloseBtn");
            Engine.Step();
            Assert.True(dialog == null);
            Assert.True(Sent("Rating_Close_Story_13"));
        }

        [Fact]
        public void LowestTimeScaleLimitRules()
        {
            // The lowest limit wins: 0.5, 2 and 0.3 give 0.3, and removing 0.3 gives 0.5. With
            // only 2 left the scale is 1, so a limit above 1 does not speed time up. Adding and
            // removing null is tolerated.
            TimeScaleLimit a = new TimeScaleLimit(0.5f), b = new TimeScaleLimit(0.3f), c = new TimeScaleLimit(2f);
            foreach (var l in new[] { a, c, b, null }) TimeScaleManager.Add(l);
            Assert.Equal(0.3f, Time.timeScale);
            TimeScaleManager.Remove(b);
            TimeScaleManager.Remove(null);
            Assert.Equal(0.5f, Time.timeScale);
            TimeScaleManager.Remove(a);
            Assert.Equal(1f, Time.timeScale);
            // c is removed so no limit remains for other tests.
            TimeScaleManager.Remove(c);
        }

        [Fact]
        public void FpsWatcherMeasuresUnscaledFrames()
        {
            new GameObject("fps").AddComponent<FpsWatcher>();
            // The time scale of 0.3 must not affect the count. 2 s at 64 fps, 1 s at 8 fps and 1.5
            // s at 64 fps make 4.5 s, which is not yet enough. After 0.5 s more, the worst second
            // is 8 fps and the average is (128 + 8 + 96 + 32) / 5 = 264 / 5 = 52.8.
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
            // A lost story battle pays nothing and keeps progress 4. The won battles pay 40 and
            // 60, 100 in all, and the won replay worth progress 2 does not lower the saved 4.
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
